/*
 * Lists the logged-in member's credit records in a repeater and handles an optional delete request
 * that arrives on the same page. Page_Load first looks at the method parameter. For "del" it runs
 * DelActivityInfo, which writes JSON and ends the response, so nothing is bound. Otherwise it
 * hands the member's services to the left menu and binds the list. The public helpers take raw row
 * values as objects and turn them into action-link HTML, a status name and a date string;
 * GetCZString also reads the most recent check remark for the review stage implied by the row's
 * status.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Newtonsoft.Json;
using COSystemLib.Base;

namespace SelraTra.Credit
{
    public class Default :SelraTra.Common.BasePage
    {
        protected SelraTra.UserControl.LeftMenu LeftMenu1;
        protected RalleDex.SelraTra.UserControl.CreditList CreditList1;
        protected System.Web.UI.WebControls.Repeater rptCredit;

        COSystemLib.Ado.SystemParamValue pBll = new COSystemLib.Ado.SystemParamValue();
        RegisterManagerLib.RegisterCreditInfo bll = new RegisterManagerLib.RegisterCreditInfo();

         protected void Page_Load(object sender, EventArgs e)
        {

            // Any method value other than "del" falls through to the default branch, so a normal
            // page request only binds the list.
            string method = PublicFuction.CNullToStr(Request["method"]);
            switch (method)
            {
                case "del":
                    // DelActivityInfo ends the response with Response.End, so on a delete request
                    // the menu setup and Bind below do not run.
                    DelActivityInfo();
                    break;
                default:
                    break;
            }
            // The menu needs the member's services assigned before the page renders, so this
            // happens on every non-delete load.
            LeftMenu1.MemberServices = this.MemberServices;
            Bind();
        }

         private void Bind()
         {
             // The filter text is appended to the list query, which limits the rows to those whose
             // MemberID equals the logged-in WEBUserID.
             DataTable dt = bll.getCreditList(" and a.MemberID =" + WEBUserID);

             rptCredit.DataSource = dt;
             rptCredit.DataBind();
         }


         /// <summary>
         /// Builds the links for one row. By default it produces a view link; when the check status
         /// is 1, that link is replaced by edit and delete links. In every case a progress link
         /// follows, carrying the effective status and the latest remark for the matching review
         /// stage.
         /// </summary>
         public string GetCZString(object OID,object ORID, object OCheckStatus, object OBulletin)
         {
             //查看
             string str = "<a href=\"#\" onclick=\"SeeBasicInfo(" + OID + "," + ORID + ");return false;\">查看</a>";
             long LongcheckStatus = PublicFuction.CNullToInt64(OCheckStatus);

             string reStr = pBll.getParamValueName("10750001", LongcheckStatus);

             //修改和删除
             if (LongcheckStatus == 1L)
             {
                 str = "<a href=\"#\" onclick=\"EditBasicInfo(" + OID + "," + ORID + ");return false;\">修改</a>";
                 str += " <a href=\"#\" onclick=\"DelActivityInfo(this," + OID + "," + ORID + ");return false;\">删除</a>";
             }
             int Bulletin = PublicFuction.CNullToInt(OBulletin);
             // A bulletin flag of 1 overrides the status with 99 for the progress link. 99 matches
             // none of the stage pairs below, so StatusLevel stays 0 for it.
             if (Bulletin == 1) LongcheckStatus =99L;
             
             int StatusLevel = 0;
             string AdditionalCheckOpinion = "";
             // Each pair of statuses maps to one review StatusLevel; for example, status 7 or 8
             // gives 3 and status 5 or 6 gives 11. Any other status leaves StatusLevel at 0.
             if (LongcheckStatus == 3L || LongcheckStatus == 4L)
                 StatusLevel = 2;    //市场监管(部内受理)管理人员                      
             else if (LongcheckStatus == 7L || LongcheckStatus == 8L)
                 StatusLevel = 3;  //  市场监管(部内审核) 管理人员                      
             else if (LongcheckStatus == 9L || LongcheckStatus == 10L)
                 StatusLevel = 7;    //部门主管                      
             else if (LongcheckStatus == 11L || LongcheckStatus == 12L)
                 StatusLevel = 9;    //部领导                      
             else if (LongcheckStatus == 5L || LongcheckStatus == 6L)
                 StatusLevel = 11;   //市场监管(公示)管理人员                      
             //在此之前的用户，获取用户的附加审核意见
             DataTable dt2 = bll.GetTopCheckList(" and WebResourceActivityID=" + OID + " and StatusLevel=" + StatusLevel);
             // Only the first returned row's CheckRemark is used; a null table or no rows leaves
             // the remark empty.
             if ((dt2 != null) && (dt2.Rows.Count > 0))
                 AdditionalCheckOpinion = PublicFuction.CNullToStr(dt2.Rows[0]["CheckRemark"]);

             // The remark sits inside a single-quoted JavaScript argument within an onclick
             // attribute, so it is first JavaScript-string-encoded and then
             // HTML-attribute-encoded.
             str = str + "<a name=\"Progress\" href=\"#\" onclick=\"SeeProgress(" + LongcheckStatus + ",'" + HttpUtility.HtmlAttributeEncode(HttpUtility.JavaScriptStringEncode(AdditionalCheckOpinion)) + "');return false;\">进度</a>";

             return str;
         }

         /// <summary>
         /// Of the four arguments only OCheckStatus is used, and it is looked up in the same
         /// parameter group as GetCZString.
         /// </summary>
         public string GetStatusName(object OID, object OCheckStatus,object OPublicity,object OBulletin)
         {
            string reStr = pBll.getParamValueName("10750001", PublicFuction.CNullToStr(OCheckStatus));

            return reStr;
         }

         public string GetDateStr(object OCreateDate)
         {
             return PublicFuction.CNullToDate(OCreateDate, "yyyy-MM-dd");
         }

         /// <summary>
         /// Serves the AJAX delete. The record is deleted only if its ID appears in the current
         /// member's credit list; otherwise the result is code -1 with a permission message. Either
         /// way the JSON {code, msg, accountId} is written and the response ends.
         /// </summary>
         public void DelActivityInfo()
         {
             long ActivityID = PublicFuction.CNullToInt64(Request["ID"]);

             // The ownership test reruns the list query with both the member and the record ID, so
             // an ID belonging to another member yields zero rows and is never passed to the
             // delete.
             ReturnCode rc = bll.getCreditList(" and a.MemberID =" + WEBUserID + " and a.ID=" + ActivityID).Rows.Count > 0 ? bll.DelActivityInfo(ActivityID) : new ReturnCode(-1, "无权操作该记录") { Message = "无权操作该记录" };

             // Clearing first drops any buffered page output, so the client receives only the
             // JSON.
             Response.Clear();
             Response.Write(JsonConvert.SerializeObject(new
             {
                 code = rc.Code,
                 msg = rc.Message,
                 accountId = ActivityID
             }));
             Response.End();
         }
       

    }
}
