/*
 * On first load, fills four repeaters, each with five resources of one content kind, using
 * getNewsByTypeID. Postbacks leave them unbound. CutStrLen shortens text by display width, and
 * GetImageUrl picks an image URL from an attachment ID or a stored URL.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using COSystemLib.Ado;
using COSystemLib.Base;
using COSystemLib;

namespace RalleDex.WXForum.StudyScoreBank
{
    public partial class WXIndex2019 : System.Web.UI.Page
    {

        protected void Page_Load(object sender, EventArgs e)
        {

            // Binding only on the first request means postbacks do not run the queries again.
            if (!IsPostBack)
            {
                Bind();
            }

        }

        /// <summary>
        /// 文章截取
        /// </summary>
        /// <param name="str"></param>
        /// <param name="length"></param>
        /// <returns></returns>
        public static string CutStrLen(string str, int length)
        {
            // Non-ASCII characters count 2 and others 1; once the count passes length the string
            // is cut one character early: "abcdefg" with 5 overflows at "f" and gives "abcd...",
            // "中文测试" overflows at "测" and gives "中...".
            string result = str.Trim();
            int byteLen = 0, doubleByteLen = 0;
            foreach (char ch in str)
            {
                if (ch > (char)127)
                    byteLen += 2;
                else
                    byteLen++;
                if (byteLen > length)
                {
                    result = str.Substring(0, doubleByteLen - 1) + "...";
                    break;
                }
                doubleByteLen++;
            }
            return result;
        }

        /// <summary>
        /// 绑定
        /// </summary>
        private void Bind()
        {

            rpt108011.DataSource = getNewsByTypeID(108011, 5);
            rpt108011.DataSource = getNewsByTypeID(108011, 5);
            rpt108011.DataBind();

            rpt108021.DataSource = getNewsByTypeID(108021, 5);
            rpt108021.DataSource = getNewsByTypeID(108021, 5);
            rpt108021.DataBind();

            rpt108031.DataSource = getNewsByTypeID(108031, 5);
            rpt108031.DataSource = getNewsByTypeID(108031, 5);
            rpt108031.DataBind();


            rpt108041.DataSource = getNewsByTypeID(108041, 5);
            rpt108041.DataSource = getNewsByTypeID(108041, 5);
            rpt108041.DataBind();

        }

        public DataTable getNewsByTypeID(int typeID, int number)
        {

            DataTable dt = new DataTable();
            // Selects resources of the kind or its direct child kinds, keeps those within LimitDay
            // days of StartDate (0 means no limit), and orders by TopPoint then OrderID ascending
            // with nulls as 0, then newest PublicDate first.
            string sql = @"select top " + number + @" *,Title as NewsTitle,ResourceId as NewsID,
            a.KindID as NewsClassID,PublicDate as NewsDate,URL as NewsOutLink,ImageUrl as NewsImgUrl
            from  WEB_Resource  a 
			left join WEB_ResourceKind b on a.KindId=b.KindId
            where (a.KindId=" + typeID + @" or b.Parent=" + typeID + @")
            and (DateDiff(d, StartDate,GETDATE())<=LimitDay or LimitDay = 0 ) 
            order by ISNULL(TopPoint,0),ISNULL(a.OrderID,0), PublicDate desc";

            DataSource.Query(sql, null, dt);

            return dt;

        }



        /// <summary>
        /// 获取图片路径
        /// </summary>
        /// <param name="imgUrl">实际URL</param>
        /// <param name="imgFileID">附件ID</param>
        /// <returns></returns>
        public string GetImageUrl(object imgUrl, object imgFileID)
        {
            // An attachment ID above 0 is looked up first, and its URL wins when found.
            string retUrl = "";
            if (imgFileID != null)
            {
                int fileID = PublicFuction.CNullToInt(imgFileID);
                if (fileID > 0)
                {
                    DataTable dt = new SystemFile().QueryFile(fileID);
                    if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
                    {
                        retUrl = PublicFuction.CNullToStr(dt.Rows[0]["URL"]);
                    }
                }
            }
            if (string.IsNullOrEmpty(retUrl))
            {
                // Otherwise imgUrl is used only if longer than 5 characters, so "a.jpg" gives "".
                if (imgUrl != null && imgUrl.ToString().Length > 5)
                {
                    retUrl = imgUrl.ToString();
                }
            }
            return retUrl;
        }
    }
}
