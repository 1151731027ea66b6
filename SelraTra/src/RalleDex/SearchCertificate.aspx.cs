/*
 * Looks up certificates. On first load it binds navigation for a fixed class ID, fills the
 * certificate-type list, and reads the query-string filters, echoing each back into its form
 * control. Certificates are queried only when at least two of the four text filters are set and
 * the cookie flag from SearchCertificateVerify reads "1". The first match with a photo supplies
 * the header fields the markup shows, with PostTitle masked. The flag is cleared after each such
 * search, so another search needs a fresh verification.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using RalleDex.Bll;
using COSystemLib.Base;
using COSystemLib.Ado;

namespace RalleDex
{
    public partial class SearchCertificate : System.Web.UI.Page
    {
        /// <summary>
        /// Used only by BindClass for the navigation data.
        /// </summary>
        Web_NewsInfo bllNews = new Web_NewsInfo();
        private Int64 NewsClassID = 0;


        /// <summary>
        /// Default photo, kept when no matching row has a URL.
        /// </summary>
        protected string URL = "/img/HeadPic.png";
        protected string _OwnerName = string.Empty;
        protected string _CompanyName = string.Empty;
        protected string _OwnerCertificateNO = string.Empty;
        protected string _PostTitle = string.Empty;
        /// <summary>
        /// 
        /// 学历、培训、工作资历、技术职称、其它资质查询
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, EventArgs e)
        {
            // The class ID is fixed and set on every request before use.
            NewsClassID = 99020604;

            // SetSelect must run before BindCertificate, because BindCertificate sets
            // CertificateType.SelectedValue and the list needs its items first. A value not among
            // them makes ListControl throw.
            if (!IsPostBack)
            {
                BindClass(NewsClassID);
                SetSelect();
                BindCertificate();
            }
        }

        private void SetSelect()
        {
           // Items show KindName and carry KindId. The placeholder at index 0 has an empty value,
           // so an empty filter selects it.
           DataTable dt = new RegisterManager.CompanyMember.CompanyCertificate().GetCertificateTypeList();
                    CertificateType.DataTextField = "KindName";
                    CertificateType.DataValueField = "KindId";
                    CertificateType.DataSource = dt;
                    CertificateType.DataBind();
                    CertificateType.Items.Insert(0, new ListItem("培训类型", ""));
        }

        private void BindClass(Int64 classID)
        {
            // Expects at least two tables. A non-empty table 0 appends a suffix to the page title,
            // and table 1 feeds the navigation repeater.
            DataSet ds = bllNews.GetNavByID(classID);
            DataTable titelTable = ds.Tables[0];
            if (titelTable.Rows.Count > 0)
            {
                Title += "   会员查询";
            }
            DataTable newsClassList = ds.Tables[1];
            rptNavList.DataSource = newsClassList;
            rptNavList.DataBind();
        }

        protected string GetWebSite(object url)  //external
        {
            string webLink = "javascript:void(0)";
            if (url != null && url.ToString().Length >= 7)
            {
                if (!url.ToString().Trim().ToLower().StartsWith("http://") && !url.ToString().Trim().ToLower().StartsWith("https://"))
                    webLink = "http://" + url.ToString().Trim();
                else
                    webLink = url.ToString();
            }
            return webLink;
        }

        /// <summary>
        /// Opens the link in a new window only for values longer than 5 characters.
        /// </summary>
        protected string GetWebTarget(object url)
        {
            string webTarget = "";
            if (url != null && url.ToString().Length > 5)
                webTarget = "_blank";

            return webTarget;
        }

        /// <summary>
        /// 绑定査询数据
        /// </summary>
        private void BindCertificate()
        {
            // 获取GET值
            string OwnerName = PublicFunction.unescape(PublicFuction.CNullToStr(Request["OwnerName"]));
            // Each filter follows the same steps: unescape, pass through NoSQl, turn null into an
            // empty string, and write it back to its control so the form shows the current search.
            OwnerName = PublicFunction.NoSQl(OwnerName);
            OwnerName = OwnerName == null ? "" : OwnerName;
            this.OwnerName.Value = OwnerName;

            string OwnerCertificateNO = PublicFunction.unescape(PublicFuction.CNullToStr(Request["OwnerCertificateNO"]));
            OwnerCertificateNO = PublicFunction.NoSQl(OwnerCertificateNO);
            OwnerCertificateNO = OwnerCertificateNO == null ? "" : OwnerCertificateNO;
            this.OwnerCertificateNO.Value = OwnerCertificateNO;
            string PostTitle = PublicFunction.unescape(PublicFuction.CNullToStr(Request["PostTitle"]));
            PostTitle = PublicFunction.NoSQl(PostTitle);
            PostTitle = PostTitle == null ? "" : PostTitle;
            this.PostTitle.Value = PostTitle;
            string bh = PublicFunction.unescape(PublicFuction.CNullToStr(Request["bh"]));
            bh = PublicFunction.NoSQl(bh);
            bh = bh == null ? "" : bh;
            this.bh.Value = bh;
            string CertificateType = PublicFunction.unescape(PublicFuction.CNullToStr(Request["CertificateType"]));
            CertificateType = PublicFunction.NoSQl(CertificateType);
            CertificateType = CertificateType == null ? "" : CertificateType;
            this.CertificateType.SelectedValue = CertificateType;

            // CertificateType is not counted. For example, OwnerName plus bh gives 2, so the
            // search runs.
            int keyNum = (string.IsNullOrEmpty(OwnerName) ? 0 : 1) +
                         (string.IsNullOrEmpty(OwnerCertificateNO) ? 0 : 1) +
                         (string.IsNullOrEmpty(PostTitle) ? 0 : 1) +
                         (string.IsNullOrEmpty(bh) ? 0 : 1);
            // Any filter without a verified flag sends the browser back to the bare page, dropping
            // the query string.
            if (keyNum > 0 && SearchCertificateVerify.IsCertificateVerify != "1")
            {
                Response.Redirect("SearchCertificate.aspx");
                return;
            }
            //只有一个参数不显示查询
            else if (keyNum == 1)
            {
                // With exactly one filter, only the results panel is hidden; the empty-result
                // panel stays.
                CertificateContent.Visible = false;
            }
            else if (keyNum == 0)
            {
                // With no filters, both panels are hidden and the page shows just the form.
                this.CertificateContent.Visible = false;
                this.CertificateContentNull.Visible = false;
            }
            else
            {
                // Starts from CertStatus = 1, and each non-empty filter adds an equality test with
                // quotes doubled.
                string strWhere = " CertStatus = 1 ";
                if (!string.IsNullOrEmpty(OwnerName))
                    strWhere += " And OwnerName = '" + OwnerName.Replace("'", "''") + "'";
                if (!string.IsNullOrEmpty(OwnerCertificateNO))
                    strWhere += " And OwnerCertificateNO = '" + OwnerCertificateNO.Replace("'", "''") + "'";
                if (!string.IsNullOrEmpty(PostTitle))
                    strWhere += " And PostTitle = '" + PostTitle.Replace("'", "''") + "'";
                if (!string.IsNullOrEmpty(bh))
                    strWhere += " And bh = '" + bh.Replace("'", "''") + "'";
                if (!string.IsNullOrEmpty(CertificateType))
                    strWhere += " And CertificateType = '" + CertificateType.Replace("'", "''") + "'";
                DataTable dt = new RegisterManager.CompanyMember.CompanyCertificate().GetCertificateByCondition(strWhere);
                if (dt.Rows.Count > 0)
                {
                    // Picks rows whose URL compares greater than an empty string, which means rows
                    // that have a photo path.
                    DataRow[] datarow = dt.Select("URL>''");
                    if (datarow.Length > 0)
                    {
                        DataRow datarows = datarow.First();//取有照片的员工
                        URL = datarows["URL"].ToString();
                        _OwnerName = datarows["OwnerName"].ToString();
                        _OwnerCertificateNO = datarows["OwnerCertificateNO"].ToString();
                        _PostTitle = datarows["PostTitle"].ToString();
                        _CompanyName = datarows["CompanyName"].ToString();
                    }
                    else
                    {
                        // With no photo row, the first row fills the fields and URL keeps the
                        // default photo.
                        DataRow datarows = dt.Rows[0];
                        _OwnerName = datarows["OwnerName"].ToString();
                        _OwnerCertificateNO = datarows["OwnerCertificateNO"].ToString();
                        _PostTitle = datarows["PostTitle"].ToString();
                        _CompanyName = datarows["CompanyName"].ToString();
                    }
                    
                    // A 20-char value keeps its first 6 and last 4 chars around 8 stars. An
                    // 18-char value does the same, so "123456789012345678" becomes
                    // "123456********5678". Any other length becomes 8 stars only.
                    if (_PostTitle.Length == 20)
                        _PostTitle = _PostTitle.Substring(0, 6) + "********" + _PostTitle.Substring(16, 4);
                    else if (_PostTitle.Length == 18)
                        _PostTitle = _PostTitle.Substring(0, 6) + "********" + _PostTitle.Substring(14, 4);
                    else
                        _PostTitle = "********";

                    if (dt.Rows.Count > 0)
                    {
                        rptCertsList.DataSource = dt;
                        rptCertsList.DataBind();
                    }
                    // Rows were found, so the empty-result panel is hidden.
                    CertificateContentNull.Visible = false;
                }
                else
                {
                    // No rows: the results panel is hidden and the empty-result panel shows.
                    this.CertificateContent.Visible = false;
                }
                // Runs after every search with two or more filters, hit or miss, so the next
                // search needs verifying again.
                SearchCertificateVerify.ClearIsCertificateVerify();
            }
        }
    }
}
