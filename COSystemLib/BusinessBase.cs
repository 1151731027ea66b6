/*
 * Base for business objects that map to one table. Callers fill Parameters with values and
 * conditions, then call submit with an operation type. BuildSql turns them into an Insert, Update,
 * Delete or Select statement, and Run sends it through DataSource bound to the same parameters.
 * Select-like results replace dataSet, and the full ReturnCode is kept in LastCode. Parameters are
 * cleared after every submit, so each operation must be set up afresh.
 */
using System;
using System.Data;
using System.Text;
using COSystemLib.Ado;
using COSystemLib.Base;

namespace COSystemLib
{
    /// <summary>
    /// 业务对象基类：对应一张表（TableName），以 Parameters 中的参数（列名=参数名去掉@）与条件（addConditions）
    /// 拼成 Insert/Update/Delete/Select 语句执行（submit）；查询结果放在 dataSet 中。
    /// submit 返回 0 为成功，其他为失败。
    /// </summary>
    public class BusinessBase
    {
        /// <summary>操作类型（各种写法同义）</summary>
        public enum OperatorType
        {
            /// <summary>
            /// Several members mean the same action, and BuildSql and IsSelect list every spelling.
            /// A new member must be added to those case lists, or it falls through to a Select.
            /// </summary>
            Add, add, ADD, Insert, insert, INSERT,
            Update, update, UPDATE, Upadate, Edit,
            Delete, delete, DELETE,
            Select, select, SELECT, Query, query, QUERY,
            CustomSql, Other
        }

        /// <summary>操作日志类型：Off 不记日志，其余记入 System_OperationLog</summary>
        public enum LoggerType
        {
            /// <summary>
            /// Only Off changes behaviour. Every other member makes a successful non-Select submit
            /// write one System_OperationLog entry.
            /// </summary>
            Add, Insert, Log, log, Normal, Object, Off, Operate, BUSINESS, DETAIL, HR, WithMessage
        }

        private string _tableName;
        private ParameterList _parameters = new ParameterList();
        private DataSet _dataSet = new DataSet();

        public BusinessBase()
        {
        }

        public BusinessBase(string tableName)
        {
            _tableName = tableName;
        }

        /// <summary>业务表名</summary>
        public string TableName
        {
            get { return _tableName; }
            set { _tableName = value; }
        }

        /// <summary>提交用的参数与条件，submit 后清空</summary>
        public ParameterList Parameters
        {
            get { return _parameters; }
        }

        /// <summary>查询结果</summary>
        public DataSet dataSet
        {
            get { return _dataSet; }
            set { _dataSet = value; }
        }

        /// <summary>最后一次 submit 的结果</summary>
        public ReturnCode LastCode { get; private set; }

        /// <summary>查询表的全部记录到 dataSet，返回 0 为成功</summary>
        public virtual int findAll()
        {
            // Uses whatever conditions are pending in Parameters, so it returns every row only
            // when none were added.
            return submit(OperatorType.Select);
        }

        /// <summary>按条件（以 And 开头的 SQL 片段）查询到 dataSet</summary>
        public virtual ReturnCode find(string condition)
        {
            // dataSet is replaced before the query, so it stays empty if the query fails.
            // Parameters are neither used nor cleared here.
            _dataSet = new DataSet();
            return DataSource.Query("Select * From " + _tableName + " Where 1=1 " + (condition ?? string.Empty), null, _dataSet);
        }

        /// <summary>表中最大的 ID</summary>
        public virtual long getMaxBusinessId()
        {
            DataTable dt = new DataTable();
            DataSource.Query("Select IsNull(Max(ID),0) As MaxID From " + _tableName, null, dt);
            // IsNull makes an empty table give 0 instead of a null maximum.
            return dt.Rows.Count > 0 ? PublicFuction.CNullToInt64(dt.Rows[0][0]) : 0;
        }

        public int submit(OperatorType type)
        {
            return submit(type, LoggerType.Off);
        }

        public int submit(OperatorType type, LoggerType logger)
        {
            string sql = BuildSql(type);
            // No SQL is produced for an Update or Delete without conditions, or for an Insert or
            // Update with no parameters. In that case the call returns -1 and still clears
            // Parameters.
            if (sql == null)
            {
                LastCode = new ReturnCode(-1, "缺少参数或条件");
                _parameters.clare();
                return -1;
            }
            int ret = Run(sql, type);
            // Logging happens only after success. Describe reads _parameters before they are
            // cleared, so the clear must come last.
            if (ret == 0 && logger != LoggerType.Off && !IsSelect(type))
                new SystemOperationLog().add(type + " " + _tableName + ":" + Describe());
            _parameters.clare();
            return ret;
        }

