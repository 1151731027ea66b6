/*
 * Maintains web job-seeker records and WEB_JobList job advertisements. The read methods and the
 * bulk delete build their own SQL and run it through DataSource. The add, delete and update
 * methods put values and conditions on the inherited Parameters, then call submit with an
 * OperatorType.
 */
using COSystemLib;
using COSystemLib.Base;
using System;
using System.Web;
using System.Data;
using System.Linq;

namespace HumanResourceLib.Recruitting
{
    public class JobList : BusinessBase
    {
        public JobList()
            : base("WEB_JobList")
        { }

        public DataTable query(string condition)
        {
            // Seekers are left-joined to HR_JobInvitations, so a seeker with several invitations
            // appears once per invitation, and one with none has NULL invitation columns. Sex 1
            // gives one label and any other value, NULL included, gives the other. Age counts
            // calendar-year boundaries crossed, not birthdays passed. The invitation status
            // matches on ParamValueID, while the other lookups match ParamValue.
            string strSql = @" select a.*,
J.ID InvitationID,J.InterviewTime,J.Status,P.ParamValueName InvitationStatusName ,
J.Remark InvitationRemark,J.CreateTime InvitationTime, J.NextID, 
Case When A.Sex=1 Then '女' Else '男' End SexName,
DateDiff(Year,A.Birthday,GetDate()) Age,C.AncestorName,C.departmentName,
D.paramvalueName as StationName,
 E.paramValueName as levelName from WEB_JobSeeker A WITH(NOLOCK) 
 left join system_department C WITH(NOLOCK) on A.department= c.departmentId 
 left join system_paramValue D WITH(NOLOCK) on A.station = D.paramvalue and D.paramTypeid = '30' 
 left join system_paramValue E on A.degree = e.paramvalue and e.paramTypeid = '5' 
 left join HR_JobInvitations J WITH(NOLOCK) on A.ID = J.JobID 
 Left Join System_ParamValue P WITH(NOLOCK) on J.Status = P.ParamValueID and P.ParamTypeID = '10401001' 
 Where 1=1 ";

            // condition must start with its own AND; null adds nothing.
            if (condition != null)
            {
                strSql = strSql + condition;
            }
            strSql += " Order By A.ID Desc \n";

            DataTable dt = new DataTable();
            DataSource.Query(strSql, null, dt);

            return dt;
        }
        /// <summary>
        /// 批量删除人员
        /// </summary>
        public ReturnCode DelUser(string CID)
        {
            // Interviews and invitations are deleted before the seekers they refer to, all in one
            // batch and keyed by the entries of the comma list in @CID.
            string strSql = @"Delete HR_JobInterviews Where JobID IN(Select F.F1 From f_splitstr(@CID,',') F )
Delete HR_JobInvitations Where JobID IN(Select F.F1 From f_splitstr(@CID,',') F ) 
Delete WEB_JobSeeker Where ID IN(Select F.F1 From f_splitstr(@CID,',') F )";

            ParameterList para = new ParameterList();
            para.addParameter("@CID", SqlDbType.VarChar, 888888, CID);

            return DataSource.Execute(strSql, para);
        }

        public DataTable queryStation()
        {
            // BeginDate plus LimitDay days, cut to yyyy-mm-dd text by style 120, is compared with
            // today in the same form. Equal-width text of this kind compares like the dates, so an
            // ad starting on day D with LimitDay 10 stays valid through day D+10. Every row is
            // returned, with the oldest BeginDate first.
            string strSql = @" SELECT A.*,case when Convert(VARCHAR(10),DATEADD(day,A.LimitDay,A.BeginDate),120)>=Convert(VARCHAR(10),getDate(),120) then '有效' else '无效' end as Status, 
 B.DepartmentName,C.paramValueName as StationName FROM WEB_JobList A WITH(NOLOCK) 
 Left join System_department B WITH(NOLOCK) on A.departmentId = B.departmentId 
 Left join System_paramValue C WITH(NOLOCK) on A.StationId = C.ParamValue and C.ParamTypeId=30 
 WHERE 1=1 Order By A.BeginDate";
            
            
            DataTable dt = new DataTable();

          DataSource.Query(strSql,null,dt);

            return dt;

        }

        /// <summary>
        /// 增加WEB招聘信息
        /// </summary>
        public int add(string departmentId, string stationId, string amount, string beginDate, string limitDay,
           string request, string summary,string Workplace,string Salary,string Education,string Age,string WorkExperience,string ComputerLevel,string LanguageRequirement)
        {
            // Values accumulate on the inherited Parameters list rather than a local one, and
            // submit(OperatorType.Add) consumes them; every value is passed as a string.
            base.Parameters.addParameter("@departmentId", departmentId);
            base.Parameters.addParameter("@stationId", stationId);
            base.Parameters.addParameter("@amount", amount);
            base.Parameters.addParameter("@beginDate", beginDate);
            base.Parameters.addParameter("@limitDay", limitDay);
            base.Parameters.addParameter("@request", request);
            base.Parameters.addParameter("@Workplace", Workplace);
            base.Parameters.addParameter("@Salary", Salary);
            base.Parameters.addParameter("@Education", Education);
            base.Parameters.addParameter("@Age", Age);
            base.Parameters.addParameter("@WorkExperience", WorkExperience);
            base.Parameters.addParameter("@ComputerLevel", ComputerLevel);
            base.Parameters.addParameter("@LanguageRequirement", LanguageRequirement);
            // A null summary adds no @summary parameter.
            if (summary != null)
                base.Parameters.addParameter("@summary", summary);
            return this.submit(OperatorType.Add);

        }
        /// <summary>
        /// 删除WEB招聘信息
        /// </summary>
        public int delete(string id)
        {

            // long.Parse throws on a non-numeric id, so only a number reaches the condition text,
            // normalised so that "007" becomes "7".
            base.Parameters.addConditions("AND", "id=" + long.Parse(id).ToString());

            // Also passes LoggerType.Object, which add and update do not.
            return this.submit(OperatorType.Delete, LoggerType.Object);
        }


        /// <summary>
        /// 修改WEB招聘信息
        /// </summary>
        public int update(string departmentId, string stationId, string amount, string beginDate, string limitDay,
           string request, string summary, string Workplace, string Salary, string Education, string Age, string WorkExperience, string ComputerLevel, string LanguageRequirement, string id)
        {
            base.Parameters.addParameter("@departmentId", departmentId);
            base.Parameters.addParameter("@stationId", stationId);
            base.Parameters.addParameter("@amount", amount);
            base.Parameters.addParameter("@beginDate", beginDate);
            base.Parameters.addParameter("@limitDay", limitDay);
            base.Parameters.addParameter("@request", request);
            base.Parameters.addParameter("@Workplace", Workplace);
            base.Parameters.addParameter("@Salary", Salary);
            base.Parameters.addParameter("@Education", Education);
            base.Parameters.addParameter("@Age", Age);
            base.Parameters.addParameter("@WorkExperience", WorkExperience);
            base.Parameters.addParameter("@ComputerLevel", ComputerLevel);
            base.Parameters.addParameter("@LanguageRequirement", LanguageRequirement);
            if (summary != null)
                base.Parameters.addParameter("@summary", summary);
            // The id condition limits the update to that one row, with the same parsing as delete.
            base.Parameters.addConditions("AND", "id=" + long.Parse(id).ToString());

            return this.submit(OperatorType.Upadate);
        }
    }
}
