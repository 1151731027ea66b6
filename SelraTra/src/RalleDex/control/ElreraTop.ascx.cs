/*
 * Supports a header control. GetSelClass returns "MenuSel" for menu entries that match the current
 * NewsClassID. IsLogin gives 1 when the session holds a MemberID and 0 otherwise.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace RalleDex.control
{
    public partial class ElreraTop : System.Web.UI.UserControl
    {
        protected void Page_Load(object sender, EventArgs e)
        {
         
        }

        /// <summary>
        /// 获取当前栏目的选择Class
        /// </summary>
        /// <param name="selClassID">栏目ID</param>
        /// <returns></returns>
        public string GetSelClass(long selClassID)
        {
            string curClassID = string.IsNullOrEmpty(Request["NewsClassID"]) ? "0" : Request["NewsClassID"];

            // Matches when the request's NewsClassID starts with selClassID, so "10203" selects ID
            // 102. An absent value is treated as "0".
            if (curClassID.IndexOf(selClassID.ToString()) == 0)
            {
                return "MenuSel";
            }
            return "";
        }

        /// <summary>
        /// 是否登录
        /// </summary>
        public int IsLogin
        {
            get
            {
                // The property returns an int rather than a bool, so a 1 or a 0 can be written
                // straight into markup.
                if (this.Session != null && this.Session["MemberID"] != null)
                {
                    return 1;
                }
                else
                {
                    return 0;
                }
            }
        }
    }
}
