/*
 * Handles the personnel section of a member's credit report, for the member whose ID is in the
 * session. A request with method=save takes the posted form and refuses it with a JSON error when
 * the member's existing main record for that id and resource is not in status 3, 4 or 5. Otherwise
 * it saves the form, writes an operation log and answers with JSON holding the main record ID. Any
 * other request with an id loads that record for display, switches to read-only mode outside those
 * statuses and turns away members who did not create it. The markup then reads its fields through
 * GetValue.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data;
using RegisterManager.Activity;
using Newtonsoft.Json;
using COSystemLib;
using COSystemLib.Base;
using COSystemLib.Ado;
using AjaxPro;

namespace SelraTra.NorsalixCreditPlatform
{
    public partial class CreditInfoPersonnelInfo : Common.BasePage
    {
        /// <summary>
        /// Report record loaded by Page_Load when an id is given; GetValue reads its columns while
        /// isGet is true.
        /// </summary>
        protected DataRow row;
        protected DataRow row2;
        protected DataRow row3;

        private CompanyDeveloperInfo developBll = new CompanyDeveloperInfo();
        private CreditInfoProject creditInfoBll = new CreditInfoProject();
        /// <summary>
        /// Set only on the id branch of Page_Load; it makes GetValue read from row instead of row2.
        /// </summary>
        private bool isGet = false;
        private bool isGet2 = false;
        private bool isGet3 = false;
        protected string id = string.Empty;
        /// <summary>
        /// Taken from the query string, but overwritten with "view" when the loaded record's
        /// ReportingStatus is outside 3, 4 and 5.
        /// </summary>
        protected string type = string.Empty;
        protected string UserID = string.Empty;
        protected string ManagerJob = "";
        protected string resourceid = string.Empty;
        /// <summary>
        /// Allowed upload extensions joined by '|', each with the leading dot as Path.GetExtension
        /// returns it.
        /// </summary>
        protected string fileTypes = ".zip|.rar|.xlsx|.xls|.doc|.docx|.txt|.pdf|.jpg|.jpeg|.png|.gif";

        protected override void OnInit(EventArgs e)
        {
            if (Session["WEBUserID"] == null)
            {
                base.OnInit(e);
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            AjaxPro.Utility.RegisterTypeForAjax(typeof(CreditInfoPersonnelInfo));

            string memberID = string.Empty;
            // The page expects WEBUserID in the session; without it ToString throws before any
            // branch runs.
            memberID = Session["WEBUserID"].ToString();

            UserID = memberID;
            string method = Request.QueryString["method"]; 
            id = Request.QueryString["id"];
            type = Request.QueryString["type"];
            resourceid = Request.QueryString["resourceid"];
            if (isGet == true && row != null)
            {
                if (row["ReportingStatus"].ToString() != "3")
                    type = "view";
            }
            // Save requests answer with JSON and end the response, so no page markup is rendered
            // for them.
            if (method == "save")
            {
                string _id = Request.QueryString["id"];
                // The resource ID for saving comes from the posted form, while the record id comes
                // from the query string.
                string _resourceid = Request.Form["resourceid"];
                int _status = PublicFuction.CNullToInt(Request.Form["status"]);
                DataTable dt =  creditInfoBll.GetCreditInfoReportingMain(_id, _resourceid, memberID);
                if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
                {
                    string[] strArrayStatus = new string[] { "3", "4", "5" };
                    // Only a record already in status 3, 4 or 5 may be saved over; any other
                    // status, such as 0, gets result -1. When no record is found the save goes
                    // ahead.
                    if (!strArrayStatus.Contains(dt.Rows[0]["ReportingStatus"].ToString()))
                    {
                        Response.Write(JsonConvert.SerializeObject(new
                        {
                            result = -1,
                            message = "已存在预填报信息！"
                        }));
                        // Response.End stops the request here by aborting the thread, so the save
                        // below never runs after this error.
                        Response.End();
                    }
                }
                DataTable dtReturn = creditInfoBll.SaveCreditInfoPersonnelInfo(Request.Form, id, _resourceid,_status,memberID);
                // Assumes the save returns at least one row; its MainID is logged and sent back as
                // the message.
                string _Mainid = dtReturn.Rows[0]["MainID"].ToString();                
                creditInfoBll.AddDevelopOperateLogs(memberID, _Mainid, ProjectLogType.Forwarding, "提交填报信息-企业人员信息");
                Response.Write(JsonConvert.SerializeObject(new
                {
                    result = 200,
                    message = _Mainid
                }));
                Response.End();
            }
            else if (!string.IsNullOrEmpty(id))
            {
                isGet = true;
                DataTable dt = creditInfoBll.GetCreditInfoReportingInfoById(id);
                if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
                {
                    row = dt.Rows[0];
                    string[] strArrayStatus = new string[] { "3", "4", "5" };
                    if (!strArrayStatus.Contains(dt.Rows[0]["ReportingStatus"].ToString()))
                        type = "view";
                    // Only the member who created the record may open it; anyone else gets a
                    // script alert and a redirect to TrainingReg.
                    if (PublicFuction.CNullToStr(row["CreateMemberID"]) != memberID)
                    {
                        // An application at the site root has ApplicationPath "/", which is
                        // dropped so the URL becomes "/TrainingReg" rather than "//TrainingReg".
                        string appPath = Request.ApplicationPath == "/" ? "" : Request.ApplicationPath;
                        Response.Write("<script type='text/javascript'>alert('你没有操作的权限！');");
                        Response.Write("window.location='" + appPath + "/TrainingReg'");
                        Response.Write("</script>");
                        Response.End();
                    }
                    hidID.Value = row["ID"].ToString();
                }                    
            }
        }

        /// <summary>
        /// Returns the named column of row as text, or an empty string when no row was found; with
        /// isGet false it falls back to row2, and only when isGet2 is set and the column exists.
        /// </summary>
        protected string GetValue(string colName)
        {
            if (isGet == true)
            {
                if (row != null)
                {
                    return PublicFuction.CNullToStr(row[colName]);
                }
            }
            else
            {
                string value = "";
                if (isGet2 == true)
                {
                    if (row2 != null)
                    {
                        if (row2.Table.Columns.Contains(colName) && row2.Table.Columns.IndexOf(colName) >= 0)
                            value = PublicFuction.CNullToStr(row2[colName]);
                    }
                }
                return value;
            }
            return "";
        }

        /// <summary>
        /// Like GetValue(colName) but with a default: type 1 gives "0", type 2 gives "0.00",
        /// anything else "". A cell from row is returned only when non-empty, so an empty amount
        /// asked for with type 2 shows "0.00".
        /// </summary>
        protected string GetValue(string colName, int type)
        {
            string value = "";
            if (type == 1)
            {
                value = "0";
            }
            else if (type == 2)
            {
                value = "0.00";
            }
            if (isGet == true)
            {
                if (row != null)
                {
                    if (PublicFuction.CNullToStr(row[colName]).Length > 0)
                        return PublicFuction.CNullToStr(row[colName]);
                }
            }
            else
            {
                if (isGet2 == true)
                {
                    if (row2 != null)
                    {
                        if (row2.Table.Columns.Contains(colName) && row2.Table.Columns.IndexOf(colName) >= 0)
                            value = PublicFuction.CNullToStr(row2[colName]);
                    }
                }
            }
            return value;
        }
    }
}
