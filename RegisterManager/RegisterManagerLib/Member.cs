using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Web;
using COSystemLib;
using COSystemLib.Base;

namespace RegisterManagerLib
{
    /// <summary>
    /// 会员与报名人员（Register_Member），会员类型取自 Register_CompanyMember_Status
    /// </summary>
    public class Member
    {
        /// <summary>当前登录会员（Session["WEBUserID"]）的资料，未登录或不存在时为 null</summary>
        public DataRow GetMember()
        {
            object id = HttpContext.Current == null || HttpContext.Current.Session == null ? null : HttpContext.Current.Session["WEBUserID"];
            if (id == null) return null;
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", PublicFuction.CNullToInt64(id));
            DataTable dt = new DataTable();
            DataSource.Query("Select * From Register_Member Where ID=@ID", pl, dt);
            return dt.Rows.Count > 0 ? dt.Rows[0] : null;
        }

        /// <summary>按条件取会员，条件以别名 A 引用 Register_Member</summary>
        public DataTable Query(string where)
        {
            DataTable dt = new DataTable();
            DataSource.Query("Select A.* From Register_Member A Where 1=1 " + where, dt);
            return dt;
        }

        /// <summary>会员的单位类型（Register_CompanyMember_Status.MemberType：1 非会员、2 会员、5 理事……），条件以别名 A 引用 Register_Member；没有时为 0</summary>
        public int GetMemberType(string where)
        {
            DataTable dt = new DataTable();
            DataSource.Query("Select B.MemberType From Register_Member A Left Join Register_CompanyMember_Status B On A.ID=B.MemberID Where 1=1 " + where, dt);
            return dt.Rows.Count > 0 ? PublicFuction.CNullToInt(dt.Rows[0]["MemberType"]) : 0;
        }

        /// <summary>注册类型</summary>
        public string GetRegisterType(string memberId)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", PublicFuction.CNullToInt64(memberId));
            DataTable dt = new DataTable();
            DataSource.Query("Select RegisterType From Register_Member Where ID=@ID", pl, dt);
            return dt.Rows.Count > 0 ? PublicFuction.CNullToStr(dt.Rows[0][0]) : string.Empty;
        }

        /// <summary>单位名称加管理员姓名</summary>
        public string GetZwhName(string memberId)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", PublicFuction.CNullToInt64(memberId));
            DataTable dt = new DataTable();
            DataSource.Query("Select B.CompanyName,A.MemberName From Register_Member A Left Join Register_CompanyMember B On A.ID=B.MemberID Where A.ID=@ID", pl, dt);
            return dt.Rows.Count > 0 ? PublicFuction.CNullToStr(dt.Rows[0]["CompanyName"]) + PublicFuction.CNullToStr(dt.Rows[0]["MemberName"]) : string.Empty;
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
            ReturnCode rc = DataSource.Query("Select Top 0 * From Register_Member", schema);
            if (rc.Code < 0) return rc;
            ParameterList pl = new ParameterList();
            List<string> cols = new List<string>();
            foreach (DictionaryEntry de in ht)
            {
                string col = de.Key.ToString();
                if (string.Equals(col, "ID", System.StringComparison.OrdinalIgnoreCase) || !schema.Columns.Contains(col)) continue;
                cols.Add(schema.Columns[col].ColumnName);
                object v = de.Value;
                if (v is string && ((string)v).Length == 0 && schema.Columns[col].DataType != typeof(string)) v = null;
                pl.addParameter("@" + schema.Columns[col].ColumnName, v);
            }
            if (id > 0)
            {
                pl.addParameter("@ID", id);
                if (cols.Count == 0) return new ReturnCode(ReturnCode.Success, string.Empty);
                rc = DataSource.Execute("Update Register_Member Set " + string.Join(",", cols.ConvertAll(c => c + "=@" + c)) + " Where ID=@ID", pl);
                ht["ID"] = id;
                return rc;
            }
            DataTable dt = new DataTable();
            rc = DataSource.Query("Insert Into Register_Member(" + string.Join(",", cols) + ") Values(" + string.Join(",", cols.ConvertAll(c => "@" + c)) + ") Select SCOPE_IDENTITY() As ID", pl, dt);
            if (rc.Code >= 0 && dt.Rows.Count > 0)
                ht["ID"] = PublicFuction.CNullToInt64(dt.Rows[0]["ID"]);
            return rc;
        }

        /// <summary>报名人员的新增或修改（同 AddOrEdit）；新增后 ht["ID"] 为新人员的 ID</summary>
        public ReturnCode AddOrEditNew(Hashtable ht, int id)
        {
            return AddOrEdit(ht, id);
        }

        /// <summary>培训报名的学员资料，条件以别名 A3 引用 Register_MemberRegisterTrainingClass（A 为人员，A2 为学员）；带 Is_Hotel 与报名的 ThirdGroupID</summary>
        public DataTable QueryStudentByMemberRegisterID(string where)
        {
            DataTable dt = new DataTable();
            DataSource.Query(@"Select A.*,A2.Is_Hotel,A4.ThirdGroupID From Register_Member A Inner Join Register_TrainingClassStudent A2 On A.ID=A2.MemberID
Inner Join Register_MemberRegisterTrainingClass A3 On A2.MemberRegisterTrainingClassID=A3.ID Left Join Register_MemberRegister A4 On A3.MemberRegisterID=A4.ID
Where 1=1 " + where + " Order By A2.ID", dt);
            return dt;
        }
    }
}
