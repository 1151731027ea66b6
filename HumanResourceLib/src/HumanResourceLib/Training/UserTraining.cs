/*
 * Keeps users' training records in HR_UserTraining. add, update and delete put values and ID
 * conditions into the base class's shared Parameters and then call submit to change that table.
 * findA, findByUserID and Query read it back, and Query joins user, department and parameter-value
 * tables to turn codes into names. A caller's Condition text is appended as-is after "Where 1=1".
 */
namespace HumanResourceLib.Training
{
    using System;
    using COSystemLib.Ado;
    using COSystemLib.Base;
    using COSystemLib;
    using System.Data;

    public class UserTraining : BusinessBase
    {

        #region add 2013-11-28 修改

        public UserTraining()
            : base("HR_UserTraining")
        {
        }

        /// <summary>
        /// departmentID, postID and trainingDate are passed to submit only when they are non-null;
        /// every other argument is added even when null.
        /// </summary>
        public int add(string userID, string departmentID, string departmentName, string postID, string trainingDate, string trainingCompany, string trainingType, string trainingContent, string trainintResult, string isCertificate, string updateDate, string updateUserID, string remark, string BeginDate, string EndDate,string Kind)
        {
            base.Parameters.addParameter("@userID", userID);
            if (departmentID != null)
                base.Parameters.addParameter("@departmentID", departmentID);
            base.Parameters.addParameter("@departmentName", departmentName);
            if (postID != null)
                base.Parameters.addParameter("@postID", postID);
            if (trainingDate != null)
                base.Parameters.addParameter("@trainingDate", trainingDate);
            base.Parameters.addParameter("@trainingCompany", trainingCompany);
            base.Parameters.addParameter("@trainingType", trainingType);
            base.Parameters.addParameter("@trainingContent", trainingContent);
            base.Parameters.addParameter("@trainintResult", trainintResult);
            base.Parameters.addParameter("@isCertificate", isCertificate);
            base.Parameters.addParameter("@remark", remark);
            // The update time and user come from the clock and SystemUsers.UserID, not from the
            // updateDate and updateUserID arguments.
            base.Parameters.addParameter("@updateDate", PublicFuction.CNullToStr(System.DateTime.Now));
            // CNullToStr turns the current time and the user ID into the string values that the
            // parameter list takes.
            base.Parameters.addParameter("@updateUserID", PublicFuction.CNullToStr(SystemUsers.UserID));
            base.Parameters.addParameter("@BeginDate", BeginDate);
            base.Parameters.addParameter("@EndDate", EndDate);
            base.Parameters.addParameter("@kind", Kind);

            return base.submit(BusinessBase.OperatorType.add, BusinessBase.LoggerType.log);
        }

        public int update(string departmentID, string departmentName, string postID, string trainingDate, string trainingCompany, string trainingType, string trainingContent, string trainintResult, string isCertificate, string updateDate, string updateUserID, string remark, string BeginDate, string EndDate, string Kind, string id)
        {
            if (departmentID != null)
                base.Parameters.addParameter("@departmentID", departmentID);
            base.Parameters.addParameter("@departmentName", departmentName);
            if (postID != null)
                base.Parameters.addParameter("@postID", postID);
            if (trainingDate != null)
                base.Parameters.addParameter("@trainingDate", trainingDate);
            base.Parameters.addParameter("@trainingCompany", trainingCompany);
            base.Parameters.addParameter("@trainingType", trainingType);
            base.Parameters.addParameter("@trainingContent", trainingContent);
            base.Parameters.addParameter("@trainintResult", trainintResult);
            base.Parameters.addParameter("@isCertificate", isCertificate);
            base.Parameters.addParameter("@remark", remark);
            base.Parameters.addParameter("@BeginDate", BeginDate);
            base.Parameters.addParameter("@EndDate", EndDate);
            base.Parameters.addParameter("@kind", Kind);
            // id is trimmed and parsed as a long, so bad input throws before submit; the numeric
            // value goes straight into the ID condition.
            base.Parameters.addConditions("AND", "ID=" + long.Parse(id.Trim()));
            return base.submit(BusinessBase.OperatorType.update, BusinessBase.LoggerType.log);

            
        }

