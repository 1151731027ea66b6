using System;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using COSystemLib.Base;
using RalleDex.Bll;
using COSystemLib.Ado;
namespace RalleDex.VoteManage
{
    public class NewsInfo : System.Web.UI.Page
    {
        protected HtmlForm form1;
        protected Repeater rptNewsInfo;
        protected Repeater Repeater1;
        protected void Page_Load(object sender, EventArgs e)
        {

            if (!IsPostBack)
            {
          
                long id = PublicFuction.CNullToInt64(Request["NewsID"]);
                if (id > 0)
                {
                    BindNews(id);
                }
            }
        }
        protected long NewsClassID_IMG = 40;
        Web_NewsInfo bllNews = new Web_NewsInfo();
        protected Repeater Repeater2;
        /// <summary>
        /// 绑定内容信息
        /// </summary>
        private void BindNews(long newsID)
        {
            int totalCount = 0;
            DataTable dtNews = bllNews.GetByQuery(1, 0, " and A.ResourceID=" + newsID, "", out totalCount);
            if (dtNews.Rows.Count > 0)
            {
                if (dtNews.Rows[0]["NewsOutLink"].ToString().Trim().Length > 6)
                {
                    if (dtNews.Rows[0]["NewsOutLink"].ToString().Trim().Substring(0, 3).ToLower() == "www")
                    {
                        Response.Redirect("http://" + dtNews.Rows[0]["NewsOutLink"].ToString().Trim());
                    }
                    else
                    {
                        Response.Redirect(dtNews.Rows[0]["NewsOutLink"].ToString().Trim());
                    }
                }
                else
                {
                    //加载文章信息
                    bllNews.AddReadCount(newsID);
                    rptNewsInfo.DataSource = dtNews;
                    rptNewsInfo.DataBind();
                    long newfclassID = PublicFuction.CNullToInt64(dtNews.Rows[0]["NewsClassID"]);

                    BindClass(newfclassID);
                }
                DataSet dstype = GetUpperLower(dtNews.Rows[0]["NewsID"].ToString(), dtNews.Rows[0]["NewsClassID"].ToString());
                Repeater1.DataSource = dstype.Tables[0];
                Repeater1.DataBind();
                Repeater2.DataSource = dstype.Tables[1];
                Repeater2.DataBind();
            }
        }
        private void BindClass(long classID)
        {
            DataSet ds = bllNews.GetNavByID(classID);
            DataTable dtTitle = ds.Tables[0];
            if (dtTitle.Rows.Count > 0)
            {
                //连接页面ID各不相同，独立、放多个元素页面，作为头标题--如：我要参加
                //连接页面ID相同。作为一个元素页面展示
                if (PublicFuction.CNullToInt(dtTitle.Rows[0]["NewsClassParentID"]) == 0)
                {
                    NewsClassID_IMG = PublicFuction.CNullToInt64(dtTitle.Rows[0]["NewsClassID"]);
                }
                else
                {
                    NewsClassID_IMG = PublicFuction.CNullToInt64(dtTitle.Rows[0]["NewsClassParentID"]);
                }
            }
        }

        public DataSet GetUpperLower(string resourceid, string kindid)
        {
            if (kindid == "503010" || kindid == "503020" || kindid == "503030")
                kindid = "503010,503020,503030";
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@ResourceId", SqlDbType.Int, 4, resourceid);
            parameters.addParameter("@KindId", SqlDbType.NVarChar, 100, kindid);
            DataSet result = new DataSet();
            COSystemLib.DataSource.RunProc("Web_NewsInfo_GetUpperLower", parameters, result);

            return result;
        }
        protected static string strUpper = "";
        protected static string strLower = "";
        #region 截取字符串，超出length个字符则用省略号代替
        public static string CutStrLen(string str, int length)
        {
            string strReturn = str.Trim();
            int i = 0;//记录字符唯一
            int j = 0;//用于中文判断
            foreach (char c in str)
            {
                if (c > 127)
                {
                    i += 2;
                }
                else
                {
                    i++;
                }
                if (i > length)
                {
                    strReturn = str.Substring(0, j - 2) + "...";
                    break;
                }
                j++;
            }
            return strReturn;
        }
        #endregion

       
        public string GetFile(long fileID)
        {
            StringBuilder str = new StringBuilder();
            COSystemLib.Ado.SystemFile objFile = new COSystemLib.Ado.SystemFile();
            DataTable dt = new COSystemLib.Ado.SystemFile().QueryFile(fileID);
            string path = System.Web.HttpContext.Current.Request.ApplicationPath == "/" ? "" : System.Web.HttpContext.Current.Request.ApplicationPath;
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                var fielIdEncrypt = PublicFuction.Encrypt(dt.Rows[i]["ID"].ToString());
                str.Append("<div><a  class=\"File\"  href=\"/" + HttpUtility.HtmlAttributeEncode(dt.Rows[i]["url"].ToString().TrimStart('/')) + "\"  onclick=\"_File.Download('" + fielIdEncrypt + "')\"><span style=\"background-image:url(" + path + "/images/file/" + objFile.GetFileType(dt.Rows[i]["FileName"].ToString()) + ");\"></span>");
                str.Append(HttpUtility.HtmlEncode(dt.Rows[i]["FileName"].ToString()) + "(" + objFile.GetFileSize(PublicFuction.CNullToInt64(dt.Rows[i]["FileSize"])) + ")</a></div>");
            }

            return str.ToString();
        }
    }
}
