/*
 * Declares an empty frmCallData class in the CheckSheet namespace, with no members.
 */
using System.Web;

namespace CheckSheet
{
    public class frmCallData
    {
    }
}
