/*
 * Shares the storage logic for two per-company lists, honours and managed projects, which differ
 * only in table name. The abstract base holds the table name fixed by each subclass constructor
 * and provides list, save and delete; the subclasses only expose these under their own names. Save
 * reads the table's columns with a zero-row query and writes only the Hashtable keys that match
 * them, choosing update or insert by the ID key.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using COSystemLib;
using COSystemLib.Base;

namespace RegisterManagerLib.CompanyMember
{
    /// <summary>
    /// 单位会员申报的荣誉或在管项目（按单位会员 CompanyMemberID 挂接）的公共操作
    /// </summary>
    public abstract class CompanyItemRalvario
    {
        /// <summary>
        /// Set once by the subclass constructor and spliced into every statement.
        /// </summary>
        private readonly string tableName;

        protected CompanyItemRalvario(string tableName)
        {
            this.tableName = tableName;
        }

        /// <summary>单位会员的全部记录</summary>
        protected DataTable GetByCompanyMember(long companyMemberID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@CompanyMemberID", companyMemberID);
            DataTable dt = new DataTable();
            // Ordering by ID returns records in insertion order.
            DataSource.Query("Select * From " + tableName + " Where CompanyMemberID=@CompanyMemberID Order By ID", pl, dt);
            return dt;
        }

        /// <summary>保存：ht["ID"] 大于 0 时修改，否则为 ht["CompanyMemberID"] 新增；只写表中存在的列，newID 返回记录 ID</summary>
        protected ReturnCode Save(Hashtable ht, ref long newID)
        {
            DataTable schema = new DataTable();
            // Top 0 returns no rows but still fills Columns with the table's schema, which is used
            // to drop unknown keys.
            DataSource.Query("Select Top 0 * From " + tableName, schema);
            ParameterList pl = new ParameterList();
            List<string> cols = new List<string>();
            foreach (DictionaryEntry de in ht)
            {
                string key = PublicFuction.CNullToStr(de.Key);
                // Columns.Contains matches case-insensitively, and dc.ColumnName supplies the
                // table's own spelling. ID selects the row and CompanyMemberID is set only on
                // insert, so an update cannot move a record to another company.
                if (!schema.Columns.Contains(key) || string.Equals(key, "ID", StringComparison.OrdinalIgnoreCase)
                    || string.Equals(key, "CompanyMemberID", StringComparison.OrdinalIgnoreCase)) continue;
                DataColumn dc = schema.Columns[key];
                object v = de.Value;
                // A blank string for a non-text column becomes null; for example, " " sent for a
                // date column is not passed on as text.
                if (v is string && ((string)v).Trim().Length == 0 && dc.DataType != typeof(string)) v = null;
                cols.Add(dc.ColumnName);
                pl.addParameter("@" + dc.ColumnName, v);
            }
            long id = PublicFuction.CNullToInt64(ht["ID"]);
            if (id > 0)
            {
                newID = id;
                pl.addParameter("@ID", id);
                // With nothing to change, an update returns success without a query, and newID
                // still carries the ID.
                if (cols.Count == 0) return new ReturnCode(ReturnCode.Success, string.Empty);
                return DataSource.Execute("Update " + tableName + " Set " + string.Join(",", cols.ConvertAll(c => c + "=@" + c)) + " Where ID=@ID", pl);
            }
            long companyMemberID = PublicFuction.CNullToInt64(ht["CompanyMemberID"]);
            // Inserts require a positive CompanyMemberID; on this failure newID is left unchanged.
            if (companyMemberID < 1) return new ReturnCode(-1, "会员不存在") { Message = "会员不存在" };
            pl.addParameter("@CompanyMemberID", companyMemberID);
            DataTable dt = new DataTable();
            // With no columns the insert reduces to (CompanyMemberID) Values(@CompanyMemberID).
            // The identity select in the same batch supplies newID.
            ReturnCode rc = DataSource.Query("Insert Into " + tableName + "(CompanyMemberID" + (cols.Count > 0 ? "," + string.Join(",", cols) : "") +
                ") Values(@CompanyMemberID" + (cols.Count > 0 ? ",@" + string.Join(",@", cols) : "") + ") Select SCOPE_IDENTITY() As ID", pl, dt);
            if (rc.Code == ReturnCode.Success && dt.Rows.Count > 0) newID = PublicFuction.CNullToInt64(dt.Rows[0]["ID"]);
            return rc;
        }

        /// <summary>删除一条记录</summary>
        protected ReturnCode Delete(long id)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", id);
            // Deletes by ID alone, without checking which company the record belongs to.
            return DataSource.Execute("Delete From " + tableName + " Where ID=@ID", pl);
        }
    }

    /// <summary>单位会员荣誉（Register_CompanyHonorRalvario）</summary>
    public class CompanyHonorRalvario : CompanyItemRalvario
    {
        public CompanyHonorRalvario() : base("Register_CompanyHonorRalvario") { }

        public DataTable GetHonor(long companyMemberID) { return GetByCompanyMember(companyMemberID); }

        public ReturnCode SaveHonor(Hashtable ht, ref long newID) { return Save(ht, ref newID); }

        public ReturnCode DelHonor(long id) { return Delete(id); }
    }

    /// <summary>单位会员在管项目（Register_CompanyProjectRalvario）</summary>
    public class CompanyProjectRalvario : CompanyItemRalvario
    {
        public CompanyProjectRalvario() : base("Register_CompanyProjectRalvario") { }

        public DataTable GetProject(long companyMemberID) { return GetByCompanyMember(companyMemberID); }

        public ReturnCode SaveProject(Hashtable ht, ref long newID) { return Save(ht, ref newID); }

        public ReturnCode DelProject(long id) { return Delete(id); }
    }
}
