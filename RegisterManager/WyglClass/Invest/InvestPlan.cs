/*
 * Handles member surveys: it lists open plans, records a member's one-click vote, and checks
 * whether a member has voted or finished a questionnaire. The vote is resolved by name.
 * PollPlanName reads the plan name from a system parameter. PlanAnswers walks from answer to
 * question, group, item and plan to find that name. SaveInvestResult then stores the chosen
 * answer's IDs, and CheckIfJoin reuses the same query as a subquery, so both work on the same
 * plan.
 */
using System;
using System.Data;
using COSystemLib;
using COSystemLib.Ado;
using COSystemLib.Base;

namespace WyglClass.Invest
{
    /// <summary>
    /// 会员调研（CRM_InvestPlan 调研计划 → CRM_InvestItem → CRM_InvestQuestionGroup → CRM_InvestQuestion → CRM_InvestAnswer；
    /// CRM_InvestResult 答卷，CRM_InvestSwatch 会员问卷填写状态）。一键表决为参数 4010/1 所名的计划中的问题，答案按名称（同意/不同意）选取。
    /// </summary>
    public class InvestPlan
    {
        private const string PlanAnswers = @"Select A.ID AnswerID,A.QuestionID From CRM_InvestAnswer A
            join CRM_InvestQuestion Q on Q.ID=A.QuestionID
            join CRM_InvestQuestionGroup G on G.ID=Q.QuestionGroupID
            join CRM_InvestItem I on I.ID=G.InvestItemID
            join CRM_InvestPlan P on P.ID=I.InvestID
            Where P.PlanName=@PlanName";

        private static string PollPlanName()
        {
            return new SystemParamValue().getParamValue("4010", "1");
        }

        /// <summary>发布中的调研计划（问卷列表）</summary>
        public DataTable GetInvestList()
        {
            DataTable dt = new DataTable();
            // A null Status counts as published.
            DataSource.Query("Select * From CRM_InvestPlan Where IsNull(Status,1)=1 Order By ID Desc", null, dt);
            return dt;
        }

        /// <summary>保存会员对一键表决的选择（答案名称），再次表决时以最后一次为准</summary>
        public ReturnCode SaveInvestResult(string answerName, string memberId)
        {
            // An empty member id returns before any database work.
            if (string.IsNullOrEmpty(memberId)) return new ReturnCode(-1, "请先登录") { Message = "请先登录" };
            ParameterList pl = new ParameterList();
            pl.addParameter("@PlanName", PollPlanName());
            pl.addParameter("@AnswerName", PublicFuction.CNullToStr(answerName));
            DataTable dt = new DataTable();
            // If several answers in the plan share that name, only the first returned row is used.
            DataSource.Query(PlanAnswers + " And A.AnswerName=@AnswerName", pl, dt);
            if (dt.Rows.Count == 0) return new ReturnCode(-1, "调研选项不存在") { Message = "调研选项不存在" };
            pl.addParameter("@QuestionID", PublicFuction.CNullToInt64(dt.Rows[0]["QuestionID"]));
            pl.addParameter("@AnswerID", PublicFuction.CNullToInt64(dt.Rows[0]["AnswerID"]));
            pl.addParameter("@MemberID", memberId);
            // Deleting the member's earlier result for the question before inserting leaves at
            // most one answer per member and question, so voting again replaces the earlier
            // choice.
            ReturnCode rc = DataSource.Execute(@"Delete From CRM_InvestResult Where MemberID=@MemberID And QuestionID=@QuestionID
                Insert Into CRM_InvestResult (RowID,QuestionID,AnswerID,OpDate,TeachingEvaluationID,TrainingEvalID,MemberID)
                Values ('',@QuestionID,@AnswerID,GetDate(),0,0,@MemberID)", pl);
            // A Code above zero is treated as success; otherwise the Summary of the returned code
            // becomes the message.
            rc.Message = rc.Code > 0 ? "感谢您的参与" : rc.Summary;
            return rc;
        }

        /// <summary>会员是否已参与一键表决</summary>
        public bool CheckIfJoin(string memberId)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@PlanName", PollPlanName());
            pl.addParameter("@MemberID", PublicFuction.CNullToStr(memberId));
            DataTable dt = new DataTable();
            // Matches on AnswerID only, so any stored answer that belongs to the poll plan counts
            // as having joined.
            DataSource.Query("Select Count(1) From CRM_InvestResult R Where R.MemberID=@MemberID And R.AnswerID In (Select AnswerID From (" + PlanAnswers + ") T)", pl, dt);
            return dt.Rows.Count > 0 && PublicFuction.CNullToInt(dt.Rows[0][0]) > 0;
        }

        /// <summary>会员是否已填完某类问卷（CRM_InvestSwatch.InvestStatus=1）</summary>
        public bool IfWriteDone(string investType, string memberId)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", PublicFuction.CNullToInt64(memberId));
            pl.addParameter("@InvestType", PublicFuction.CNullToInt(investType));
            DataTable dt = new DataTable();
            // CRM_InvestSwatch is looked up with its ID bound to the member id, and only
            // InvestStatus 1 counts as done.
            DataSource.Query("Select Count(1) From CRM_InvestSwatch Where ID=@ID And InvestType=@InvestType And InvestStatus=1", pl, dt);
            return dt.Rows.Count > 0 && PublicFuction.CNullToInt(dt.Rows[0][0]) > 0;
        }
    }
}
