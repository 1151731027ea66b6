/*
 * Shows one resource whose kind has Flag 1, chosen by the ID query value. Band sends a single
 * batch that first adds one to the resource's Hits and then selects it, and binds the result to
 * Repeater1. For kind 10600115, GetWebResourceInfo appends buttons to the content. The signed-in
 * user gets a modify button when they already have an activity record for the resource, and agree
 * and disagree buttons otherwise.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using COSystemLib.Base;
using COSystemLib;
using SelraTra.Common;
using RalleDex;
using System.Text;

namespace SelraTra.CreditManage
{
    public partial class Show : SelraTra.Common.BasePage
    {
        protected Repeater Repeater1;
        /// <summary>
        /// Runs on every load, postbacks included, so each postback counts another hit.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            Band();
        }
        private void Band()
        {
            // A missing ID becomes 0.
            long id = Request.QueryString["ID"] != null ? Request.QueryString["ID"].CNullToInt64() : 0;

            // The update touches only resources whose kind has Flag 1, which matches the select's
            // filter. The select is the result set that fills dt.
            string sql = "Update WEB_Resource Set Hits=IsNull(Hits,0)+1 Where ID IN(Select A.ID From WEB_Resource A Left Join WEB_ResourceKind B On A.KindID=B.KindID  Where B.Flag=1 And A.ID=" + id + " )" +
                 @" Select A.ID,A.Title,A.PublicDate,A.Hits,A.Content,A.KindID,B.KindName,A.TypeID From WEB_Resource A Left Join WEB_ResourceKind B On A.KindID=B.KindID        
                 Where B.Flag=1 And A.ID=" + id + @" " +
                 "";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);

            if (dt.Rows.Count > 0 && dt.Rows[0]["KindID"].ToString().Equals("10600115"))
            {
                dt.Rows[0]["Content"] = dt.Rows[0]["Content"] + GetWebResourceInfo(dt.Rows[0]["ID"].ToString(), dt.Rows[0]["TypeID"].ToString());
            }

            if (dt.Rows.Count > 0)
            {
                // Stores the content back as a string, so a null content becomes an empty string.
                dt.Rows[0]["Content"] = dt.Rows[0]["Content"].ToString();
            }
            Repeater1.DataSource = dt;
            Repeater1.DataBind();
        }

        /// <summary>
        /// 获取资源申报信息
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        private string GetWebResourceInfo(string ID, string TypeID)
        {

            DataTable dt = null;
            // Without a session user dt stays null, and the agree and disagree buttons are
            // written.
            if (Session["WEBUserID"] != null)
            {
                dt = new RegisterManager.Activity.WebResourceActivity().GetWebResourceActivity(Session["WEBUserID"].ToString(), ID);
            }
            DataTable dtResource = new RegisterManager.Activity.WebResourceActivity().GetResourceInfo(ID);
            StringBuilder sb = new StringBuilder();
            if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
            {
                // With an existing activity record, one 我要修改 button passes the record ID, TypeID
                // and resource ID to goCreditInfoAdd.
                DataRow dr = dt.Rows[0];
                //点击进入申报信息的input
                sb.AppendFormat("<div style=\"text-align:center;\"><input type=\"button\" class=\"submit\" onclick=\"goCreditInfoAdd('{0}','{1}','{2}')\" value=\"我要修改\"></div>", dr["ID"].ToString(), TypeID, ID);
            }
            else
            {
                // With no record, the first argument is empty. The 不同意 button only closes the
                // window.
                sb.AppendFormat("<div style=\"text-align:center;\"><input type=\"button\" class=\"submit\" onclick=\"goCreditInfoAdd('{0}','{1}','{2}')\" value=\"同意\">　<input type=\"button\" class=\"submit\" onclick=\"window.close()\" value=\"不同意\"></div>", "", TypeID, ID);
            }
            return sb.ToString();
        }
    }
}
