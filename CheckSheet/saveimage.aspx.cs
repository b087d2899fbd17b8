/*
 * Takes a base64 image from the request field "image", optionally followed by '*'-separated model
 * type, station and folder name, decodes it and writes it as a timestamped .jpg under ~/piz/ and
 * that folder. The relative path of the saved file goes back to the browser in the pizinfo cookie,
 * and IsUnderFolder keeps the write inside ~/piz/.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.IO;

namespace CheckSheet
{
    public partial class saveimage : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                string modeltype = string.Empty;
                string station = string.Empty;
                string KP = string.Empty;
                string api_name = string.Empty;
                // Spaces become '+' again and the "sys*" marker becomes '=' padding; this must run
                // before the split on '*', or the marker's '*' would break the data apart.
                string imagebase64 = this.Page.Request["image"].ToString().Replace(" ", "+").Replace("sys*", "=");
                string[] _parm;
               
                // Without any '*', the three fields stay empty and the file lands directly in
                // ~/piz/ with a name starting with two underscores; fewer than four parts makes
                // the indexing throw.
                if (!(imagebase64.IndexOf("*") == -1))
                {
                    _parm = imagebase64.Split('*');
                    imagebase64 = _parm[0];
                    modeltype = _parm[1];
                    station = _parm[2];
                    api_name = _parm[3];
                }
                string path = "~/piz/" + api_name + "/";
                string filename;
                string FilePath;
                byte[] imageBytes2;
                //===確認ModelType +Station +開始時間== 存入檔名
                filename = modeltype
                    + "_" + station
                    + "_" + DateTime.Now.ToString("yyyyMMdd_HHmmss", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
                FilePath = Path.GetFullPath(Server.MapPath(path) + filename + ".jpg");
                // The folder name comes from the request, so a value such as ../ could resolve
                // outside ~/piz/; such paths are skipped without writing.
                if (!IsUnderFolder(FilePath, Server.MapPath("~/piz/")))
                {
                    return;
                }
                imageBytes2 = Convert.FromBase64String(imagebase64);
                Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
                File.WriteAllBytes(FilePath, imageBytes2);

                // 儲存到Page.Cookies
                Response.Cookies["pizinfo"].Value = "../piz/" + api_name + "/" + filename + ".jpg";
            }
        }

        private static bool IsUnderFolder(string fullPath, string folder)
        {
            string baseDir = Path.GetFullPath(folder);
            // The trailing separator stops a sibling folder such as piz2 from matching the piz
            // prefix.
            if (!baseDir.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                baseDir += Path.DirectorySeparatorChar;
            }
            return fullPath.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase);
        }
    }
}
