/*
 * Loads the signed-in member's credit filing on the first request and copies its id, status and
 * audit remark into fields the page markup reads. Only when that status is "2" does it also load
 * the member's project list and rating records. Two static helpers turn status bytes into display
 * labels.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using SelraTra.Common;
using RegisterManager.Activity;
using COSystemLib.Base;

namespace SelraTra.NorsalixCreditPlatform
{
    public partial class CreditCenter : BasePage
    {
        CreditInfoProject creditInfoBll = new CreditInfoProject();
        /// <summary>
        /// 申报列表(此表有记录表示已填报)
        /// </summary>
        protected DataTable PreList = null;
        protected string id = "0";
        /// <summary>
        /// 状态（1：已上报待审核 2：已通过 3：未通过）
        /// </summary>
        protected string ReportingStatus = "0";
        /// <summary>
        /// 审核意见
        /// </summary>
        protected string AuditRemark = "";
        /// <summary>
        /// 项目列表（审核通过后查看）
        /// </summary>
        protected DataTable MainList = null;
        /// <summary>
        /// 评级记录
        /// </summary>
        protected DataTable RatingRecordList = null;

        protected void Page_Load(object sender, EventArgs e)
        {
            // On postback nothing is reloaded, so the fields keep their defaults ("0", "0", "",
            // null).
            if (!IsPostBack)
            {
                string userId = Session["WEBUserID"].ToString();
                PreList = creditInfoBll.GetCreditInfoPreByMemberId(userId);
                // Only the first row is read. With no rows, ReportingStatus stays "0", so the
                // approved branch below is skipped.
                if (PreList != null && PreList.Rows != null && PreList.Rows.Count > 0)
                {
                    id = PreList.Rows[0]["id"].ToString();
                    ReportingStatus = PreList.Rows[0]["ReportingStatus"].ToString();
                    AuditRemark = PreList.Rows[0]["AuditRemark"].ToString();
                }
                //审核通过取最新一次信息
                if (ReportingStatus == "2")
                {
                    MainList = creditInfoBll.GetCreditInfoReportingMainByMemberId(userId);
                    RatingRecordList = creditInfoBll.GetCreditInfoReportingRecordByMemberId(userId);
                }
            }
        }

        /// <summary>
        /// Maps filing status codes. Any other value, including 0, yields an empty string.
        /// </summary>
        public static string GetReportingStatusName(byte status)
        {
            switch (status)
            {
                case 1:
                    return "已上报待审核";
                case 2:
                    return "审核通过";
                case 3:
                    return "审核不通过";
                default:
                    return "";
            }
        }

        /// <summary>
        /// Rating records use their own codes. 0 and 1 both show as pending, 4 means rejected, and
        /// 3 falls to the empty default.
        /// </summary>
        public static string GetRatingRecordStatusName(byte status)
        {
            switch (status)
            {
                case 0:
                case 1:
                    return "待审核";
                case 2:
                    return "审核通过";
                case 4:
                    return "审核不通过";
                default:
                    return "";
            }
        }
    }
}
