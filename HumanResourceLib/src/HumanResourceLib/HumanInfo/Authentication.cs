/*
 * Reads and maintains employee qualification records in HR_Authentication. findByUserID reads that
 * table directly. findByUserIDView builds a similar list from training enrolments in
 * HR_Training_Student joined to HR_TrainingInfo, adding the training period and dates. add, update
 * and delete write no SQL themselves: they put column values and an ID condition into the base
 * class's Parameters and then call submit with the matching operation type. The constructor ties
 * those base operations to HR_Authentication.
 */
namespace HumanResourceLib.HumanInfo
{
    using System;
    using System.Linq;
    using COSystemLib;
    using System.Data.SqlClient;
    using System.Data;
    using COSystemLib.Base;

    public class Authentication : COSystemLib.BusinessBase
    {
        public Authentication()
            : base("HR_Authentication")
        {
        }


        /// <summary>
        /// The filter is on D.UserID rather than A.UserID, so once a userId is given, records whose
        /// user is missing from System_Users drop out of the LEFT JOIN result.
        /// </summary>
        public DataTable findByUserID(string userId)
        {
            String str = " SELECT  A.*,C.ParamValueName AS AuthenticationProject,R.UserName AS RegisterPersonName, \n"+
            " E.ParamValueName AS AuthenticationResultsName  \n";
            
            str += " FROM  HR_Authentication A WITH(NOLOCK) \n";

            // C resolves the project name and E the result name, each under its own fixed
            // ParamTypeID so codes of other types cannot match.
            str += " LEFT JOIN System_ParamValue C ON A.AuthenticationProjectID = C.ParamValue AND C.ParamTypeID = 10405045 \n";
            str += " LEFT JOIN System_ParamValue E ON A.AuthenticationResults = E.ParamValue AND E.ParamTypeID = 260000 \n";
            str += " LEFT JOIN System_Users D WITH(NOLOCK) ON A.UserID = D.UserID \n";
            str += " LEFT JOIN System_Users R WITH(NOLOCK) ON A.RegisterPerson = R.UserID \n";
            ParameterList cmdParameters = new ParameterList();
            if (!String.IsNullOrEmpty(userId))
            {
                str += " WHERE D.UserID = @userId ";
                cmdParameters.addParameter("userId", userId);
            }
            DataTable temp = new DataTable();
            DataSource.Query(str, cmdParameters, temp);
            return temp;
        }

        

        /// <summary>
        /// Despite the shared column names, rows come from HR_Training_Student. The project name is
        /// resolved from the training's TrainingType, and RegisterPersonName here is the student's
        /// own name taken from D. Style 23 in CONVERT renders the training dates as yyyy-mm-dd
        /// text.
        /// </summary>
        public DataTable findByUserIDView(string userId)
        {
            String str = " SELECT  A.*,C.ParamValueName AS AuthenticationProject,D.UserName AS RegisterPersonName, \n" +
            " E.ParamValueName AS AuthenticationResultsName,B.TrainingPeriod, \n" +
            " CONVERT(VARCHAR(20),B.TrainingStartTime,23) TrainingStartTime,CONVERT(VARCHAR(20),B.TrainingEndTime,23) TrainingEndTime  \n";

            str += " FROM  HR_Training_Student A WITH(NOLOCK) \n";
            str += " LEFT JOIN HR_TrainingInfo B WITH(NOLOCK) ON A.TrainingID=B.ID \n";
            str += " LEFT JOIN System_ParamValue C WITH(NOLOCK) ON B.TrainingType = C.ParamValue AND C.ParamTypeID = 10405045 \n";
            str += " LEFT JOIN System_ParamValue E WITH(NOLOCK) ON A.AuthenticationResults = E.ParamValue AND E.ParamTypeID = 260000 \n";
            str += " LEFT JOIN System_Users D WITH(NOLOCK) ON A.UserID = D.UserID \n";
            ParameterList cmdParameters = new ParameterList();
            if (!String.IsNullOrEmpty(userId))
            {
                str += " WHERE D.UserID = @userId ";
                cmdParameters.addParameter("userId", userId);
            }
            DataTable temp = new DataTable();
            DataSource.Query(str, cmdParameters, temp);
            return temp;
        }

        public override int findAll()
        {
            return base.submit(COSystemLib.BusinessBase.OperatorType.Select);
        }

        /// <summary>
        /// HR增加员工资格认证人员
        /// </summary>
        /// <returns></returns>
        public int add(string userID, string AuthenticationDate, string AuthenticationProjectID, string AuthenticationPeriod, string AuthenticationResults, string EvaluationResults, string registerPerson)
        {
            // userID and registerPerson are always added, even when null. Each optional field adds
            // a parameter only when its argument is non-null.
            base.Parameters.addParameter("@userID", userID);
            if (AuthenticationDate != null)
                base.Parameters.addParameter("@AuthenticationDate", AuthenticationDate);
            if (AuthenticationProjectID != null)
                base.Parameters.addParameter("@AuthenticationProjectID", AuthenticationProjectID);
            if (AuthenticationPeriod != null)
                base.Parameters.addParameter("@AuthenticationPeriod", AuthenticationPeriod);
            if (AuthenticationResults != null)
                base.Parameters.addParameter("@AuthenticationResults", AuthenticationResults);
            if (EvaluationResults != null)
                base.Parameters.addParameter("@EvaluationResults", EvaluationResults);
            base.Parameters.addParameter("@registerPerson", registerPerson);
            // The registration time is taken from the application's clock at the moment of the
            // call, formatted by CDateToStr.
            base.Parameters.addParameter("@registerDateTime", PublicFuction.CDateToStr(DateTime.Now));
            return base.submit(BusinessBase.OperatorType.Insert, BusinessBase.LoggerType.Normal);
        }
        /// <summary>
        /// HR删除员工资格认证人员
        /// </summary>
        /// <param name="Id"></param>
        /// <returns></returns>
        public int delete(long Id)
        {
            // The condition text is built from a long, so it can only contain a number.
            base.Parameters.addConditions("AND", "ID=" + Convert.ToString(Id));
            return base.submit(BusinessBase.OperatorType.Delete);
        }
        /// <summary>
        /// HR修改员工资格认证人员
        /// </summary>
        /// <returns></returns>
        public int update(string AuthenticationDate, string AuthenticationProjectID, string AuthenticationPeriod, string AuthenticationResults, string EvaluationResults, string Id)
        {
            if (AuthenticationDate != null)
                base.Parameters.addParameter("@AuthenticationDate", AuthenticationDate);
            if (AuthenticationProjectID != null)
                base.Parameters.addParameter("@AuthenticationProjectID", AuthenticationProjectID);
            if (AuthenticationPeriod != null)
                base.Parameters.addParameter("@AuthenticationPeriod", AuthenticationPeriod);
            if (AuthenticationResults != null)
                base.Parameters.addParameter("@AuthenticationResults", AuthenticationResults);
            if (EvaluationResults != null)
                base.Parameters.addParameter("@EvaluationResults", EvaluationResults);
            // Id arrives as a string and is converted with CNullToInt64 before being put into the
            // condition. update never passes userID or the register fields.
            base.Parameters.addConditions("AND", "ID=" + PublicFuction.CNullToInt64(Id));
            return base.submit(BusinessBase.OperatorType.Update, BusinessBase.LoggerType.Normal);
        }

    }
}
