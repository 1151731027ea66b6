/*
 * Header control code-behind giving markup a NewsClassID-based menu highlight and a session login
 * flag.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using SelraTra.Common;

namespace RalleDex.control
{
    public partial class zzsTop : System.Web.UI.UserControl
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// This is a prefix match with a default of "0". A NewsClassID of "990201" with selClassID
        /// 9902 returns "MenuSel", while 201 returns "".
        /// </summary>
        public string GetSelClass(long selClassID)
        {
            string NewsClassID = string.IsNullOrEmpty(Request["NewsClassID"]) ? "0" : Request["NewsClassID"];

            return NewsClassID.IndexOf(selClassID.ToString()) == 0 ? "MenuSel" : "";
        }

        /// <summary>
        /// Returns 1 when Session["MemberID"] exists, otherwise 0.
        /// </summary>
        public int IsLogin
        {
            get
            {
                if (Session != null && Session["MemberID"] != null)
                {
                    return 1;
                }
                else
                { return 0; }
            }
        }
    }
}
