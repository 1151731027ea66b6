/*
 * Handles a credit application page: the method parameter sends the request to a JSON save of
 * basic data, a JSON save of the recommendation file, or, by default, page rendering. Each path
 * checks IsMyCredit on ActivityID: saves of another user's record are refused, and rendering
 * treats such a record as ID 0. Rendering fills two select lists from system parameters,
 * serializes the basic record into BasicJson, and hides the editing controls when the status is
 * not 1.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using System.Data;
using RegisterManagerLib;
using COSystemLib.Base;
using COSystemLib.Ado;
using System.Web.Script.Serialization;
using COSystemLib;
using Newtonsoft.Json;

namespace SelraTra.Credit
{
    public partial class CreditRegisterFirst : Page
    {
        protected Literal OldCreditTypeList;
        protected Literal CreditTypeList;
        protected HtmlGenericControl divUpload;
        protected HtmlInputButton btnSave;
        protected HtmlInputButton btnNext;

        RegisterCreditInfo cBll = new RegisterCreditInfo();
        /// <summary>
        /// Set by getLsit from the basic record; stays "{}" on the two save paths.
        /// </summary>
        public string BasicJson = "{}";

        protected void Page_Load(object sender, EventArgs e)
        {
            string method = PublicFuction.CNullToStr(Request["method"]);
            switch (method)
            {
                case "save":
                    SaveBasic();
                    break;
                case "saveFile":
                    SaveFile();
                    break;
                default:
                    getLsit();
                    break;

            }

        }

        public void SaveBasic()
        {
            var ID = PublicFuction.CNullToInt64(Request["ActivityID"]);
            // An ActivityID of 0 or less skips the ownership check; SaveBasic takes ID by ref, and
            // whatever ID it leaves is returned as ActivityID.
            var rc = ID > 0 && !cBll.IsMyCredit(ID) ? new ReturnCode(-1, "无权操作该记录") { Message = "无权操作该记录" } : cBll.SaveBasic(Request.Form, ref ID);
            Response.Clear();
            Response.Write(JsonConvert.SerializeObject(new
            {
                Code = rc.Code,
                Message = rc.Message,
                ActivityID = ID
            }));
            // Clear and End make the JSON object the entire response.
            Response.End();
        }

        public void SaveFile()
        {
            var ID = PublicFuction.CNullToInt64(Request["ActivityID"]);
            var RecommenFile = PublicFuction.CNullToStr(Request["RecommenFile"]);
            // Unlike SaveBasic, ownership is checked for every ID, including 0.
            var res = cBll.IsMyCredit(ID) ? cBll.SaveRecommenFile(RecommenFile, ID) : new ReturnCode(-1, "无权操作该记录") { Message = "无权操作该记录" };
            Response.Clear();
            Response.Write(JsonConvert.SerializeObject(res));
            Response.End();
        }

        public void getLsit()
        {
            string OldCreditTypeListValue = "";
            SystemParamValue sparm = new SystemParamValue();
            DataTable dt = sparm.queryParam(10750006);   //申报类型
            foreach (DataRow dr in dt.Rows)
            {
                var intParamValueID = PublicFuction.CNullToInt(dr["ParamValueID"]);
                OldCreditTypeListValue += "<option value=\"" + intParamValueID + "\">" + dr["ParamValueName"] + "</option>";
            }
            OldCreditTypeList.Text = "<select id=\"OldCreditType\" name=\"OldCreditType\">" + OldCreditTypeListValue + "</select>";

            string CreditTypeListValue = "";
            var dtType = sparm.queryParam(10750004);    //类别
            foreach (DataRow dr in dtType.Rows)
            {
                var intParamValueID = PublicFuction.CNullToInt(dr["ParamValueID"]);
                // Rows whose ParamValueID is 0 are left out of the category list.
                if (intParamValueID != 0)
                    CreditTypeListValue += "<option value=\"" + intParamValueID + "\">" + dr["ParamValueName"] + "</option>";
            }
            CreditTypeList.Text = "<select id=\"CreditType\" name=\"CreditType\">" + CreditTypeListValue + "</select>";

            var ActivityID = PublicFuction.CNullToInt64(Request["ActivityID"]);
            // Another user's record is replaced by ID 0 before the query.
            if (!cBll.IsMyCredit(ActivityID)) ActivityID = 0;    //别人的申报不显示
            var dtBasic = cBll.getBasicList(" and a.WebResourceActivityID=" + ActivityID);
            BasicJson = PublicFunction.Data2JsonNew(dtBasic);

            if (dtBasic != null && dtBasic.Rows.Count > 0)    //判断是否有创建记录
            {
                var status = PublicFuction.CNullToInt64(dtBasic.Rows[0]["status"]);
                var statusname = sparm.getParamValueName("10750001", status);

                var IsAdmin = PublicFuction.CNullToInt(Request["IsAdmin"]);
                // Only IsAdmin=1 together with a back-office UserID session keeps the controls
                // unchanged; otherwise a status other than 1 hides save and upload and shows Next.
                if (IsAdmin != 1 || Session["UserID"] == null)    //管理员须后台登录
                {
                    if (status != 1)
                    {
                        btnSave.Visible = false;
                        divUpload.Visible = false;
                        btnNext.Visible = true;
                    }
                }
            }
            else
            {
                // With no record, the upload area is hidden.
                divUpload.Visible = false;
            }
        }

    }
}
