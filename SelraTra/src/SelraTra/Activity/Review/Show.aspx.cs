/*
 * Displays one resource record in a Repeater and counts the view. Page_Load calls Band, which
 * reads the ID query parameter, sends one SQL batch that first increments Hits and then selects
 * the row, and binds the result. For one KindID, GetWebResourceInfo adds HTML buttons to the body
 * text. Which buttons it adds depends on whether the session user already has an activity record
 * for the resource and on the member types the resource accepts.
 */
using System;
using System.Data;
using System.Web.UI.WebControls;
using SelraTra.Common;
using System.Text;
using COSystemLib;
using COSystemLib.Base;
using RegisterManager.Activity;
using System.Web.UI;
namespace SelraTra.Activity.Review
{
    public class Show : BasePage
    {
        protected Repeater Repeater1;
        protected void Page_Load(object sender, EventArgs e)
        {
            Band();

        }
        private void Band()
        {
            // A missing ID becomes 0, and because ID is a long only digits and a sign reach the
            // SQL text. Both statements filter on B.Flag=1 through the join, so a resource of an
            // unflagged kind is neither counted nor returned, and the Repeater then binds an empty
            // table.
            long ID = Request.QueryString["ID"] != null ? PublicFuction.CNullToInt64(Request.QueryString["ID"]) : 0;
            string sql = "Update WEB_Resource Set Hits=IsNull(Hits,0)+1 Where ID IN(Select A.ID From WEB_Resource A Left Join WEB_ResourceKind B On A.KindID=B.KindID  Where B.Flag=1 And A.ID=" + ID + " )\n" +
                         "Select A.ID,A.Title,A.PublicDate,A.Hits,A.Content,A.KindID,B.KindName,A.TypeID From WEB_Resource A Left Join WEB_ResourceKind B On A.KindID=B.KindID  Where B.Flag=1 And A.ID=" + ID + " \n ";
            DataTable dt = new DataTable();
            // The UPDATE returns no result set, so dt receives the SELECT's rows. Because the
            // UPDATE runs first, the Hits value read back already includes this view.
            COSystemLib.DataSource.Query(sql, null, dt);

            // Rows.Count is tested first so an empty result never indexes Rows[0]. KindID is
            // compared as text.
            if (dt.Rows.Count > 0 && dt.Rows[0]["KindID"].ToString().Equals("10600115"))
            {
                dt.Rows[0]["Content"] =dt.Rows[0]["Content"].ToString()+ GetWebResourceInfo(dt.Rows[0]["ID"].ToString(),dt.Rows[0]["TypeID"].ToString());
            }
            if (dt.Rows.Count > 0) dt.Rows[0]["Content"] = dt.Rows[0]["Content"].ToString();
            Repeater1.DataSource = dt;
            Repeater1.DataBind();
        }

        /// <summary>
        /// A logged-in user (WEBUserID in session) who already has an activity row gets only an
        /// edit button, which passes that row's ID to GoEdit. Everyone else gets agree and disagree
        /// buttons that call GoAdd with the resource ID. The exception is when the resource's
        /// MemberType excludes the user: then a notice and a close button are returned early
        /// instead.
        /// </summary>
        private string GetWebResourceInfo(string ID,string TypeID)
        {
            DataTable dt = null;
            if (Session["WEBUserID"] != null)
            {
                dt = new WebResourceActivity().GetWebResourceActivity(Session["WEBUserID"].ToString(), ID);
            }
            DataTable dt1 = new WebResourceActivity().GetResourceInfo(ID);
            StringBuilder sb = new StringBuilder();
            if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
            {
                DataRow dr = dt.Rows[0];
                sb.AppendFormat(@"<div style=""text-align:center;""><input type=""button"" class=""submit"" onclick=""GoEdit('{0}')"" value=""我要修改""></div>",dr["ID"].ToString());
            }
            else
            {
                if (dt1 != null && dt1.Rows.Count > 0) {
                    string strMemberType = PublicFuction.CNullToStr(dt1.Rows[0]["MemberType"]);
                    // MemberType is a string of digit codes, tested character by character. A '0'
                    // anywhere lifts the restriction; otherwise StatusType must appear, so "25"
                    // admits 2 and 5. When dt1 has no row, the check is skipped.
                    if (!strMemberType.Contains("0")) {

                        if (!(strMemberType.Contains(StatusType.ToString())))
                        {

                            sb.AppendFormat(@"<div  style=""padding:10px 0 30px 10px;;color:red;"">温馨提示：当前的信息采集活动只允许 {0} 参加！</div>",this.GetMemberTypeName(strMemberType));
                            sb.AppendFormat(@"<div style=""text-align:center;""><input type=""button"" class=""submit"" onclick=""window.close();"" value=""关闭""></div>");



                            return sb.ToString();
                        }
                    }
                }
                sb.AppendFormat(@"<div style=""text-align:center;""><input type=""button"" class=""submit"" onclick=""GoAdd({0})"" value=""同意"">　<input type=""button"" class=""submit"" onclick=""window.close()"" value=""不同意""></div>",ID);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Appends the label of each digit found in str, in the fixed order 1, 2, 5, 6, 4, 3, 9
        /// whatever order str uses, then trims the last comma. For example, "52" gives the label
        /// for 2 and then the one for 5, and a string of unknown digits gives an empty string.
        /// </summary>
        private string GetMemberTypeName(string str)
        {
            string strName = "";
            if (str.Contains("1")) strName += "非会员单位,";
            if (str.Contains("2")) strName += "会员单位,";
            if (str.Contains("5")) strName += "理事单位,";
            if (str.Contains("6")) strName += "常务理事单位,";
            if (str.Contains("4")) strName += "副秘书长单位,";
            if (str.Contains("3")) strName += "副会长单位,";
            if (str.Contains("9")) strName += "会长单位,";
            return strName.TrimEnd(',');
        }



    }
}
