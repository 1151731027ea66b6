/*
 * Reads and edits qualification certificates in HR_Certificate, together with their borrow records
 * in HR_CertificateBorrow and recheck records in HR_CertificateReCheck. Read methods build SQL
 * text, optionally add a filter and a ParameterList, and fill a new DataTable through
 * DataSource.Query. They mostly read WITH(NOLOCK) and look up display names in System_ParamValue,
 * System_Users and System_Department. The borrow and recheck writers turn a Hashtable of
 * column/value pairs into a Begin/Commit Transaction batch, run it with DataSource.Execute and
 * return its ReturnCode; borrowing and returning also set HR_Certificate.isBorrowed in the same
 * batch. The lowercase add, update, delete and findAll methods instead collect values in the
 * inherited Parameters and then call submit, so each call relies on that shared state.
 */
using System;
using System.Collections;
using System.Data;
using COSystemLib;
using Ado = COSystemLib.Ado;
using COSystemLib.Base;

namespace HumanResourceLib.HumanInfo
{
    /// <summary>
    /// Business object bound to the HR_Certificate table name, which the constructor passes to
    /// BusinessBase; the submit-based methods below operate on that table.
    /// </summary>
    public class Certificate : BusinessBase
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public Certificate()
            : base("HR_Certificate")
        {
        }

        /// <summary>
        /// 通过员工编号查找证件信息
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public DataTable findByUserID(string userId)
        {
            // Certificate type, name and level codes are turned into names through
            // System_ParamValue rows with fixed ParamTypeId values. The name lookup also requires
            // fatherParamTypeID to equal the row's CertificateType, so the same name code can
            // resolve differently under different types. All joins are LEFT, so a certificate with
            // an unknown code still returns, with a NULL name.
            string strSql = " SELECT A.*,B.ParamValueName CertificateTypeName,C.ParamValueName CertificateNameName,D.ParamValueName CertificateLevelName,E.UserName As RegisterPersonName FROM HR_Certificate A WITH(NOLOCK) " +
                " left join System_ParamValue B WITH(NOLOCK) on A.CertificateType = B.ParamValue and B.ParamTypeId='10405010' \n left join System_ParamValue C WITH(NOLOCK) on A.CertificateName = C.ParamValue and C.ParamTypeId='10400537' and C.fatherParamTypeID=A.CertificateType \n left join System_ParamValue D WITH(NOLOCK) on A.CertificateLevel = D.ParamValue and D.ParamTypeId='10400538' \n LEFT JOIN System_Users E WITH(NOLOCK) ON A.RegisterPerson = E.UserID \n";
            // pl stays null when no user filter applies, so the query runs without parameters.
            ParameterList pl = null;
            // A null or empty userId adds no WHERE clause, and the method then returns every
            // certificate row.
            if (userId != null && !userId.Equals(""))
            {
                // The user id is bound as a parameter rather than spliced into the text; the
                // statement ends with a newline, so appending here stays well formed.
                strSql += " WHERE A.userId = @userId";
                pl = new ParameterList();
                pl.addParameter("@userId", SqlDbType.NVarChar, 0, userId);
            }
            // A fresh table is filled on every call; the caller owns the result.
            DataTable dt = new DataTable();
            DataSource.Query(strSql, pl, dt);

            return dt;
        }


