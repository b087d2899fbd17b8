// Stand-in for the AjaxControlToolkit package, which NuGet does not serve here.
// Only the members the applications use: ToolkitScriptManager (a plain ScriptManager),
// AsyncFileUpload (a file upload that raises UploadedComplete when a file is posted back)
// and AsyncFileUploadEventArgs.
using System;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace AjaxControlToolkit
{
    public class ToolkitScriptManager : ScriptManager
    {
    }

    public class AsyncFileUploadEventArgs : EventArgs
    {
        public AsyncFileUploadEventArgs(string fileName, int fileSize)
        {
            FileName = fileName;
            FileSize = fileSize;
        }

        public string FileName { get; private set; }

        public int FileSize { get; private set; }
    }

    public class AsyncFileUpload : FileUpload
    {
        public event EventHandler<AsyncFileUploadEventArgs> UploadedComplete;

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (Page.IsPostBack && HasFile && UploadedComplete != null)
                UploadedComplete(this, new AsyncFileUploadEventArgs(FileName, PostedFile.ContentLength));
        }
    }
}
