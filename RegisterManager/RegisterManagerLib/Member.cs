/*
 * Reads and writes member accounts in Register_Member; the logged-in member is known only through
 * Session["WEBUserID"]. Most lookups go through Query, which also attaches the status from the
 * member's newest Register_CompanyMember_Status row, and then read one column of the first row.
 * Writes build INSERT or UPDATE statements from a Hashtable, keep only the keys that match real
 * columns read from an empty "Select Top 0" result, and bind every value as a parameter. Add also
 * rejects a login name that is already taken and encrypts the password. Without an HttpContext and
 * session, the session helpers behave as if no one is logged in.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Web;
using COSystemLib.Ado;

using System.Data;
using System.Web;
using COSystemLib;
using COSystemLib.Base;

namespace RegisterManagerLib
{
    /// <summary>
    /// 会员账号（Register_Member）
    /// </summary>
    public class Member
    {
        /// <summary>按条件（" And A.xxx=..."，表别名 A）查会员账号，带当前会员状态</summary>
        public DataTable Query(string where)
        {
            DataTable dt = new DataTable();
            // For each member, only the status row with the highest ID is joined. A member with no
            // status row is still returned, with CompanyMemberStatus null.
            DataSource.Query(@"Select A.*,B.Status CompanyMemberStatus From Register_Member A
                Left Join Register_CompanyMember_Status B On B.ID=(Select Max(S.ID) From Register_CompanyMember_Status S Where S.MemberID=A.ID)
                Where 1=1 " + where, dt);
            return dt;
        }

        /// <summary>当前登录会员（Session["WEBUserID"]）的账号记录，未登录或不存在时为 null</summary>
        public DataRow GetMember()
        {
            // HttpContext and Session are checked before reading, so a call outside a web request
            // returns null instead of throwing.
            object id = HttpContext.Current == null || HttpContext.Current.Session == null ? null : HttpContext.Current.Session["WEBUserID"];
            if (id == null) return null;
            // The ID is converted to long before concatenation, so only a number goes into the
            // condition.
            DataTable dt = Query(" And A.ID=" + PublicFuction.CNullToInt64(id));
            return dt.Rows.Count > 0 ? dt.Rows[0] : null;
        }

        /// <summary>按条件（表别名 A）取会员的账号类型 MemberType，没有时为 0</summary>
        public int GetMemberType(string where)
        {
            DataTable dt = Query(where);
            // If the condition matches several members, only the first row is used, and the query
            // sets no order.
            return dt.Rows.Count > 0 ? PublicFuction.CNullToInt(dt.Rows[0]["MemberType"]) : 0;
        }

        /// <summary>会员的注册类型 RegisterType</summary>
        public string GetRegisterType(string memberID)
        {
            DataTable dt = Query(" And A.ID=" + PublicFuction.CNullToInt64(memberID));
            return dt.Rows.Count > 0 ? PublicFuction.CNullToStr(dt.Rows[0]["RegisterType"]) : "";
        }

        /// <summary>单位名称：单位名称+管理员姓名</summary>
        public string GetZwhName(string memberID)
        {
            DataTable dt = Query(" And A.ID=" + PublicFuction.CNullToInt64(memberID));
            // The two values are joined with no separator: WorkCompany "X" and MemberName "Y" give
            // "XY".
            return dt.Rows.Count > 0 ? PublicFuction.CNullToStr(dt.Rows[0]["WorkCompany"]) + PublicFuction.CNullToStr(dt.Rows[0]["MemberName"]) : "";
        }

        /// <summary>登录名已被使用的个数</summary>
        public int ChkMember(string registerID)
        {
            ParameterList pl = new ParameterList();
            // A null login name is bound as an empty string, so the parameter always has a value.
            pl.addParameter("@RegisterID", SqlDbType.VarChar, 100, registerID ?? string.Empty);
            DataTable dt = new DataTable();
            DataSource.Query("Select Count(*) From Register_Member with(nolock) Where RegisterID=@RegisterID", pl, dt);
            return dt.Rows.Count > 0 ? PublicFuction.CNullToInt(dt.Rows[0][0]) : 0;
        }

        /// <summary>
        /// 新增会员：表中各项即 Register_Member 的字段，密码加密保存；登录名不能重复。
        /// 成功时 Code 为新会员的 ID。未指明是否启用时，需审核的网站（RegType 15）注册后待启用。
        /// </summary>
        public ReturnCode Add(Hashtable table)
        {
            ReturnCode rc = new ReturnCode();
            string registerID = PublicFuction.CNullToStr(table["RegisterID"]).Trim();
            // Only a non-empty trimmed login name is checked; an empty one goes straight on to the
            // insert.
            if (registerID.Length > 0 && ChkMember(registerID) > 0)
            {
                rc.Code = -2;
                rc.Summary = "已经存在\"" + registerID + "\"登录名";
                return rc;
            }
            if (table.ContainsKey("PassWord"))
                table["PassWord"] = PublicFuction.Encrypt(PublicFuction.CNullToStr(table["PassWord"]));
            if (!table.ContainsKey("IsUsing"))
                table["IsUsing"] = PublicFuction.CNullToInt(new SystemParamValue().getParamValue("10403015", "0")) == 15 ? 0 : 1;
            if (!table.ContainsKey("RegisterDate"))
                table["RegisterDate"] = DateTime.Now;

            HashSet<string> columns = Columns();
            StringBuilder names = new StringBuilder(), values = new StringBuilder();
            ParameterList pl = new ParameterList();
            foreach (DictionaryEntry de in table)
            {
                string name = de.Key.ToString();
                // Keys are lower-cased before being matched against the column set, so matching
                // ignores case. Unknown keys and ID are dropped without error, so the identity
                // column is never written.
                if (!columns.Contains(name.ToLower()) || name.Equals("ID", StringComparison.OrdinalIgnoreCase)) continue;
                names.Append(names.Length > 0 ? "," : "").Append("[" + name + "]");
                values.Append(values.Length > 0 ? "," : "").Append("@" + name);
                pl.addParameter("@" + name, de.Value);
            }
            DataTable dt = new DataTable();
            // The insert and SCOPE_IDENTITY run in one batch, so the ID returned is the one
            // created by this insert.
            rc = DataSource.Query("Insert Into Register_Member(" + names + ") Values(" + values + ") Select SCOPE_IDENTITY() As ID", pl, dt);
            if (rc.Code == ReturnCode.Success && dt.Rows.Count > 0)
            {
                // On success, Code is replaced by the new member's ID (for example 57), so callers
                // read the ID from Code. The ID is narrowed to int here.
                rc.Code = PublicFuction.CNullToInt(dt.Rows[0]["ID"]);
                rc.Summary = "注册成功";
            }
            return rc;
        }

        /// <summary>修改当前登录会员的密码：原密码须正确</summary>
        public ReturnCode PassWord(string oldPassWord, string newPassWord)
        {
            ReturnCode rc = new ReturnCode();
            if (CurrentID <= 0)
            {
                // -444 marks an expired login, so callers can tell it apart from the -1 validation
                // errors.
                rc.Code = -444;
                rc.Summary = "登录已过期，请重新登录";
                return rc;
            }
            if (string.IsNullOrEmpty(newPassWord))
            {
                rc.Code = -1;
                rc.Summary = "新密码不能为空";
                return rc;
            }
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", CurrentID);
            // A null old password is encrypted as an empty string.
            pl.addParameter("@OldPassWord", SqlDbType.VarChar, 500, PublicFuction.Encrypt(oldPassWord ?? string.Empty));
            pl.addParameter("@PassWord", SqlDbType.VarChar, 500, PublicFuction.Encrypt(newPassWord));
            DataTable dt = new DataTable();
            // The update matches only when the stored encrypted password equals the encrypted old
            // one. @@ROWCOUNT in the same batch then gives 0 when the old password is wrong or the
            // member is missing, and 1 when the change succeeded.
            rc = DataSource.Query(@"Update Register_Member Set PassWord=@PassWord,ChargePwdDate=GETDATE() Where ID=@ID And PassWord=@OldPassWord
Select @@ROWCOUNT As Num", pl, dt);
            if (rc.Code != ReturnCode.Success) return rc;
            if (dt.Rows.Count == 0 || PublicFuction.CNullToInt(dt.Rows[0]["Num"]) == 0)
            {
                rc.Code = -1;
                rc.Summary = "原密码不正确";
            }
            return rc;
        }

        /// <summary>Register_Member 的字段名（小写）</summary>
        private static HashSet<string> Columns()
        {
            DataTable dt = new DataTable();
            // "Top 0" returns no rows but the full column list, which is all the lookup needs.
            DataSource.Query("Select Top 0 * From Register_Member", dt);
            HashSet<string> set = new HashSet<string>();
            foreach (DataColumn c in dt.Columns) set.Add(c.ColumnName.ToLower());
            return set;
        }

        /// <summary>当前登录会员的 ID，未登录为 0</summary>
        private static long CurrentID
        {
            get
            {
                HttpContext ctx = HttpContext.Current;
                return ctx == null || ctx.Session == null ? 0 : PublicFuction.CNullToInt64(ctx.Session["WEBUserID"]);
            }
        }


        /// <summary>会员及其单位资料，条件以别名 B 引用 Register_Member、A 引用 Register_CompanyMember</summary>
        public DataTable QueryComPanyInfo(string where)
        {
            DataTable dt = new DataTable();
            DataSource.Query("Select A.*,B.ID As MemberID,B.MemberName,B.RegisterID,B.Mobile,B.Phone,B.Email,B.Address,B.PostCode,B.Fax From Register_Member B Left Join Register_CompanyMember A On A.MemberID=B.ID Where 1=1 " + where, dt);
            return dt;
        }

        /// <summary>
        /// 新增（id 小于 1）或修改会员；只写 Register_Member 中存在的列。新增后 ht["ID"] 为新会员的 ID
        /// </summary>
        public ReturnCode AddOrEdit(Hashtable ht, int id)
        {
            DataTable schema = new DataTable();
            // If the schema read fails, the method returns before anything is written.
            ReturnCode rc = DataSource.Query("Select Top 0 * From Register_Member", schema);
            if (rc.Code < 0) return rc;
            ParameterList pl = new ParameterList();
            List<string> cols = new List<string>();
            foreach (DictionaryEntry de in ht)
            {
                string col = de.Key.ToString();
                // Keys are matched to schema columns, and the schema's own spelling is used for
                // both the SQL names and the parameter names.
                if (string.Equals(col, "ID", System.StringComparison.OrdinalIgnoreCase) || !schema.Columns.Contains(col)) continue;
                cols.Add(schema.Columns[col].ColumnName);
                object v = de.Value;
                // An empty string given for a non-string column is passed as null, so a blank date
                // or number field does not fail conversion.
                if (v is string && ((string)v).Length == 0 && schema.Columns[col].DataType != typeof(string)) v = null;
                pl.addParameter("@" + schema.Columns[col].ColumnName, v);
            }
            if (id > 0)
            {
                pl.addParameter("@ID", id);
                // An update with no matching columns returns success without touching the database
                // and leaves ht["ID"] unset.
                if (cols.Count == 0) return new ReturnCode(ReturnCode.Success, string.Empty);
                rc = DataSource.Execute("Update Register_Member Set " + string.Join(",", cols.ConvertAll(c => c + "=@" + c)) + " Where ID=@ID", pl);
                // ht["ID"] is set after both update and insert, so callers read the ID the same
                // way in either case.
                ht["ID"] = id;
                return rc;
            }
            DataTable dt = new DataTable();
            rc = DataSource.Query("Insert Into Register_Member(" + string.Join(",", cols) + ") Values(" + string.Join(",", cols.ConvertAll(c => "@" + c)) + ") Select SCOPE_IDENTITY() As ID", pl, dt);
            // If the insert fails, ht["ID"] keeps whatever value it had before.
            if (rc.Code >= 0 && dt.Rows.Count > 0)
                ht["ID"] = PublicFuction.CNullToInt64(dt.Rows[0]["ID"]);
            return rc;
        }

        /// <summary>按条件（以 " and ..." 开头）取会员资料（手机端按 WeChatID 找会员）</summary>
        public DataTable GetMemberInfo(string condition)
        {
            DataTable dt = new DataTable();
            DataSource.Query("Select * From Register_Member Where 1=1 " + condition, null, dt);
            return dt;
        }

        /// <summary>
        /// 手机端按手机号登记会员（存储过程 Register_Member_UpPhoneMember）：参数 @Mobile, @MemberName, @PostCode, @Phone,
        /// @Address, @WorkCompany, @WeChatID, @PassWord；没有该手机号的会员时新增，有时更新资料与微信号
        /// </summary>
        public ReturnCode UpPhoneMember(ParameterList pl)
        {
            return DataSource.RunProc("Register_Member_UpPhoneMember", pl);
        }

        /// <summary>新增或修改报名人员（同 AddOrEdit）</summary>
        public ReturnCode AddOrEditNew(Hashtable ht, int id)
        {
            return AddOrEdit(ht, id);
        }


        /// <summary>培训报名的学员资料，条件以别名 A3 引用 Register_MemberRegisterTrainingClass（A 为人员，A2 为学员）；带 Is_Hotel 与报名的 ThirdGroupID</summary>
        public DataTable QueryStudentByMemberRegisterID(string where)
        {
            DataTable dt = new DataTable();
            // The inner joins return only members who have a student row linked to a batch
            // registration. When the registration row is missing, ThirdGroupID is null. Ordering
            // by A2.ID returns students in the order their rows were added.
            DataSource.Query(@"Select A.*,A2.Is_Hotel,A4.ThirdGroupID From Register_Member A Inner Join Register_TrainingClassStudent A2 On A.ID=A2.MemberID
Inner Join Register_MemberRegisterTrainingClass A3 On A2.MemberRegisterTrainingClassID=A3.ID Left Join Register_MemberRegister A4 On A3.MemberRegisterID=A4.ID
Where 1=1 " + where + " Order By A2.ID", dt);
            return dt;
        }

        /// <summary>修改人员资料（memberID 为 Register_Member.ID）：只写表中存在的列</summary>
        public ReturnCode Edit(Hashtable ht, string memberID)
        {
            int id = PublicFuction.CNullToInt(memberID);
            // A zero, negative or unconvertible ID is rejected here, so Edit never reaches the
            // insert branch of AddOrEdit.
            if (id <= 0) return new ReturnCode(-1, "人员不存在");
            return AddOrEdit(ht, id);
        }
    }
}