        /// <summary>
        /// 查询指定部门的证书信息，可预警
        /// </summary>
        /// <param name="strWhere"></param>
        /// <param name="UserID"></param>
        /// <returns></returns>
        public DataTable findCertificate(string strWhere, string UserID)
        {
            // CONVERT style 120 gives "yyyy-mm-dd hh:mi:ss", and truncating it to VARCHAR(10)
            // keeps only the date part. IsValid compares ValidDate with the current server time: a
            // date still ahead gives '有效', a past one gives '无效', and a NULL ValidDate matches
            // neither branch and yields NULL. The inner join on System_UserDepartmentRight keeps
            // only employees whose department has a right row for @UserID. Rows are limited to
            // isDifficulty values 0, 1 and 2.
            string strSql = @"SELECT  A.* ,d.DepartmentName as DepartmentName,e.paramValueName AS PostName,f.paramValueName AS SexName,
                 CONVERT(VARCHAR(10),A.TransferDate,120) As TransferDateTime,CONVERT(VARCHAR(10),A.ValidDate,120) As ValidDateTime,
                B.UserName,Case WHEN A.ValidDate >= getDate() THEN '有效'
                 WHEN A.ValidDate < getDate() THEN '无效'
                 END AS IsValid  FROM  HR_Certificate A WITH(NOLOCK) 
                 LEFT JOIN System_users B WITH(NOLOCK) on A.UserID = B.UserID 
                LEFT JOIN System_Department d WITH(NOLOCK) on B.DepartmentID = d.DepartmentID 
                left join system_paramValue e on B.post = e.paramValue and e.paramTypeId=30 
                 Left Join System_paramValue f On B.sex = f.ParamValue and f.paramTypeId = 6 
                  Inner Join System_UserDepartmentRight DR WITH(NOLOCK) ON DR.UserID=@UserID And DR.DepartmentID=B.DepartmentID
                Where B.isDifficulty IN ( 0,1,2 )  ";

            // strWhere is pasted in as raw SQL after "And", so it must be a complete condition
            // over the aliases used here (A, B, d, e, f, DR).
            if (!string.IsNullOrEmpty(strWhere))
            {
                strSql += " And " + strWhere + " \n";
            }
            // Ordering happens after the optional filter so the ORDER BY stays last; the
            // certificates with the latest validity dates come first.
            strSql += " Order By A.ValidDate Desc ";
            DataTable dt = new DataTable();

            ParameterList pl = new ParameterList();
            // UserID arrives as a string but is bound as BigInt, so it must hold a number that the
            // database can convert.
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, UserID);
            COSystemLib.DataSource.Query(strSql, pl, dt);
            return dt;
        }

        #region 方法重写
        /// <summary>
        /// Runs the inherited SELECT through submit with whatever the base Parameters currently
        /// hold.
        /// </summary>
        public override int findAll()
        {
            return submit(OperatorType.SELECT);
        }
        #endregion
        #region "证书借用起始"

        /// <summary>
        /// 借用查询函数
        /// </summary>
        /// <param name="Condition">sql条件</param>
        /// <returns>dataTable</returns>
        public System.Data.DataTable QueryBorrowHistory(string Condition)
        {
            // The batch first reads reminder settings from the newest System_WakeSetup row with
            // WakeType '7' whose Roles matches one of the current user's RoleIDs, and separately
            // from the newest such row for any role. If no row matches, the variables keep their
            // initial 0. The ids in both Declare lines come from Ado.SystemUsers.UserID, spliced
            // in as a number. The Condition argument is not used in the text.
            string strhh = @"
  Declare @BeForeDays int ,@TimeType bigint ,@UserID Bigint 
 Select @BeForeDays=0,@TimeType=0,@UserID= " + Ado.SystemUsers.UserID + @" 

 Declare @BeForeDays1 int ,@TimeType1 bigint 
 Select @BeForeDays1=0,@TimeType1=0  
 
    Select top 1 @BeForeDays=BeForeDays ,@TimeType=TimeType FROM System_WakeSetup Where ID IN(
     Select top 1 ID From System_WakeSetup Where WakeType='7'  And Roles IN(Select  cast (RoleID as varchar(50)) From System_RoleUser Where  UserID=@UserID)   Order By ID Desc  
 )   
     Select top 1 @BeForeDays1=BeForeDays ,@TimeType1=TimeType FROM System_WakeSetup Where ID IN(
     Select top 1 ID From System_WakeSetup Where WakeType='7'  Order By ID Desc  
 )   

 select hh.*,ha.UserName OwnUserName,hb.UserName BorrowUserName,hc.DepartmentName,hc.AncestorName, 
  he.ParamValueName CertificateNameName, 
  case when hh.IsGiveBack=1 then '是' else '否' end IsGiveBackName 
 from (select A.* from HR_CertificateBorrow A  
     Left Join System_Users B WITH(NOLOCK) ON A.BorrowUserID=B.UserID   
     Left Join System_Users C WITH(NOLOCK) ON A.OwnUserID=C.UserID   
     Left Join System_Department sdept WITH(NOLOCK) ON sdept.DepartmentID=C.DepartmentID   
 Inner Join System_UserDepartmentRight DR WITH(NOLOCK) ON DR.UserID=" + Ado.SystemUsers.UserID + @" And DR.DepartmentID=sdept.DepartmentID 
    Where B.isDifficulty  IN ( 0,1,2 )   
     And  A.ID IN(	  
         Select ID FROM HR_CertificateBorrow WITH(NOLOCK)  
         Where DATEDIFF(week,GetDate(),ExpectGiveBackDate)=0 And @TimeType='1'  
         UNION  
         Select ID FROM HR_CertificateBorrow  WITH(NOLOCK) 
         Where DATEDIFF(month,GetDate(),ExpectGiveBackDate)=0 And @TimeType='2'  
         UNION  
         Select ID FROM HR_CertificateBorrow  WITH(NOLOCK)
         Where DATEDIFF(day,GetDate(),ExpectGiveBackDate) BETWEEN 0 And  @BeForeDays And IsNull(@TimeType,0)='0'  
         UNION  
         Select ID FROM HR_CertificateBorrow  WITH(NOLOCK) 
         Where DATEDIFF(d,GetDate(),ExpectGiveBackDate)<0 --过期  
     )  
     and A.ExpectGiveBackDate >'1900-01-01' --排除没有限定归还日期的证书  
     and A.IsGiveBack = 0 
   union  
     select A1.* from HR_CertificateBorrow A1 WITH(NOLOCK)  
     Left Join System_Users B1 WITH(NOLOCK) ON A1.BorrowUserID=B1.UserID   
     Where B1.isDifficulty  IN ( 0,1,2 )  
     and A1.BorrowUserID = @UserID   
     And  A1.ID IN(	  
         Select ID FROM HR_CertificateBorrow  WITH(NOLOCK) 
         Where DATEDIFF(week,GetDate(),ExpectGiveBackDate)=0 And @TimeType1='1'  
         UNION  
         Select ID FROM HR_CertificateBorrow  WITH(NOLOCK) 
         Where DATEDIFF(month,GetDate(),ExpectGiveBackDate)=0 And @TimeType1='2'  
         UNION  
         Select ID FROM HR_CertificateBorrow WITH(NOLOCK) 
         Where DATEDIFF(day,GetDate(),ExpectGiveBackDate) BETWEEN 0 And  @BeForeDays1 And IsNull(@TimeType1,0)='0'  
         UNION  
         Select ID FROM HR_CertificateBorrow  WITH(NOLOCK)  
         Where DATEDIFF(d,GetDate(),ExpectGiveBackDate)<0 --过期  
     )  
     and A1.ExpectGiveBackDate >'1900-01-01' --排除没有限定归还日期的证书  
     and A1.IsGiveBack = 0 
 ) HH  
 left join System_Users ha WITH(NOLOCK) on ha.UserID = hh.OwnUserID 
 left join System_Users hb WITH(NOLOCK) on hb.UserID = hh.BorrowUserID 
 left join System_Department hc WITH(NOLOCK) on hc.DepartmentID = hh.BorrowDeptNo 
 left join HR_Certificate hd WITH(NOLOCK) on hd.UserID = hh.OwnUserID and hd.CertificateNo=hh.CertificateNo 
 left join System_ParamValue he on hd.CertificateName = he.ParamValue and he.ParamTypeID= 10400537 and he.fatherParamTypeID=hd.CertificateType	--证书名称 
 ORDER BY HH.BorrowUserID,HH.BorrowDeptNo,HH.BorrowDate 
      ";
            // The result is the union of two sets of open borrows. The first covers borrows whose
            // owner's department the user has rights to; the second covers borrows where the user
            // is the borrower. Each set keeps a row when one of these holds: TimeType '1' and the
            // due date falls in the current week, TimeType '2' and it falls in the current month,
            // TimeType 0 or NULL and it is 0 to BeForeDays days ahead, or it has already passed.
            // Example: with TimeType 0 and BeForeDays 3, a due date two days ahead is kept and one
            // five days ahead is not.
            System.Data.DataTable dt = new System.Data.DataTable();

            // With no matching reminder setup, BeForeDays is 0, so only borrows due today or
            // already overdue come back. UNION also removes a borrow that appears in both halves.
            DataSource.Query(strhh, null, dt);
            return dt;
        }

        /// <summary>
        /// 证书借用列表函数
        /// </summary>
        /// <param name="Condition">sql条件</param>
        /// <returns>dataTable</returns>
        public System.Data.DataTable QueryForList(string Condition)
        {
            // The latest recheck for each certificate is chosen by the NOT EXISTS test: a recheck
            // row joins only if no other row for the same owner and CertificateNo has a larger ID.
            // The cb join adds the ID of any borrow not yet given back as BorrowID, so a
            // certificate with two open borrows would be listed twice. validDateFromTo prints
            // '永久有效' when validDate is NULL. Otherwise it prints '从' start '至' end in yyyy-mm-dd
            // (style 23), with ten spaces standing in for a missing start. serviceTimeFromTo is
            // empty only when both service dates are NULL.
            string strhh = @" select A.*, b.UserName, b.CertificateName AS UserNo,b.DepartmentID,d.DepartmentName,d.AncestorName,e.ParamValueName sexName, 
 f.ParamValueName BusinessName ,g.ParamValueName CertificateTypeName,h.ParamValueName CertificateNameName, 
 i.ParamValueName CertificateLevelName,j.ParamValueName isDifficultyName, 
 case when a.isBorrowed=1 then '是' else '否' end isBorrowedName, 
 case when Isnull(a.CertiForever,0)=1 then '是' else '否' end CertiForeverName, 
 case when a.validDate IS null then '永久有效' else 
 '从'+ case when a.validDateStart is null then '          ' else 
 CONVERT(varchar(100), a.validDateStart,23) end  
  +'至' + case when a.validDate IS null then '' else 
 CONVERT(varchar(100), a.validDate,23) end  
  end as validDateFromTo,  
 case when a.serviceTimeStart is null and a.serviceTimeend is null then '' else   
 '从'+ case when a.serviceTimeStart is null then '          ' else  
 CONVERT(varchar(100), a.serviceTimeStart,23) end  
  +'至' + case when a.serviceTimeend is null then '          ' else  
 CONVERT(varchar(100), a.serviceTimeend,23) end  
 end as serviceTimeFromTo,   
 --sf1.ID As FileDown ,   
 --sf2.ID As FileByCDown ,   
 cb.ID BorrowID,crc.RecheckDate,crc.RecheckCycle,jf.ParamValueName TrainingTypeName 
 from HR_Certificate A WITH(NOLOCK) 
 left join HR_CertificateReCheck crc WITH(NOLOCK) on a.UserID = crc.OwnUserID and a.CertificateNo = crc.CertificateNo 
         and not exists(select 1 from HR_CertificateReCheck bb where crc.OwnUserID=bb.OwnUserID and crc.CertificateNo=bb.CertificateNo and bb.ID >crc.ID) 
 left join System_Users B WITH(NOLOCK) on a.UserID = b.UserID 
 left join System_Department D WITH(NOLOCK) ON B.DepartmentID = D.DepartmentID 
 Inner Join System_UserDepartmentRight DR WITH(NOLOCK) ON DR.UserID=" + Ado.SystemUsers.UserID + @" And DR.DepartmentID=B.DepartmentID
 left join System_ParamValue e on B.Sex= e.ParamValue and e.ParamTypeID= 6					--性别  
 Left join System_ParamValue P on B.Post = P.ParamValue and P.ParamTypeId='30'               --岗位名称 
 left join System_ParamValue f on B.Business = f.ParamValue and f.ParamTypeID= 10400501	--职务 
 left join System_ParamValue g on a.CertificateType = g.ParamValue and g.ParamTypeID= 10405010	--证书类型 
 left join System_ParamValue h on a.CertificateName = h.ParamValue and h.ParamTypeID= 10400537 and h.fatherParamTypeID=a.CertificateType	--证书名称 
 left join System_ParamValue i on a.CertificateLevel = i.ParamValue and i.ParamTypeID= 10400538	--证书等级 
 left join System_ParamValue j on B.isDifficulty = j.ParamValue and j.ParamTypeID= 31  --员工状态 
 left join system_paramvalue q on B.SalaryLevel = q.paramvalue and q.paramtypeid = '27'     --工资级别 
 left join HR_CertificateBorrow cb WITH(NOLOCK) on cb.OwnUserID = A.UserID and cb.CertificateNo = A.CertificateNo and cb.IsGiveBack=0     --证书借用归还表 
 left join System_ParamValue jf on crc.TrainingType = jf.ParamValue and jf.ParamTypeID= '10400540' 
 where 1=1 
";
            // Condition is appended directly after "where 1=1", so it must begin with "and". A
            // null or empty Condition lists every certificate in departments the user has rights
            // to.
            if (Condition != null && !Condition.Equals(""))
            {
                // Every occurrence of "A.isBorrowed" is rewritten so that a NULL flag counts as 0.
                // For example, "and A.isBorrowed=0" becomes "and isnull(A.isBorrowed,0)=0" and
                // then also matches certificates that were never borrowed.
                strhh += Condition.Replace("A.isBorrowed", "isnull(A.isBorrowed,0)") + " \n";
            }
            // Groups the list by certificate type, name and level, then by employee.
            strhh += "  ORDER BY a.CertificateType,a.CertificateName,a.CertificateLevel,b.UserID ";
            System.Data.DataTable dt = new System.Data.DataTable();

            DataSource.Query(strhh, null, dt);
            return dt;
        }

        /// <summary>
        /// 归还查询函数
        /// </summary>
        /// <param name="ID">借用记录编号</param>
        /// <returns>dataTable</returns>
        public System.Data.DataTable QueryForBack(string ID)
        {
            // The query starts from the borrow record cb and joins back to its certificate on
            // owner and CertificateNo. It returns the owner and owner department, plus the
            // borrower and borrowing department as the BB/dd columns. Unlike QueryForList, a
            // missing validDateStart falls back to the certificate's TransferDate. ID2 carries
            // HR_Certificate.ID, the value that Back uses for "where ID=@ID2".
            string strhh = @"
  select cb.*, b.UserName,b.DepartmentID,d.DepartmentName,d.AncestorName,BB.UserName BorrowUserName,bb.DepartmentID BorrowDeptID,dd.DepartmentName BorrowDeptName,dd.AncestorName BorrowDeptFullName, 
  e.ParamValueName sexName, 
 f.ParamValueName BusinessName ,g.ParamValueName CertificateTypeName,h.ParamValueName CertificateNameName, 
 i.ParamValueName CertificateLevelName,j.ParamValueName isDifficultyName, 
 case when a.isBorrowed=1 then '是' else '否' end isBorrowedName, 
 case when a.validDate IS null then '永久有效' else 
 '从'+ case when a.validDateStart is null then CONVERT(varchar(100), a.TransferDate,23) else 
 CONVERT(varchar(100), a.validDateStart,23) end  
  +'至' + case when a.validDate IS null then '' else 
 CONVERT(varchar(100), a.validDate,23) end  
  end as validDateFromTo,  
 case when a.serviceTimeStart is null and a.serviceTimeend is null then '' else   
 '从'+ case when a.serviceTimeStart is null then '          ' else  
 CONVERT(varchar(100), a.serviceTimeStart,23) end  
  +'至' + case when a.serviceTimeend is null then '          ' else  
 CONVERT(varchar(100), a.serviceTimeend,23) end  
 end as serviceTimeFromTo,A.ID ID2   
 from HR_CertificateBorrow cb WITH(NOLOCK) 
 left join HR_Certificate A WITH(NOLOCK) on cb.OwnUserID = A.UserID and cb.CertificateNo = A.CertificateNo      --资格证书表 
 left join System_Users B WITH(NOLOCK) on a.UserID = b.UserID 
 left join System_Department D WITH(NOLOCK) ON B.DepartmentID = D.DepartmentID 
 left join System_ParamValue e on B.Sex= e.ParamValue and e.ParamTypeID= 6					--性别  
 Left join System_ParamValue P on B.Post = P.ParamValue and P.ParamTypeId='30'               --岗位名称 
 left join System_ParamValue f on B.Business = f.ParamValue and f.ParamTypeID= 10400501	--职务 
 left join System_ParamValue g on a.CertificateType = g.ParamValue and g.ParamTypeID= 10405010	--证书类型 
 left join System_ParamValue h on a.CertificateName = h.ParamValue and h.ParamTypeID= 10400537 and h.fatherParamTypeID=a.CertificateType	--证书名称 
 left join System_ParamValue i on a.CertificateLevel = i.ParamValue and i.ParamTypeID= 10400538 	--证书等级 
 left join System_ParamValue j on B.isDifficulty = j.ParamValue and j.ParamTypeID= 31  --员工状态 
 left join system_paramvalue q on B.SalaryLevel = q.paramvalue and q.paramtypeid = '27'     --工资级别 
 left join System_Users BB WITH(NOLOCK) on cb.BorrowUserID = BB.UserID 
 left join System_Department DD WITH(NOLOCK) ON BB.DepartmentID = DD.DepartmentID 
 where 1=1 
";

            ParameterList pl = null;
            // Without an ID the filter is skipped and every borrow record comes back.
            if (ID != null && !ID.Equals(""))
            {
                strhh += " and cb.ID =@ID \n";
                pl = new ParameterList();
                pl.addParameter("@ID", SqlDbType.NVarChar, 0, ID);
            }
            System.Data.DataTable dt = new System.Data.DataTable();

            DataSource.Query(strhh, pl, dt);
            return dt;
        }


        /// <summary>
        /// 查询借用归还历程
        /// </summary>
        /// <param name="ID">证书编号</param>
        /// <returns>dataTable</returns>
        public System.Data.DataTable QueryHistory(string ID)
        {
            // Lists every borrow and return event for one certificate. The borrower name and
            // department come from the borrow row itself (BorrowUserID, BorrowDeptNo), not from
            // the owner.
            string strhh = @"
  select A.*,case when A.IsGiveBack=1 then '是' else '否' end IsGiveBackName, B.UserName,D.DepartmentName,D.AncestorName 
  from HR_CertificateBorrow A WITH(NOLOCK) 
 left join HR_Certificate C WITH(NOLOCK) on A.OwnUserID = C.UserID and A.CertificateNo = C.CertificateNo      --资格证书表 
 left join System_Users B WITH(NOLOCK) on a.BorrowUserID = b.UserID 
 left join System_Department D WITH(NOLOCK) ON A.BorrowDeptNo = D.DepartmentID 
 where 1=1 
";

            ParameterList pl = null;
            // ID here is HR_Certificate.ID (C.ID), not a borrow record ID. When it is empty, the
            // borrows of all certificates are returned.
            if (ID != null && !ID.Equals(""))
            {
                strhh += " and C.ID =@ID \n";
                pl = new ParameterList();
                pl.addParameter("@ID", SqlDbType.NVarChar, 0, ID);
            }
            // Ordering by the borrow row ID gives the events in the order they were inserted.
            strhh += " order by A.ID ";
            System.Data.DataTable dt = new System.Data.DataTable();

            DataSource.Query(strhh, pl, dt);
            return dt;
        }

        /// <summary>
        /// 复查函数
        /// </summary>
        /// <param name="ID">复查记录编号</param>
        /// <returns>dataTable</returns>
        public System.Data.DataTable QueryForRecheck(string ID)
        {
            // Fetches recheck rows with the certificate name and owner name. Filtering is by the
            // recheck record's own ID (A.ID), and an empty ID returns all rechecks.
            string strhh = @"
  select A.*,h.ParamValueName CertificateNameName,B.UserName 
  from HR_CertificateReCheck A WITH(NOLOCK) 
 left join HR_Certificate C WITH(NOLOCK) on A.OwnUserID = C.UserID and A.CertificateNo = C.CertificateNo      --资格证书表 
 left join System_ParamValue h on C.CertificateName = h.ParamValue and h.ParamTypeID= '10400537' and h.fatherParamTypeID=C.CertificateType	--证书名称 
 left join System_Users B WITH(NOLOCK) on a.OwnUserID = b.UserID 
 where 1=1 
";

            ParameterList pl = null;
            if (ID != null && !ID.Equals(""))
            {
                strhh += " and A.ID =@ID \n";
                pl = new ParameterList();
                pl.addParameter("@ID", SqlDbType.NVarChar, 0, ID);
            }
            strhh += " order by A.ID ";
            System.Data.DataTable dt = new System.Data.DataTable();

            DataSource.Query(strhh, pl, dt);
            return dt;
        }

        /// <summary>
        /// 复查函数
        /// </summary>
        /// <param name="UserID">员工编号</param>
        /// <param name="CertificateNo">证件号码</param>
        /// <returns>dataTable</returns>
        public System.Data.DataTable QueryForRecheck(string UserID, string CertificateNo)
        {
            // Same recheck query, filtered by owner and certificate number instead of by record
            // ID.
            string strhh = @"
  select A.*,h.ParamValueName CertificateNameName,B.UserName 
  from HR_CertificateReCheck A WITH(NOLOCK) 
 left join HR_Certificate C WITH(NOLOCK) on A.OwnUserID = C.UserID and A.CertificateNo = C.CertificateNo      --资格证书表 
 left join System_ParamValue h on C.CertificateName = h.ParamValue and h.ParamTypeID= '10400537' and h.fatherParamTypeID=C.CertificateType	--证书名称 
 left join System_Users B WITH(NOLOCK) on a.OwnUserID = b.UserID 
 where 1=1 
";

            // pl is always created, even when neither filter applies; in that case it is passed
            // empty and every recheck row is returned.
            ParameterList pl = new ParameterList();
            // Each filter is added on its own, so giving only a CertificateNo matches that number
            // across all owners.
            if (UserID != null && !UserID.Equals(""))
            {
                strhh += " and A.OwnUserID =@OwnUserID \n";
                pl.addParameter("@OwnUserID", SqlDbType.NVarChar, 0, UserID);
            }
            if (CertificateNo != null && !CertificateNo.Equals(""))
            {
                strhh += " and A.CertificateNo =@CertificateNo \n";
                pl.addParameter("@CertificateNo", SqlDbType.NVarChar, 0, CertificateNo);
            }
            strhh += " order by A.ID ";
            System.Data.DataTable dt = new System.Data.DataTable();

            DataSource.Query(strhh, pl, dt);
            return dt;
        }

        /// <summary>
        /// 保存借用
        /// </summary>
        /// <param name="ht">字段值</param>
        /// <param name="ID">证书编号</param>
        /// <returns>ReturnCode对象</returns>
        public ReturnCode Borrow(Hashtable ht, string ID)
        {
            // Inserts a borrow record built from ht and marks the certificate with row ID "ID" as
            // borrowed, both inside one transaction batch.
            ReturnCode returnCode = new ReturnCode();
            System.Text.StringBuilder sbField = new System.Text.StringBuilder();
            System.Text.StringBuilder sbValue = new System.Text.StringBuilder();
            string strBegin = "Begin Transaction \n" +
                              "Insert Into HR_CertificateBorrow \n" +
                              "(";
            // Column names and values are appended in the same pass over the Hashtable, so the
            // i-th column always pairs with the i-th value even though Hashtable order is not
            // fixed.
            IDictionaryEnumerator en = ht.GetEnumerator();
            while (en.MoveNext())
            {
                // QuoteColumnName wraps each key in brackets, so a key such as BorrowUserID
                // becomes [BorrowUserID].
                sbField.Append(QuoteColumnName(PublicFuction.CStrToSqlStr(en.Key.ToString())) + ","); //字段处理
                // An exactly empty value is written as NULL; any other value is quoted as a string
                // literal after PublicFuction.CStrToSqlStr.
                if (!en.Value.ToString().Equals(""))
                    sbValue.Append("'" + PublicFuction.CStrToSqlStr(en.Value.ToString()) + "',");
                else
                    sbValue.Append("NULL,");
            }
            // The closing part of the INSERT is added only when ht had entries. Substring removes
            // the trailing comma that the loop leaves after the last column and the last value.
            if (!sbField.ToString().Equals(""))
            {
                strBegin += sbField.ToString().Substring(0, sbField.ToString().Length - 1) + "\n)Values(\n"
                            + sbValue.ToString().Substring(0, sbValue.ToString().Length - 1) + ")\n";
            }
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.NVarChar, 0, ID);
            // isBorrowed=1 is what QueryForList reports as isBorrowedName; Back and both Delete
            // overloads of the borrow section reset it to 0.
            strBegin += " update HR_Certificate set isBorrowed=1 where ID=@ID \n";
            strBegin += "Commit Transaction";
            // Both statements go in a single Execute call, wrapped by the Begin/Commit Transaction
            // text.
            returnCode = DataSource.Execute(strBegin, pl);

            return returnCode;
        }

        /// <summary>
        /// 修改借用
        /// </summary>
        /// <param name="ht">字段值</param>
        /// <param name="ID">修改条件</param>
        /// <returns>ReturnCode对象</returns>
        public ReturnCode BorrowEdit(Hashtable ht, string ID)
        {
            // Updates one borrow record; each Hashtable key becomes a "[column]=value" pair.
            System.Text.StringBuilder sbField = new System.Text.StringBuilder();
            String strBegin = "Begin Transaction \n" +
                              "Update HR_CertificateBorrow Set ";
            IDictionaryEnumerator en = ht.GetEnumerator();
            while (en.MoveNext())
            {
                sbField.Append("\n " + QuoteColumnName(en.Key.ToString()) + "=");
                // Values are trimmed only for the emptiness test, so a value of only spaces
                // becomes Null, while other values keep their spaces. Single quotes are doubled,
                // so O'Neil is written as 'O''Neil'.
                if (!en.Value.ToString().Trim().Equals(""))
                    sbField.Append("'" + en.Value.ToString().Replace("'", "''") + "',");
                else
                    sbField.Append("Null,");
            }

            ReturnCode returnCode;
            ParameterList pl = new ParameterList();
            // The WHERE clause and @ID are added only when at least one field was given; otherwise
            // the batch holds just "Update HR_CertificateBorrow Set" followed by the commit.
            if (!sbField.ToString().Equals(""))
            {
                // Removing the final character strips the comma after the last assignment before "
                // Where ID=@ID".
                strBegin += sbField.ToString().Substring(0, sbField.ToString().Length - 1) + " \n Where ID=@ID \n";
                pl.addParameter("@ID", SqlDbType.NVarChar, 0, ID);
            }
            strBegin += "Commit Transaction";
            returnCode = DataSource.Execute(strBegin, pl);
            return returnCode;

        }

        /// <summary>
        /// 归还
        /// </summary>
        /// <param name="ht">字段值</param>
        /// <param name="ID">修改条件</param>
        /// <param name="ID2">证书编号</param>
        /// <returns>ReturnCode对象</returns>
        public ReturnCode Back(Hashtable ht, string ID, string ID2)
        {
            // Records a return: it updates the borrow record "ID" from ht, then clears isBorrowed
            // on the certificate whose HR_Certificate.ID is ID2, the ID2 column returned by
            // QueryForBack.
            System.Text.StringBuilder sbField = new System.Text.StringBuilder();
            String strBegin = "Begin Transaction \n" +
                              "Update HR_CertificateBorrow Set ";
            IDictionaryEnumerator en = ht.GetEnumerator();
            while (en.MoveNext())
            {
                sbField.Append("\n " + QuoteColumnName(en.Key.ToString()) + "=");
                if (!en.Value.ToString().Trim().Equals(""))
                    sbField.Append("'" + en.Value.ToString().Replace("'", "''") + "',");
                else
                    sbField.Append("Null,");
            }

            ReturnCode returnCode;
            ParameterList pl = new ParameterList();
            // As in BorrowEdit, the borrow update is built only when ht has fields; the
            // certificate reset below is added in every case.
            if (!sbField.ToString().Equals(""))
            {
                strBegin += sbField.ToString().Substring(0, sbField.ToString().Length - 1) + " \n Where ID=@ID \n";
                pl.addParameter("@ID", SqlDbType.NVarChar, 0, ID);
            }
            strBegin += " update HR_Certificate set isBorrowed=0 where ID=@ID2 \n";
            // @ID2 is always bound because the isBorrowed reset always runs, even when no borrow
            // field changed.
            pl.addParameter("@ID2", SqlDbType.NVarChar, 0, ID2);
            strBegin += "Commit Transaction";
            returnCode = DataSource.Execute(strBegin, pl);
            return returnCode;

        }

        /// <summary>
        /// 删除借用
        /// </summary>
        /// <param name="ID">借用记录编号</param>
        /// <param name="IsGiveBack"></param>
        /// <param name="ID2">证书编号</param>
        /// <returns>ReturnCode对象</returns>
        public ReturnCode Delete(long ID, int IsGiveBack, long ID2)
        {
            System.Text.StringBuilder sbField = new System.Text.StringBuilder();
            // Both IDs are longs, so they format as plain digits; the borrow row is removed and
            // the certificate's isBorrowed flag reset in one batch. The IsGiveBack argument does
            // not affect the statement.
            String strBegin = "Begin Transaction \n" +
                              "delete from HR_CertificateBorrow where id = " + ID;
            ReturnCode returnCode;

            strBegin += " update HR_Certificate set isBorrowed=0 where ID=" + ID2 + " \n";
            strBegin += "Commit Transaction";
            returnCode = DataSource.Execute(strBegin, null);
            return returnCode;

        }

        /// <summary>
        /// 证书复查新增
        /// </summary>
        /// <param name="ht"></param>
        /// <returns></returns>
        public ReturnCode RecheckAdd(Hashtable ht)
        {
            // Inserts one recheck row, with keys and values paired the same way as in Borrow.
            ReturnCode returnCode = new ReturnCode();
            System.Text.StringBuilder sbField = new System.Text.StringBuilder();
            System.Text.StringBuilder sbValue = new System.Text.StringBuilder();
            string strBegin = "Begin Transaction \n" +
                              "Insert Into HR_CertificateReCheck \n" +
                              "(";
            IDictionaryEnumerator en = ht.GetEnumerator();
            while (en.MoveNext())
            {
                sbField.Append(QuoteColumnName(PublicFuction.CStrToSqlStr(en.Key.ToString())) + ","); //字段处理
                if (!en.Value.ToString().Equals(""))
                    sbValue.Append("'" + PublicFuction.CStrToSqlStr(en.Value.ToString()) + "',");
                else
                    sbValue.Append("NULL,");
            }
            // CreateDate is stamped with the server time only when ht supplied at least one
            // column.
            if (!sbField.ToString().Equals(""))
            {
                sbField.Append("[CreateDate],");
                sbValue.Append("GETDATE(),");
                // The trailing comma after GETDATE() is the one that Substring removes here.
                strBegin += sbField.ToString().Substring(0, sbField.ToString().Length - 1) + "\n)Values(\n"
                            + sbValue.ToString().Substring(0, sbValue.ToString().Length - 1) + ")\n";

            }
            strBegin += "Commit Transaction";
            returnCode = DataSource.Execute(strBegin, null);

            return returnCode;
        }


        /// <summary>
        /// 修改复查
        /// </summary>
        /// <param name="ht"></param>
        /// <param name="ID"></param>
        /// <returns></returns>
        public ReturnCode RecheckUpdate(Hashtable ht, string ID)
        {
            // Updates one recheck row; empty or blank values become Null, and single quotes are
            // doubled.
            System.Text.StringBuilder sbField = new System.Text.StringBuilder();
            String strBegin = "Begin Transaction \n" +
                              "Update HR_CertificateReCheck Set ";
            IDictionaryEnumerator en = ht.GetEnumerator();
            while (en.MoveNext())
            {
                sbField.Append("\n " + QuoteColumnName(en.Key.ToString()) + "=");
                if (!en.Value.ToString().Trim().Equals(""))
                    sbField.Append("'" + en.Value.ToString().Replace("'", "''") + "',");
                else
                    sbField.Append("Null,");
            }

            ReturnCode returnCode;
            ParameterList pl = new ParameterList();
            if (!sbField.ToString().Equals(""))
            {
                // UpdateDate is set to the server time on every non-empty update. This appended
                // pair ends in the comma that the Substring on the next line removes.
                sbField.Append("UpdateDate=GETDATE(),");
                strBegin += sbField.ToString().Substring(0, sbField.ToString().Length - 1) + " \n Where ID=@ID \n";
                pl.addParameter("@ID", SqlDbType.NVarChar, 0, ID);
            }
            strBegin += "Commit Transaction";
            returnCode = DataSource.Execute(strBegin, pl);
            return returnCode;

        }

        /// <summary>
        /// 删除复查
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public ReturnCode RecheckDelete(long ID)
        {
            // Deletes one recheck row by numeric id inside a transaction batch.
            System.Text.StringBuilder sbField = new System.Text.StringBuilder();
            String strBegin = "Begin Transaction \n" +
                              "delete from HR_CertificateReCheck where id = " + ID;

            strBegin += "Commit Transaction";
            return DataSource.Execute(strBegin, null);
        }

        /// <summary>
        /// Brackets a column name and doubles any ']' inside it, so "a]b" becomes "[a]]b]" and the
        /// name cannot close the bracket early.
        /// </summary>
        private static string QuoteColumnName(string name)
        {
            return "[" + name.Replace("]", "]]") + "]";
        }
        /// <summary>
        /// 查询证书复查历程
        /// </summary>
        /// <param name="ID">证书编号</param>
        /// <returns>dataTable</returns>
        public System.Data.DataTable QueryRecheckHistory(string ID)
        {
            // Returns the full recheck history of one certificate, with the certificate name, the
            // owner name and a training type name looked up under its own ParamTypeID.
            string strhh = @"
  select A.*,h.ParamValueName CertificateNameName,B.UserName,j.ParamValueName TrainingTypeName 
  from HR_CertificateReCheck A WITH(NOLOCK) 
 left join HR_Certificate C WITH(NOLOCK) on A.OwnUserID = C.UserID and A.CertificateNo = C.CertificateNo      --资格证书表 
 left join System_ParamValue h WITH(NOLOCK) on C.CertificateName = h.ParamValue and h.ParamTypeID= '10400537' and h.fatherParamTypeID=C.CertificateType	--证书名称 
 left join System_ParamValue j WITH(NOLOCK) on A.TrainingType = j.ParamValue and j.ParamTypeID= '10400540' 
 left join System_Users B WITH(NOLOCK) on a.OwnUserID = b.UserID 
 where 1=1 
";

            ParameterList pl = null;
            if (ID != null && !ID.Equals(""))
            {
                // As in QueryHistory, ID is HR_Certificate.ID matched through the
                // owner/CertificateNo join; an empty ID returns every recheck.
                strhh += " and C.ID =@ID \n";
                pl = new ParameterList();
                pl.addParameter("@ID", SqlDbType.NVarChar, 0, ID);
            }
            strhh += " order by A.ID ";
            System.Data.DataTable dt = new System.Data.DataTable();

            DataSource.Query(strhh, pl, dt);
            return dt;
        }

        #endregion


        /// <summary>
        /// 查询
        /// </summary>
        /// <returns></returns>
        public System.Data.DataTable Query(string Condition)
        {
            // This is the same select and lookups as findByUserID, ending in "Where 1=1" so that
            // any condition can be appended.
            string strHH = " SELECT A.*,B.ParamValueName CertificateTypeName,C.ParamValueName CertificateNameName,D.ParamValueName CertificateLevelName,E.UserName As RegisterPersonName FROM HR_Certificate A WITH(NOLOCK)  left join System_ParamValue B WITH(NOLOCK) on A.CertificateType = B.ParamValue and B.ParamTypeId='10405010' " +
            " left join System_ParamValue C WITH(NOLOCK) on A.CertificateName = C.ParamValue and C.ParamTypeId='10400537' and C.fatherParamTypeID=A.CertificateType " +
            " left join System_ParamValue D WITH(NOLOCK) on A.CertificateLevel = D.ParamValue and D.ParamTypeId='10400538' " +
            " LEFT JOIN System_Users E WITH(NOLOCK) ON A.RegisterPerson = E.UserID " +
            " Where 1=1" ;
            // Condition is appended with no separator, so it must begin with a space, e.g. " and
            // A.UserID=5". A null Condition also passes this test, and concatenating null leaves
            // the SQL unchanged.
            if (Condition != "")
            {
                strHH = strHH + Condition;
            }

            System.Data.DataTable dt = new System.Data.DataTable();
            DataSource.Query(strHH, null, dt);
            return dt;
        }



        #region "证书管理"
        /// <summary>
        /// 保存用户增加数据
        /// </summary>
        /// <param name="SaveString">字段值</param>
        /// <returns>ReturnCode对象</returns>
        public ReturnCode Save(string SaveString)
        {
            // Inserts or updates one HR_Certificate row from a packed string; any exception is
            // turned into a ReturnCode instead of being thrown.
            ReturnCode returnCode = new ReturnCode();
            try
            {
                System.Text.StringBuilder sbSql = new System.Text.StringBuilder();
                string[] args = new string[4];
                // SaveString is split on 'ζ', and only the first segment is used as the field
                // data.
                args = SaveString.Split('ζ');
                Hashtable htLog = PublicFunction.Str2HashTable(args[0]);	// 日志信息

                // An "ID" entry selects update mode. It is removed first so that it does not
                // become a column to set, and is passed separately as the row key.
                if (htLog["ID"] != null)
                {
                    long ID = PublicFuction.CNullToInt64(htLog["ID"]);
                    htLog.Remove("ID");
                    // In both modes, RegisterPerson and RegisterDateTime are overwritten with
                    // Ado.SystemUsers.UserID and the current local time. Hashtable.Add throws if
                    // the parsed data already has either key, and that exception lands in the
                    // catch below.
                    htLog.Add("RegisterPerson", Ado.SystemUsers.UserID.ToString());
                    htLog.Add("RegisterDateTime", DateTime.Now.ToString());
                    sbSql.Append(PublicFunction.GetUpdateSql(htLog, "HR_Certificate", ID));
                }
                else
                {
                    htLog.Add("RegisterPerson", Ado.SystemUsers.UserID.ToString());
                    htLog.Add("RegisterDateTime", DateTime.Now.ToString());
                    sbSql.Append(PublicFunction.GetInsertSql(htLog, "HR_Certificate"));
                }

                // An empty SQL string is not executed; returnCode then keeps its default state.
                if (sbSql.Length > 0)
                    returnCode = DataSource.Execute(sbSql.ToString(), null);
            }
            catch (Exception Err)
            {
                // -100 marks a failure raised inside Save, with the exception text as Summary.
                returnCode.Code = -100;
                returnCode.Summary = Err.Message;
            }
            return returnCode;
        }

        /// <summary>
        /// 删除证书
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public ReturnCode Delete(string ID)
        {
            // Deletes one or more certificates, given as a comma-separated list of IDs.
            ReturnCode returnCode = new ReturnCode();
            System.Text.StringBuilder sbSql = new System.Text.StringBuilder();
            ParameterList pl = new ParameterList();
            // A null ID is treated as empty, which still yields one empty entry and therefore one
            // parameter.
            string[] ids = (ID ?? "").Split(',');
            string[] names = new string[ids.Length];
            for (int n = 0; n < ids.Length; n++)
            {
                names[n] = "@ID" + n;
                // Each entry is trimmed and stripped of surrounding single quotes, then bound as
                // its own parameter. For example, "12, '15'" gives @ID0='12' and @ID1='15', and
                // the statement reads "Where ID in(@ID0,@ID1)".
                pl.addParameter(names[n], SqlDbType.NVarChar, 0, ids[n].Trim().Trim('\''));
            }
            sbSql.Append("Delete From HR_Certificate Where ID in(" + string.Join(",", names) + ")");
            returnCode = DataSource.Execute(sbSql.ToString(), pl);

            return returnCode;
        }
        #endregion

        /// <summary>
        /// 证书新增
        /// <param name="userID">员工编号</param>
        /// <param name="transferDate">发证日期</param>
        /// <param name="validDate">有效日期</param>
        /// <param name="certificateName">证件名称</param>
        /// <param name="certificateNo">证件号码</param>
        /// <param name="byDep">发证单位</param>
        /// <param name="remark">备注</param>		
        /// </summary>
        public int add(string userID, string transferDate, string validDate, string certificateName, string certificateNo,
               string byDep, string remark, string registerPerson)
        {
            // Collects the values in the inherited Parameters and inserts them through submit;
            // userID and registerPerson are always added.
            base.Parameters.addParameter("@userID", userID);
            // transferDate is skipped only when null, so an empty string is still passed;
            // validDate is skipped when null or empty.
            if (transferDate != null) base.Parameters.addParameter("@transferDate", transferDate);
            if (transferDate != null) base.Parameters.addParameter("@transferDate", transferDate);
            if (validDate != null && validDate != "") base.Parameters.addParameter("@validDate", validDate);
            if (certificateName != null) base.Parameters.addParameter("@certificateName", certificateName);
            if (certificateNo != null) base.Parameters.addParameter("@certificateNo", certificateNo);
            if (byDep != null) base.Parameters.addParameter("@byDep", byDep);
            if (remark != null) base.Parameters.addParameter("@remark", remark);
            base.Parameters.addParameter("@registerPerson", registerPerson);
            // The registration time is the current local time, formatted by
            // PublicFuction.CDateToStr.
            base.Parameters.addParameter("@registerDateTime", PublicFuction.CDateToStr(System.DateTime.Now));

            // The insert uses everything in base.Parameters at this point, with detailed logging
            // requested.
            return submit(OperatorType.INSERT, LoggerType.DETAIL);
        }

        /// <summary>
        /// 证书新增
        /// <param name="userID">员工编号</param>
        /// <param name="registerPerson">登记人</param>
        /// <param name="transferDate">发证日期</param>
        /// <param name="validDate">有效日期</param>
        /// <param name="certificateName">证件名称</param>
        /// <param name="certificateNo">证件号码</param>
        /// <param name="byDep">发证单位</param>
        /// <param name="remark">备注</param>		
        /// </summary>
        public int add(string userID, string certificateLevel, string transferDate, string validDateStart, string validDate, string certificateName, string certificateNo,
               string byDep, string certificateType, string remark, string reimburseAmount, string TrainingRule, string serviceTimeStart, string serviceTimeEnd, string registerPerson ,string FileID ,string FileName , string FileIDByContract, string FileNameByContract,string deductionAmount)
        {
            // Fuller insert overload. Text fields are skipped only when null, while dates, amounts
            // and file fields are skipped when null or empty, so those columns are left out of the
            // insert instead of receiving an empty string.
            base.Parameters.addParameter("@userID", userID);
            if (certificateLevel != null) base.Parameters.addParameter("@certificateLevel", certificateLevel);
            if (transferDate != null && transferDate != "") base.Parameters.addParameter("@transferDate", transferDate);
            if (validDateStart != null && validDateStart != "") base.Parameters.addParameter("@validDateStart", validDateStart);
            if (validDate != null && validDate != "") base.Parameters.addParameter("@validDate", validDate);
            if (certificateName != null) base.Parameters.addParameter("@certificateName", certificateName);
            if (certificateNo != null) base.Parameters.addParameter("@certificateNo", certificateNo);
            if (byDep != null) base.Parameters.addParameter("@byDep", byDep);
            if (certificateType != null) base.Parameters.addParameter("@certificateType", certificateType);
            if (remark != null) base.Parameters.addParameter("@remark", remark);
            if (reimburseAmount != null && reimburseAmount != "") base.Parameters.addParameter("@reimburseAmount", reimburseAmount);
            if (TrainingRule != null) base.Parameters.addParameter("@TrainingRule", TrainingRule);
            if (serviceTimeStart != null && serviceTimeStart != "") base.Parameters.addParameter("@serviceTimeStart", serviceTimeStart);
            if (serviceTimeEnd != null && serviceTimeEnd != "") base.Parameters.addParameter("@serviceTimeEnd", serviceTimeEnd);
            if (deductionAmount != null && deductionAmount != "") base.Parameters.addParameter("@deductionAmount", deductionAmount);

            // The two attachment pairs are added independently, so a file ID can be stored without
            // its name, and the reverse.
            if (FileID != null && !FileID.Equals(string.Empty)) base.Parameters.addParameter("@FileID", FileID);
            if (FileName != null && !FileName.Equals(string.Empty)) base.Parameters.addParameter("@FileName", FileName);
            if (FileIDByContract != null && !FileIDByContract.Equals(string.Empty)) base.Parameters.addParameter("@FileIDByContract", FileIDByContract);
            if (FileNameByContract != null && !FileNameByContract.Equals(string.Empty)) base.Parameters.addParameter("@FileNameByContract", FileNameByContract);

            base.Parameters.addParameter("@registerPerson", registerPerson);
            base.Parameters.addParameter("@registerDateTime", PublicFuction.CDateToStr(System.DateTime.Now));

            // Runs the insert with whatever parameters were added above plus the registration
            // fields.
            return submit(OperatorType.INSERT, LoggerType.DETAIL);
        }

        /// <summary>
        /// Deletes by numeric ID; the condition is added to the base Parameters before submit runs
        /// the DELETE.
        /// </summary>
        public int delete(Int64 Id)
        {
            base.Parameters.addConditions("AND", "ID=" + System.Convert.ToString(Id));
            return submit(OperatorType.DELETE);
        }

        /// <summary>
        /// 证书修改
        /// <param name="transferDate">发证日期</param>
        /// <param name="validDate">有效日期</param>
        /// <param name="certificateName">证件名称</param>
        /// <param name="certificateNo">证件号码</param>
        /// <param name="byDep">发证单位</param>
        /// <param name="remark">备注</param>
        /// <param name="Id">修改条件	</param>	
        /// </summary>
        public int update(string transferDate, string validDate, string certificateName, string certificateNo,
               string byDep, string remark, string Id)
        {
            // Only fields passed as non-null are set; an empty string, including an empty
            // validDate, is passed through as a value.
            if (transferDate != null) base.Parameters.addParameter("@transferDate", transferDate);
            if (validDate != null) base.Parameters.addParameter("@validDate", validDate);
            if (certificateName != null) base.Parameters.addParameter("@certificateName", certificateName);
            if (certificateNo != null) base.Parameters.addParameter("@certificateNo", certificateNo);
            if (byDep != null) base.Parameters.addParameter("@byDep", byDep);
            if (remark != null) base.Parameters.addParameter("@remark", remark);
            // Id goes through Convert.ToInt64, so non-numeric text throws FormatException, and a
            // null Id converts to 0, giving the condition ID=0.
            base.Parameters.addConditions("AND", "ID=" + System.Convert.ToString(System.Convert.ToInt64(Id)));

            // The update applies the set fields and the ID condition gathered in base.Parameters,
            // with detailed logging requested.
            return submit(OperatorType.UPDATE, LoggerType.DETAIL);
        }
    }
}
