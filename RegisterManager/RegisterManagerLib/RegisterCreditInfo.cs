using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Web;
using COSystemLib;
using COSystemLib.Base;

namespace RegisterManagerLib
{
    /// <summary>
    /// 信用等级申报（四步）：Register_WebResourceActivity 一次申报（Status 见参数 10750001：1 填报中，2 已提交待审核），
    /// Register_CreditBasic 企业基本信息，Register_CreditProject 在管项目，Register_CreditEmployee 人员（EmployeeType 1 管理人员，2 客户）
    /// </summary>
    public class RegisterCreditInfo
    {
        private static DataTable Columns(string table)
        {
            DataTable schema = new DataTable();
            DataSource.Query("Select Top 0 * From " + table, schema);
            return schema;
        }

        /// <summary>表单中与表列同名的字段写入一行：id 大于 0 修改该行，否则新增；返回行号</summary>
        private static ReturnCode SaveRow(string table, NameValueCollection form, Dictionary<string, object> fixedValues, ref long id)
        {
            DataTable schema = Columns(table);
            ParameterList pl = new ParameterList();
            List<string> cols = new List<string>();
            foreach (DataColumn c in schema.Columns)
            {
                if (c.ColumnName.Equals("ID", StringComparison.OrdinalIgnoreCase)) continue;
                object v;
                if (fixedValues.TryGetValue(c.ColumnName, out v)) { }
                else if (form[c.ColumnName] != null)
                {
                    string s = form[c.ColumnName].Trim();
                    v = s.Length == 0 && c.DataType != typeof(string) ? null : s;
                }
                else continue;
                cols.Add(c.ColumnName);
                pl.addParameter("@" + c.ColumnName, v);
            }
            ReturnCode rc;
            if (id > 0)
            {
                pl.addParameter("@ID", id);
                rc = DataSource.Execute("Update " + table + " Set " + string.Join(",", cols.ConvertAll(c => c + "=@" + c)) + " Where ID=@ID", pl);
            }
            else
            {
                DataTable dt = new DataTable();
                rc = DataSource.Query("Insert Into " + table + " (" + string.Join(",", cols) + ") Values (@" + string.Join(",@", cols) + ")\nSelect SCOPE_IDENTITY() NewID", pl, dt);
                if (rc.Code > 0 && dt.Rows.Count > 0) id = PublicFuction.CNullToInt64(dt.Rows[0]["NewID"]);
            }
            rc.Message = rc.Code > 0 ? "保存成功" : rc.Summary;
            return rc;
        }

        private static DataTable List(string table, string condition)
        {
            DataTable dt = new DataTable();
            DataSource.Query("Select a.*,b.Status status,b.MemberID ActivityMemberID From " + table + " a join Register_WebResourceActivity b on b.ID=a.WebResourceActivityID Where 1=1 " + condition + " Order By a.ID", dt);
            return dt;
        }

        /// <summary>申报是否处于填报中（可修改）</summary>
        private static bool Editable(long activityID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", activityID);
            DataTable dt = new DataTable();
            DataSource.Query("Select Status From Register_WebResourceActivity Where ID=@ID", pl, dt);
            return dt.Rows.Count > 0 && PublicFuction.CNullToInt(dt.Rows[0][0]) == 1;
        }

        /// <summary>保存企业基本信息；ID 为申报号，为 0 时新建一次申报（填报中）</summary>
        public ReturnCode SaveBasic(NameValueCollection form, ref long ID)
        {
            if (ID <= 0)
            {
                ParameterList pa = new ParameterList();
                pa.addParameter("@MemberID", PublicFuction.CNullToInt64(HttpContext.Current == null || HttpContext.Current.Session == null ? null : HttpContext.Current.Session["WEBUserID"]));
                pa.addParameter("@Now", SqlDbType.DateTime, 8, DateTime.Now);
                DataTable dt = new DataTable();
                DataSource.Query("Insert Into Register_WebResourceActivity (MemberID,TypeID,Title,Status,CreateDate) Values (@MemberID,10750,N'信用等级申报',1,@Now)\nSelect SCOPE_IDENTITY() NewID", pa, dt);
                ID = dt.Rows.Count > 0 ? PublicFuction.CNullToInt64(dt.Rows[0]["NewID"]) : 0;
                if (ID <= 0) return new ReturnCode(-1, "新建申报失败") { Message = "新建申报失败" };
            }
            else if (!Editable(ID))
                return new ReturnCode(-1, "申报已提交，不能修改") { Message = "申报已提交，不能修改" };
            DataTable basic = getBasicList(" and a.WebResourceActivityID=" + ID);
            long basicID = basic.Rows.Count > 0 ? PublicFuction.CNullToInt64(basic.Rows[0]["ID"]) : 0;
            Dictionary<string, object> fixedValues = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase) { { "WebResourceActivityID", ID } };
            if (basicID == 0) fixedValues["CreateDate"] = DateTime.Now;
            return SaveRow("Register_CreditBasic", form, fixedValues, ref basicID);
        }

