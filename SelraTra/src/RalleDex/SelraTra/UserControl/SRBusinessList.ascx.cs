/*
 * Loads the current user's SR business records on the first request. GetStatusName maps each
 * record's status code to a review-stage label, and the markup can call it once per row. The
 * records are fetched with a fixed kind, a count of 99, an empty filter and the user ID from the
 * base class.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using RegisterManagerLib;

namespace RalleDex.SelraTra.UserControl
{
    public partial class SRBusinessList : global::SelraTra.UserControl.UserControlBase
    {
        /// <summary>
        /// Null on postbacks, because it is assigned only inside the !IsPostBack branch.
        /// </summary>
        protected DataTable list = null;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                Resource res = new Resource();
                this.list = res.QueryKindResourceHzSRB("9907", 99, "", WEBUserID.ToString());
            }
        }

        /// <summary>
        /// Maps status codes "0" to "6" to labels that run from awaiting submission, through
        /// reported, to the passed or failed results of the initial and final reviews. For example,
        /// "3" yields the label for passed initial review awaiting final review. Any other value,
        /// including null (a null string falls to default in a C# switch), gets the same label as
        /// "0".
        /// </summary>
        public string GetStatusName(string status)
        {
            string strTemp = "";
            switch (status)
            {
                case "0":
                    strTemp = "待提交";
                    break;
                case "1":
                    strTemp = "待上报";
                    break;
                case "2":
                    strTemp = "已上报";
                    break;
                case "3":
                    strTemp = "初审通过待终审";
                    break;
                case "4":
                    strTemp = "初审未通过";
                    break;
                case "5":
                    strTemp = "终审通过";
                    break;
                case "6":
                    strTemp = "终审未通过";
                    break;
                default:
                    strTemp = "待提交";
                    break;
            }

            return strTemp;
        }
    }
}
