/*
 * On the first request, loads the web user's third-party records through
 * CompanyThirdParty.GetThirdPartyByMemberID into list for the markup. GetStatusName maps review
 * codes 0 to 3 to labels, and any other code gives an empty string.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Security.Cryptography;
using COSystemLib.Base;
using RegisterManager.CompanyMember;
using SelraTra.Common;
using System.Data;
using RegisterManagerLib;

namespace RalleDex.SelraTra.UserControl
{
    public class ThirdPartyInfoList : global::SelraTra.UserControl.UserControlBase
    {
        /// <summary>
        /// Null during postbacks, since Page_Load fills it only on the first request.
        /// </summary>
        protected System.Data.DataTable list = null;
        protected void Page_Load(object sender, EventArgs e)
        {
            if (IsPostBack)
            {

            }
            else
            {
                list = new RegisterManager.CompanyMember.CompanyThirdParty().GetThirdPartyByMemberID(WEBUserID.ToString());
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
                    _status = "待审核";
                    break;
                case "2":
                    _status = "审核通过";
                    break;
                case "3":
                    _status = "审核不通过";
                    break;
                // Any code outside 0 to 3, null included, renders as an empty label.
                default:
                    _status = "";
                    break;
            }
            return _status;
        }
    }
}
