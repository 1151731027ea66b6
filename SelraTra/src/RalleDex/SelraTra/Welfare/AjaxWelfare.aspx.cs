/*
 * Serves AJAX calls for the signed-in member's welfare items, reading the member from
 * Session["WEBUserID"] in every handler. Page_Load takes the "method" request value and uses
 * reflection to call the matching handler, which writes its own response. GetWelfareList turns the
 * two result sets of a stored procedure into unclaimed and claimed lists and writes them as JSON
 * through WelFareList. GetWelfareById claims one welfare: it stops if this member already has a
 * claim row, then either fetches a code from a stored procedure or records a claim and returns a
 * file URL. GetIntroductionById returns the introduction behind a claim record.
 */
using System;
using System.Collections.Generic;


namespace RalleDex.SelraTra.Welfare
{
    public partial class AjaxWelfare : global::SelraTra.Common.BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {

            // The HttpRequest indexer looks through query string, form, cookies and server
            // variables, so the handler name can come from either a GET or a POST.
            string method = Request["method"];

            Type t = typeof(AjaxWelfare);
            // Public | Instance | DeclaredOnly limits the lookup to public instance methods
            // declared on AjaxWelfare itself. Inherited Page members and the protected Page_Load
            // cannot be reached. A missing "method" value passes null here, and GetMethod throws
            // ArgumentNullException for that.
            System.Reflection.MethodInfo m = t.GetMethod(method, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.DeclaredOnly);

            // Invoke below passes no arguments, so only parameterless handlers are accepted. For
            // example, "method=GetWelfareList" resolves, while "method=Page_Load" gives null and
            // throws.
            if (m == null || m.GetParameters().Length > 0)
                throw new Exception(String.Format("The method \"{0}\" is not found.", method));

            // An exception thrown inside the handler reaches the caller wrapped in a
            // TargetInvocationException.
            m.Invoke(this, null);
        }

        public void GetWelfareList()
        {
            COSystemLib.Base.ParameterList pList = new COSystemLib.Base.ParameterList();
            // This requires a logged-in session, because a missing WEBUserID makes ToString throw.
            pList.addParameter("@userId", System.Data.SqlDbType.VarChar, 32, Session["WEBUserID"].ToString());
            System.Data.DataSet dt = new System.Data.DataSet();
            // The procedure must return at least two tables. Table 0 holds unclaimed welfare and
            // table 1 holds claimed welfare, and both are indexed below.
            COSystemLib.DataSource.RunProc("Welfare_GetMyWelfareSituation", pList, dt);

            WelFareList wList = new WelFareList();
            if (dt.Tables[0].Rows.Count > 0)
            {
                // Each row is copied field by field as strings. A DBNull column becomes an empty
                // string through ToString.
                for (int i = 0; i < dt.Tables[0].Rows.Count; i++)
                {
                    NotGetWelfare NotGetwelfare = new NotGetWelfare();
                    NotGetwelfare.WelfareID = dt.Tables[0].Rows[i]["ID"].ToString();
                    NotGetwelfare.WelfareTitle = dt.Tables[0].Rows[i]["WelfareTitle"].ToString();
                    NotGetwelfare.WelfareType = dt.Tables[0].Rows[i]["WelfareType"].ToString();
                    NotGetwelfare.IsOutDate = dt.Tables[0].Rows[i]["IsOutDate"].ToString();
                    NotGetwelfare.Introduction = dt.Tables[0].Rows[i]["Introduction"].ToString();
                    wList.NotGetList.Add(NotGetwelfare);

                }
            }

            if (dt.Tables[1].Rows.Count > 0)
            {
                // The second result set holds claim records. Its ID is the claim ID that
                // GetIntroductionById expects, not the welfare ID.
                for (int i = 0; i < dt.Tables[1].Rows.Count; i++)
                {
                    GetWelfare getWelfare = new GetWelfare();
                    getWelfare.WelfareGetID = dt.Tables[1].Rows[i]["ID"].ToString();
                    getWelfare.WelfareTitle = dt.Tables[1].Rows[i]["WelfareTitle"].ToString();

                    getWelfare.MemberName = dt.Tables[1].Rows[i]["MemberName"].ToString();
                    getWelfare.GetTime = dt.Tables[1].Rows[i]["GetTime"].ToString();
                    getWelfare.WelfareType = dt.Tables[1].Rows[i]["WelfareType"].ToString();
                    getWelfare.FileUrl = dt.Tables[1].Rows[i]["FileUrl"].ToString();
                    getWelfare.CodeString = dt.Tables[1].Rows[i]["CodeString"].ToString();
                    getWelfare.Introduction = dt.Tables[1].Rows[i]["Introduction"].ToString();
                    wList.GetList.Add(getWelfare);
                }
            }

            // Serializes the public fields NotGetList and GetList. Since the constructor creates
            // both lists, empty result sets give {"NotGetList":[],"GetList":[]} rather than nulls.
            Response.Write(Newtonsoft.Json.JsonConvert.SerializeObject(wList));
        }

