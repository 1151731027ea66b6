/*
 * Loads a resource list for the logged-in web user into the protected list field on the first
 * request, for the markup to render. GetStatusName turns status codes 0 to 6 into Chinese labels,
 * and any other code gets the code-0 label. The query is called with a fixed code, 99 and an empty
 * condition string.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Security.Cryptography;
using COSystemLib.Base;
using RegisterManagerLib;
using SelraTra.Common;
using System.Data;

namespace RalleDex.SelraTra.UserControl
{
    public class SRComprehensiveList : global::SelraTra.UserControl.UserControlBase
    {
        /// <summary>
        /// Filled only when IsPostBack is false, so markup that reads it during a postback gets
        /// null.
        /// </summary>
        protected System.Data.DataTable list = null;
        protected void Page_Load(object sender, EventArgs e)
        {
            if (IsPostBack)
            {
            }
            else
            {
                string kw = "";
                // kw is always empty here, so only the code, 99 and the user ID shape the query.
                list = new Resource().QueryKindResourceHzSRL("9907", 99, kw, WEBUserID.ToString());
            }
        }

        /// <summary>
        /// 通过状态代码查找中文名称
        /// </summary>
        /// <param name="status"></param>
        /// <returns></returns>
        public string GetStatusName(string status)
        {
            string _status = "";
            switch (status)
            {
                case "0":
                    _status = "待提交";
                    break;
                case "1":
                    _status = "待上报";
                    break;
                case "2":
                    _status = "已上报";
                    break;
                case "3":
                    _status = "初审通过待终审";
                    break;
                case "4":
                    _status = "初审未通过";
                    break;
                case "5":
                    _status = "终审通过";
                    break;
                case "6":
                    _status = "终审未通过";
                    break;
                // Any unlisted code, including null, shows the same label as code 0.
                default:
                    _status = "待提交";
                    break;
            }
            return _status;
        }
    }
}
