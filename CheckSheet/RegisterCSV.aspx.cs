/*
 * Code-behind for a CSV upload and download page; on the server it has only a back button that
 * redirects to Menusetting and an upload-complete handler.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.Services;
using System.Data.SqlClient;
using System.Data.Common;
using System.Web.Configuration;
using AjaxControlToolkit;
using System.Web.UI.WebControls.WebParts;

namespace CheckSheet
{
    public partial class RegisterCSV : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }
        /// <summary>
        /// Does nothing with the uploaded file.
        /// </summary>
        protected void FileUploadComplete(object sender, AsyncFileUploadEventArgs e)
        {
          
        }


        protected void btnback_Click(object sender, EventArgs e)
        {
            Response.Redirect("Menusetting");
        }
    }
}
