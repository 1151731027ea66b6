/*
 * Resolves the member's main credit-report record for the reporting index page and exposes it as
 * row only when the session member created it.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Data;
using SelraTra.Common;
using RegisterManager.Activity;
using Newtonsoft.Json;
using COSystemLib;
using COSystemLib.Base;
using COSystemLib.Ado;
namespace SelraTra.NorsalixCreditPlatform
{
    public partial class FillIndex : BasePage
    {
        private CreditInfoProject creditInfoBll = new CreditInfoProject();
        protected DataRow row;
        protected DataTable PreList = null;
        protected string id = string.Empty;
        protected string resourceid = string.Empty;
        protected void Page_Load(object sender, EventArgs e)
        {
            id = Request.QueryString["id"];
            resourceid = Request.QueryString["resourceid"];
            // A missing id or "0" is looked up from resourceid and the session member, which must
            // be present or ToString throws; if nothing is found, id stays as given.
            if (string.IsNullOrWhiteSpace(id) || id == "0")
            {
                DataTable dt = creditInfoBll.GetMainIDByResourceIDAndUserID(resourceid, Session["WEBUserID"].ToString());
                if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
                {
                    id = dt.Rows[0]["ID"].ToString();
                }
            }
            DataTable dt2 = creditInfoBll.GetCreditInfoReportingInfoById(id);
            // A record created by another member leaves row null instead of causing a redirect, so
            // the markup sees no record.
            if (dt2 != null && dt2.Rows != null && dt2.Rows.Count > 0
                && PublicFuction.CNullToStr(dt2.Rows[0]["CreateMemberID"]) == PublicFuction.CNullToStr(Session["WEBUserID"]))
            {
                row = dt2.Rows[0];
            }
        }
    }
}