        /// <summary>执行自定义 SQL（查询结果放入 dataSet）</summary>
        public int submit(string sql)
        {
            return submit(sql, OperatorType.Select);
        }

        /// <summary>
        /// Parameters added beforehand are bound to the custom SQL, then cleared as in any submit.
        /// </summary>
        public int submit(string sql, OperatorType type)
        {
            int ret = Run(sql, type);
            _parameters.clare();
            return ret;
        }

        private int Run(string sql, OperatorType type)
        {
            ParameterList pl = new ParameterList();
            pl.AddRange(_parameters);
            // Other and CustomSql go through Query as well, so any result set they return replaces
            // dataSet.
            if (IsSelect(type) || type == OperatorType.Other || type == OperatorType.CustomSql)
            {
                _dataSet = new DataSet();
                LastCode = DataSource.Query(sql, pl, _dataSet);
            }
            else
            {
                LastCode = DataSource.Execute(sql, pl);
            }
            // Maps DataSource codes to submit's convention. Success (100) becomes 0, the default 0
            // becomes -1, and any other code, such as -1 on error, passes through unchanged.
            return LastCode.Code == ReturnCode.Success ? 0 : (LastCode.Code == 0 ? -1 : LastCode.Code);
        }

        private static bool IsSelect(OperatorType type)
        {
            switch (type)
            {
                case OperatorType.Select:
                case OperatorType.select:
                case OperatorType.SELECT:
                case OperatorType.Query:
                case OperatorType.query:
                case OperatorType.QUERY:
                    return true;
            }
            return false;
        }

        private static string Column(Parameter p)
        {
            // Strips the leading @ and doubles any ] so the name stays one bracketed identifier.
            // For example, @User]Name becomes [User]]Name].
            return "[" + p.Name.TrimStart('@').Replace("]", "]]") + "]";
        }

        private string Describe()
        {
            StringBuilder sb = new StringBuilder();
            foreach (Parameter p in _parameters)
                sb.Append(p.Name.TrimStart('@')).Append('=').Append(PublicFuction.CNullToStr(p.Value)).Append(';');
            sb.Append(_parameters.Conditions);
            return sb.ToString();
        }

        /// <summary>按操作类型拼 SQL；更新、删除没有条件时返回 null（不做整表更新或删除）</summary>
        private string BuildSql(OperatorType type)
        {
            StringBuilder sb = new StringBuilder();
            string where = _parameters.Conditions;
            switch (type)
            {
                case OperatorType.Add:
                case OperatorType.add:
                case OperatorType.ADD:
                case OperatorType.Insert:
                case OperatorType.insert:
                case OperatorType.INSERT:
                    // Column names and placeholders come from the same parameters in the same
                    // order. For example, @Name and @Age give ([Name],[Age]) Values(@Name,@Age).
                    if (_parameters.Count == 0) return null;
                    StringBuilder cols = new StringBuilder(), vals = new StringBuilder();
                    foreach (Parameter p in _parameters)
                    {
                        if (cols.Length > 0) { cols.Append(','); vals.Append(','); }
                        cols.Append(Column(p));
                        vals.Append(p.Name);
                    }
                    sb.Append("Insert Into ").Append(_tableName).Append('(').Append(cols).Append(") Values(").Append(vals).Append(')');
                    return sb.ToString();
                case OperatorType.Update:
                case OperatorType.update:
                case OperatorType.UPDATE:
                case OperatorType.Upadate:
                case OperatorType.Edit:
                    if (_parameters.Count == 0 || where.Length == 0) return null;
                    sb.Append("Update ").Append(_tableName).Append(" Set ");
                    for (int i = 0; i < _parameters.Count; i++)
                    {
                        if (i > 0) sb.Append(',');
                        sb.Append(Column(_parameters[i])).Append('=').Append(_parameters[i].Name);
                    }
                    // Where 1=1 lets the condition text be appended exactly as it is held.
                    sb.Append(" Where 1=1 ").Append(where);
                    return sb.ToString();
                case OperatorType.Delete:
                case OperatorType.delete:
                case OperatorType.DELETE:
                    if (where.Length == 0) return null;
                    return "Delete From " + _tableName + " Where 1=1 " + where;
                default:
                    // Every other type, including Other and CustomSql, becomes a Select with the
                    // pending conditions.
                    return "Select * From " + _tableName + " Where 1=1 " + where;
            }
        }
    }
}
