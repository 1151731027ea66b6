using System;
using System.Data;
using COSystemLib;
using COSystemLib.Base;

namespace RegisterManager.Activity
{
    /// <summary>
    /// 星级评定：评定结果（Register_MemberLevel）按评定年度（Register_MemberLevelTitle）公示，门户按单位、时间、年度、等级查询
    /// </summary>
    public class WebResourceStarRating
    {
        /// <summary>评定申报的明细表名</summary>
        protected readonly string TableName;

        public WebResourceStarRating(string tableName)
        {
            TableName = tableName;
        }

        /// <summary>评定年度：ID、Title</summary>
        public DataTable GetStarRatingTitle()
        {
            DataTable dt = new DataTable();
            DataSource.Query("Select ID,Title From Register_MemberLevelTitle Order By OrderID Desc,ID Desc", dt);
            return dt;
        }

        /// <summary>
        /// 查询公示的评定结果：mode 1 为单位名称完全相同（一个单位的评定），mode 2 为名称包含；
        /// 日期为获得时间的起止，levelType 为评定年度ID，level 为等级名称；空的条件不限
        /// </summary>
        public DataTable GetStarRating(string memberName, string beginDate, string endDate, string levelType, string level, int mode)
        {
            ParameterList pl = new ParameterList();
            string where = " And A.Status=1";
            if (!string.IsNullOrEmpty(memberName))
            {
                where += mode == 1 ? " And A.CompanyName=@Name" : " And A.CompanyName Like @Name";
                pl.addParameter("@Name", mode == 1 ? memberName : "%" + memberName + "%");
            }
            DateTime date;
            if (DateTime.TryParse(beginDate, out date)) { where += " And A.EvaluateDate>=@Begin"; pl.addParameter("@Begin", date); }
            if (DateTime.TryParse(endDate, out date)) { where += " And A.EvaluateDate<@End"; pl.addParameter("@End", date.Date.AddDays(1)); }
            if (!string.IsNullOrEmpty(levelType)) { where += " And A.TitleID=@TitleID"; pl.addParameter("@TitleID", PublicFuction.CNullToInt64(levelType)); }
            if (!string.IsNullOrEmpty(level)) { where += " And A.MemberLevel=@Level"; pl.addParameter("@Level", level); }
            DataTable dt = new DataTable();
            DataSource.Query(@"Select A.*,T.Title From Register_MemberLevel A Left Join Register_MemberLevelTitle T On T.ID=A.TitleID
                Where 1=1" + where + " Order By A.EvaluateDate Desc,A.ID Desc", pl, dt);
            return dt;
        }
    }
}
