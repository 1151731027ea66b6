/*
 * Lists appraisal resources of kind 10600115 whose time window is still open, and helps the markup
 * turn each row's type ID into a link and a display name. Page_Load runs on every request,
 * postbacks included. It picks the filter from the type query parameter: 6 lists only type 6, and
 * any other value lists every type except 6. The markup calls GetUrl and GetTypeName per row with
 * raw column values.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using HumanResourceLib.Recruitting;
using COSystemLib.Base;

namespace SelraTra.UserControl
{
    public partial class AppraiseList : UserControlBase
    {
        protected System.Data.DataTable list = null;
        protected void Page_Load(object sender, EventArgs e)
        {
            HumanResourceLib.Recruitting.Resource ctlResource = new HumanResourceLib.Recruitting.Resource();
            int type = PublicFuction.CNullToInt(Request["type"]);
            // LimitDay 0 means no end. Otherwise StartDate plus LimitDay days is compared with
            // today as yyyy-mm-dd text (style 120). A resource starting on day 1 with LimitDay 10
            // stays listed through day 11 inclusive.
            string strWhere = " and  A.KindId = '10600115' and A.TypeId<>6 and (A.LimitDay=0 or Convert(VARCHAR(10),DATEADD(day,A.LimitDay,A.StartDate),120)>=Convert(VARCHAR(10),getDate(),120))";
            if (type == 6)
                strWhere = " and  A.KindId = '10600115' and A.TypeId=6 and (A.LimitDay=0 or Convert(VARCHAR(10),DATEADD(day,A.LimitDay,A.StartDate),120)>=Convert(VARCHAR(10),getDate(),120))";
            list = ctlResource.QueryList(strWhere);
        }

        /// <summary>
        /// Example: type 2 and ID 15 with PathPrefix "/app/" give
        /// "/app/Appraise/AdvancedCommunity.aspx?resourceId=15".
        /// </summary>
        public string GetUrl(object oTypeID, object oID)
        {
            string baseUrl = Common.Util.PathPrefix;
            switch (PublicFuction.CNullToStr(oTypeID))
            {
                case "2":
                    // TrimEnd drops the prefix's trailing slashes so the path joins with exactly
                    // one.
                    return baseUrl.TrimEnd('/') + "/Appraise/AdvancedCommunity.aspx?resourceId=" + oID;
                case "3":
                    return baseUrl.TrimEnd('/') + "/Appraise/AdvancedGarden.aspx?resourceId=" + oID;
                case "4":
                    return baseUrl.TrimEnd('/') + "/Appraise/AdvancedManager.aspx?resourceId=" + oID;
                case "5":
                    return baseUrl.TrimEnd('/') + "/Appraise/AdvancedServicer.aspx?resourceId=" + oID;
                case "6":
                    return baseUrl.TrimEnd('/') + "/Appraise/IntegrityActivity.aspx?resourceId=" + oID;
                case "7":
                    return baseUrl.TrimEnd('/') + "/Appraise/ThemeActivity.aspx?resourceId=" + oID;
                // Type 1 and any unknown type get "#", so the link goes nowhere.
                default:
                    return "#";
            }
        }

        /// <summary>
        /// Maps types 1 to 7, one more than GetUrl, and returns an empty name for anything else.
        /// The texts for 6 and 7 end with a space.
        /// </summary>
        public string GetTypeName(object oTypeID)
        {
            switch (PublicFuction.CNullToStr(oTypeID))
            {
                case "1":
                    return "企业发展情况报告";
                case "2":
                    return "市优住宅小区";
                case "3":
                    return "市优大厦、工业区";
                case "4":
                    return "市优项目经理";
                case "5":
                    return "市优服务能手";
                case "6":
                    return "诚信承诺 ";
                case "7":
                    return "与业主同心主题活动 ";
                default:
                    return "";
            }
        }

    }
}
