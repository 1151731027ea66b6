/*
 * Shows one published resource: it reads ResourceID from the query string, counts a hit and binds
 * the record to a repeater. For one specific KindID it appends buttons to the content that let the
 * visitor join or revise an activity registration. The buttons depend on whether the logged-in
 * user already has a record for this activity and on the member types the activity allows.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace SelraTra.Credit
{
    public class Show : SelraTra.Common.BasePage
    {
        protected System.Web.UI.WebControls.Repeater Repeater1;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Every load, postbacks included, rebinds the repeater and raises the hit count again.
            Band();
        }

        /// <summary>
        /// 绑定数据
        /// </summary>
        private void Band() 
        {
            // A missing ResourceID becomes 0.
            long _ResourceID = Request.QueryString["ResourceID"] != null ? COSystemLib.Base.PublicFuction.CNullToInt64(Request.QueryString["ResourceID"]) : 0;
            // One batch first increments Hits, treating null as 0, and then selects the same row.
            // Both statements match only a resource whose kind has Flag=1, so a resource with an
            // unflagged kind is neither counted nor shown.
            string sqlResource = @"Update WEB_Resource Set Hits=IsNull(Hits,0)+1 Where ID IN(Select A.ID From WEB_Resource A Left Join WEB_ResourceKind B On A.KindID=B.KindID  Where B.Flag=1 And A.ID=" + _ResourceID + @" )
                                   Select A.ID,A.Title,A.PublicDate,A.Hits,A.Content,A.KindID,B.KindName,A.TypeID From WEB_Resource A Left Join WEB_ResourceKind B On A.KindID=B.KindID  Where B.Flag=1 And A.ID=" + _ResourceID + @" 
                                   ";

            DataTable dtResource = new DataTable();
            COSystemLib.DataSource.Query(sqlResource, null, dtResource);

            // Only a resource of this one KindID gets the activity buttons appended to its
            // content.
            if (dtResource.Rows.Count > 0 && dtResource.Rows[0]["KindID"].ToString().Equals("10600115"))
            {
                dtResource.Rows[0]["Content"] = dtResource.Rows[0]["Content"].ToString() + GetWebResourceInfo(dtResource.Rows[0]["ID"].ToString(), dtResource.Rows[0]["TypeID"].ToString());
             
            }
            if (dtResource.Rows.Count > 0)
                dtResource.Rows[0]["Content"] = dtResource.Rows[0]["Content"].ToString();
            Repeater1.DataSource = dtResource;
            Repeater1.DataBind();
        }

        /// <summary>
        /// 返回活动同意还是不同意的页面
        /// </summary>
        /// <returns></returns>
        private string GetWebResourceInfo(string ID, string TypeID)
        {
            DataTable dt = null;
            // Without a WEBUserID in session, dt stays null and the visitor always reaches the
            // else branch below.
            if (Session["WEBUserID"] != null)
            {
                dt = new RegisterManager.Activity.WebResourceActivity().GetWebResourceActivity(Session["WEBUserID"].ToString(), ID);
            }
            DataTable dt2 = new RegisterManager.Activity.WebResourceActivity().GetResourceInfo(ID);
            System.Text.StringBuilder sbr = new System.Text.StringBuilder();

            // A user who already has a record gets a 我要修改 button that passes that record's ID, the
            // TypeID and the resource ID.
            if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
            {
                DataRow row = dt.Rows[0];
                sbr.AppendFormat("<div style=\"text-align:center;padding-top:16px;\"><input type=\"button\" class=\"submit\" onclick=\"gomyCreditRegister('{0}','{1}','{2}')\" value=\"我要修改\"></div>", row["ID"].ToString(), TypeID, ID);
            }
            else
            {
                if (dt2 != null && dt2.Rows.Count > 0)
                {
                    string membertype = COSystemLib.Base.PublicFuction.CNullToStr(dt2.Rows[0]["MemberType"]);
                    // A member type that contains "0" admits everyone. Otherwise the current
                    // StatusType must appear as a character in the string; for "25" a StatusType
                    // of 3 is refused.
                    if (!membertype.Contains("0") && !membertype.Contains(this.StatusType.ToString()))
                    {
                        sbr.AppendFormat("<div  style=\"padding:10px 0 30px 10px;;color:red;\">温馨提示：当前的信息采集活动只允许 {0} 参加！</div>", GetMemberTypeName(membertype));
                        sbr.AppendFormat("<div style=\"text-align:center;\"><input type=\"button\" class=\"submit\" onclick=\"window.close();\" value=\"关闭\"></div>");
                        // The refusal returns early, so no agree buttons are added.
                        return sbr.ToString();
                    }
                }
                // New participants get an empty first argument, so the 同意 button carries no
                // existing record ID.
                sbr.AppendFormat("<div style=\"text-align:center;padding-top:16px;\"><input type=\"button\" class=\"submit\" onclick=\"gomyCreditRegister('{0}','{1}','{2}')\" value=\"同意\">　<input type=\"button\" class=\"submit\" onclick=\"window.close()\" value=\"不同意\"></div>", "", TypeID, ID);
            }


            return sbr.ToString();
        }

        /// <summary>
        /// 获取会员类型
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        private string GetMemberTypeName(string str)
        {
            // Each check looks for a single digit anywhere in the string, so "39" yields
            // "副会长单位,会长单位". Names follow the order of these checks, not the order of the digits.
            string value = "";
            if (str.Contains("1")) value += "非会员单位,";
            if (str.Contains("2")) value += "会员单位,";
            if (str.Contains("5")) value += "理事单位,";
            if (str.Contains("6")) value += "常务理事单位,";
            if (str.Contains("4")) value += "副秘书长单位,";
            if (str.Contains("3")) value += "副会长单位,";
            if (str.Contains("9")) value += "会长单位,";
            // Only the trailing comma is removed; a string with none of these digits returns an
            // empty string.
            return value.TrimEnd(new char[] { ',' });

        }
    }
}
