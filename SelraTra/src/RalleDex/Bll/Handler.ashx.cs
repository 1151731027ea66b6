/*
 * Answers requests routed by the Code request value. Only code 1 is handled: it checks a user name
 * and password against Register_Member and writes a JSON ReturnCode. Any other Code, or no Code at
 * all, writes an empty body.
 */
using System.Web;
using System.Web.Services;
using System.Web.SessionState;

namespace RalleDex.Bll
{
    /// <summary>
    ///企业登录验证
    /// </summary>
    [WebService(Namespace = "http://tempuri.org/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    public class Handler : IHttpHandler, IRequiresSessionState
    {

        public void ProcessRequest(HttpContext context)
        {
            string strCode = context.Request["Code"];
            string str = "";
            switch (strCode)
            {
                case "1"://用户登录
                    str = UserLogin(context);
                    break;
            }
            context.Response.Write(str);
        }
       /// <summary>
       /// Returns JSON from Code2Json. The result is Code -1 with a summary when either field is
       /// null or empty. It is Code 1 when a row matches the name and the encrypted password.
       /// Otherwise it keeps the ReturnCode's initial Code and sets a wrong-credentials summary.
       /// </summary>
       private string UserLogin(HttpContext context)
        {

            COSystemLib.Base.ReturnCode returnCode = new COSystemLib.Base.ReturnCode();

            string sUserName = context.Request["UserName"];
            string sPassWord = context.Request["PassWord"];
            if (string.IsNullOrEmpty(sUserName) || string.IsNullOrEmpty(sPassWord))
            {
                returnCode.Code = -1;
                returnCode.Summary = "用户名密码不能为空";
                return COSystemLib.Base.PublicFunction.Code2Json(returnCode);
            }
            // The input is encrypted before the query, so the PassWord column is compared against
            // the encrypted form and not the typed text.
            sPassWord = COSystemLib.Base.PublicFuction.Encrypt(sPassWord);
            System.Data.DataTable tab = new System.Data.DataTable();
            COSystemLib.Base.ParameterList paramList = new COSystemLib.Base.ParameterList();
            paramList.addParameter("@RegisterID", System.Data.SqlDbType.VarChar, 50, sUserName);
            paramList.addParameter("@PassWord", System.Data.SqlDbType.VarChar, 500, sPassWord);
            // Any number of matching rows counts as success, because the check below only asks for
            // more than zero.
            COSystemLib.DataSource.Query("Select * From Register_Member Where RegisterID=@RegisterID and PassWord=@PassWord", paramList, tab);
            if (tab.Rows.Count > 0)
                returnCode.Code = 1;
            else
            {
                returnCode.Summary = "用户名或密码错误";
            }
            return COSystemLib.Base.PublicFunction.Code2Json(returnCode);
        }
  
        /// <summary>
        /// Returning false makes ASP.NET create a fresh Handler for each request rather than
        /// pooling one.
        /// </summary>
        public bool IsReusable {
            get {
                return false;
            }
        }
    }
}
