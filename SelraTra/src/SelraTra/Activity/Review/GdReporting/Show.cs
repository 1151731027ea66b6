/*
 * Shows one published resource item. Page_Load calls Band, which reads the ID query value, adds
 * one to the item's hit count and fetches the item with its kind name in a single batch, then
 * binds the result to Repeater1. For one specific kind, Band appends button HTML built by
 * GetWebResourceInfo. That method checks the session's WEBUserID for an earlier entry and checks
 * the activity's allowed member types. GetMemberTypeName turns those type digits into the label
 * list shown in the refusal notice.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using COSystemLib.Base;
using COSystemLib;
using SelraTra.Common;
using RegisterManager.Activity;
using RegisterManager.Welfare;
using System.Text;

namespace SelraTra.Activity.Review.GdReporting
{
    public class Show : BasePage
    {
        protected Repeater Repeater1;

        /// <summary>
        /// Creates a new WelfareManage on every read and returns its web root URL; nothing is
        /// cached between reads.
        /// </summary>
        public string backUrl
        {
            get
            {
                WelfareManage wfBll = new WelfareManage();
                return wfBll.GetWebRootUrl();
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            Band();
        }

        private void Band()
        {
            // A missing ID becomes 0. The statements then match no row and the repeater binds an
            // empty table.
            long AutoID = Request.QueryString["ID"] != null ? PublicFuction.CNullToInt64(Request.QueryString["ID"]) : 0;
            // Both statements filter on B.Flag=1, so a resource whose kind is not flagged is
            // neither counted nor shown. The update runs before the select, so the returned Hits
            // value already includes this view.
            string strSql = "Update WEB_Resource Set Hits=IsNull(Hits,0)+1 Where ID IN(Select A.ID From WEB_Resource A Left Join WEB_ResourceKind B On A.KindID=B.KindID  Where B.Flag=1 And A.ID=" + AutoID + " )\n"
                + "Select A.ID,A.Title,A.PublicDate,A.Hits,A.Content,A.KindID,B.KindName,A.TypeID From WEB_Resource A Left Join WEB_ResourceKind B On A.KindID=B.KindID  Where B.Flag=1 And A.ID=" + AutoID + " \n ";
            System.Data.DataTable dt = new System.Data.DataTable();
            COSystemLib.DataSource.Query(strSql, null, dt);
            // Only rows of this one kind get action buttons appended to their content, and only
            // the first row is ever changed.
            if (dt.Rows.Count > 0 && dt.Rows[0]["KindID"].ToString().Equals("10600115"))
            {
                dt.Rows[0]["Content"] = dt.Rows[0]["Content"].ToString() + GetWebResourceInfo(dt.Rows[0]["ID"].ToString(), dt.Rows[0]["TypeID"].ToString());
            }
            if (dt.Rows.Count > 0)
            {
                dt.Rows[0]["Content"] = dt.Rows[0]["Content"].ToString();
            }
            Repeater1.DataSource = dt;
            Repeater1.DataBind();
        }

        /// <summary>
        /// Returns one of three button sets. An edit button when the signed-in user already has an
        /// entry for this resource. A notice plus a close button when the activity's MemberType
        /// excludes the user's StatusType. Otherwise agree and disagree buttons. TypeID is not
        /// read.
        /// </summary>
        private string GetWebResourceInfo(string ID,string TypeID)
        {
            DataTable memberInfo = null;
            if (Session["WEBUserID"] != null)
            {
                memberInfo = new WebResourceActivity().GetWebResourceActivity(Session["WEBUserID"].ToString(), ID);
            }
            DataTable activityInfo = new WebResourceActivity().GetResourceInfo(ID);
            StringBuilder sb = new StringBuilder();
            // A row here means the user already has an entry for this resource, and that entry's
            // ID is passed to GoEdit.
            if (memberInfo != null && memberInfo.Rows!=null && memberInfo.Rows.Count>0)
            {
                DataRow memberDr = memberInfo.Rows[0];
                sb.AppendFormat("<div style=\"text-align:center;\"><input type=\"button\" class=\"submit\" onclick=\"GoEdit('{0}')\" value=\"我要修改\"></div>"
                    , memberDr["ID"].ToString());
            }
            else
            {
                if (activityInfo != null && activityInfo.Rows.Count > 0)
                {
                    string memberType = PublicFuction.CNullToStr(activityInfo.Rows[0]["MemberType"]);
                    // MemberType is a string of digit codes, and a '0' anywhere admits every
                    // status. Otherwise StatusType must appear as a substring. For example,
                    // MemberType "25" admits status 2 or 5 and rejects 3.
                    if (!memberType.Contains("0") &&!memberType.Contains(StatusType.ToString()) )
                    {
                        sb.AppendFormat("<div  style=\"padding:10px 0 30px 10px;;color:red;\">温馨提示：当前的信息采集活动只允许 {0} 参加！</div>", GetMemberTypeName(memberType));
                        sb.AppendFormat("<div style=\"text-align:center;\"><input type=\"button\" class=\"submit\" onclick=\"window.close();\" value=\"关闭\"></div>"
                            , ID);

                        // Returns early so the agree buttons are never added after the refusal
                        // notice.
                        return sb.ToString();
                    }
                }
                sb.AppendFormat("<div style=\"text-align:center;\"><input type=\"button\" class=\"submit\" onclick=\"GoAdd({0})\" value=\"同意\">　<input type=\"button\" class=\"submit\" onclick=\"window.close()\" value=\"不同意\"></div>"
                    , ID);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Adds a label for each digit it finds and trims the trailing comma. Labels follow the
        /// order of these checks, not the digit order in str, so "92" lists the '2' label before
        /// the '9' label. An empty str returns an empty string.
        /// </summary>
        private string GetMemberTypeName(string str)
        {
            string ss = "";
            if (str.Contains("1")) ss += "非会员单位,";
            if (str.Contains("2")) ss += "会员单位,";
            if (str.Contains("5")) ss += "理事单位,";
            if (str.Contains("6")) ss += "常务理事单位,";
            if (str.Contains("4")) ss += "副秘书长单位,";
            if (str.Contains("3")) ss += "副会长单位,";
            if (str.Contains("9")) ss += "会长单位,";
            return ss.TrimEnd(',');
        }
    
    }
}
