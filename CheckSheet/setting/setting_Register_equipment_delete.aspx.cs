/*
 * Backs a page whose client script calls sendmail to announce an equipment deletion that is
 * waiting for approval. The static web method unpacks a Base64, UTF-8, pipe-separated argument,
 * builds an HTML message body from its fields and passes it to clsControlUI for sending. The back
 * button returns to RegisterEquipment.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using FcSql;
using System.Text;
using System.Web.Services;

namespace CheckSheet.setting
{
    public partial class Register_equipment_delete : System.Web.UI.Page
    {
        #region Webmethod


        [WebMethod]
        public static string sendmail(string parahd)
        {
            // Only decoding and splitting run outside the try, so input that is not valid Base64
            // throws to the caller. A record with fewer than eight fields is caught and still
            // returns an empty string. Fields in order are line group id, line group name, machine
            // id, machine name, part number, notice, factory and model; a '|' inside any value
            // shifts every later field.
            byte[] decbyte = Convert.FromBase64String(parahd);
            string paraarr = System.Text.Encoding.UTF8.GetString(decbyte);
            string[] arrpara = paraarr.Split('|');
            try
            {
                string lingroupid = arrpara[0].ToString();
                string lingroupname = arrpara[1].ToString();
                string machineid = arrpara[2].ToString();
                string machinename = arrpara[3].ToString();
                // Only the &amp; entity is undone, so "A&amp;B" becomes "A&B"; other entities stay
                // as sent.
                machinename = machinename.Replace("&amp;", "&");
                string partnumber = arrpara[4].ToString();
                string docnumber = arrpara[5].ToString();
                string factory = arrpara[6].ToString();
                string model = arrpara[7].ToString();
                string bodymsg;
                bodymsg = "Factory (LAMP) : " + factory + "<br/>";
                bodymsg = bodymsg + "Line group id : " + lingroupid + "<br/>";
                bodymsg = bodymsg + "Line group name : " + lingroupname + "<br/>";
                bodymsg = bodymsg + "Model : " + model + "<br/>";
                bodymsg = bodymsg + "Machine id : " + machineid + "<br/>";
                bodymsg = bodymsg + "Machine name : " + machinename + "<br/>";
                bodymsg = bodymsg + "Partnumber : " + partnumber + "<br/>";
                bodymsg = bodymsg + "Notice : " + docnumber;


                try
                {
                    string emaillist = clsControlUI.getuserapprove("2", "1", partnumber);


                    clsControlUI.sendemail_delete_linegroup(lingroupid, partnumber, machineid, bodymsg, "Check sheet document waiting for approval.", emaillist);
                }
                catch
                {
                }
            }
            catch
            {


            }

            return "";
        }
        #endregion

        protected void Page_Load(object sender, EventArgs e)
        {

        }

        protected void btnback_Click(object sender, EventArgs e)
        {
            Response.Redirect("RegisterEquipment");
        }
    }
}