        public int delete(string id)
        {
            base.Parameters.addConditions("AND", "ID=" + long.Parse(id.Trim()));
            // Unlike add and update, submit is called here without a logger type.
            return base.submit(BusinessBase.OperatorType.delete);
        }

        public DataTable findA()
        {
            // Returns every row of the table with no filter and no parameters.
            string sql = " select * From HR_UserTraining \n";
            DataTable dt = new DataTable();
            DataSource.Query(sql, (ParameterList)null, dt);
            return dt;
        }

        public DataTable findByUserID(string userid)
        {
            // The left join on Kind adds KindName and keeps records whose Kind has no matching
            // parameter value; the user filter is a bound parameter.
            string sql = " select A.* ,G.ParamValueName AS KindName From HR_UserTraining A \n LEFT JOIN System_ParamValue G ON A.Kind = G.ParamValue AND G.ParamTypeID = '1040051199' \n where UserID= @UserID";
            ParameterList list = new ParameterList();
            list.addParameter("@UserID", userid);
            DataTable dt = new DataTable();
            DataSource.Query(sql, list, dt);
            return dt;
        }
        #endregion
        /// <summary>
        /// 查询
        /// </summary>
        /// <param name="Condition"></param>
        /// <returns></returns>
        public DataTable Query(String Condition)
        {
            string sql = " SELECT  A.*,B.ParamValueName AS EvaluationName,D.UserName, C.UserName as UpdateUserName,   \n";
            // Workdate comes back as an empty string for users whose IsDifficulty is '-1';
            // otherwise the stored value is shown.
            sql += " Case When D.IsDifficulty='-1' Then '' else D.Workdate End Workdate,E.ParamValueName AS  PostName,F.ParamValueName AS  BusinessName, \n";
            sql += " H.ParamValueName AS IsDifficultyName,D.IsDifficulty, \n";
            sql += " I.AncestorName,I.DepartmentName,G.ParamValueName AS KindName  \n";
            sql += " FROM  HR_UserTraining A \n";
            // The inner join drops training rows whose UserID has no System_Users row, while every
            // lookup below is a left join and only yields null names.
            sql += " INNER JOIN System_Users D ON A.UserID = D.UserID \n";
            // System_Users is joined a second time, under another alias, to name the user who last
            // changed the record.
            sql += " LEFT JOIN System_Users c ON A.UpdateUserID = c.UserID \n";
            sql += " LEFT JOIN System_ParamValue B ON D.GradeLevel = B.ParamValue AND B.ParamTypeID = '1040051170' \n";
            sql += " LEFT JOIN System_ParamValue E ON D.Post = E.ParamValue AND E.ParamTypeID = '30' \n";
            sql += " LEFT JOIN System_ParamValue F ON D.Business = F.ParamValue AND F.ParamTypeID = '10400501' \n";
            sql += " LEFT JOIN System_ParamValue G ON A.Kind = G.ParamValue AND G.ParamTypeID = '1040051199' \n";
                 sql += " left join system_paramvalue H on D.isDifficulty = H.paramvalue and H.paramtypeid = '31' \n";
            sql += " LEFT JOIN dbo.System_Department I ON D.DepartmentID=I.DepartmentID \n";
            // "1=1" lets Condition be appended as is, so a caller's Condition should begin with
            // AND or OR, for example " AND A.Kind='2'".
            sql += " Where 1=1 \n";
            if (!string.IsNullOrEmpty(Condition))
            {
                sql += Condition;
            }
            DataTable dt = new DataTable();
            DataSource.Query(sql, (ParameterList)null, dt);
            return dt;
        }
    }
}
