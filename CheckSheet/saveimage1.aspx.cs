/*
 * Saves a base64 JPEG sent in the "image" request value to a folder under ~/piz/. The file is
 * named from the equipment id, item id, looked-up item name and current time, and the saved file's
 * relative URL goes back in the "pizinfo" cookie. IsUnderFolder checks the resolved path before
 * anything is written.
 */
namespace CheckSheet
{
    using System;
    using System.Data;
    using System.Globalization;
    using System.IO;
    using System.Web;

    public partial class saveimage1 : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if(!IsPostBack)
            {
                string _equid = string.Empty;
                string itemID = string.Empty;
                string facility = string.Empty;
                string _serial=string.Empty ;

                // Spaces become '+' and "sys*" becomes "=" before the split, because the '*'
                // inside "sys*" would otherwise be read as a field separator.
                string _imgs =Page.Request["image"].ToString().Replace(" ", "+").Replace("sys*", "=");
                if (_imgs.IndexOf("*") != -1)
                {
                    // Expected form is base64*equid*itemID*serial, and fewer than four parts
                    // throws. Without any '*', the ids stay empty, so the file goes to ~/piz// and
                    // is named "___" plus the time stamp.
                    String[] _strs = _imgs.Split('*');
                    _imgs = _strs[0];
                    _equid = _strs[1];
                    itemID = _strs[2];
                    _serial = _strs[3];
                    using (var _fc = new FcSql.Function())
                    {
                        string lstr = string.Empty;
                        lstr = string.Format("select itemname from InspectionItem Where inspectid='{0}' and equid='{1}'", itemID.Replace("'", "''"), _equid.Replace("'", "''"));
                        DataTable dt = _fc.SQL_DataTable(lstr);
                        if (dt.Rows.Count > 0)
                        {
                            facility = dt.Rows[0]["itemname"].ToString();
                        }
                        _fc.closeconnection();
                    }
                }

                string _path = "~/piz/" + _serial + "/";


                string name = _equid + "_" + itemID + "_" + facility + "_" + DateTime.Now.ToString("yyyyMMdd_HHmmss", new CultureInfo("en-US"));

                string _filepath = Path.GetFullPath(Server.MapPath(_path) + name + ".jpg");
                // Nothing is written when the resolved path falls outside ~/piz/, for example when
                // serial contains ".." that climbs out of it.
                if (!IsUnderFolder(_filepath, Server.MapPath("~/piz/")))
                {
                    return;
                }

                byte[] imageBytes = Convert.FromBase64String(_imgs);
                Directory.CreateDirectory(Server.MapPath(_path));

                System.IO.File.WriteAllBytes(_filepath, imageBytes);
                HttpCookie _c = Response.Cookies["pizinfo"];
                _c.Value = "../piz/" + _serial + "/" + name + ".jpg";

            }
        }

        /// <summary>
        /// GetFullPath resolves ".." segments, and the appended separator stops a sibling such as
        /// ...\piz2 from matching the prefix ...\piz. The comparison ignores case.
        /// </summary>
        private static bool IsUnderFolder(string fullPath, string folder)
        {
            string baseDir = Path.GetFullPath(folder);
            if (!baseDir.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                baseDir += Path.DirectorySeparatorChar;
            }
            return fullPath.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase);
        }
    }
}