        public void GetWelfareById()
        {
            string welfareId = Request["welfareId"];
            System.Data.DataTable dt = new System.Data.DataTable();
            string getSql = "select * from Register_WelfareGetCondition where WelfareId=@WelfareId and MemberId=@MemberId";
            COSystemLib.Base.ParameterList getParams = new COSystemLib.Base.ParameterList();
            // A missing welfareId becomes an empty string, which simply matches no rows.
            getParams.addParameter("@WelfareId", System.Data.SqlDbType.VarChar, 32, welfareId ?? string.Empty);
            getParams.addParameter("@MemberId", System.Data.SqlDbType.VarChar, 32, Session["WEBUserID"].ToString());
            COSystemLib.DataSource.Query(getSql, getParams, dt);
            // Any existing row means this member has already claimed this welfare. Response.End
            // ends the request inside this block, so none of the later steps run.
            if (dt.Rows.Count > 0)
            {
                Response.Clear();
                Response.Write("<script>alert('请勿重复领取福利！');</script>");
                Response.End();
            }

            string quesSql = "select * from Register_Welfare where ID=@WelfareId";
            COSystemLib.Base.ParameterList quesParams = new COSystemLib.Base.ParameterList();
            quesParams.addParameter("@WelfareId", System.Data.SqlDbType.VarChar, 32, welfareId ?? string.Empty);
            System.Data.DataTable dt1 = new System.Data.DataTable();
            COSystemLib.DataSource.Query(quesSql, quesParams, dt1);
            // If no welfare has this ID, nothing is written and the response body stays empty.
            if (dt1.Rows.Count > 0)
            {
                // Type "0" is handed out as a code from the stored procedure. Every other type
                // returns the welfare's FileUrl.
                if (dt1.Rows[0]["welfareType"].ToString().Equals("0"))
                {
                    COSystemLib.Base.ParameterList p = new COSystemLib.Base.ParameterList();
                    p.addParameter("@userId", System.Data.SqlDbType.VarChar, 32, Session["WEBUserID"].ToString());
                    p.addParameter("@welfareId", System.Data.SqlDbType.VarChar, 32, welfareId);
                    p.addParameter("@codeStr", "");
                    // The third parameter (index 2) is switched to output so the procedure can
                    // return the code in it. It is read back after RunProc.
                    p.getParameter(2).Direction = System.Data.ParameterDirection.Output;
                    System.Data.DataTable dtt = new System.Data.DataTable();
                    COSystemLib.DataSource.RunProc("Welfare_GetCodeWelfare", p, dtt);
                    string codeStr = p.getParameter(2).Value.ToString();
                    Response.Clear();
                    // If the code equals the sentinel value, a fixed message is sent instead.
                    // Otherwise single quotes in the code are replaced with spaces before it is
                    // placed in the "content" field.
                    Response.Write("{\"introduction\":\"" + dt1.Rows[0]["Introduction"].ToString() + "\",\"content\":\"" + (!codeStr.Equals("无") ? codeStr.Replace('\'', ' ') : "很遗憾，福利领取完毕。") + "\"}");
                    Response.End();
                }
                else
                {
                    // Values are positional, so they must follow the table's column order: welfare
                    // ID, member ID, an empty string, and today's date as yyyy-MM-dd. This claim
                    // row is what the duplicate check above finds on the next request.
                    string insertStr = "insert into Register_WelfareGetCondition values(@WelfareId,@MemberId,'','" + System.DateTime.Now.ToString("yyyy-MM-dd") + "')";
                    COSystemLib.Base.ParameterList insertParams = new COSystemLib.Base.ParameterList();
                    insertParams.addParameter("@WelfareId", System.Data.SqlDbType.VarChar, 32, welfareId ?? string.Empty);
                    insertParams.addParameter("@MemberId", System.Data.SqlDbType.VarChar, 32, Session["WEBUserID"].ToString());
                    COSystemLib.DataSource.Execute(insertStr, insertParams);
                    Response.Clear();
                    Response.Write("{\"introduction\":\"" + dt1.Rows[0]["Introduction"].ToString() + "\",\"content\":\"" + dt1.Rows[0]["FileUrl"].ToString() + "\"}");
                    Response.End();
                }
            }
        }
        /// <summary>
        /// Takes a claim record ID, not a welfare ID. The subquery maps the claim to its welfare
        /// before the introduction is selected.
        /// </summary>
        public void GetIntroductionById()
        {

            string welfareGetId = Request["welfareGetId"];
            System.Data.DataTable dt = new System.Data.DataTable();
            string getIntroductionSql = "select Introduction from Register_Welfare where ID in(select WelfareId from Register_WelfareGetCondition where ID =@WelfareGetId)";
            COSystemLib.Base.ParameterList getParams = new COSystemLib.Base.ParameterList();
            getParams.addParameter("@WelfareGetId", System.Data.SqlDbType.VarChar, 32, welfareGetId ?? string.Empty);
            COSystemLib.DataSource.Query(getIntroductionSql, getParams, dt);
            if (dt.Rows.Count > 0)
            {
                // Writes the first column of the first row as plain text. When no claim matches,
                // an empty body is written.
                Response.Write(dt.Rows[0][0].ToString());
            }
            else
            {
                Response.Write(string.Empty);
            }
        }

    }

    /// <summary>
    /// The JSON shape written by GetWelfareList. The constructor guarantees that both lists are
    /// non-null.
    /// </summary>
    public class WelFareList
    {
        public List<NotGetWelfare> NotGetList = null;
        public List<GetWelfare> GetList = null;

        public WelFareList()
        {
            NotGetList = new List<NotGetWelfare>();
            GetList = new List<GetWelfare>();
        }
    }
    /// <summary>
    /// 未领取福利
    /// </summary>
    public class NotGetWelfare
    {
        /// <summary>
        /// 福利Id
        /// </summary>
        public string WelfareID { get; set; }
        /// <summary>
        /// 福利标题
        /// </summary>
        public string WelfareTitle { get; set; }
        /// <summary>
        /// 福利类型
        /// </summary>
        public string WelfareType { get; set; }
        /// <summary>
        /// 是否过期
        /// </summary>
        public string IsOutDate { get; set; }

        /// <summary>
        /// 福利简介
        /// </summary>
        public string Introduction { get; set; }
    }
    /// <summary>
    /// 已经领取福利
    /// </summary>
    public class GetWelfare
    {
        /// <summary>
        /// 福利领取Id
        /// </summary>
        public string WelfareGetID { get; set; }
        /// <summary>
        /// 福利标题
        /// </summary>
        public string WelfareTitle { get; set; }
        /// <summary>
        /// 人员姓名
        /// </summary>
        public string MemberName { get; set; }
        /// <summary>
        /// 领取时间
        /// </summary>
        public string GetTime { get; set; }
        /// <summary>
        /// 福利类型
        /// </summary>
        public string WelfareType { get; set; }
        /// <summary>
        /// 文章URL
        /// </summary>
        public string FileUrl { get; set; }
        /// <summary>
        /// 礼券编码
        /// </summary>
        public string CodeString { get; set; }
        /// <summary>
        /// 福利简介
        /// </summary>
        public string Introduction { get; set; }
    }

}
