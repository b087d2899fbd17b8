/*
 * RegisterOpenAuth does nothing: its body is empty.
 */
using System.Web;

namespace ALPHA.App_Start
{
    internal static class AuthConfig
    {
        public static void RegisterOpenAuth()
        {
        }
    }
}
