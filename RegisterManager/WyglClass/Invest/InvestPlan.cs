using System.Data;
using COSystemLib;
using COSystemLib.Base;

namespace WyglClass.Invest
{
    /// <summary>
    /// 问卷调查：调查计划（CRM_InvestPlan）下分项目（CRM_InvestItem）、题组（CRM_InvestQuestionGroup）、
    /// 题目（CRM_InvestQuestion）、答案（CRM_InvestAnswer），会员的回答记在 CRM_InvestResult。
    /// 一键表决（同意/不同意）的计划名称为参数 4010/1。
    /// </summary>
    public class InvestPlan
    {
        /// <summary>表决计划的全部答案（带题目号）</summary>
        private const string PollAnswers = @"Select A.ID AnswerID,A.QuestionID,A.AnswerName From CRM_InvestAnswer A
            Inner Join CRM_InvestQuestion Q On Q.ID=A.QuestionID
            Inner Join CRM_InvestQuestionGroup G On G.ID=Q.QuestionGroupID
            Inner Join CRM_InvestItem I On I.ID=G.InvestItemID
            Inner Join CRM_InvestPlan P On P.ID=I.InvestID
            Where P.PlanName=(Select ParamValue From System_ParamValue Where ParamTypeID=4010 And ParamValueID='1')";

        /// <summary>发布中的调查计划</summary>
        public DataTable GetInvestList()
        {
            DataTable dt = new DataTable();
            DataSource.Query("Select * From CRM_InvestPlan Where IsNull(Status,1)=1 Order By ID Desc", null, dt);
            return dt;
        }

        /// <summary>会员（RowID 为会员号）是否已回答过该类型（InvestType）的问卷</summary>
        public bool IfWriteDone(string investType, string memberId)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@InvestType", PublicFuction.CNullToInt(investType));
            pl.addParameter("@RowID", PublicFuction.CNullToInt64(memberId));
            DataTable dt = new DataTable();
            DataSource.Query(@"Select Count(1) From CRM_InvestResult R
                               Inner Join CRM_InvestQuestion Q On Q.ID=R.QuestionID
                               Inner Join CRM_InvestQuestionGroup G On G.ID=Q.QuestionGroupID
                               Inner Join CRM_InvestItem I On I.ID=G.InvestItemID
                               Inner Join CRM_InvestPlan P On P.ID=I.InvestID
                               Where P.InvestType=@InvestType And R.RowID=@RowID", pl, dt);
            return dt.Rows.Count > 0 && PublicFuction.CNullToInt(dt.Rows[0][0]) > 0;
        }

        /// <summary>记下会员的表决（答案名称，如 同意/不同意）；会员再次表决时以新的为准</summary>
        public ReturnCode SaveInvestResult(string answerName, string memberId)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@AnswerName", answerName ?? string.Empty);
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.Query(PollAnswers + " And A.AnswerName=@AnswerName", pl, dt);
            if (rc.Code != ReturnCode.Success) return rc;
            if (dt.Rows.Count == 0 || PublicFuction.CNullToInt64(memberId) <= 0)
                return new ReturnCode(-1, "表决项不存在！") { Message = "表决项不存在！" };
            ParameterList ins = new ParameterList();
            ins.addParameter("@QuestionID", PublicFuction.CNullToInt64(dt.Rows[0]["QuestionID"]));
            ins.addParameter("@AnswerID", PublicFuction.CNullToInt64(dt.Rows[0]["AnswerID"]));
            ins.addParameter("@MemberID", PublicFuction.CNullToStr(PublicFuction.CNullToInt64(memberId)));
            rc = DataSource.Execute(@"Delete From CRM_InvestResult Where MemberID=@MemberID And QuestionID=@QuestionID;
                Insert Into CRM_InvestResult(RowID,QuestionID,AnswerID,OpDate,TeachingEvaluationID,TrainingEvalID,MemberID)
                Values(0,@QuestionID,@AnswerID,GetDate(),0,0,@MemberID)", ins);
            rc.Message = rc.Code == ReturnCode.Success ? "感谢您的参与！" : rc.Summary;
            return rc;
        }

        /// <summary>会员是否已参与表决</summary>
        public bool CheckIfJoin(string memberId)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@MemberID", PublicFuction.CNullToStr(PublicFuction.CNullToInt64(memberId)));
            DataTable dt = new DataTable();
            DataSource.Query("Select Count(1) From CRM_InvestResult Where MemberID=@MemberID And AnswerID In (Select AnswerID From (" + PollAnswers + ") X)", pl, dt);
            return dt.Rows.Count > 0 && PublicFuction.CNullToInt(dt.Rows[0][0]) > 0;
        }
    }
}
