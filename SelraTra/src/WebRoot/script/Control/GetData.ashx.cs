/*
 * Dispatches on the Action request value; only GetDepartment is handled, and other values write
 * nothing. Any exception becomes a JSON ReturnCode with Code -100 and the exception message.
 * Request and Response are captured from HttpContext.Current when the instance is created, which
 * holds because the handler is not reusable.
 */
using System;
using System.Data;
using COSystemLib.Ado;
using System.Web;
using COSystemLib.Base;
using System.Web.SessionState;

namespace WebRoot.script.Control
{
    public class GetData : IHttpHandler,IRequiresSessionState
    {
        private HttpRequest Request = HttpContext.Current.Request;
        private HttpResponse Response = HttpContext.Current.Response;

        public void ProcessRequest(HttpContext context)
        {
            try
            {
                string Type = HttpContext.Current.Request["Action"] != null ? HttpContext.Current.Request["Action"].ToString() : string.Empty;
                switch (Type)
                {
                    case "GetDepartment":
                        GetDepartment();
                        break;
                    default:
                        break;
                }

            }
            catch (Exception e)
            {
                ReturnCode oReturnCode = new ReturnCode();
                oReturnCode.Code = -100;
                oReturnCode.Summary = e.Message;
                ResponseData(PublicFunction.Code2Json(oReturnCode));
            }
        }

        private void GetDepartment()
        {
            string value = Request["value"] != null ? Request["value"].ToString() : string.Empty;
            // All spaces are removed before CStrToSqlStr, so 'sales dept' searches as 'salesdept'.
            value = PublicFuction.CStrToSqlStr(value.Replace(" ",""));
            bool ChildFlag = Request["Child"] != null ? Request["Child"].ToString().Equals("1") : false;

            string ExtWhere = string.Empty;
            //父部门不显示
            if (ChildFlag && new SystemParamValue().getParamValue("10400508", "1").Equals("1"))
            {
                // Reached with Child=1 and parameter 10400508 equal to '1': keeps only departments
                // that no row names as FatherDepartmentID, since the left join then finds no child
                // and B.DepartmentID is null.
                ExtWhere += " And A.DepartmentID IN( \n"
                + " Select A.DepartmentID From System_Department A \n" 
                + "   Left Join System_Department B ON A.DepartmentID=B.FatherDepartmentID \n" 
                + "   Where B.DepartmentID Is Null    \n"
                + " ) \n";
            }

            //App权限
            
            string Power = Request["Power"] != null ? Request["Power"].ToString() : string.Empty;

            // Power is passed to queryDepartmentLike exactly as received, or empty when absent.
            DataTable dt = new SystemDepartment().queryDepartmentLike(value, ExtWhere, Power);
            ResponseData(PublicFunction.Data2Json(dt));
        }

        private void ResponseData(string data)
        {
            HttpContext cont = HttpContext.Current;
            // Clearing first drops anything already buffered, so only this JSON is sent.
            cont.Response.Clear();
            cont.Response.Write(data);
        }
  
        public bool IsReusable
        {
            get
            {
                return false;
            }
        }
    }    

}
