/*
 * Builds SQL parameter lists for DataSource. Each Parameter keeps its name, size, value and
 * direction inside one SqlParameter. ParameterList adds parameters by name, normalizing every name
 * to a leading '@' and replacing an earlier entry with the same name, compared case-insensitively.
 * It also collects a text of AND/OR conditions in Conditions, which clareParameters empties
 * together with the parameters.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace COSystemLib.Base
{
    /// <summary>
    /// 一个 SQL 参数；方向与值存放在一个 SqlParameter 中，调用方可把参数转换为 SqlParameter 设置方向（输出参数）
    /// </summary>
    public class Parameter
    {
        private readonly System.Data.SqlClient.SqlParameter _sql = new System.Data.SqlClient.SqlParameter();

        public string Name { get { return _sql.ParameterName; } set { _sql.ParameterName = value; } }
        public SqlDbType? DbType;
        public int Size { get { return _sql.Size; } set { _sql.Size = value; } }
        public object Value { get { return _sql.Value; } set { _sql.Value = value; } }
        public ParameterDirection Direction { get { return _sql.Direction; } set { _sql.Direction = value; } }

        /// <summary>
        /// Returns the wrapped instance itself, so a direction set on it and a value written back
        /// after execution are seen through this Parameter's own properties. Null maps to null.
        /// </summary>
        public static explicit operator System.Data.SqlClient.SqlParameter(Parameter p)
        {
            return p == null ? null : p._sql;
        }
    }

    /// <summary>
    /// 传给 DataSource 的参数列表；同名参数后加的覆盖先加的。
    /// </summary>
    public class ParameterList : List<Parameter>
    {
        public void addParameter(string name, object value)
        {
            Set(new Parameter { Name = name, Value = value });
        }

        public void addParameter(string name, SqlDbType type, int size, object value)
        {
            Set(new Parameter { Name = name, DbType = type, Size = size, Value = value });
        }

        public void addParameter(string name, SqlDbType type, int size, object value, ParameterDirection direction)
        {
            Set(new Parameter { Name = name, DbType = type, Size = size, Value = value, Direction = direction });
        }

        /// <summary>加一个不带值的参数：输入输出参数，执行后取回过程写入的值（也可随后设置 Direction）</summary>
        public void addParameter(string name, SqlDbType type, int size)
        {
            // The value is left unset. InputOutput lets a procedure write a value that the string
            // indexer can read afterwards.
            Set(new Parameter { Name = name, DbType = type, Size = size, Direction = ParameterDirection.InputOutput });
        }

        /// <summary>按加入的次序取参数</summary>
        public Parameter getParameter(int index)
        {
            return this[index];
        }

        /// <summary>取参数（执行后为输出参数的值）</summary>
        public object this[string name]
        {
            get
            {
                // Returns null both when the name is absent and when the parameter holds null, so
                // the two cases look the same.
                Parameter p = Find(name);
                return p == null ? null : p.Value;
            }
        }

        public Parameter Find(string name)
        {
            string n = Normalize(name);
            // Both sides are normalized, so "id", " @ID " and "@Id" all find the same parameter.
            return base.Find(x => string.Equals(Normalize(x.Name), n, StringComparison.OrdinalIgnoreCase));
        }

        private string _conditions = string.Empty;

        /// <summary>条件（由 addConditions 拼成，如 " AND ID=1"）</summary>
        public string Conditions
        {
            get { return _conditions; }
        }

        /// <summary>加一个条件：op 为 AND/OR，condition 为条件表达式</summary>
        public void addConditions(string op, string condition)
        {
            if (string.IsNullOrEmpty(condition)) return;
            // Each call appends " op condition ", with op defaulting to AND. addConditions(null,
            // "ID=1") followed by addConditions("OR", "Code='A'") gives " AND ID=1  OR Code='A' ".
            // An empty condition is ignored.
            _conditions += " " + (string.IsNullOrEmpty(op) ? "AND" : op) + " " + condition + " ";
        }

        public void clareParameters()
        {
            Clear();
            _conditions = string.Empty;
        }

        public void clare()
        {
            clareParameters();
        }

        private void Set(Parameter p)
        {
            p.Name = Normalize(p.Name);
            // Stored names were normalized on insert, so comparing them directly is enough. A
            // match is replaced at its old position, keeping the order that getParameter indexes
            // by. Adding "UserID" and then "@userid" leaves one entry named "@userid".
            int i = FindIndex(x => string.Equals(x.Name, p.Name, StringComparison.OrdinalIgnoreCase));
            if (i >= 0)
                this[i] = p;
            else
                Add(p);
        }

        private static string Normalize(string name)
        {
            name = (name ?? string.Empty).Trim();
            // Null becomes "@". The name is trimmed before the check, so " @a " becomes "@a".
            return name.StartsWith("@") ? name : "@" + name;
        }
    }
}
