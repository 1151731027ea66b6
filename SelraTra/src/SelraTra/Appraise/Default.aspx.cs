/*
 * Lists the signed-in member's activity registrations and handles deleting them. On a first
 * request, Page_Load either fills the repeater through Bind or, when method=delete, runs
 * delActivity. delActivity checks that the record belongs to WEBUserID, deletes it through the
 * manager for its type id, and writes back only the result code. GetCZString, GetRemark and
 * GetStatusName turn one row's status and type id values into link markup and display text. Type
 * ids 2 to 7 map to the same six edit pages, download methods and managers in every switch, so
 * adding a type means changing all three.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using COSystemLib.Base;

namespace SelraTra.Appraise
{
    public partial class Default : Common.BasePage
    {
        /// <summary>
        /// One manager per activity type. delActivity chooses among these six by type id 2 to 7,
        /// and each is created anew for every page instance.
        /// </summary>
        RegisterManager.Activity.AdvancedCommunity Community = new RegisterManager.Activity.AdvancedCommunity("Register_AdvancedCommunity");
        RegisterManager.Activity.AdvancedGarden Garden = new RegisterManager.Activity.AdvancedGarden("Register_AdvancedGarden");
        RegisterManager.Activity.AdvancedManager Manager = new RegisterManager.Activity.AdvancedManager("Register_AdvancedManager");
        RegisterManager.Activity.AdvancedServicer Servicer = new RegisterManager.Activity.AdvancedServicer("Register_AdvancedServicer");
        RegisterManager.Activity.IntegrityActivity Activity = new RegisterManager.Activity.IntegrityActivity("Register_IntegrityActivity");
        RegisterManager.Activity.ThemeActivity ThemeActivity = new RegisterManager.Activity.ThemeActivity("Register_ThemeActivity");
        protected void Page_Load(object sender, EventArgs e)
        {
            // Set on every request, postbacks included, before the branching below.
            LeftMenu1.MemberServices = MemberServices;

            // Postbacks skip both binding and deletion.
            if (!IsPostBack)
            {
                string method = PublicFuction.CNullToStr(Request["method"]);
                switch (method)
                {
                    case "delete":
                        // Both values come straight from the query string. delActivity ends the
                        // response, so Bind never runs on this path.
                        delActivity(Request["tid"], Request["id"]);
                        break;
                    default:
                        Bind();
                        break;
                }

            }

        }
        private void Bind()
        {
            // The raw value goes through CNullToInt, and only the value 6 changes the filter.
            int type = PublicFuction.CNullToInt(Request["type"]);

            // The filter text is appended to the query's where clause and also carries the
            // ordering, newest first. Type 6 records appear only when type=6 is requested, and all
            // other types appear otherwise.
            string strWhere = " and A.MemberID=" + WEBUserID + " and B.TypeId<>6 order by A.CreateDate Desc";
            if (type == 6)
                strWhere = " and A.MemberID=" + WEBUserID + " and B.TypeId=6 order by A.CreateDate Desc";

            System.Data.DataTable ResourceActivity = new RegisterManager.Activity.WebResourceActivity().GetResourceActivity(strWhere);//查询


            rptOrderBook.DataSource = ResourceActivity;
            rptOrderBook.DataBind();
        }
        public string GetCZString(object Ostatus, object Otid, object Orid, object Oid)
        {
            int status = PublicFuction.CNullToInt(Ostatus);
            string PathPrefix = SelraTra.Common.Util.PathPrefix;
            string czString = "修改";
            // Statuses 3 and 5 get a view-only label, and every other status gets an edit label.
            switch (status)
            {
                case 3:
                case 5:
                    czString = "查看";
                    break;
            }

            // A type id outside 2 to 7 keeps this relative default without PathPrefix, and downUrl
            // below stays empty.
            string url = "Appraise/IntegrityActivity.aspx";
            string tid = Otid.ToString();
            switch (tid)
            {
                case "2": url = PathPrefix.TrimEnd('/') + "/Appraise/AdvancedCommunity.aspx"; break;
                case "3": url = PathPrefix.TrimEnd('/') + "/Appraise/AdvancedGarden.aspx"; break;
                case "4": url = PathPrefix.TrimEnd('/') + "/Appraise/AdvancedManager.aspx"; break;
                case "5": url = PathPrefix.TrimEnd('/') + "/Appraise/AdvancedServicer.aspx"; break;
                case "6": url = PathPrefix.TrimEnd('/') + "/Appraise/IntegrityActivity.aspx"; break;
                case "7": url = PathPrefix.TrimEnd('/') + "/Appraise/ThemeActivity.aspx"; break;
            }

            string czUrl = "<a href=\"" + url + "?resourceId=" + Orid + "&id=" + Oid + "\" >" + czString + "</a>";
            // The delete link is offered for exactly the statuses that got the edit label. It
            // calls a client-side delActivity with the type id and record id as arguments.
            if (status != 3 && status != 5)
            {
                czUrl += "&nbsp;<a href=\"#\" onclick=\"delActivity(" + Otid + "," + Oid + ");\">删除</a>";
            }
            string downUrl = "";
            switch (tid)
            {
                case "2": downUrl = PathPrefix.TrimEnd('/') + "/Appraise/download.aspx?id=" + Oid + "&method=Community"; break;
                case "3": downUrl = PathPrefix.TrimEnd('/') + "/Appraise/download.aspx?id=" + Oid + "&method=Garden"; break;
                case "4": downUrl = PathPrefix.TrimEnd('/') + "/Appraise/download.aspx?id=" + Oid + "&method=Manager"; break;
                case "5": downUrl = PathPrefix.TrimEnd('/') + "/Appraise/download.aspx?id=" + Oid + "&method=Servicer"; break;
                case "6": downUrl = PathPrefix.TrimEnd('/') + "/Appraise/download.aspx?id=" + Oid + "&method=Integrity"; break;
                case "7": downUrl = PathPrefix.TrimEnd('/') + "/Appraise/download.aspx?id=" + Oid + "&method=Theme"; break;
            }
            // The download link is always appended, even when downUrl is empty.
            czUrl = czUrl + "&nbsp;<a href=\"" + downUrl + "\" target=\"_blank\">下载</a>";
            return czUrl;
        }
        /// <summary>
        /// 审核意见
        /// </summary>
        /// <param name="Ostatus"></param>
        /// <returns></returns>
        public string GetRemark(object Ostatus, object AuditRemark, object EndAuditRemark)
        {
            int status = PublicFuction.CNullToInt(Ostatus);
            // For example, status 5 or 6 shows EndAuditRemark, while status 1 to 4 shows
            // AuditRemark.
            if (status >= 5)
                return PublicFuction.CNullToStr(EndAuditRemark);
            else return PublicFuction.CNullToStr(AuditRemark);
        }
        /// <summary>
        /// 状态
        /// </summary>
        /// <param name="Ostatus"></param>
        /// <returns></returns>
        public string GetStatusName(object Ostatus)
        {
            int status = PublicFuction.CNullToInt(Ostatus);//上报状态[1:未上报，2:已上报待初审，3:待资料审核，4:初审未通过，5:审核通过，6:资料审核未通过
            switch (status)
            {
                case 1: return "未上报";
                case 2: return "已上报待初审";
                case 3: return "待资料审核";
                case 4: return "初审未通过";
                case 5: return "审核通过";
                case 6: return "资料审核未通过";
                // Unknown statuses display the same text as status 1.
                default: return "未上报";
            }
        }

        public void delActivity(string tid, string id)
        {
            // An empty id becomes 0 before conversion to Int64, so the lookup finds no row and the
            // request is refused.
            if (id == "") id = "0";

            System.Data.DataTable own = new RegisterManager.Activity.WebResourceActivity().Get(PublicFuction.CNullToInt64(id));
            // Ownership is decided by comparing MemberID as a string with WEBUserID. A missing row
            // counts as not owned.
            bool owns = own.Rows.Count > 0 && PublicFuction.CNullToStr(own.Rows[0]["MemberID"]) == WEBUserID;
            // When the record is owned, rc starts as a default ReturnCode and stays that way if
            // tid matches no case, in which case nothing is deleted.
            ReturnCode rc = owns ? new ReturnCode() : new ReturnCode(-1, "无权操作该记录");
            if (owns)
            switch (tid)
            {
                case "2":
                    rc = Community.Delete(id);
                    break;
                case "3":
                    rc = Garden.Delete(id);
                    break;
                case "4":
                    rc = Manager.Delete(id);
                    break;
                case "5":
                    rc = Servicer.Delete(id);
                    break;
                case "6":
                    rc = Activity.Delete(id);
                    break;
                case "7":
                    rc = ThemeActivity.Delete(id);
                    break;
            }
            // Clearing and then ending the response makes rc.Code the entire reply, with no page
            // markup around it.
            Response.Clear();
            Response.Write(rc.Code);
            Response.End();
        }
    }
}
