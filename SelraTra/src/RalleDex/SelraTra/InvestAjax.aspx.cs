/*
 * Serves AJAX calls for a survey. Page_Load picks a public method of the page by the request's
 * method parameter and invokes it, and each handler writes a small JSON object and ends the
 * response. Both handlers find the member through Session WebUserID. They find the survey plan
 * through the System_ParamValue row with ParamTypeID '4010' and ParamValueID 1, walking the plan,
 * item, question group, question and answer tables.
 */
using COSystemLib;
using COSystemLib.Ado;
using COSystemLib.Base;
using COSystemLib.Log;
using System;
using System.Data;
using System.Text;
using System.Web;
using System.Web.UI;


namespace RalleDex.SelraTra
{
    public partial class InvestAjax : System.Web.UI.Page
    {
        /// <summary>
        /// Both handlers use this logger to record exceptions, next to the SystemOperationLog
        /// entry.
        /// </summary>
        private ILogger dbLog = new DBLogger();

        protected void Page_Load(object sender, EventArgs e)
        {          
            string methodName = Request["method"];
            Type type = this.GetType();//this 表示你当前页面的实例化类
            // GetMethod searches the runtime page type for a public method of that name. A null
            // name throws ArgumentNullException and an overloaded name throws
            // AmbiguousMatchException. Invoke passes no arguments, so the target must take no
            // parameters.
            System.Reflection.MethodInfo method = type.GetMethod(methodName);
            if (method == null)
                throw new Exception("The method \"" + methodName + "\" is not found.");
            method.Invoke(this, null);            
        }

        //保存调查结果
        public void SaveInvestResult()
        {
            ReturnCode rc = new ReturnCode();
            try
            {
                // addResult is matched against CRM_InvestAnswer.AnswerName and placed inside
                // quotes in the batch, which is why it goes through CStrToSqlStr.
                string addResult = PublicFuction.CStrToSqlStr(PublicFuction.CNullToStr(Request["addResult"]));
                string memberId = PublicFuction.CNullToStr(Session["WebUserID"]);               

                StringBuilder sql = new StringBuilder();
                sql.Append("declare @InvestId varchar(max),@QuestionId varchar(max),@AddAnswerId varchar(max);  \r\n");
                sql.Append("select @InvestId=ID from CRM_InvestPlan where PlanName = (select ParamValue from System_ParamValue where ParamTypeID='4010' and ParamValueID=1);  \r\n");
                // When several questions match, SQL Server assigns the variable from the last row
                // read, so a single question ID is kept.
                sql.Append("select @QuestionId=ID from CRM_InvestQuestion where QuestionGroupID in (select ID from CRM_InvestQuestionGroup where InvestItemID in (select ID from CRM_InvestItem where InvestID = @InvestId));  \r\n");
                sql.AppendFormat("select @AddAnswerId=ID from CRM_InvestAnswer where QuestionID in (select ID from CRM_InvestQuestion where QuestionGroupID in (select ID from CRM_InvestQuestionGroup where InvestItemID in (select ID from CRM_InvestItem where InvestID = @InvestId))) and AnswerName = '{0}';  \r\n",addResult);
                // A SELECT that finds no row leaves its variable NULL, and NULL != '' is not true.
                // So nothing is inserted unless both the question and the named answer were found.
                sql.Append("if(@QuestionId!='' and @AddAnswerId!='') \r\n");
                sql.Append("begin  \r\n");
                sql.AppendFormat(" insert into CRM_InvestResult(RowID,QuestionID,AnswerID,OpDate,TeachingEvaluationID,TrainingEvalID,MemberID) values('', @QuestionId, @AddAnswerId, GETDATE(), 0, 0,'{0}'); \r\n",memberId);
                sql.Append("end  \r\n");
                rc = DataSource.Execute(sql.ToString());

            }
            catch (Exception ex)
            {
                new SystemOperationLog().add(ex.Message);
                dbLog.LogException(ex.Message, ex);
            }
            // After an exception rc keeps its default values, so the client still gets a reply
            // carrying the default code and message.
            Response.Write(Newtonsoft.Json.JsonConvert.SerializeObject(new { code = rc.Code, msg = rc.Message }));
            Response.End();
        }

        //检查是否参与(状态)
        public void CheckIfJoin()
        {
            ReturnCode rc = new ReturnCode();
            string ifJoin = "";
            try
            {
                string memberId = PublicFuction.CNullToStr(Session["WebUserID"]);
                DataTable dtIfJoin = new DataTable();

                StringBuilder sql = new StringBuilder();
                // Any stored answer by this member to a question of the configured plan counts as
                // taking part.
                sql.AppendFormat("select * from CRM_InvestResult where MemberID = '{0}' and  AnswerID in (select ID from CRM_InvestAnswer where QuestionID in (select ID from CRM_InvestQuestion where QuestionGroupID in (select ID from CRM_InvestQuestionGroup where InvestItemID in (select ID from CRM_InvestItem where InvestID = (select ID from CRM_InvestPlan where PlanName = (select ParamValue from System_ParamValue where ParamTypeID='4010' and ParamValueID=1))))))", memberId);
                rc = DataSource.Query(sql.ToString(), null, dtIfJoin);
                if (dtIfJoin.Rows.Count > 0)
                {
                    ifJoin = "已参与";
                }
                else
                {
                    ifJoin = "未参与";
                }
            }
            catch (Exception ex)
            {
                new SystemOperationLog().add(ex.Message);
                dbLog.LogException(ex.Message, ex);
            }
            // msg is 已参与 (joined) or 未参与 (not joined), or empty when the query threw.
            Response.Write(Newtonsoft.Json.JsonConvert.SerializeObject(new { code = rc.Code, msg = ifJoin }));
            Response.End();
        }
    }
}
