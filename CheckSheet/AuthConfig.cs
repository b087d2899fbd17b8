/*
 * Exposes an empty registration hook: calling RegisterOpenAuth configures nothing.
 */
using System.Web;

namespace CheckSheet
{
    internal static class AuthConfig
    {
        public static void RegisterOpenAuth()
        {
        }
    }
}
