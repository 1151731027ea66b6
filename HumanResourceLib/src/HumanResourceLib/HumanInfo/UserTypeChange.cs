/*
 * Lists, records and reverts changes of an employee's user type stored in HR_UserTypeChangeDetail.
 * Query shows each change with the old and new type names looked up in System_ParamValue. add
 * records a change through the inherited submit. Back undoes only the newest change of a user,
 * restoring System_Users.UserType and deleting that detail row, then writes an operation log
 * entry.
 */
using System.Data;
using COSystemLib;
using COSystemLib.Ado;
using COSystemLib.Base;

namespace HumanResourceLib.HumanInfo
{
    public class UserTypeChange : BusinessBase
    {
        public UserTypeChange() : base("HR_UserTypeChangeDetail")
        { }

        /// <summary>
        /// 根据条件查询职员类型变动明细记录
        /// </summary>
        /// <param name="Condition">查询条件</param>
        /// <returns>职员类型变动明细表</returns>
        public DataTable Query(string Condition)
        {
            // The detail row is joined twice to the same parameter list, once for the old and once
            // for the new type code, so both names appear. Condition is appended after Where 1=1
            // and must begin with AND.
            string sql = @"Select A.*,P1.ParamValueName NewUserTypeName,P.ParamValueName OldUserTypeName,
U.UserName ,U1.UserName ActionUserName 
From HR_UserTypeChangeDetail A WITH(NOLOCK) 
Left Join System_ParamValue P On P.ParamTypeID='10405009' And A.OldUserType=P.ParamValue Left Join System_ParamValue P1 On P1.ParamTypeID='10405009' And A.NewUserType=P1.ParamValue Left Join System_Users U WITH(NOLOCK) On A.UserID=U.UserID 
Left Join System_Users U1 WITH(NOLOCK) On A.ActionUserID=U1.UserID 
 Where 1=1 ";
            if (!string.IsNullOrEmpty(Condition))
            {
                sql += Condition;
            }
            sql += " Order By A.ID";

            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }

        /// <summary>
        /// 撤消职员类型变动记录
        /// </summary>
        public ReturnCode Back(long ID)
        {
            // Reads the change before anything is deleted, because sql1 removes this row and the
            // log text below is built from this snapshot.
            string sql = @" select a.*,isnull(b.ParamValueName,'<空>') as OldUserTypeName,isnull(c.ParamValueName,'<空>') as NewUserTypeName,d.userName as UserName,e.username as ActionUserName from HR_UserTypeChangeDetail a WITH(NOLOCK)  left join System_ParamValue b on a.OldUserType = b.ParamValue and b.ParamTypeID=10405009 left join System_ParamValue c on a.NewUserType = c.ParamValue and c.ParamTypeID=10405009 left join System_Users d WITH(NOLOCK) on a.UserID = d.UserID left join System_Users e WITH(NOLOCK) on a.ActionUserID = e.UserID where a.ID=@ID ";
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.BigInt, 0, ID);
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.Query(sql, pl, dt);
            // Finds the highest ID among all changes of the same user, and reverts the change only
            // when that ID equals @ID; otherwise it selects one row with Code -1 and a message.
            // Example: a user with changes 5 and 8 can undo 8, which restores row 8's OldUserType
            // and deletes row 8, but undoing 5 is refused. An unknown ID gives NULL, which is
            // treated as 0 and refused.
            string sql1 = "Declare @MaxID bigint \n" +
"Select  @MaxID=Max(ID) From HR_UserTypeChangeDetail WITH(NOLOCK) Where UserID IN( Select UserID From HR_UserTypeChangeDetail WITH(NOLOCK) Where ID=@ID) \n"+
"IF(IsNull(@MaxID,0)!=@ID)\n" +
"Begin \n" +
"Select -1 Code,'您要撤消的变动记录不是最新的变动记录！' Summary \n"+
"End \n" +
"Else \n" +
"Begin \n"+
" Update System_Users Set UserType=B.OldUserType \n" +
" From System_Users A \n" +
" Left Join HR_UserTypeChangeDetail B On A.UserID=B.UserID  \n" +
" Where B.ID=@MaxID \n"+
"Delete HR_UserTypeChangeDetail Where ID=@MaxID \n"+
"End \n"
;
            ParameterList pl1 = new ParameterList();
            pl1.addParameter("@ID", SqlDbType.BigInt, 0, ID);
            DataTable dt1 = new DataTable();
            ReturnCode rc1 = DataSource.Query(sql1, pl1, dt1);
            // A returned row comes only from the refusal branch, so its presence means nothing was
            // changed. Its Summary is passed back with code -1.
            if (dt1.Rows.Count > 0)
            {
                rc1.Code = -1;
                rc1.Summary = dt1.Rows[0]["Summary"].ToString();
            }
            else
            {
                string strP = "";
                if(dt.Rows.Count>0)
                {
                    strP = "撤消员工【" + dt.Rows[0]["UserName"] + "】,UserID：" + dt.Rows[0]["UserID"] + "  的职员类型变动记录：原职员类型：" + dt.Rows[0]["OldUserTypeName"] + ";新职员类型：" + dt.Rows[0]["NewUserTypeName"] + ";操作时间：" + PublicFuction.CNullToDate(dt.Rows[0]["ActionTime"].ToString(), "yyyy-MM-dd HH:mm:ss") + ",操作员：" + dt.Rows[0]["ActionUserName"].ToString() + ";";
                }
                // The log entry is written only when no refusal row came back. If the snapshot
                // found no row, the logged message is empty.
                SystemOperationLog log = new SystemOperationLog();
                log.add(strP);
            }
            return rc1;
        }

		public int add(string userID, string OldUserType, string NewUserType, string ActionUserID)
		{
			Parameters.addParameter("@userID", userID);
			// Null arguments are not added as parameters at all, while userID is always added.
			if (OldUserType!=null) Parameters.addParameter("@OldUserType", OldUserType);
			if (NewUserType!=null) Parameters.addParameter("@NewUserType", NewUserType);
			if (ActionUserID!=null) Parameters.addParameter("@ActionUserID", ActionUserID);
			return submit(OperatorType.Add, LoggerType.Log);
		}
    }

}
