/*
 * Ties each page's view state to a per-browser token, so that a postback carrying view state from
 * another browser or user is rejected. Page_Init reuses the token from a cookie, or creates one
 * and sets the cookie, stores it in _antiXsrfTokenValue and Page.ViewStateUserKey, and hooks
 * master_Page_PreLoad. On a first request that handler writes the token and user name into
 * ViewState. On a postback it compares them and throws on any difference.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace CheckSheet
{
    public class SiteMaster : MasterPage
    {
        private const string AntiXsrfTokenKey = "__AntiXsrfToken";
        private const string AntiXsrfUserNameKey = "__AntiXsrfUserName";
        /// <summary>
        /// Set in Page_Init and read in master_Page_PreLoad, so the check depends on Page_Init
        /// running first within the same request.
        /// </summary>
        private string _antiXsrfTokenValue;
        protected System.Web.UI.WebControls.TextBox txtPubFilter;
        protected System.Web.UI.WebControls.Button btnclose;
        protected System.Web.UI.WebControls.Label lbluserid;
        protected System.Web.UI.WebControls.Label lblfullname;
        protected System.Web.UI.WebControls.Label lblposition;
        protected System.Web.UI.WebControls.ContentPlaceHolder MainContent;

        protected void Page_Init(object sender, EventArgs e)
        {
            // The code below helps to protect against XSRF attacks
            var requestCookie = Request.Cookies[AntiXsrfTokenKey];
            Guid requestCookieGuidValue;
            // Only a cookie value that parses as a Guid is reused; a missing or malformed cookie
            // falls through to issuing a fresh token.
            if (requestCookie != null && Guid.TryParse(requestCookie.Value, out requestCookieGuidValue))
            {
                // Use the Anti-XSRF token from the cookie
                _antiXsrfTokenValue = requestCookie.Value;
                Page.ViewStateUserKey = _antiXsrfTokenValue;
            }
            else
            {
                // Generate a new Anti-XSRF token and save to the cookie
                _antiXsrfTokenValue = Guid.NewGuid().ToString("N");
                Page.ViewStateUserKey = _antiXsrfTokenValue;

                var responseCookie = new HttpCookie(AntiXsrfTokenKey)
                {
                    HttpOnly = true,
                    Value = _antiXsrfTokenValue
                };
                // The cookie is marked Secure only when forms authentication requires SSL and this
                // request arrived over HTTPS.
                if (FormsAuthentication.RequireSSL && Request.IsSecureConnection)
                {
                    responseCookie.Secure = true;
                }
                Response.Cookies.Set(responseCookie);
            }

            Page.PreLoad += master_Page_PreLoad;
        }

        protected void master_Page_PreLoad(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // Set Anti-XSRF token
                ViewState[AntiXsrfTokenKey] = Page.ViewStateUserKey;
                // A null name is stored as empty, the same way the postback comparison treats it,
                // so anonymous users still pass the check.
                ViewState[AntiXsrfUserNameKey] = Context.User.Identity.Name ?? String.Empty;
            }
            else
            {
                // Validate the Anti-XSRF token
                if ((string)ViewState[AntiXsrfTokenKey] != _antiXsrfTokenValue
                    || (string)ViewState[AntiXsrfUserNameKey] != (Context.User.Identity.Name ?? String.Empty))
                {
                    throw new InvalidOperationException("Validation of Anti-XSRF token failed.");
                }
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }

}
