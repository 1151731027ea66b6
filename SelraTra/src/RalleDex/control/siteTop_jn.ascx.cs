/*
 * Header code-behind exposing RegType, login and membership flags, and a prefix-based menu
 * highlight helper to its markup.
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
    public partial class siteTop_jn : System.Web.UI.UserControl
    {
        protected int RegType = 0;
        protected void Page_Load(object sender, EventArgs e)
        {
            // Copied from a new BasePage on every load, so the value is set before markup renders,
            // including on postback.
            RegType = new BasePage().RegType;
        }

        /// <summary>
        /// Returns "MenuSel" if the NewsClassID request value, defaulting to "0", starts with
        /// selClassID's digits. For example, "990201" matches 99 and 9902 but not 201.
        /// </summary>
        public string GetSelClass(long selClassID)
        {
            string NewsClassID = string.IsNullOrEmpty(Request["NewsClassID"]) ? "0" : Request["NewsClassID"];

            return NewsClassID.IndexOf(selClassID.ToString()) == 0 ? "MenuSel" : "";
        }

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

        /// <summary>
        /// Returns the integer parsed from Session["IsMember"], with int.Parse throwing on
        /// non-numeric text. Absence of the entry or session gives 0.
        /// </summary>
        public int IsMember
        {
            get
            {
                if (Session != null && Session["IsMember"] != null)
                {
                    return int.Parse(Session["IsMember"].ToString());
                }
                else
                { return 0; }
            }
        }
    }
}
