/*
 * Reads practitioner records from Register_MemberPracticing and their typed detail rows from
 * Register_MemberPracticingInfo, and queues details sent in by the public into the temp table.
 * GetPracticingByCondition turns a §-separated key_value string into parameterized equality
 * filters through the ConditionColumns map. It fetches at most two people so it can tell none, one
 * and many apart. Only when exactly one person matches does it append five detail tables, in
 * InfoType order 1 to 5. InsertTemp writes a pending row with Status 0 and returns the data
 * layer's code unchanged.
 */
using System;
using System.Collections;
using System.Data;
using COSystemLib;
using COSystemLib.Base;

namespace RegisterManagerLib
{
    /// <summary>
    /// 执业名录（Register_MemberPracticing）及执业人员的证书、培训、竞赛、荣誉、不良记录（Register_MemberPracticingInfo，InfoType 1-5）；
    /// 公众补充的信息先进 Register_MemberPracticingInfoTemp 待审核
    /// </summary>
    public class MemberPracticing
    {
        /// <summary>查询条件中的键与列</summary>
        private static readonly string[][] ConditionColumns =
        {
            new[] { "Status", "A.Status" }, new[] { "Name", "A.Name" }, new[] { "EmployeeID", "A.EmployeeID" },
            new[] { "CardID", "A.PostTitle" }, new[] { "CompanyName", "A.CompanyName" }, new[] { "note", "A.note" },
        };

        /// <summary>执业人员资料（表 0）</summary>
        public DataSet GetPracticingById(string id)
        {
            // A non-matching id yields a DataSet whose only table has the columns but no rows.
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", PublicFuction.CNullToInt64(id));
            DataSet ds = new DataSet();
            DataSource.Query("Select * From Register_MemberPracticing Where ID=@ID", pl, ds);
            return ds;
        }

        /// <summary>
        /// 按条件查执业人员：condition 形如 "Status_1§Name_张三§"（键 Status、Name、EmployeeID、CardID、CompanyName、note）。
        /// 表 0 为结果标志（0 没有，-1 多于一人，1 一人），找到一人时表 1 为其资料，表 2-6 为其证书、培训、竞赛、荣誉、不良记录
        /// </summary>
        public DataSet GetPracticingByCondition(string condition)
        {
            ParameterList pl = new ParameterList();
            string where = "";
            int n = 0;
            // A null condition becomes empty and adds no filters; empty segments, such as the one
            // after a trailing §, are dropped.
            foreach (string item in (condition ?? "").Split(new[] { '§' }, StringSplitOptions.RemoveEmptyEntries))
            {
                // Items with no underscore, or with the underscore first (empty key), are skipped;
                // the value is everything after the first underscore, so "Name_A_B" filters on
                // Name = "A_B".
                int i = item.IndexOf('_');
                if (i <= 0) continue;
                string key = item.Substring(0, i);
                // Keys are compared case-sensitively against the map; a key that matches no entry
                // adds no filter.
                foreach (string[] c in ConditionColumns)
                {
                    if (c[0] != key) continue;
                    where += " And " + c[1] + "=@p" + n;
                    // n is incremented after use, so each filter gets a unique name; for example
                    // "Status_1§Name_X§" builds " And A.Status=@p0 And A.Name=@p1".
                    pl.addParameter("@p" + n++, item.Substring(i + 1));
                }
            }
            DataSet ds = new DataSet();
            DataTable person = new DataTable();
            // Top 2 is enough to tell one match from several without loading every row; with no
            // filters this returns the first two rows by ID, so an empty condition reports -1 once
            // the table holds two or more people.
            DataSource.Query("Select Top 2 A.*,IsNull(A.PhotoURL,'') URL From Register_MemberPracticing A Where 1=1" + where + " Order By A.ID", pl, person);
            DataTable flag = new DataTable();
            flag.Columns.Add("Result", typeof(int));
            // 0 rows gives 0, 2 rows gives -1, exactly 1 row gives 1.
            flag.Rows.Add(person.Rows.Count == 0 ? 0 : person.Rows.Count > 1 ? -1 : 1);
            ds.Tables.Add(flag);
            // For zero or several matches the caller gets only the flag table, so tables 1 onward
            // exist only when the flag is 1.
            if (person.Rows.Count != 1) return ds;
            ds.Tables.Add(person);
            ParameterList info = new ParameterList();
            // One parameter list serves all five queries; InfoType is concatenated from the loop
            // integer.
            info.addParameter("@PractID", PublicFuction.CNullToInt64(person.Rows[0]["ID"]));
            // Tables are added in type order, so table 2 holds InfoType 1 and table 6 holds
            // InfoType 5, each newest InfoDate first, with ties broken by ID.
            for (int type = 1; type <= 5; type++)
            {
                DataTable dt = new DataTable();
                DataSource.Query("Select * From Register_MemberPracticingInfo Where PractID=@PractID And InfoType=" + type + " Order By InfoDate Desc,ID Desc", info, dt);
                ds.Tables.Add(dt);
            }
            return ds;
        }

        /// <summary>公众补充执业信息（待审核），成功返回 100</summary>
        public int InsertTemp(Hashtable data)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@PractID", PublicFuction.CNullToInt64(data["PractID"]));
            pl.addParameter("@InfoType", PublicFuction.CNullToInt(data["InfoType"]));
            DateTime date;
            // An InfoDate that does not parse is stored as NULL rather than stopping the insert.
            pl.addParameter("@InfoDate", DateTime.TryParse(PublicFuction.CNullToStr(data["InfoDate"]), out date) ? (object)date : DBNull.Value);
            pl.addParameter("@InfoName", PublicFuction.CNullToStr(data["InfoName"]));
            pl.addParameter("@InfoCompanyName", PublicFuction.CNullToStr(data["InfoCompanyName"]));
            pl.addParameter("@InfoRemark", PublicFuction.CNullToStr(data["InfoRemark"]));
            pl.addParameter("@InfoMobile", PublicFuction.CNullToStr(data["InfoMobile"]));
            pl.addParameter("@InfoFileID", PublicFuction.CNullToInt64(data["InfoFileID"]));
            // Status 0 marks the row as awaiting review, and CreateDate comes from the database
            // clock.
            ReturnCode rc = DataSource.Execute(@"Insert Into Register_MemberPracticingInfoTemp(PractID,InfoType,InfoDate,InfoName,InfoCompanyName,InfoRemark,InfoMobile,InfoFileID,Status,CreateDate)
                Values(@PractID,@InfoType,@InfoDate,@InfoName,@InfoCompanyName,@InfoRemark,@InfoMobile,@InfoFileID,0,getdate())", pl);
            return rc.Code;
        }
    }
}
