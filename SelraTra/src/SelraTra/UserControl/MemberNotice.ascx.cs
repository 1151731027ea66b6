/*
 * Loads the notices the session member may see: those whose PowerType lists the member's type and
 * whose validity window covers the current time. The protected list field stays null when no
 * member row is found.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using RegisterManager.CompanyMember;
using COSystemLib.Base;

namespace SelraTra.UserControl
{
    public partial class MemberNotice : UserControlBase
    {
        protected System.Data.DataTable list = null;
        protected void Page_Load(object sender, EventArgs e)
        {
            CompanyMember_Message mMerssage = new CompanyMember_Message();
            CompanyMember cMember = new CompanyMember();
            // WEBUserID comes from UserControlBase.
            DataTable dt = cMember.GetCompanyMember(WEBUserID.ToString());
            if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
            {
                DataRow r = dt.Rows[0];
                // Quotes are doubled so the member type stays inside its SQL literal.
                string memberType = PublicFuction.CNullToStr(r["MemberType"]);
                int recordCount = 0;
                // A comma is appended to both sides. Member type "2" is then found as "2," in
                // PowerType "1,2,". A notice is listed from StartDate until StartDate plus
                // validDays.
                list = mMerssage.GetByQuery(1000, 0, " and charindex('" + memberType.Replace("'", "''") + ",',A.PowerType+',')>0 and A.StartDate<=getdate() and dateadd(dd,validDays,startDate)>getdate()", null, out recordCount);
            }

        }
    }
}
