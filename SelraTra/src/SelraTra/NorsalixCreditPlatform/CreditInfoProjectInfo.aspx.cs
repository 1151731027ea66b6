/*
 * Serves a credit-info reporting record page to the signed-in member, plus two AjaxPro calls the
 * page uses. Page_Load works out the record id, loads the record and publishes it through row,
 * isGet and type only when the session member created it. GetEditHonorFileList returns an
 * honor-file list only after checking the session and the file's link to the record's projects.
 * uploadFile hands out a new file id.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Data;
using RegisterManager.Activity;
using Newtonsoft.Json;
using COSystemLib;
using COSystemLib.Base;
using COSystemLib.Ado;
using AjaxPro;
using RalleDex.SelraTra.Common;

namespace SelraTra.NorsalixCreditPlatform
{
    public partial class CreditInfoProjectInfo : Common.BasePage
    {
        protected string webResourceActivityID;
        protected DataRow row;
        protected DataRow row2;
        protected DataRow row3;
        private CreditInfoProject creditInfoBll = new CreditInfoProject();
        private bool isGet = false;
        protected string origin = "";
        protected string jumptype = "";
        private bool isGet2 = false;
        private bool isGet3 = false;
        protected string id = string.Empty;
        protected string resourceid = string.Empty;
        protected string type = string.Empty;
        protected string UserID = string.Empty;
        protected string ManagerJob = "";
        protected string HonorFileID = "";
        protected override void OnInit(EventArgs e)
        {
            if (Session["WEBUserID"] == null)
            {
                base.OnInit(e);
            }
        }
        protected void Page_Load(object sender, EventArgs e)
        {
            AjaxPro.Utility.RegisterTypeForAjax(typeof(CreditInfoProjectInfo));
            id = Request.QueryString["id"];
            resourceid = Request.QueryString["resourceid"];
            if (string.IsNullOrWhiteSpace(id) || id == "0")
            {
                // With no id, or id "0", the record is looked up by resourceid and the session
                // member, and the first row's ID is used; if nothing is found, id keeps its query
                // value.
                DataTable dt = creditInfoBll.GetMainIDByResourceIDAndUserID(resourceid,Session["WEBUserID"].ToString());
                if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
                {
                    id = dt.Rows[0]["ID"].ToString();
                }
            }
            origin = HelpFunction.DecodeBase64("utf-8", Request.QueryString["origin"]);
            DataTable dt2 = creditInfoBll.GetCreditInfoReportingInfoById(id);
            // The record is exposed only when its CreateMemberID matches the session member, both
            // read through CNullToStr.
            if (dt2 != null && dt2.Rows != null && dt2.Rows.Count > 0
                && PublicFuction.CNullToStr(dt2.Rows[0]["CreateMemberID"]) == PublicFuction.CNullToStr(Session["WEBUserID"]))
            {
                isGet = true;
                row = dt2.Rows[0];
                string[] strArrayStatus = new string[] { "3", "4", "5" };
                // Statuses "3", "4" and "5" leave type empty; any other status, such as "1", sets
                // type to "view".
                if (!strArrayStatus.Contains(dt2.Rows[0]["ReportingStatus"].ToString()))
                    type = "view";
            }
        }
        /// <summary>
        /// 加载数据 ajax 请求
        /// </summary>
        [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
        public string GetEditHonorFileList(string MainID, string FileID)
        {
            DataTable dt = creditInfoBll.GetCreditInfoReportingInfoById(MainID);
            System.Web.SessionState.HttpSessionState session = HttpContext.Current.Session;
            //会员只看自己上报中项目的荣誉附件，后台登录看任一上报的
            if (dt != null && dt.Rows != null && dt.Rows.Count > 0
                && (session["UserID"] != null || session["WEBUserID"] != null && PublicFuction.CNullToStr(dt.Rows[0]["CreateMemberID"]) == session["WEBUserID"].ToString())
                && creditInfoBll.GetProjectsByMainID(MainID).Select("HonorFile='" + PublicFuction.CNullToInt64(FileID) + "'").Length > 0)
            {
                // Statuses "0", "1" and "2" get the view list; every other status gets the edit
                // list.
                if (dt.Rows[0]["ReportingStatus"].ToString() == "0" ||
                    dt.Rows[0]["ReportingStatus"].ToString() == "1" ||
                    dt.Rows[0]["ReportingStatus"].ToString() == "2")
                    return new SystemFile().GetEditListNewView(PublicFuction.CNullToInt64(FileID));
                else
                    return new SystemFile().GetEditListNew(PublicFuction.CNullToInt64(FileID));
            }
            else
                return "";
        }

        [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
        public string uploadFile()
        {
            // A new file id is allocated on each call and returned as escaped text.
            long _fileid = new SystemFile().getFileId();
            return PublicFunction.escape(PublicFuction.CNullToStr(_fileid));
        }
    }
}
