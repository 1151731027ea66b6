/*
 * Reads, filters and writes reward and punishment records in Hr_Punishments, joining type names
 * and user names for display. The query methods build SQL text, run it through DataSource and fill
 * a new DataTable. add and update instead load the inherited Parameters collection and call submit
 * against the table named in the base constructor. delete adds a workflow check to its ID list
 * before submitting. Save bypasses Parameters and generates insert or update SQL from a key/value
 * string.
 */
using System;
using System.Data;
using System.Collections;
using System.Text;
using COSystemLib.Ado;
using COSystemLib.Base;
using COSystemLib;

namespace Hr.Punishments
{
    public class PunishmentsSet:COSystemLib.BusinessBase
    {
        /// <summary>
        /// Binds the object to HR_Punishments; add, update and delete use this binding when they
        /// call submit.
        /// </summary>
        public PunishmentsSet() : base("HR_Punishments")
        { }
        /// <summary>
        /// 根据用户ID查询所有奖惩情况
        /// </summary>
        public DataTable findByUserId(string userId)
        {
		    // Returns every record whose subject is the given user, with the type name and the
		    // subject's user name. The left joins keep records whose type or user is missing, with
		    // null names. userId is converted with CNullToInt64 and sent as a BigInt parameter.
		    string strSql = " SELECT A.*,B.PunishmentsName ,C.UserName as PunishmentsUserName from Hr_Punishments A WITH(NOLOCK)\n left join Hr_PunishmentsType B WITH(NOLOCK) on A.PunishmentsTypeID=B.PunishmentsTypeID \n left join System_Users C WITH(NOLOCK) on A.PunishmentsUserID=C.UserID \n Left Join System_Users D WITH(NOLOCK) on A.ActionUserID=D.UserID \n Where 1=1 and A.PunishmentsUserID=@PunishmentsUserID \n";
            ParameterList pl = new ParameterList();
            pl.addParameter("@PunishmentsUserID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(userId));
		    DataTable dt = new DataTable();
            DataSource.Query(strSql,pl, dt);
            return dt;
        }
        /// <summary>
        /// 根据条件查询奖惩信息
        /// </summary>
        public DataTable query(string Condition)
        {
		    // RewardMoney holds the amount only when the type's PunishmentsType is 1, and
		    // PunishMoney only when it is 2; otherwise each is an empty string. Status maps
		    // FlowStatus 1 to '审批中' and 2 to '已审批'. Any other value, including NULL, maps to
		    // '未审批'.
		    string strSql = " SELECT A.*,B.PunishmentsName ,C.UserName as PunishmentsUserName,D.DepartmentName,C.certificateName, \n case when B.PunishmentsType=1 then A.PunishmentsMoney else '' end as RewardMoney, \n case when B.PunishmentsType=2 then A.PunishmentsMoney else '' end as PunishMoney, \n CASE WHEN ISNULL(A.FlowStatus,0)=1 THEN '审批中' WHEN ISNULL(A.FlowStatus,0)=2 THEN '已审批' ELSE '未审批' END Status \n from Hr_Punishments A WITH(NOLOCK) \n left join Hr_PunishmentsType B WITH(NOLOCK) on A.PunishmentsTypeID=B.PunishmentsTypeID \n left join System_Users C WITH(NOLOCK) on A.PunishmentsUserID=C.UserID \n Left Join System_Department D WITH(NOLOCK) on C.DepartmentID=D.DepartmentID \n Where 1=1 \n";
            // Condition is appended directly after Where 1=1, so a caller must start it with AND
            // and supply complete SQL. A null Condition adds no filter.
            if (Condition!=null)
            {
                strSql += Condition;
            }
            strSql+=" Order by A.PunishmentsDate Desc ";
            DataTable dt = new DataTable();
            DataSource.Query(strSql, null, dt);
            return dt;
        }
        /// <summary>
        /// 按条件查询奖惩信息
        /// </summary>
        /// <param name="PunishmentsType">奖惩类别</param>
        /// <param name="PunishmentsName">奖惩名称</param>
        /// <param name="BeginDate">时间范围起</param>
        /// <param name="EndDate">时间范围止</param>
        /// <param name="UserName">奖惩对象</param>
        /// <param name="Title">标题</param>
        /// <param name="userId">授权管辖权</param>
        public DataTable findPunishments(string PunishmentsType,string PunishmentsName,string BeginDate,string EndDate,string UserName,string Title,string userId)
        {
		    // The inner join keeps only records whose operator's department appears in
		    // System_UserDepartmentRight for the current SystemUsers.UserID. This limits results
		    // to departments the signed-in user has rights to.
		    string strSql = "SELECT A.*,B.PunishmentsName ,C.UserName as PunishmentsUserName from HR_Punishments A WITH(NOLOCK) \n left join Hr_PunishmentsType B WITH(NOLOCK) on A.PunishmentsTypeID=B.PunishmentsTypeID \n left join System_Users C WITH(NOLOCK) on A.PunishmentsUserID=C.UserID \n Left Join System_Users D WITH(NOLOCK) on A.ActionUserID=D.UserID \n Inner Join System_UserDepartmentRight DR WITH(NOLOCK) ON DR.UserID="+SystemUsers.UserID+" And DR.DepartmentID=D.DepartmentID  Where 1=1 \n ";
            ParameterList pl = new ParameterList();
            // A type of "0" is treated like an empty value, so no type filter is applied.
            if (PunishmentsType != null && !PunishmentsType.Equals("") && PunishmentsType!="0")
            {
                strSql = strSql + " And B.PunishmentsType = @PunishmentsType ";
                pl.addParameter("@PunishmentsType", SqlDbType.VarChar, 0, PunishmentsType);
            }
            if (PunishmentsName != null && !PunishmentsName.Equals(""))
            {
                // The name is matched as a substring anywhere in the type name.
                strSql = strSql + " And B.PunishmentsName like( '%'+@PunishmentsName+'%') ";
                pl.addParameter("@PunishmentsName", SqlDbType.NVarChar, 0, PunishmentsName);
            }
            if (BeginDate != null && !BeginDate.Equals(""))
            {
                // Both date bounds are inclusive and are sent as text, so SQL Server converts them
                // when comparing with PunishmentsDate. Either bound may be given without the
                // other.
                strSql = strSql + " And A.PunishmentsDate >=@BeginDate ";
                pl.addParameter("@BeginDate", SqlDbType.VarChar, 0, BeginDate);
            }
            if (EndDate != null && !EndDate.Equals(""))
            {
                strSql = strSql + " And  A.PunishmentsDate<= @EndDate ";
                pl.addParameter("@EndDate", SqlDbType.VarChar, 0, EndDate);
            }
            if (UserName != null && !UserName.Equals(""))
            {
                strSql = strSql + " And C.UserName like( '%'+@UserName+'%') ";
                pl.addParameter("@UserName", SqlDbType.NVarChar, 0, UserName);
            }
            if (Title != null && !Title.Equals(""))
            {
                // The single Title value is matched as a substring against the title, Depict and
                // Deal columns. A row matches if any one of them contains it.
                strSql = strSql + " And ( A.PunishmentsTitle like( '%'+@Title+'%') OR A.Depict like( '%'+@Title+'%') OR A.Deal like( '%'+@Title+'%') )";
                pl.addParameter("@Title", SqlDbType.NVarChar, 0, Title);
            }
		    strSql += " Order by A.PunishmentsDate Desc  \n";
            DataTable dt = new DataTable();
            DataSource.Query(strSql, pl, dt);
            return dt;
        }
        /// <summary>
        /// 查询所有奖惩信息
        /// </summary>
        public DataTable findA()
        {
		    // Returns all records with no rights filter, newest PunishmentsDate first.
		    string strSql = " Select A.*,B.PunishmentsName ,C.UserName as PunishmentsUserName from Hr_Punishments A WITH(NOLOCK) \n left join Hr_PunishmentsType B WITH(NOLOCK) on A.PunishmentsTypeID=B.PunishmentsTypeID \n left join System_Users C WITH(NOLOCK) on A.PunishmentsUserID=C.UserID \n Order by PunishmentsDate Desc ";
            DataTable dt = new DataTable();
            DataSource.Query(strSql,null, dt);
            return dt;
        }

        /// <summary>
        /// 新增奖惩情况信息
        /// </summary>
        /// <param name="PunishmentsTitle">标题,必填</param>
        /// <param name="PunishmentsTypeID">类型ID,必填</param>
        /// <param name="Depict">详细</param>
        /// <param name="PunishmentsUserID">奖惩对象,必填</param>
        /// <param name="Deal">处理结果</param>
        /// <param name="PunishmentsDate">奖惩日期,必填</param>
        /// <param name="AvisoDate">公示日期</param>
        /// <param name="State">状态,必填</param>
        /// <param name="ActionUserID">操作员ID,必填</param>
        /// <param name="ActionDate">操作日期,必填</param>
        public int add(string PunishmentsTitle
            ,string PunishmentsTypeID
            ,string Depict
            ,string PunishmentsUserID
            ,string Deal
            ,string PunishmentsDate
            ,string AvisoDate
            ,string State
            ,string ActionUserID
            ,string ActionDate,string PunishmentsMoney)
        {
            // Values go into the inherited Parameters collection, which submit(OperatorType.Add,
            // LoggerType.Log) then uses to perform and log the insert.
            Parameters.addParameter("@PunishmentsTitle", PunishmentsTitle);
            Parameters.addParameter("@PunishmentsTypeID", PunishmentsTypeID);
            Parameters.addParameter("@Depict", Depict);
            Parameters.addParameter("@PunishmentsUserID", PunishmentsUserID);
            Parameters.addParameter("@Deal", Deal);
            Parameters.addParameter("@PunishmentsDate", PunishmentsDate);
            // An empty AvisoDate is replaced by null, so a blank field is not passed as an empty
            // date string.
            Parameters.addParameter("@AvisoDate", (AvisoDate == "" ? null : AvisoDate));
            Parameters.addParameter("@State", State);
            Parameters.addParameter("@ActionUserID", ActionUserID);
            Parameters.addParameter("@ActionDate", ActionDate);
            Parameters.addParameter("@PunishmentsMoney", PunishmentsMoney);
            return submit(OperatorType.Add, LoggerType.Log);
        }

        /// <summary>
        /// 更新奖惩情况信息
        /// </summary>
        /// <param name="PunishmentsTitle">标题,必填</param>
        /// <param name="PunishmentsTypeID">类型ID,必填</param>
        /// <param name="Depict">详细</param>
        /// <param name="PunishmentsUserID">奖惩对象,必填</param>
        /// <param name="Deal">处理结果</param>
        /// <param name="PunishmentsDate">奖惩日期,必填</param>
        /// <param name="AvisoDate">公示日期</param>
        /// <param name="State">状态,必填</param>
        /// <param name="ActionUserID">操作员ID,必填</param>
        /// <param name="ActionDate">操作日期,必填</param>
        /// <param name="id">标识</param>
        public int update(string PunishmentsTitle
            ,string PunishmentsTypeID
            ,string Depict
            ,string PunishmentsUserID
            ,string Deal
            ,string PunishmentsDate
            ,string AvisoDate
            ,string State
            ,string ActionUserID
            ,string ActionDate
            ,string id,
            string PunishmentsMoney)
        {
            Parameters.addParameter("@PunishmentsTitle", PunishmentsTitle);
            Parameters.addParameter("@PunishmentsTypeID", PunishmentsTypeID);
            Parameters.addParameter("@Depict", Depict);
            Parameters.addParameter("@PunishmentsUserID", PunishmentsUserID);
            Parameters.addParameter("@Deal", Deal);
            Parameters.addParameter("@PunishmentsDate", PunishmentsDate);
            Parameters.addParameter("@AvisoDate", (AvisoDate == "" ? null : AvisoDate));
            Parameters.addParameter("@State", State);
            Parameters.addParameter("@ActionUserID", ActionUserID);
            Parameters.addParameter("@ActionDate", ActionDate);
            Parameters.addParameter("@PunishmentsMoney", PunishmentsMoney);
            // The row to change is selected by an ID condition built from id through CNullToInt64,
            // so only the numeric form of id reaches the SQL text.
            Parameters.addConditions("AND", "ID=" + PublicFuction.CNullToInt64(id));
            return submit(OperatorType.Update, LoggerType.Log);
        }

        /// <summary>
        /// 删除奖惩情况信息
        /// </summary>
        /// <param name="Id">标志字符串</param>
        public int delete(string Id)
        {
            // The comma-separated Id string is normalized by ToIdList: " 3, 7" becomes "3,7",
            // giving ID IN(3,7). An empty string gives ID IN(0).
            Parameters.addConditions("AND", "ID IN(" + ToIdList(Id) + ") ");
            //判断工作流状态 ISNULL(A.FlowStatus,0)
            string strSql = "Select A.* From WF_Business A WITH(NOLOCK) \n Where A.BusinessCode=10350010 And A.Status=1 \n";
            DataTable dt = new DataTable();
            DataSource.Query(strSql, null, dt);
            // When such a row exists, records with FlowStatus 1 are excluded from the delete and
            // remain in the table. When none exists, every listed ID is deleted whatever its
            // FlowStatus.
            if (dt.Rows.Count > 0)
            {
                Parameters.addConditions("AND", "ISNULL(FlowStatus,0) <> 1 ");
            }
            return submit(OperatorType.Delete, LoggerType.Log);
        }

        /// <summary>
        /// 保存奖惩信息
        /// </summary>
        public ReturnCode Save(string SaveString)
        {
            ReturnCode rc = new ReturnCode();
            StringBuilder SQL = new StringBuilder(); ;
            try
            {
                string[] ssArray;
                // Only the first 'ζ'-separated segment is used. Split always returns at least one
                // element, so ssArray[0] exists even without a separator. A null SaveString throws
                // and ends in the catch block.
                ssArray = SaveString.Split('ζ');

                Hashtable htParam = PublicFunction.Str2HashTable(ssArray[0]);
                // A present ID key selects an update. The key is removed so it is not written as a
                // column, and the parsed number is passed separately as the row to update.
                if (htParam["ID"] != null)
                {
                    long lID = PublicFuction.CNullToInt64(htParam["ID"]);
                    htParam.Remove("ID");
                    // Hashtable.Add throws if the parsed string already contains ActionUserID or
                    // ActionDate; the catch turns this into code -100.
                    htParam.Add("ActionUserID", SystemUsers.UserID.ToString());
                    htParam.Add("ActionDate", System.DateTime.Now.ToString());
                    SQL.Append(PublicFunction.GetUpdateSql(htParam, "Hr_Punishments", lID));
                }
                else
                {
                    // Without an ID a new row is inserted, carrying the same operator and
                    // timestamp columns as an update.
                    htParam.Add("ActionUserID", SystemUsers.UserID.ToString());
                    htParam.Add("ActionDate", System.DateTime.Now.ToString());
                    SQL.Append(PublicFunction.GetInsertSql(htParam, "Hr_Punishments"));
                }

                if (SQL.Length > 0)
                    rc = DataSource.Execute(SQL.ToString(),null);
            }
            catch (Exception e)
            {
                // Any failure, including parsing or SQL generation, is returned as code -100 with
                // the exception message instead of being thrown.
                rc.Code = -100;
                rc.Summary = e.Message;
            }
            return rc;
        }

        /// <summary>
        /// Trims each comma-separated part and converts it with CNullToInt64, so the result
        /// contains only integer text and can go inside an IN(...) clause.
        /// </summary>
        private static string ToIdList(string Id)
        {
            if (string.IsNullOrEmpty(Id))
            {
                // An empty list becomes "0" so that the IN clause is still valid SQL.
                return "0";
            }
            string[] parts = Id.Split(',');
            for (int i = 0; i < parts.Length; i++)
            {
                parts[i] = PublicFuction.CNullToInt64(parts[i].Trim()).ToString();
            }
            return string.Join(",", parts);
        }
    }
}
