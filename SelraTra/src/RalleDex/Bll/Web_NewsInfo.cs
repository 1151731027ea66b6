/*
 * Wraps the news and resource queries used by the site controls. Each method builds a
 * ParameterList where it needs one, runs a stored procedure or a statement through DataSource, and
 * hands back the filled DataSet or DataTable. The paged queries expect the procedure to return the
 * page rows in the first table and the total count in the first cell of the second table.
 */
using System.Data;
using COSystemLib.Base;
using COSystemLib;

namespace RalleDex.Bll
{
    /// <summary>
    /// 信息表（资讯、图片、视频）：新闻、简历表
    /// </summary>
    public class Web_NewsInfo
    {
        #region  Method

        #region nav
        /// <summary>
        /// Fills a DataSet from Web_NewsClass_GetNavByID, with the class ID passed as a BigInt. The
        /// caller receives every table the procedure returns.
        /// </summary>
        public DataSet GetNavByID(long newsClassID)
        {
            DataSet dataSet = new DataSet();
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@NewsClassID", SqlDbType.BigInt, 8, newsClassID);
            DataSource.RunProc("Web_NewsClass_GetNavByID", paramList, dataSet);
            return dataSet;
        }
        #endregion

        #region 按条件查询列表
        /// <summary>
        /// condition is passed to the procedure as text and orderby as an ordering list. The
        /// hot-news controls pass a clause beginning with " and " and a list without the ORDER BY
        /// keyword. The second result table must contain at least one row, or the count lookup
        /// throws.
        /// </summary>
        public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            paramList.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            paramList.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            paramList.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);
            DataSet dataSet = new DataSet();
            ReturnCode returnCode = DataSource.RunProc("Web_NewsInfo_GetByQuery", paramList, dataSet);
            // For example, if the procedure returns 15 page rows and a count of 42, the method
            // returns those 15 rows and sets totalCount to 42.
            totalCount = PublicFuction.CNullToInt(dataSet.Tables[1].Rows[0][0]);
            return dataSet.Tables[0];
        }
        /// <summary>
        /// Same flow as GetByQuery, but without an order parameter, and it calls
        /// Web_NewsInfo_IndexGetByQuery.
        /// </summary>
        public DataTable GetByQueryIndex(int pageSize, int currentPage, string condition,  out int totalCount)
        {
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            paramList.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            paramList.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            DataSet dataSet = new DataSet();
            ReturnCode returnCode = DataSource.RunProc("Web_NewsInfo_IndexGetByQuery", paramList, dataSet);
            totalCount = PublicFuction.CNullToInt(dataSet.Tables[1].Rows[0][0]);
            return dataSet.Tables[0];
        }
        #endregion

        #region 浏览量
        public ReturnCode AddReadCount(long newsID)
        {
            // Adds one to Hits in a single UPDATE. newsID is written directly into the statement
            // text, and the DataSource result is passed back unchanged.
            ReturnCode rc = DataSource.Execute("update [WEB_Resource] set Hits=Hits+1 where ResourceID=" + newsID, null);
            return rc;
        }
        #endregion

        #region 地图网顶部广告

        /// <summary>
        /// This method and the three variants below differ only in the parameterless procedure they
        /// run. Each returns every table that procedure fills.
        /// </summary>
        public DataSet GetTopAll()
        {
            DataSet ds = new DataSet();
            DataSource.RunProc("Web_NewsInfo_GetTopAll", null, ds);
            return ds;
        }


        #endregion

        #region 杭州地图网顶部广告
        public DataSet GetHangZhouTopAll()
        {
            DataSet ds = new DataSet();
            DataSource.RunProc("Web_NewsInfo_HZGetTopAll", null, ds);
            return ds;
        }
        #endregion

        #region 济南地图网
        public DataSet JnGetTopAll()
        {
            DataSet ds = new DataSet();
            DataSource.RunProc("Web_NewsInfo_JnGetTopAll", null, ds);
            return ds;
        }
        #endregion

        #region 合肥地图网

        public DataSet HfGetTopAll()
        {
            DataSet ds = new DataSet();
            DataSource.RunProc("Web_NewsInfo_HfGetTopAll", null, ds);
            return ds;
        }
        #endregion
        #endregion
    }
}
