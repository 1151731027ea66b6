/*
 * Answers AJAX calls from the mobile pages. Page_Load reads the member id and user id from
 * session, rejects calls with neither id unless Code is one of three exempt values, and then
 * dispatches on Code. Only Code "2004" has a handler: it writes the cities for a posted pName as
 * HTML option tags. Every reply is written straight to the response and ended.
 */
namespace RalleDex.Mobile
{
    using COSystemLib.Base;
    using log4net;
    using Newtonsoft.Json;
    using RegisterManager.CompanyMember;
    using System;
    using System.Data;
    using System.Runtime.CompilerServices;
    using System.Text;
    using System.Web;
    using System.Web.UI;
    using COSystemLib;
    using System.Security.Cryptography;
    using RegisterManager;
    using RegisterManagerLib;

    public class Ajax : Page
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        private long MEMBER_ID = 0L;
        private long USER_ID = 0L;

        /// <summary>
        /// Serializes the object with Json.NET as the whole response body. Response.End stops the
        /// page, so no page markup is appended after the JSON.
        /// </summary>
        private void ResponseWrite(object o)
        {
            base.Response.Clear();
            base.Response.Write(JsonConvert.SerializeObject(o));
            base.Response.End();
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            MEMBER_ID = PublicFuction.CNullToInt64(base.Session["WEBUserID"]);
            USER_ID = PublicFuction.CNullToInt64(base.Session["UserID"]);
            string code = base.Request["Code"];
            // Codes 1002, 1004 and 2004 skip the login check. Any other call needs a member id or
            // a user id above zero; without one, it gets Code -9000 as JSON and stops.
            if (base.Request["Code"] != "1002" && base.Request["Code"] != "1004" && base.Request["Code"] != "2004")
            {
                if (this.MEMBER_ID <= 0L && this.USER_ID <= 0L)
                {
                    ReturnCode code2 = new ReturnCode();
                    code2.Code = -9000;
                    code2.Summary = "登录失效，请重新登录！";
                    this.ResponseWrite(code2);
                    return;
                }
            }
            // Only "2004" is handled here, so an exempt code of 1002 or 1004 passes the check and
            // then matches no case.
            switch (code)
            {
                case "2004":
                    this.MemberProj_GetCity();
                    break;
            }
        }

        /// <summary>
        /// Looks up rows for the posted pName through CompanyMember.GetCitys and writes one option
        /// per row, with City as both value and text. For example, a row whose City is X yields
        /// &lt;option value='X'&gt;X&lt;/option&gt;. A null table gives an empty body.
        /// </summary>
        private void MemberProj_GetCity()
        {
            string str = base.Request.Form["pName"];
            DataTable dataSourceByPCode = new RegisterManager.CompanyMember.CompanyMember().GetCitys(str);
            StringBuilder builder = new StringBuilder("");
            if ((dataSourceByPCode != null) && (dataSourceByPCode.Rows != null))
            {
                foreach (DataRow row in dataSourceByPCode.Rows)
                {
                    builder.AppendFormat("<option value='{0}'>{0}</option>", row["City"]);
                }
            }
            base.Response.Clear();
            base.Response.Write(builder.ToString());
            base.Response.End();
        }
    }
}
