/*
 * Master page code that runs on every request, postbacks included. It reads active items of kind
 * 7085 and publishes the first row's image and link through IsShow, StrUrl and StrHref for the
 * layout. The markup also gets helpers from here: GetSelClass highlights menu entries by a prefix
 * match on the NewsClassID query value, and GetDefaultUrl picks the home page from Util.RegType.
 * getNewsByTypeID and GetImageUrl follow the same query and image-path rules as the news pages.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
namespace SelraTra
{
    public partial class NorsalixMasterPage : System.Web.UI.MasterPage
    {
        /// <summary>
        /// Reads Util.RegType on every access, so the markup sees the current value instead of one
        /// captured at load.
        /// </summary>
        protected int RegType
        {
            get
            {

                return SelraTra.Common.Util.RegType;
            }
        }
        protected int IsShow = 1;// 是否显示图片数据
        protected string StrUrl = "";
        protected string StrHref = "";

        protected int IsShow1 = 1;// 是否显示图片数据
        protected string StrUrl1 = "";
        protected string StrHref1 = "";
        protected void Page_Load(object sender, EventArgs e)
        {
            DataTable dt = getNewsByTypeID(7085, 99);
            // This page uses row index 0 and needs more than one row. With a single matching row,
            // IsShow becomes 0 even though that row exists.
            if (dt.Rows.Count > 1)
            {

                StrUrl = GetImageUrl(dt.Rows[0]["NewsImgUrl"], dt.Rows[0]["ImgFileID"]);

                if (StrUrl != "")
                {
                    IsShow = 1;
                    // Ensures exactly one leading slash, e.g. "img/x.png" becomes "/img/x.png".
                    StrUrl = "/" + StrUrl.TrimStart('/');
                    int UseURL = COSystemLib.Base.PublicFuction.CNullToInt(dt.Rows[0]["IsUseURL"]);
                    string OpenLink = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["NewsOutLink"]);
                    if (UseURL > 0 && OpenLink.Length > 0)
                    {
                        if (OpenLink.Length > 3 && OpenLink.Substring(0, 3) == "www")
                            StrHref = string.Format(" href=\"{0}\" target=\"_blank\" ", "http://" + OpenLink);
                        else
                            StrHref = string.Format(" href=\"{0}\" target=\"_blank\" ", OpenLink);
                    }
                }
                else IsShow = 0;

            }
            else
            {
                IsShow = 0;
            }
            
        }

        /// <summary>
        /// Selects the top number resources of kind typeID or of any kind whose Parent is typeID.
        /// They must be within LimitDay days of StartDate unless LimitDay is 0. They are ordered by
        /// TopPoint and OrderID ascending and then by newest PublicDate.
        /// </summary>
        public DataTable getNewsByTypeID(int typeID, int number)
        {
            DataTable dtResult = new DataTable();
            string sql = @"select top " + number + @" *,Title as NewsTitle,ResourceId as NewsID,
            a.KindID as NewsClassID,PublicDate as NewsDate,URL as NewsOutLink,ImageUrl as NewsImgUrl
            from  WEB_Resource  a 
			left join WEB_ResourceKind b on a.KindId=b.KindId
            where (a.KindId=" + typeID + @" or b.Parent=" + typeID + @")
            and (DateDiff(d, StartDate,GETDATE())<=LimitDay or LimitDay = 0 ) 
            order by ISNULL(TopPoint,0),ISNULL(a.OrderID,0), PublicDate desc";
            COSystemLib.DataSource.Query(sql, null, dtResult);
            return dtResult;
        }

        /// <summary>
        /// Returns the URL of the file record when imgFileID converts to a positive number and a
        /// file row exists. Otherwise it returns imgUrl if that is longer than five characters, and
        /// otherwise "".
        /// </summary>
        public string GetImageUrl(object imgUrl, object imgFileID)
        {
            string url = "";
            if (imgFileID != null)
            {
                int intFileId = COSystemLib.Base.PublicFuction.CNullToInt(imgFileID);
                if (intFileId > 0)
                {
                    System.Data.DataTable dtfile = new COSystemLib.Ado.SystemFile().QueryFile(intFileId);
                    if (dtfile != null && dtfile.Rows != null && dtfile.Rows.Count > 0)
                    {
                        url = COSystemLib.Base.PublicFuction.CNullToStr(dtfile.Rows[0]["URL"]);
                    }
                }
            }
            if (string.IsNullOrEmpty(url))
            {
                if (imgUrl != null && imgUrl.ToString().Length > 5)
                {
                    url = imgUrl.ToString();
                }
            }
            return url;
        }

        /// <summary>
        /// 返回选中的样式
        /// </summary>
        /// <param name="selClassID">新闻类型</param>
        public string GetSelClass(long selClassID)
        {
            // A missing or empty NewsClassID counts as "0". The test is a prefix match, so
            // selClassID 5030 also highlights for "503010", but not for "15030".
            string classid = string.IsNullOrEmpty(this.Request["NewsClassID"]) ? "0" : this.Request["NewsClassID"];
            return classid.IndexOf(selClassID.ToString()) == 0 ? "MenuSel" : "";
        }

        /// <summary>
        /// Defaults to Default.aspx under PathPrefix. RegType values 2 to 5 each select their own
        /// default page, and any other value, including 1, keeps Default.aspx.
        /// </summary>
        public string GetDefaultUrl()
        {
            string url = SelraTra.Common.Util.PathPrefix + "Default.aspx";
            int intRegType = SelraTra.Common.Util.RegType;
            if (intRegType == 2) url = SelraTra.Common.Util.PathPrefix + "RalvarioDefault.aspx";
            else if (intRegType == 3) url = SelraTra.Common.Util.PathPrefix + "QuaderioDefault.aspx";
            else if (intRegType == 4) url = SelraTra.Common.Util.PathPrefix + "TorvevioDefault.aspx";
            else if (intRegType == 5) url = SelraTra.Common.Util.PathPrefix + "LorririoDefault.aspx";
            return url;
        }
    }
}
