/*
 * Shows one published resource and counts the view. Band reads the resource by the ID in the query
 * string, bumps its hit counter and binds the row to Repeater1. For resources of one particular
 * kind, GetWebResourceInfo appends registration buttons to the content. Those buttons depend on
 * whether the session user has already registered and on whether the activity's MemberType admits
 * the user's StatusType. GetMemberTypeName turns the allowed-type digits into the notice shown to
 * users who are turned away.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using System.Text;

using SelraTra.Common;
using SelraTra.UserControl;
using COSystemLib;
using COSystemLib.Base;

namespace SelraTra.Activity
{
    public partial class Show : BasePage
    {

        /// <summary>
        /// Band runs on every load, postbacks included, so each request adds one hit.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            Band();
        }
        /// <summary>
        /// 绑定数据
        /// </summary>
        private void Band()
        {
            
            // A missing ID becomes 0, which matches no resource, so the repeater binds an empty
            // table.
            Int64 ID = Request.QueryString["ID"] != null ? PublicFuction.CNullToInt64(Request.QueryString["ID"]) : 0;//信息Id
            StringBuilder strSQL = new StringBuilder();
            // The update and the select run as one batch, so the Hits value returned already
            // includes this view. Both statements only match resources whose kind has Flag 1.
            strSQL.Append("Update WEB_Resource Set Hits=IsNull(Hits,0)+1 Where ID IN(Select A.ID From WEB_Resource A Left Join WEB_ResourceKind B On A.KindID=B.KindID  Where B.Flag=1 And A.ID=" + ID + " )");
            strSQL.Append(" Select A.ID,A.Title,A.PublicDate,A.Hits,A.Content,A.KindID,B.KindName,A.TypeID From WEB_Resource A Left Join WEB_ResourceKind B On A.KindID=B.KindID  Where B.Flag=1 And A.ID=" + ID + " ");
            strSQL.Append(" ");
            System.Data.DataTable tbl = new System.Data.DataTable();
            DataSource.Query(strSQL.ToString(), null, tbl);
            // Only resources whose KindID is 10600115 get the registration markup appended to
            // their content.
            if (tbl.Rows.Count > 0 && tbl.Rows[0]["KindID"].ToString().Equals("10600115"))
            {
                tbl.Rows[0]["Content"] = tbl.Rows[0]["Content"].ToString() + GetWebResourceInfo(tbl.Rows[0]["ID"].ToString(), tbl.Rows[0]["TypeID"].ToString());
            }
            if (tbl.Rows.Count > 0)
            {
                // Passing Content through ToString turns a database null into an empty string
                // before binding.
                tbl.Rows[0]["Content"] = tbl.Rows[0]["Content"].ToString();
            }
            Repeater1.DataSource = tbl;
            Repeater1.DataBind();

        }

        /// <summary>
        /// 活动报名
        /// </summary> 
        /// <returns></returns>
        private String GetWebResourceInfo(string ID, string TypeID)
        {
            // Stays null for visitors without WEBUserID in the session, which sends them to the
            // else branch below.
            System.Data.DataTable _ResourceActivity = null;
            if (Session["WEBUserID"] != null)
            {
                _ResourceActivity = new RegisterManager.Activity.WebResourceActivity().GetWebResourceActivity(Session["WEBUserID"].ToString(), ID);//查询当前登录人会员信息
            }
            System.Data.DataTable _WebResource = new RegisterManager.Activity.WebResourceActivity().GetResourceInfo(ID);//查询活动信息
            StringBuilder strSQL = new StringBuilder();
            // A registration row already exists for this user, so a modify button is rendered
            // carrying its ID, the TypeID and the resource ID.
            if (_ResourceActivity != null && _ResourceActivity.Rows != null && _ResourceActivity.Rows.Count > 0)
            {
                System.Data.DataRow dr = _ResourceActivity.Rows[0];
                strSQL.AppendFormat("<div style=\"text-align:center;\"><input type=\"button\" class=\"submit\" onclick=\"gomyActivityregister('{0}','{1}','{2}')\" value=\"我要修改\"></div>", dr["ID"].ToString(), TypeID, ID);
            }
            else
            {
                //限制活动范围
                if (_WebResource != null && _WebResource.Rows.Count > 0)
                {
                    string MemberType = COSystemLib.Base.PublicFuction.CNullToStr(_WebResource.Rows[0]["MemberType"]);
                    // MemberType is checked by substring. "0" admits everyone; otherwise the
                    // user's StatusType digit must appear in it. For example, MemberType "25" with
                    // StatusType 1 fails both tests, so a notice listing 会员单位,理事单位 and a close
                    // button are returned without any agree button.
                    if (!MemberType.Contains("0") && !MemberType.Contains(StatusType.ToString()))
                    {
                        strSQL.AppendFormat("<div  style=\"padding:10px 0 30px 10px;;color:red;\">温馨提示：当前的信息采集活动只允许 {0} 参加！</div>", GetMemberTypeName(MemberType));
                        strSQL.AppendFormat("<div style=\"text-align:center;\"><input type=\"button\" class=\"submit\" onclick=\"window.close();\" value=\"关闭\"></div>");
                        return strSQL.ToString();
                    }
                }
                // The empty first argument marks that no registration exists yet. This branch is
                // also reached when the activity row is missing.
                strSQL.AppendFormat("<div style=\"text-align:center;\"><input type=\"button\" class=\"submit\" onclick=\"gomyActivityregister('{0}','{1}','{2}')\" value=\"同意\">　<input type=\"button\" class=\"submit\" onclick=\"window.close()\" value=\"不同意\"></div>", "", TypeID, ID);
            }
            return strSQL.ToString();
        }
        /// <summary>
        /// 获取会员类型名称
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        private string GetMemberTypeName(string str)
        {
            // Each digit is tested independently, and names are emitted in the order of these
            // checks, not the input order. For example, "35" yields "理事单位,副会长单位". The trailing
            // comma is trimmed, and a string with none of the listed digits gives "".
            string name = "";
            if (str.Contains("1"))
                name += "非会员单位,";
            if (str.Contains("2"))
                name += "会员单位,";
            if (str.Contains("5"))
                name += "理事单位,";
            if (str.Contains("6"))
                name += "常务理事单位,";
            if (str.Contains("4"))
                name += "副秘书长单位,";
            if (str.Contains("3"))
                name += "副会长单位,";
            if (str.Contains("9"))
                name += "会长单位,";
            return name.TrimEnd(',');
        }
    }
}
