/*
 * Renders a page with two repeaters. On first load each one is bound to up to seven current
 * resources from one kind ID or from that kind's child kinds. The page also exposes public helpers
 * that shorten a title with an ellipsis and that choose an image URL from a file ID or a fallback
 * URL.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using COSystemLib.Base;
using COSystemLib;
using System.Data;

namespace RalleDex
{
    public partial class WXIndex2018 : System.Web.UI.Page
    {
        #region 截取字符串
        //截取字符串，超出部分以省略号结尾
        public static string CutStrLen(string str, int length)
        {
            string result = str.Trim();
            int j = 0;
            int templong = 0;
            // Characters above 127 count as two units and all others as one. When the running
            // total passes length, the text is cut before the previous character and "..." is
            // appended. Example: "abcdefg" with length 5 reaches a total of 6 at 'f', where j is
            // 5, and returns "abcd...". Counting uses the untrimmed str, but when no cut happens
            // the trimmed result is returned.
            foreach (char ch in str)
            {
                if (ch > 127)
                    templong += 2;
                else
                    templong++;
                if (templong > length)
                {
                    result = str.Substring(0, j - 1) + "...";
                    break;
                }
                j++;
            }
            return result;
        }
        #endregion

        protected void Page_Load(object sender, EventArgs e)
        {
            // Binding only on the first request means postbacks do not query again.
            if (!IsPostBack)
            {

                Bind();
            }
        }

        /// <summary>
        /// 绑定数据
        /// </summary>
        private void Bind()
        {
            // Each repeater receives the seven highest-ranked rows for its kind ID.
            rpt109005.DataSource = getNewsByTypeID(109005,7);
            this.rpt109005.DataBind();

            rpt109006.DataSource = getNewsByTypeID(109006, 7);
            this.rpt109006.DataBind();
        }

        #region 获取新闻
        /// <summary>
        /// 根据新闻栏目类型获取新闻
        /// </summary>
        /// <param name="typeID"></param>
        /// <param name="number"></param>
        /// <returns></returns>
        public DataTable getNewsByTypeID(int typeID, int number)
        {
            DataTable dt = new DataTable();
            // Picks the first number rows whose own kind, or whose parent kind, equals typeID. A
            // row is kept while the days since StartDate are within LimitDay, or when LimitDay is
            // 0. Rows are sorted ascending by TopPoint and then OrderID, with nulls counted as 0,
            // and then by newest PublicDate. The aliases add the News* column names.
            string sql = @"select top " + number + @" *,Title as NewsTitle,ResourceId as NewsID,
            a.KindID as NewsClassID,PublicDate as NewsDate,URL as NewsOutLink,ImageUrl as NewsImgUrl
            from  WEB_Resource  a 
			left join WEB_ResourceKind b on a.KindId=b.KindId
            where (a.KindId=" + typeID + " or b.Parent=" + typeID + @")
            and (DateDiff(d, StartDate,GETDATE())<=LimitDay or LimitDay = 0 ) 
            order by ISNULL(TopPoint,0),ISNULL(a.OrderID,0), PublicDate desc";
            DataSource.Query(sql, null, dt);
            return dt;
        }
        #endregion
        /// <summary>
        /// 从文档表中根据文档ID获取对应URL串，如果没有上传图，返回图片URL，还没有返回NewsImgUrl
        /// </summary>
        /// <param name="imgUrl"></param>
        /// <param name="imgFileID"></param>
        /// <returns></returns>
        public string GetImageUrl(Object imgUrl, Object imgFileID)
        {
            string strResult = "";
            // A positive file ID is looked up with SystemFile.QueryFile, and the URL from the
            // first row wins. Otherwise imgUrl is used only when its text is longer than five
            // characters. Example: imgFileID 0 and imgUrl "a.jpg", which is exactly five
            // characters, return an empty string.
            if (imgFileID != null)
            {
                int ID = PublicFuction.CNullToInt(imgFileID);
                if (ID > 0)
                {
                    COSystemLib.Ado.SystemFile sysfile = new COSystemLib.Ado.SystemFile();
                    DataTable dtFile = sysfile.QueryFile(ID);
                    if (dtFile != null && dtFile.Rows != null && dtFile.Rows.Count > 0)
                        strResult = PublicFuction.CNullToStr(dtFile.Rows[0]["URL"]);
                }
            }
            if (string.IsNullOrEmpty(strResult)) //如果为空，用ImageUrl
            {
                if (imgUrl != null && imgUrl.ToString().Length > 5)
                {
                    strResult = imgUrl.ToString();
                }
            }
            return strResult;

        }
    }
}
