/*
 * Builds a home page from ten fixed resource sections and a focus list. On the first request, Bind
 * runs one getNewsByTypeID query per section, each capped at five rows. It then binds table 0 of
 * the Web_NewsInfo_GetFacTopAll stored-procedure result to rptFocus. Unlike Default_Jn, nothing is
 * cached, so every first load makes eleven database calls. The other members are helpers for the
 * markup: image and link builders that store results in the Linka and Srca fields, and text
 * truncators.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using COSystemLib.Ado;
using System.Data;
using RalleDex.Bll;
using COSystemLib.Base;
using COSystemLib;
using System.Text.RegularExpressions;

namespace RalleDex
{
    public partial class FacDefault : System.Web.UI.Page
    {
        #region 获取类型 需要的条数
        public DataTable getNewsByTypeID(int typeID, int number)
        {
            DataTable dt = new DataTable();


            // Same selection as Default_Jn.getNewsByTypeID, but without lock hints and with NULL
            // TopPoint and OrderID sorted as 0. Unranked rows therefore sort together with rank-0
            // rows instead of ahead of them.
            string strSql = "select top " + number + " *,Title as NewsTitle,ResourceId as NewsID,\r\n            a.KindID as NewsClassID,PublicDate as NewsDate,URL as NewsOutLink,ImageUrl as NewsImgUrl\r\n            from  WEB_Resource  a \r\n\t\t\tleft join WEB_ResourceKind b on a.KindId=b.KindId\r\n            where (a.KindId=" + typeID + " or b.Parent=" + typeID + ")\r\n            and (DateDiff(d, StartDate,GETDATE())<=LimitDay or LimitDay = 0 ) \r\n            order by ISNULL(TopPoint,0),ISNULL(a.OrderID,0), PublicDate desc";
            COSystemLib.DataSource.Query(strSql, null, dt);
            return dt;
        }

        #endregion
        #region 页面加载
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                Bind();
            }
        }

        #endregion

        #region 数据绑定
        /// <summary>
        /// 绑定数据
        /// </summary>
        private void Bind()
        {
            // Each section ID is both the kind or parent kind queried and the suffix of its
            // repeater's name. Each section gets five items.
            rpt9050.DataSource = getNewsByTypeID(9050, 5);
            rpt9050.DataBind();

            rpt9070.DataSource = getNewsByTypeID(9070, 5);
            rpt9070.DataBind();

            rpt9080.DataSource = getNewsByTypeID(9080, 5);
            rpt9080.DataBind();

            rpt9090.DataSource = getNewsByTypeID(9090, 5);
            rpt9090.DataBind();

            rpt9100.DataSource = getNewsByTypeID(9100, 5);
            rpt9100.DataBind();

            rpt9110.DataSource = getNewsByTypeID(9110, 5);
            rpt9110.DataBind();

            rpt9120.DataSource = getNewsByTypeID(9120, 5);
            rpt9120.DataBind();

            rpt9130.DataSource = getNewsByTypeID(9130, 5);
            rpt9130.DataBind();

            rpt9140.DataSource = getNewsByTypeID(9140, 5);
            rpt9140.DataBind();

            rpt9150.DataSource = getNewsByTypeID(9150, 5);
            rpt9150.DataBind();



            // Only table 0 of the procedure's result is read.
            DataSet ds = GetTopAll();
            rptFocus.DataSource = ds.Tables[0];
            rptFocus.DataBind();

        }
        #endregion

        #region 公共方法
        /// <summary>
        /// Fills the two link-image pairs from the first two rows of ldt. A missing row leaves its
        /// pair as empty strings.
        /// </summary>
        public void BindLinkImg(DataTable ldt)
        {
            if (ldt != null && ldt.Rows.Count > 0)
            {
                if (ldt.Rows[0]["NewsOutLink"] != null)
                {
                    // A DBNull link converts to an empty string here.
                    Linka1 = ldt.Rows[0]["NewsOutLink"].ToString();
                    if (Linka1.Trim().Length > 6 && Linka1.Trim().Substring(0, 3).ToLower() == "www")
                        Linka1 = "http://" + Linka1;
                }
                Srca1 = GetImageUrl(ldt.Rows[0]["NewsImgUrl"], ldt.Rows[0]["ImgFileID"]);
            }
            if (ldt != null && ldt.Rows.Count > 1)
            {

                if (ldt.Rows[1]["NewsOutLink"] != null)
                {
                    Linka2 = ldt.Rows[1]["NewsOutLink"].ToString();
                    if (Linka2.Trim().Length > 6 && Linka2.Trim().Substring(0, 3).ToLower() == "www")
                        Linka2 = "http://" + Linka2;
                }
                Srca2 = GetImageUrl(ldt.Rows[1]["NewsImgUrl"], ldt.Rows[1]["ImgFileID"]);
            }
        }
        protected string OrgContent = "";
        protected string Linka1 = "";
        protected string Linka2 = "";
        protected string Srca1 = "";
        protected string Srca2 = "";

        public string GetLinka(object ourl)
        {
            string linka = "";

            if (ourl != null && ourl.ToString().Trim().Length >= 7)
            {
                if (ourl.ToString().Trim().Substring(0, 7).ToLower() != "http://")
                {
                    linka = ourl.ToString();
                }
                else
                {
                    linka = ourl.ToString();
                }
            }
            return linka;
        }

        /// <summary>
        /// 判断会员信息：1登陆状态；0未登录
        /// </summary>
        public int IsLogin
        {
            get
            {
                if (Session != null && Session["MemberID"] != null)
                {
                    return 1;
                }
                else
                {
                    return 0;
                }
            }
        }

        //重新组合
        public string GetImageUrl(object imgUrl, object imgFileID)
        {
            string strImg = "";
            #region 获取图片 从图片库中
            // Uses the same priority as Default_Jn.GetImageUrl: the image library first, then a
            // stored path longer than five characters. Here, though, both sources get exactly one
            // leading slash, so "pic/x.jpg" becomes "/pic/x.jpg".
            if (imgFileID != null)
            {
                int fileID = PublicFuction.CNullToInt(imgFileID);
                if (fileID > 0)
                {
                    DataTable dt = new SystemFile().QueryFile(fileID);
                    if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
                    {
                        strImg = "/" + PublicFuction.CNullToStr(dt.Rows[0]["URL"]).TrimStart('/');
                    }
                }
            }
            if (string.IsNullOrEmpty(strImg))
            {
                if (imgUrl != null && imgUrl.ToString().Length > 5)
                {
                    strImg = "/" + imgUrl.ToString().TrimStart('/');
                }
            }
            #endregion
            return strImg;
        }
 
        #region 公共函数
        /// <summary>
        /// 截取字符串
        /// </summary>
        /// <param name="str">要截取的字符串</param>
        /// <param name="length">要截取的长度</param>
        /// <returns></returns>
        public static string CutStrLen(string str, int length)
        {
            // Uses the same width rule as Default_Jn.CutStrLen but keeps only m-2 characters
            // before "...". For "abcdef" with length 3, the limit is passed at "d" (m = 3), giving
            // "a...".
            string str1 = str.Trim();
            int k = 0;
            int m = 0;
            foreach (char c in str)
            {
                if (c > 127)
                {
                    k += 2;
                }
                else
                {
                    k++;
                }
                if (k > length)
                {
                    str1 = str.Substring(0, m - 2) + "...";
                    break;
                }
                m++;
            }

            return str1;
        }
        public static string CutStyleLen(string str, int length)
        {
            // Returns "height:46px;" when the width, counting non-ASCII as two, exceeds length.
            // Otherwise it returns the trimmed text.
            string str1 = str.Trim();
            int k = 0;
            int m = 0;
            foreach (char c in str)
            {
                if (c > 127)
                {
                    k += 2;
                }
                else
                {
                    k++;
                }
                if (k > length)
                {
                    str1 = "height:46px;";
                    break;
                }
                m++;
            }

            return str1;
        }
        public static string CutStrLenHtml(string str, int length)
        {
            // Only tags are stripped here. Entities such as &nbsp; stay in the text and count
            // toward the width.
            str = Regex.Replace(str, @"<[^>]*>", "");
            return CutStrLen(str, length);
        }
        #endregion

        #region 获取全部资讯
        /// <summary>
        /// 获取全部资讯
        /// </summary>
        /// <returns></returns>
        public DataSet GetTopAll()
        {
            // Runs the parameterless stored procedure and returns every table it fills.
            DataSet ds = new DataSet();
            COSystemLib.DataSource.RunProc("Web_NewsInfo_GetFacTopAll", null, ds);
            return ds;
        }
        #endregion
        #endregion
    }
}