        /// <summary>保存推荐材料附件</summary>
        public ReturnCode SaveRecommenFile(string recommenFile, long ID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@RecommenFile", recommenFile);
            pl.addParameter("@ID", ID);
            ReturnCode rc = DataSource.Execute("Update Register_CreditBasic Set RecommenFile=@RecommenFile Where WebResourceActivityID=@ID", pl);
            rc.Message = rc.Code > 0 ? "保存成功" : rc.Summary;
            return rc;
        }

        public DataTable getBasicList(string condition) { return List("Register_CreditBasic", condition); }

        /// <summary>保存项目；ID 为项目号（0 新增），申报号取表单 ActivityID</summary>
        public ReturnCode SaveProject(NameValueCollection form, ref long ID)
        {
            long activityID = PublicFuction.CNullToInt64(form["ActivityID"]);
            if (!Editable(activityID)) return new ReturnCode(-1, "申报不存在或已提交") { Message = "申报不存在或已提交" };
            return SaveRow("Register_CreditProject", form, new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase) { { "WebResourceActivityID", activityID } }, ref ID);
        }

        public DataTable getProjectList(string condition) { return List("Register_CreditProject", condition); }

        public ReturnCode delProjectInfo(string condition)
        {
            ReturnCode rc = DataSource.Execute("Delete From Register_CreditProject Where 1=1 " + condition);
            rc.Message = rc.Code > 0 ? "删除成功" : rc.Summary;
            return rc;
        }

        /// <summary>保存人员（EmployeeType 1 管理人员，2 客户）；ID 为人员号（0 新增），申报号取表单 ActivityID</summary>
        public ReturnCode SaveEmployee(NameValueCollection form, ref long ID)
        {
            long activityID = PublicFuction.CNullToInt64(form["ActivityID"]);
            if (!Editable(activityID)) return new ReturnCode(-1, "申报不存在或已提交") { Message = "申报不存在或已提交" };
            return SaveRow("Register_CreditEmployee", form, new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase) { { "WebResourceActivityID", activityID } }, ref ID);
        }

        public DataTable getEmployeeList(string condition) { return List("Register_CreditEmployee", condition); }

        public ReturnCode delEmployeeInfo(string condition)
        {
            ReturnCode rc = DataSource.Execute("Delete From Register_CreditEmployee Where 1=1 " + condition);
            rc.Message = rc.Code > 0 ? "删除成功" : rc.Summary;
            return rc;
        }

        /// <summary>完成申报、通知审核：要有基本信息和至少一个项目，申报状态改为已提交待审核（2）</summary>
        public ReturnCode CompleteCredit(long activityID)
        {
            if (!Editable(activityID)) return new ReturnCode(-1, "申报不存在或已提交") { Message = "申报不存在或已提交" };
            if (getBasicList(" and a.WebResourceActivityID=" + activityID).Rows.Count == 0)
                return new ReturnCode(-1, "请先填写企业基本信息") { Message = "请先填写企业基本信息" };
            if (getProjectList(" and a.WebResourceActivityID=" + activityID).Rows.Count == 0)
                return new ReturnCode(-1, "请至少填写一个在管项目") { Message = "请至少填写一个在管项目" };
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", activityID);
            ReturnCode rc = DataSource.Execute("Update Register_WebResourceActivity Set Status=2 Where ID=@ID And Status=1", pl);
            rc.Message = rc.Code > 0 ? "已提交，请等待审核" : rc.Summary;
            return rc;
        }
    }
}
