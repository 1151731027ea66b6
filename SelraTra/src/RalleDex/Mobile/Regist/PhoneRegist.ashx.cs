/*
 * Answers a JSONP phone sign-in request for a class. ProcessRequest takes classid, username,
 * mobile and the callback name from the query string and passes them to CheckPerson. CheckPerson
 * unescapes them, runs the Register_Meeting_PhoneSign stored procedure, splits the first cell of
 * its result on '§' into code, text and value, and writes them as an object wrapped in a call to
 * the callback.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Data;
using System.Text;
using Newtonsoft.Json;

using COSystemLib;
using RegisterManagerLib;
using COSystemLib.Base;

namespace RalleDex.Mobile.Regist
{
    /// <summary>
    /// PhoneRegist 的摘要说明
    /// </summary>
    public class PhoneRegist : IHttpHandler, IRequiresSessionState
    {
        Meeting_MemberRegister Bll = new Meeting_MemberRegister();

        public void ProcessRequest(HttpContext context)
        {
            context.Response.ContentType = "text/plain";
            string classid = PublicFuction.CNullToStr(context.Request.QueryString["classid"]);
            string username = PublicFuction.CNullToStr(context.Request.QueryString["username"]);
            string mobile = PublicFuction.CNullToStr(context.Request.QueryString["mobile"]);
            string callback = PublicFuction.CNullToStr(context.Request.QueryString["callbackparam"]);
            CheckPerson(context, classid, username, mobile, callback);
        }

        protected void CheckPerson(HttpContext context, string classid, string username, string mobile, string callback)
        {
            StringBuilder JSON = new StringBuilder();
            // Used when the procedure returns no rows; it splits into three parts, "0", the
            // failure text and an empty value, filling the three slots written below.
            string Retval = "0§查询失败§";

            //解码
            string sclassid = PublicFunction.unescape(classid);
            string susername = PublicFunction.unescape(username);
            string smobile = PublicFunction.unescape(mobile);

            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@resourceId", SqlDbType.VarChar, 255, sclassid);
            parameterList.addParameter("@MemberName", SqlDbType.VarChar, 255, susername);
            parameterList.addParameter("@Mobile", SqlDbType.VarChar, 255, smobile);

            DataTable returnValue = new DataTable();
            DataSource.RunProc("Register_Meeting_PhoneSign", parameterList, returnValue);
            if (returnValue != null && returnValue.Rows.Count > 0)
                Retval = returnValue.Rows[0][0].ToString();
            // The reply reads RetArr[0] to RetArr[2], so the procedure's result is expected as
            // code§text§value.
            string[] RetArr = Retval.Split('§');
            context.Response.Clear();
            context.Response.Write(callback + "({ReturnCode:" + RetArr[0] + ",ReturnText:\"" + RetArr[1] + "\",ReturnValue:\"" + RetArr[2] + "\"})");
            context.Response.End();
        }

        public bool IsReusable
        {
            get
            {
                // False makes ASP.NET create a handler per request, so the Bll field is never
                // shared between requests.
                return false;
            }
        }
    }
}
