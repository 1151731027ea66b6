/*
 * Registration page with the same Regist and ChkUser AjaxPro methods as the other register pages,
 * plus MemberCode and EnterpriseTypeDataTable properties for the page. Regist adds a member
 * stamped with a password-change date. It then either signs the member in or, when the
 * registration type is 15, returns a pending-review reply without logging in. Replies use value
 * and text fields.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using COSystemLib.Ado;
using RegisterManagerLib;
using COSystemLib.Base;
using RalleDex.Bll;
using System.Collections;
using Microsoft.JScript;
using AjaxPro;

namespace SelraTra
{
    /// <summary>
    /// 注册
    /// </summary>
    public partial class Register : System.Web.UI.Page
    {
        /// <summary>
        /// Reads RegType from a newly created BasePage, so each read of MemberCode builds a new
        /// BasePage.
        /// </summary>
        public int MemberCode
        {
            get
            {
                Common.BasePage page = new Common.BasePage();
                return page.RegType;
            }
        }
        /// <summary>
        /// Each read of this property runs the parameter query again and returns a new DataTable.
        /// </summary>
        public DataTable EnterpriseTypeDataTable
        {
            get
            {
                return new SystemParamValue().selectParam(" and  ParamTypeID='1055400510' ");
            }
        }
        protected void Page_Load(object sender, EventArgs e)
        {
            Utility.RegisterTypeForAjax(typeof(Register));
        }
        #region 注册会员
        [AjaxPro.AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
        public string Regist(string SaveString)
        {
            try
            {
                SystemParamValue _sysParam = new SystemParamValue();
                DataTable _dt = _sysParam.queryParam(10403015L);
                int _unActive = 0;
                if (_dt != null && _dt.Rows != null && _dt.Rows.Count > 0)
                {

                    DataRow _dr = _dt.Rows[0];
                    _unActive = PublicFuction.CNullToInt(_dr["ParamValue"]);
                }
                // Hashtable.Add throws if SaveString already carries MemberServices, MainMemberID
                // or ChargePwdDate. Only EvaluateException is caught below, so that exception
                // propagates.
                Hashtable table = PublicFunction.Str2HashTable(SaveString);
                string passWord = table["PassWord"].ToString();
                table.Add("MemberServices", "00000");
                table.Add("MainMemberID", 0);
                // ChargePwdDate is stamped with the server's current local time at registration.
                table.Add("ChargePwdDate", DateTime.Now);

                ReturnCode code = new RegisterManagerLib.Member().Add(table);
                if (code.Code >= 0)
                {
                    // With registration type 15 the account is created but no login happens. The
                    // reply is value 1 with an unescaped message, even though Member.Add
                    // succeeded.
                    if (MemberCode == 15)
                        return "{value:1,text:\"账号注册成功待审核，请联系协会管理员处理。联系电话：010-55500001、010-55500002\"}";
                    else
                    {
                        // Any other registration type signs in at once with the plain password
                        // kept before Add and answers value 0.
                        new Login().MemberLogin(table["RegisterID"].ToString(), passWord);
                        return "{value:0,text:\"" + GlobalObject.escape("注册成功") + "\"}";

                    }
                }
                else
                {
                    // A negative code from Member.Add is passed back as value, with the summary
                    // escaped and its backslashes doubled.
                    return "{value:" + code.Code + ",text:\"" + GlobalObject.escape(code.Summary).Replace("\\", "\\\\") + "\"}";
                }
            }
            catch (System.Data.EvaluateException ex)
            {
                return "{value:1,text:\"" + GlobalObject.escape(ex.Message).Replace("\\", "\\\\") + "\"}";
            }
        }
        [AjaxPro.AjaxMethod]
        public string ChkUser(string RegisterID)
        {
            try
            {
                RegisterManagerLib.Member _mem = new RegisterManagerLib.Member();
                if (_mem.ChkMember(RegisterID) > 0)
                {
                    return "{value:1,text:\"" + GlobalObject.escape("已经存在\\\"" + RegisterID + "\\\"登录名") + "\"}";
                }
                else
                {
                    return "{value:0,text:\"" + GlobalObject.escape("检查通过") + "\"}";
                }
            }
            catch (EvaluateException e)
            {
                return "{value:1,text:\"" + GlobalObject.escape(e.Message) + "\"}";
            }
        }
        #endregion 
    }
}
