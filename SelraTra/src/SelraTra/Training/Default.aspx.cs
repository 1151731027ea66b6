/*
 * On each load, logs the current member's service codes and hands the same MemberServices value to
 * all three left-menu controls. Any failure is logged and rethrown.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using COSystemLib.Log;

namespace SelraTra.Training
{
    public partial class Default : Common.BasePage
    {
        private ILogger dbLog = new DBLogger();
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                if (MemberServices.Length > 0)
                {
                    // Join<char> places a dash between single characters, so a value "ABC" is
                    // logged as "A-B-C".
                    dbLog.LogDebugTime(string.Join<char>("-", MemberServices));
                }
                else
                {
                    dbLog.LogDebugTime("no data");
                }
                // All three menus receive the same value, whichever of them the page markup shows.
                LeftMenu1.MemberServices = MemberServices;
                NorsalixLeftMenu1.MemberServices = MemberServices;
                HfLeftMenu1.MemberServices = MemberServices;
            }
            catch (Exception ex)
            {
                dbLog.LogException("error", ex);
                throw ex;
            }
        }
    }
}
