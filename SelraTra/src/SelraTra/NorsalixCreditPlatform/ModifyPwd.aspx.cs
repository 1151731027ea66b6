/*
 * Changes the signed-in member's password. A first request carrying Code=1 runs Save directly,
 * writes its ReturnCode as JSON and ends the response. Save is also exposed as an AjaxPro method
 * with read access to session. Save parses the Str value into a table and passes the old and new
 * passwords to Member.PassWord. On success it stores a supplied MemberName in session.
 */
using AjaxPro;
using System;
using System.Collections;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using SelraTra.Common;
using COSystemLib.Base;
using RegisterManagerLib;

namespace SelraTra.NorsalixCreditPlatform
{
    public partial class ModifyPwd : BasePage
    {
        protected int RegType
        {
            get { return Util.RegType; }
        }
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // Only a first request, not a postback, with Code=1 takes the JSON path;
                // Response.End keeps the page from rendering after the JSON.
                if (Request["Code"] == "1")
                {
                    ReturnCode msg = Save(this.Context);
                    Response.Clear();
                    Response.Write(PublicFunction.Code2Json(msg));
                    Response.End();

                }
            }
        }
        [AjaxMethod(HttpSessionStateRequirement.Read)]
        public ReturnCode Save(HttpContext context)
        {
            ReturnCode msg = new ReturnCode();
            string str = context.Request["Str"];


            try
            {
                Hashtable ht = PublicFunction.Str2HashTable(str);

                ReturnCode rt = new Member().PassWord(ht["oldpassword"].ToString(), ht["password"].ToString());
                // Any non-negative code from PassWord is reported as code 1. A negative code and
                // its summary pass through unchanged.
                if (rt.Code >= 0)
                {

                    if (ht["MemberName"] != null)
                    {
                        HttpContext.Current.Session["MemberName"] = ht["MemberName"].ToString();
                    }
                    msg.Code = 1;
                    msg.Summary = "修改成功";
                    return msg;
                }
                msg.Code = rt.Code;
                msg.Summary = rt.Summary;
                return msg;
            }
            catch (EvaluateException ex)
            {
                msg.Code = 1;
                msg.Summary = ex.Message;
                return msg;
            }
        }
    }
}
