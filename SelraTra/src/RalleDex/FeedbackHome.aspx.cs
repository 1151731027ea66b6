/*
 * Serves a feedback page inside the news navigation layout and accepts feedback through an AjaxPro
 * call. Page_Load registers the page class so client script can call Save. When a positive
 * NewsClassID is requested, it binds the class breadcrumb, header image and navigation list. It
 * also fills one banner slot from the second item of kind 7085. Save passes the three submitted
 * values to RegisterManagerLib.Feedback and returns its code and summary as one escaped string.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using COSystemLib.Base;
using COSystemLib;
using RegisterManagerLib;
using RalleDex.Bll;
using System.Collections;
using Microsoft.JScript;
using AjaxPro;
using COSystemLib.Ado;

namespace RalleDex
{
    public partial class FeedbackHome : System.Web.UI.Page
    {
        Web_NewsInfo bllNews = new Web_NewsInfo();//资讯信息类
        long NewsClassID = 0;
        /// <summary>
        /// This is the image class ID used when no class is requested. BindClass replaces it with
        /// the class's own ID or its parent's.
        /// </summary>
        protected long NewsClassID_IMG = 40;

        /// <summary>
        /// Single banner slot, using the same field meanings as Default_Jn's IsShow, StrUrl and
        /// StrHref slots.
        /// </summary>
        protected int IsShow1 = 1;
        protected string StrUrl1 = "";
        protected string StrHref1 = "";

        /// <summary>
        /// Holds the full img tag built by BindClass; it stays empty when no class is requested.
        /// </summary>
        protected string strImg = "";

        #region 页面初始化
        protected void Page_Load(object sender, EventArgs e)
        {
            // Registration runs on every request, postbacks included, so the client proxy for Save
            // is always emitted.
            AjaxPro.Utility.RegisterTypeForAjax(typeof(FeedbackHome));

            NewsClassID = PublicFuction.CNullToInt64(Request["NewsClassID"]);              
            if (!IsPostBack)
            {
                if (NewsClassID > 0)
                {
                    BindClass(NewsClassID);//绑定内容
                }
                // Up to 99 rows are read, but only the second row is used, and only when there are
                // at least three rows. Fewer rows hide the slot.
                DataTable dt = getNewsByTypeID(7085, 99);
                if (dt.Rows.Count > 2)
                {
                    StrUrl1 = GetImageUrl(dt.Rows[1]["NewsImgUrl"], dt.Rows[1]["ImgFileID"]);
                    if (StrUrl1 != "")
                    {
                        IsShow1 = 1;
                        // The image path gets exactly one leading slash, because GetImageUrl here
                        // does not add one.
                        StrUrl1 = "/" + StrUrl1.TrimStart('/');
                        int OurlCount = PublicFuction.CNullToInt(dt.Rows[1]["IsUseURL"]);
                        string outlink = PublicFuction.CNullToStr(dt.Rows[1]["NewsOutLink"]);
                        if (OurlCount > 0 && outlink.Length > 0)
                        {
                            if (outlink.Length > 3 && outlink.Substring(0, 3) == "www")
                                StrHref1 = string.Format(" href=\"{0}\" target=\"_blank\" ", "http://" + outlink);
                            else
                                StrHref1 = string.Format(" href=\"{0}\" target=\"_blank\" ", outlink);
                        }
                    }
                    else
                        IsShow1 = 0;
                }
                else
                {
                    IsShow1 = 0;
                }
            }
        }

        #endregion


        #region 获取类型 需要的条数
        public DataTable getNewsByTypeID(int typeID, int number)
        {
            DataTable dt = new DataTable();


            // Uses the same query as FacDefault.getNewsByTypeID.
            string strSql = "select top " + number + " *,Title as NewsTitle,ResourceId as NewsID,\r\n            a.KindID as NewsClassID,PublicDate as NewsDate,URL as NewsOutLink,ImageUrl as NewsImgUrl\r\n            from  WEB_Resource  a \r\n\t\t\tleft join WEB_ResourceKind b on a.KindId=b.KindId\r\n            where (a.KindId=" + typeID + " or b.Parent=" + typeID + ")\r\n            and (DateDiff(d, StartDate,GETDATE())<=LimitDay or LimitDay = 0 ) \r\n            order by ISNULL(TopPoint,0),ISNULL(a.OrderID,0), PublicDate desc";
            COSystemLib.DataSource.Query(strSql, null, dt);
            return dt;
        }
        //重新组合
        public string GetImageUrl(object imgUrl, object imgFileID)
        {
            string strImg = "";
            #region 获取图片 从图片库中
            if (imgFileID != null)
            {
                int fileID = PublicFuction.CNullToInt(imgFileID);
                if (fileID > 0)
                {
                    DataTable dt = new SystemFile().QueryFile(fileID);
                    if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
                    {
                        strImg = PublicFuction.CNullToStr(dt.Rows[0]["URL"]);
                    }
                }
            }
            if (string.IsNullOrEmpty(strImg))
            {
                if (imgUrl != null && imgUrl.ToString().Length > 5)
                {
                    strImg = imgUrl.ToString();
                }
            }
            #endregion
            return strImg;
        }

        #endregion

        /// <summary>
        /// 绑定资讯类目
        /// </summary>
        /// <param name="classID">类目ID</param>
        private void BindClass(long classID)
        {
            // GetNavByID returns the class row in table 0 and the navigation list in table 1.
            DataSet ds = bllNews.GetNavByID(classID);
            DataTable csdt = ds.Tables[0];
            if (csdt.Rows.Count > 0)
            {
                // A class outlink longer than six characters sends the visitor there. The redirect
                // ends the response before the header and navigation are bound.
                if (csdt.Rows[0]["NewsClassOutLink"].ToString().Length > 6)
                {
                    Response.Redirect(csdt.Rows[0]["NewsClassOutLink"].ToString().Trim());
                }
                else
                {
                    // Parent ID 0 marks a top-level class, which shows its own name and image. For
                    // a child class, the breadcrumb lists parent then child, and the header and
                    // image use the parent.
                    if (PublicFuction.CNullToInt(csdt.Rows[0]["NewsClassParentID"]) == 0)
                    {
                        ucNavSearch.NavName = "首页－" + csdt.Rows[0]["NewsClassName"];
                        NewsClassID_IMG = PublicFuction.CNullToInt64(csdt.Rows[0]["NewsClassID"]);
                        lblNewsClassName.Text = csdt.Rows[0]["NewsClassName"].ToString();

                        

                    }
                    else
                    {
                        ucNavSearch.NavName = "首页 － " + csdt.Rows[0]["NewsClassParentName"] + " - " + csdt.Rows[0]["NewsClassName"];
                        NewsClassID_IMG = PublicFuction.CNullToInt64(csdt.Rows[0]["NewsClassParentID"]);
                        lblNewsClassName.Text = csdt.Rows[0]["NewsClassParentName"].ToString();
                    }

                    #region 新闻详情图片
                    // Both branches build the same tag, so the image file depends only on
                    // NewsClassID_IMG: class 30 gives Image/class_30.jpg.
                    if (NewsClassID_IMG == 30)
                    {
                        strImg = "<img src='Image/class_" + NewsClassID_IMG + ".jpg' alt='' id='imgNewsClass'  />";
                    }
                    else
                    {
                        strImg = "<img src='Image/class_" + NewsClassID_IMG + ".jpg' alt='' id='imgNewsClass'  />";
                    }
                    // Appends the breadcrumb to the page title.
                    Title = Title + "   " +  ucNavSearch.NavName;
                    #endregion                    
                }
            }
            DataTable dt = ds.Tables[1];
            // Classes 7030 and 5010 are dropped from the navigation list. Select returns a
            // separate array, so removing its rows from the table while looping over it is
            // allowed.
            DataRow[] dr = dt.Select("NewsClassID=7030 or NewsClassID=5010");
            if (dr.Length > 0)
            {
                for (int i = 0; i < dr.Length; i++)
                {
                    dt.Rows.Remove(dr[i]);
                }
            }

            rptNavList.DataSource = dt;
            rptNavList.DataBind();
        }

        //最新资讯过度链接
        protected static string GetNewsID(string newsid)
        {
            // Maps a class ID to its list page, with three IDs routed elsewhere. For example,
            // "5030" goes to NewsList.aspx?NewsClassID=503010 and "4020" goes to
            // MemberSearch.aspx.
            string strUrl = "NewsList.aspx?NewsClassID=" + newsid;
            if (newsid == "5030")
                strUrl = "NewsList.aspx?NewsClassID=503010";
            else if (newsid == "4020")
                strUrl = "MemberSearch.aspx?NewsClassID=4020";
            else if (newsid == "4040")
                strUrl = "ANotice.aspx?NewsClassID=4040";
            return strUrl;
        }
        RegisterManagerLib.Feedback bllFeedback = new RegisterManagerLib.Feedback();
        /// <summary>
        /// AjaxPro exposes this method to client script with read-only session access. The reply
        /// joins Code and Summary with "#" and encodes them with JScript escape, so the client must
        /// unescape it and split at the first "#". For example, code 1 with summary "ok" gives
        /// "1#ok" before escaping.
        /// </summary>
        [AjaxPro.AjaxMethod(HttpSessionStateRequirement.Read)]
        public string Save(string feedbackTitle, string feedbackContent, string email)
        {
            long FeedbackID = 0;
            Hashtable ht = new Hashtable();
            ReturnCode rtCode = new ReturnCode();


            ht.Add("FeedbackTitle", feedbackTitle);
            ht.Add("FeedbackContent", feedbackContent);
            ht.Add("Email", email);
            rtCode = bllFeedback.Insert(ht, out FeedbackID);

            return GlobalObject.escape(rtCode.Code + "#" + rtCode.Summary);;
        }
    }
}
