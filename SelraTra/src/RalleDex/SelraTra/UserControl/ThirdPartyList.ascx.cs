/*
 * Prepares a third-party summary for the markup on the first request. It counts the web user's
 * third-party records and reads six text values of one system parameter into str1 to str6.
 * GetStatusName maps seven status codes to labels and shows unknown codes with the code-0 label.
 * On a postback nothing is loaded, so the fields keep their initial empty strings and zero.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Security.Cryptography;
using COSystemLib.Base;
using RegisterManager.CompanyMember;
using SelraTra.Common;
using System.Data;
using RegisterManagerLib;
using COSystemLib.Ado;

namespace RalleDex.SelraTra.UserControl
{
    public class ThirdPartyList : global::SelraTra.UserControl.UserControlBase
    {
        /// <summary>
        /// The six strings are filled only on the first request; during postbacks they stay empty.
        /// </summary>
        protected string str1 = "";
        protected string str2 = "";
        protected string str3 = "";
        protected string str4 = "";
        protected string str5 = "";
        protected string str6 = "";
        /// <summary>
        /// Only the number of rows is kept; the records themselves are not stored.
        /// </summary>
        protected int ThirdPartyInfoCount = 0;
        protected void Page_Load(object sender, EventArgs e)
        {
            if (IsPostBack)
            {

            }
            else
            {

                ThirdPartyInfoCount = new CompanyThirdParty().GetThirdPartyByMemberID(WEBUserID.ToString()).Rows.Count;
                DataTable dt = new SystemParamValue().queryParam(1055400520);
                // Each value is picked by ParamValueID 1 to 6. If any of those rows is missing,
                // Select returns an empty array and indexing [0] throws IndexOutOfRangeException.
                str1 = dt.Select("ParamValueID=1")[0]["ParamValue"].ToString();
                str2 = dt.Select("ParamValueID=2")[0]["ParamValue"].ToString();
                str3 = dt.Select("ParamValueID=3")[0]["ParamValue"].ToString();
                str4 = dt.Select("ParamValueID=4")[0]["ParamValue"].ToString();
                str5 = dt.Select("ParamValueID=5")[0]["ParamValue"].ToString();
                str6 = dt.Select("ParamValueID=6")[0]["ParamValue"].ToString();                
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
                // Unknown or null codes fall back to the code-0 label.
                default:
                    _status = "待提交";
                    break;
            }
            return _status;
        }
    }
}
