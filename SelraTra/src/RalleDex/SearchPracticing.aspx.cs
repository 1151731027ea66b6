/*
 * Serves the practitioner directory search page. On first load it either answers one of two action
 * requests with a JSON string and ends the response, or binds the navigation list and runs the
 * search. The search reads five query parameters and needs the SearchCertificateVerify flag once
 * any of them is filled. It queries only when at least two are filled, then fills a profile and
 * five repeaters from a multi-table DataSet. The flag is cleared after each completed query, so
 * every search needs a fresh check.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using COSystemLib.Base;
using RalleDex.Bll;
using System.Data; 

namespace RalleDex
{
    public class SearchPracticing : System.Web.UI.Page
    {
        /// <summary>
        /// Server controls used by the markup; the five input boxes are refilled from the query
        /// string in BindPracticing so the form keeps what was entered.
        /// </summary>
        protected Repeater rptNavList;
        protected HtmlInputText Name;
        protected HtmlInputText EmployeeID;
        protected HtmlInputText PostTitle;
        protected HtmlInputText CompanyName;
        protected HtmlInputText note;
        protected HtmlGenericControl PracticingContent;
        protected Repeater rptCertsList;
        protected Repeater rptTrainList;
        protected Repeater rptContestList;
        protected Repeater rptHonorList;
        protected Repeater rptBadNewsList;
        protected HtmlGenericControl PracticingContentNull;
        protected HtmlGenericControl PracticingContentMore;

        Web_NewsInfo bllNews = new Web_NewsInfo();
        private long NewsClassID = 0;
        /// <summary>
        /// Default head picture; BindPracticing replaces it with "/" plus the row's URL column when
        /// a record is found.
        /// </summary>
        protected string URL = "/img/HeadPic.png";
        /// <summary>
        /// Display values filled from the first result row, with _PostTitle masked first; all of
        /// them stay empty when no record is shown.
        /// </summary>
        protected string _Name = string.Empty;
        protected string _CompanyName = string.Empty;
        protected string _EmployeeID = string.Empty;
        protected string _PostTitle = string.Empty;
        protected string _PractID = string.Empty;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Fixed class id that BindClass passes to the navigation lookup.
            NewsClassID = 99020703;
            // Postbacks skip everything, including the search, so results are only bound on a
            // fresh request.
            if (!IsPostBack)
            {
                if (Request["action"]!=null)
                {
                    var action = Request["action"].ToLower();
                    #region check cardid
                    if (action == "checkcardid")
                    {
                        var PractID = PublicFuction.CNullToInt64(Request["PractID"]).ToString();
                        var IdCard = PublicFuction.CNullToStr(Request["CardID"]);
                        var registerManger = new RegisterManagerLib.MemberPracticing();
                        var dataSource = registerManger.GetPracticingById(PractID.ToString());
                        if (dataSource!=null && dataSource.Tables[0].Rows.Count>0)
                        {
                            var postTitle = dataSource.Tables[0].Rows[0]["PostTitle"].ToString();
                            // Passes only when a record exists for PractID and its PostTitle
                            // column equals the CardID parameter exactly, with case and whitespace
                            // significant.
                            if (postTitle.Equals(IdCard))
                            {
                                Response.Write("{\"code\":\"200\",\"Summary\":\"\"}");
                                // Response.End stops the request here, so the failure JSON below
                                // is written only when the record is missing or the values differ.
                                Response.End();
                            }   
                        }
                        Response.Write("{\"code\":\"-100\",\"Summary\":\"身份证号码不一致！\"}");
                        Response.End(); 
                    }
                    #endregion
                    #region add info
                    if (action == "addinfo")
                    {
                        var PractID = PublicFuction.CNullToInt64(Request["PractID"]).ToString();
                        var InfoType = PublicFuction.CNullToStr(Request["InfoType"]);
                        var InfoDate = PublicFuction.CNullToStr(Request["InfoDate"]);
                        // Name, company and remark arrive URL-encoded and are decoded; the other
                        // fields are stored as received.
                        var InfoName = System.Net.WebUtility.UrlDecode( PublicFuction.CNullToStr(Request["InfoName"]));
                        var InfoCompanyName = System.Net.WebUtility.UrlDecode( PublicFuction.CNullToStr(Request["InfoCompanyName"]));
                        var InfoRemark = System.Net.WebUtility.UrlDecode( PublicFuction.CNullToStr(Request["InfoRemark"]));
                        var InfoMobile = PublicFuction.CNullToStr(Request["InfoMobile"]);
                       
                        // A file id is reserved before the upload; if the upload throws, the id
                        // becomes 0 and the record is still inserted without a file.
                        var InfoFileID = new COSystemLib.Ado.SystemFile().getFileId();
                        try
                        {
                            new COSystemLib.Tools.FileUoload().Upload(InfoFileID);
                        }
                        catch
                        {
                            InfoFileID = 0;
                        }
                      
                        var data = new System.Collections.Hashtable();
                        data["PractID"] = PractID;
                        data["InfoType"] = InfoType;
                        data["InfoDate"] = InfoDate;
                        data["InfoName"] = InfoName;
                        data["InfoCompanyName"] = InfoCompanyName;
                        data["InfoRemark"] = InfoRemark;
                        data["InfoMobile"] = InfoMobile;
                        data["InfoFileID"] = InfoFileID;

                        var registerManger = new RegisterManagerLib.MemberPracticing();
                        var result = registerManger.InsertTemp(data);

                        // InsertTemp signals success with 100; any other value returns the failure
                        // JSON.
                        if (result==100)
                        {
                            Response.Write("{\"code\":\"200\",\"Summary\":\"\"}");
                            Response.End();
                        }
                        else
                        {
                            Response.Write("{\"code\":\"-100\",\"Summary\":\"提交失败！\"}");
                            Response.End();
                        }
                    }
                    #endregion
                }
                // Reached only when there is no action or it matches neither branch, since both
                // branches always end the response.
                BindClass(NewsClassID);
                BindPracticing();
            }
        }
        private void BindClass(long classID)
        {
            // Table 0 only decides whether the suffix is appended to the existing title; table 1
            // feeds the navigation repeater.
            DataSet ds = bllNews.GetNavByID(classID);
            DataTable dtTitle = ds.Tables[0];
            if (dtTitle.Rows.Count > 0 )
            {
                this.Title += ("   执业名录查询");
            }
            DataTable dtData = ds.Tables[1];
            rptNavList.DataSource = dtData;
            rptNavList.DataBind();
        }
        #region 新窗口打开连接
        /// <summary>
        /// 处理可能不是以"http"开头的url
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        protected string GetWebSite(object url)
        {
            string Website = "javascript:void(0)";
            if (url != null
                && url.ToString().Length >= 7)
            {
                if (!url.ToString().Trim().ToLower().StartsWith("http://") && !url.ToString().Trim().ToLower().StartsWith("https://"))
                    Website = "http://" + url.ToString().Trim();
                else
                    Website = url.ToString();
            }
            return Website;
        }
        /// <summary>
        /// 判断WEB链接 并以新窗口方式打开 否则不处理
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        protected string GetWebTarget(object url)
        {
            string strTarget = "";
            // Any value longer than 5 characters opens in a new window; shorter or null values get
            // no target.
            if (url != null && url.ToString().Length > 5) strTarget = "_blank";
            return strTarget;
        }
        #endregion
        /// <summary>
        /// 绑定资质信息
        /// </summary>
        private void BindPracticing()
        {
            #region 获取参数
            //获取参数
            var name = PublicFunction.unescape(PublicFuction.CNullToStr(this.Request["Name"]));
            // Each parameter goes through unescape, then NoSQl, then is turned from null into
            // empty, and is finally written back into its input box.
            name = PublicFunction.NoSQl(name);
            name = (null == name ? "" : name);
            this.Name.Value = name;

            var empID = PublicFunction.unescape(PublicFuction.CNullToStr(this.Request["EmployeeID"]));
            empID = PublicFunction.NoSQl(empID);
            empID = (null == empID ? "" : empID);
            this.EmployeeID.Value = empID;

            var postTitle = PublicFunction.unescape(PublicFuction.CNullToStr(this.Request["PostTitle"]));
            postTitle = PublicFunction.NoSQl(postTitle);
            postTitle = (null == postTitle ? "" : postTitle);
            this.PostTitle.Value = postTitle;

            var conName = PublicFunction.unescape(PublicFuction.CNullToStr(this.Request["CompanyName"]));
            conName = PublicFunction.NoSQl(conName);
            conName = (null == conName ? "" : conName);
            this.CompanyName.Value = conName;

            var note = PublicFunction.unescape(PublicFuction.CNullToStr(this.Request["note"]));
            note = PublicFunction.NoSQl(note);
            note = (null == note ? "" : note);
            this.note.Value = note;
            #endregion

            // Counts the filled fields among the five; for example, Name and CompanyName filled
            // gives 2.
            var cn = (string.IsNullOrEmpty(name) ? 0 : 1) +
                (string.IsNullOrEmpty(empID) ? 0 : 1) +
                (string.IsNullOrEmpty(postTitle) ? 0 : 1) +
                (string.IsNullOrEmpty(conName) ? 0 : 1) +
                (string.IsNullOrEmpty(note) ? 0 : 1);


            //检查用户是否通过身份证检测 
            if (cn > 0 && SearchCertificateVerify.IsCertificateVerify != "1")
            {
                // Any filled field without the flag set to "1" sends the user to the bare page,
                // which has no parameters and so shows the empty state.
                Response.Redirect("SearchPracticing.aspx");
                return;
            }
            //只有一个参数 
            if (cn == 1)
            {
                // A single field hides only PracticingContent and leaves the other two panels
                // visible; the verification flag is not cleared on this path or the empty one.
                PracticingContent.Visible = false;
                return;
            }
            if (cn == 0)
            {
                // With no fields, all three panels are hidden.
                PracticingContent.Visible = false;
                PracticingContentNull.Visible = false;
                PracticingContentMore.Visible = false;
                return;
            }
            else
            {
                // Builds a §-separated key_value list that always starts with Status_1, with
                // PostTitle sent under the CardID key. For example, Name "X" and EmployeeID "E1"
                // give "Status_1§Name_X§EmployeeID_E1§".
                var condition = "Status_1§";
                if (!string.IsNullOrEmpty(name)) condition += "Name_" + name + "§";
                if (!string.IsNullOrEmpty(empID)) condition += "EmployeeID_" + empID + "§";
                if (!string.IsNullOrEmpty(postTitle)) condition += "CardID_"+postTitle+"§";
                if (!string.IsNullOrEmpty(conName)) condition += "CompanyName_" + conName + "§";
                if (!string.IsNullOrEmpty(note)) condition += "note_" + note + "§";

                var dataSource = new RegisterManagerLib.MemberPracticing().GetPracticingByCondition(condition);

                var dtCount = dataSource.Tables[0];
                // The first cell of table 0 picks the view. A value of 0 hides the result and
                // PracticingContentMore, leaving PracticingContentNull. A value of -1 hides the
                // result and PracticingContentNull, leaving PracticingContentMore. Any other value
                // shows the first row of table 1.
                if (PublicFuction.CNullToInt(dtCount.Rows[0][0]) == 0)
                {
                    PracticingContent.Visible = false;
                    PracticingContentMore.Visible = false;
                }
                else if (PublicFuction.CNullToInt(dtCount.Rows[0][0]) == -1)
                {
                    PracticingContent.Visible = false;
                    PracticingContentNull.Visible = false;
                }
                else
                {
                    //基本信息
                    var drItem = dataSource.Tables[1].Rows[0];
                    URL = "/" + drItem["URL"].ToString();
                    this._Name = drItem["Name"].ToString();
                    this._CompanyName = drItem["CompanyName"].ToString();
                    this._EmployeeID = drItem["EmployeeID"].ToString();
                    this._PostTitle = drItem["PostTitle"].ToString();
                    this._PractID = drItem["ID"].ToString();
                    // Lengths 20 and 18 keep the first 6 and last 4 characters around eight
                    // asterisks; for example, an 18-character value keeps characters 1–6 and
                    // 15–18. Any other length shows only asterisks.
                    if (this._PostTitle.Length == 20)
                        this._PostTitle = this._PostTitle.Substring(0, 6) + "********" + this._PostTitle.Substring(16,4);
                    else if (this._PostTitle.Length == 18)
                        this._PostTitle = this._PostTitle.Substring(0, 6) + "********" + this._PostTitle.Substring(14,4);
                    else
                        this._PostTitle = "********";

                    //获取证书
                    if (dataSource.Tables[2].Rows.Count>0)
                    {
                        rptCertsList.DataSource = dataSource.Tables[2];
                        rptCertsList.DataBind();
                    }
                    if (dataSource.Tables[3].Rows.Count > 0)
                    {
                        rptTrainList.DataSource = dataSource.Tables[3];
                        rptTrainList.DataBind();
                    }
                    if (dataSource.Tables[4].Rows.Count > 0)
                    {
                        rptContestList.DataSource = dataSource.Tables[4];
                        rptContestList.DataBind();
                    }
                    if (dataSource.Tables[5].Rows.Count > 0)
                    {
                        rptHonorList.DataSource = dataSource.Tables[5];
                        rptHonorList.DataBind();
                    }
                    if (dataSource.Tables[6].Rows.Count > 0)
                    {
                        rptBadNewsList.DataSource = dataSource.Tables[6];
                        rptBadNewsList.DataBind();
                    }
                    
                    // A found record hides both alternative panels, so only the result shows.
                    this.PracticingContentNull.Visible = false;
                    this.PracticingContentMore.Visible = false;
                }
                #region 清除验证身份
                // Runs after every completed query whatever its result, so the next search needs
                // the check again.
                SearchCertificateVerify.ClearIsCertificateVerify();
                
                #endregion

            }
        }
        
    }

   
}
