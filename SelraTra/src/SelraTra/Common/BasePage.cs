/*
 * Base page for member pages. OnInit makes sure a WEBUserID is in session: it restores one from a
 * cookie, answers an ajax call with JSON code -444, or redirects to the login page that
 * Util.RegType selects. It then loads four feature switches from resource kinds. Other members
 * read the logged-in member through RegisterManagerLib each time they are used, write JSON replies
 * and end the response, and check save rights and activity ownership. The session keys WEBUserID,
 * UserID and CompanyMemberID are shared with other code, and iPath is a static value shared by all
 * requests.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace SelraTra.Common
{
    /// <summary>
    /// 页面类基类（继承自System.Web.UI.Page）
    /// </summary>
    public class BasePage : System.Web.UI.Page
    {
        #region 二维码方法
        /// <summary>
        /// 生成二维码并保存到指定路径
        /// </summary>
        /// <param name="content">二维码内容</param>
        /// <returns></returns>
        public bool CreateSaveQRCode(string content, string path)
        {
            // Encodes content as UTF-8 bytes at QR version 7, scale 4 and error correction level
            // M. If encoding fails, for example because the content does not fit version 7, or if
            // saving to path fails, the method returns false instead of throwing.
            ThoughtWorks.QRCode.Codec.QRCodeEncoder qrCodeEncoder = new ThoughtWorks.QRCode.Codec.QRCodeEncoder();
            qrCodeEncoder.QRCodeEncodeMode = ThoughtWorks.QRCode.Codec.QRCodeEncoder.ENCODE_MODE.BYTE;
            qrCodeEncoder.QRCodeScale = 4;
            qrCodeEncoder.QRCodeVersion = 7;
            qrCodeEncoder.QRCodeErrorCorrect = ThoughtWorks.QRCode.Codec.QRCodeEncoder.ERROR_CORRECTION.M;
            System.Drawing.Bitmap image;
            try
            {
                image = qrCodeEncoder.Encode(content, System.Text.Encoding.UTF8);
                image.Save(path);//保存二维码
            }
            catch (Exception)
            {
                return false; 
            }
            return true;
        }
        #endregion

        /// <summary>
        /// 在页面初始化时发生，在页面加载所有子控件前执行
        /// </summary>
        /// <param name="e"></param>
        protected override void OnInit(EventArgs e)
        {
            // iPath is static, so every request overwrites the one value all pages share. It is
            // empty at the site root, which keeps redirect paths from starting with two slashes.
            iPath = Request.ApplicationPath == "/" ? "" : Request.ApplicationPath;
            if (Session["WEBUserID"] == null)
            {
                //判断Cookie中是否存在UserName,PassWord
                if (Request.Cookies["WEBUserID"] != null)
                {
                    // A WEBUserID cookie is copied into session as its string value, so the
                    // visitor is treated as logged in without visiting a login page.
                    Session["WEBUserID"] = Request.Cookies["WEBUserID"].Value;
                }
                else
                {
                    //是否是用ajax提交的数据,是:弹出错误提示 否:把js给清空，并跳转到登陆页面
                    string postType = Request.Form["postType"];
                    // postType is read from the form first and from the query string second.
                    // "ajax", in any letter case, gets a JSON body instead of a redirect.
                    postType = string.IsNullOrEmpty(postType) ? Request.QueryString["postType"] : postType;
                    if (!string.IsNullOrEmpty(postType) && postType.ToLower() == "ajax")
                    {
                        // The buffered output is cleared so the body holds only the JSON text, and
                        // Response.End stops the page there.
                        Response.Clear();
                        Response.Write("{Code:-444,Message:'登录过期！'}");
                        Response.End();
                        return;
                    }
                    // The current path and query are URL-encoded and passed to the login page as
                    // the URL parameter.
                    string returnUrl = Server.UrlEncode(Request.Url.PathAndQuery.ToString());
                    // Each RegType has its own login page. Types 12 and 13 go to fixed pages
                    // without the return URL, and unknown values go to /SelraTra/Login.aspx.
                    // Response.Redirect ends the request, so the code below runs only for a
                    // session or cookie user.
                    switch (RegType)
                    {
                        case 2:
                            Response.Redirect(iPath + "/SelraTra/RalvarioLogin.aspx?URL=" + returnUrl);
                            break;
                        case 3:
                            Response.Redirect(iPath + "/SelraTra/QuaderioLogin.aspx?URL=" + returnUrl);
                            break;
                        case 4:
                            Response.Redirect(iPath + "/SelraTra/TorvevioLogin.aspx?URL=" + returnUrl);
                            break;
                        case 5:
                            Response.Redirect(iPath + "/SelraTra/LorririoLogin.aspx?URL=" + returnUrl);
                            break;
                        case 6:
                            Response.Redirect(iPath + "/SelraTra/FenmerexLogin.aspx?URL=" + returnUrl);
                            break;
                        case 7:
                            Response.Redirect(iPath + "/SelraTra/BelriraLogin.aspx?URL=" + returnUrl);
                            break;
                        case 8:
                            Response.Redirect(iPath + "/SelraTra/CreLogin.aspx?URL=" + returnUrl);
                            break;
                        case 9:
                            Response.Redirect(iPath + "/SelraTra/CdLogin.aspx?URL=" + returnUrl);
                            break;
                        case 10:
                            Response.Redirect(iPath + "/SelraTra/HfLogin.aspx?URL=" + returnUrl);
                            break;
                        case 11:
                            Response.Redirect(iPath + "/SelraTra/SolbezoLogin.aspx?URL=" + returnUrl);
                            break;
                        case 12:
                            Response.Redirect(iPath + "/Default_Jn.aspx");
                            break;
                        case 13:
                            Response.Redirect(iPath + "/SelraTra/NorsalixCreditPlatform/Login.aspx");
                            break;
                        case 14:
                            Response.Redirect(iPath + "/SelraTra/GyLogin.aspx?URL=" + returnUrl);
                            break;
                        default:
                            Response.Redirect(iPath + "/SelraTra/Login.aspx?URL=" + returnUrl);
                            break;
                    }
                }
            }
            else { 
                //判断是否是企业用户，如是进入企业页面
                GoToComapnyMemberPage();
            }
            // Runs on every request that reaches this point. Each of the four kind IDs found in
            // the kind list turns on the matching public flag. Flags whose kind is absent stay
            // false.
            DataTable dtKind = new RegisterManagerLib.Resource().QueryKindList(" and A.KindID IN('10600101','10600103','10600105','10600115')");
            if (dtKind.Select("KindID='10600101'").Length > 0)
            {
                IsShowTrainReg = true;
            }
            if (dtKind.Select("KindID='10600103'").Length > 0)
            {
                IsShowMeeting = true;
            }
            if (dtKind.Select("KindID='10600105'").Length > 0)
            {
                IsShowNews = true;
            }
            if (dtKind.Select("KindID='10600115'").Length > 0)
            {
                IsShowActivity = true;
            }
        }

        /// <summary>
        /// 培训报名开关
        /// </summary>
        public bool IsShowTrainReg = false;
        /// <summary>
        /// 会议开关
        /// </summary>
        public bool IsShowMeeting = false;
        /// <summary>
        /// 活动开关
        /// </summary>
        public bool IsShowActivity = false;
        /// <summary>
        /// 资讯开关
        /// </summary>
        public bool IsShowNews = false;
        /// <summary>
        /// Cached for the life of this page instance. An empty string counts as not loaded, so it
        /// would be fetched again.
        /// </summary>
        string memberServices = null;
        /// <summary>
        /// Returns five service flags as characters. With no member row the value is "00000".
        /// Otherwise the MemberServices column is right-padded with '0' to five characters, so "11"
        /// becomes "11000". The member lookup runs at most once per page when it yields a non-empty
        /// value.
        /// </summary>
        public char[] MemberServices
        {
            get
            {
                if (string.IsNullOrEmpty(memberServices))
                {
                    // The default is set before the lookup, so a missing member still yields five
                    // '0' flags.
                    memberServices = "00000";
                    DataRow dataRow = new RegisterManagerLib.Member().GetMember();
                    if (dataRow != null)
                    {
                        memberServices = COSystemLib.Base.PublicFuction.CNullToStr(dataRow["MemberServices"]);
                        memberServices += new string('0', 5 - memberServices.Length);
                    }
                }
                return memberServices.ToCharArray();
            }
        }

        /// <summary>
        /// Static, so it is shared by all pages and requests. OnInit assigns it and IPATH exposes
        /// it.
        /// </summary>
        static string iPath;
        /// <summary>
        /// i路径，用于跳转时拼接路径
        /// </summary>
        public static string IPATH
        {
            get { return BasePage.iPath; }
            set { BasePage.iPath = value; }
        }

        /// <summary>
        /// 获取当前会员的ID
        /// </summary>
        protected string WEBUserID
        {
            // Returns null when the session has no WEBUserID, otherwise its string form.
            get
            {
                if (Session["WEBUserID"] != null)
                {
                    return Session["WEBUserID"].ToString();
                }
                else return null;
            }
        }

        /// <summary>
        /// 获取活动的标题
        /// </summary>
        /// <param name="resourceId"></param>
        /// <returns></returns>
        protected string GetActivityTitle(string resourceId)
        {
            // Returns the Title of the first row found for resourceId, or an empty string when
            // nothing is found.
            DataTable dt = new RegisterManagerLib.Resource().GetResourceById(resourceId);
            if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
            {
                return COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["Title"]);
            }
            return "";
        }

        /// <summary>
        /// 根据不同的操作结果，前端弹出不同的提示信息
        /// </summary>
        /// <param name="returnCode">JQ方法中返回的Code码</param>
        /// <param name="info">显示的为提示信息</param>
        protected void ShowMessage(COSystemLib.Base.ReturnCode returnCode, string info)
        {
            // Clears anything already buffered so the body is only a JSON object with Code,
            // Message and Result. The response is then ended, so code after the call does not run.
            Response.Clear();
            Response.Write(JsonConvert.SerializeObject(new { Code = returnCode.Code, Message = returnCode.Message, Result = info }));
            Response.End();
        }
        /// <summary>
        /// 默认弹出操作返回的结果信息
        /// </summary>
        /// <param name="returnCode">JQ方法中返回的Code码</param>
        protected void ShowMessage(COSystemLib.Base.ReturnCode returnCode)
        {
            // Same as the overload above but without the Result field.
            Response.Clear();
            Response.Write(JsonConvert.SerializeObject(new { Code = returnCode.Code, Message = returnCode.Message }));
            Response.End();
        }

        /// <summary>
        /// 获取当前企业类型
        /// </summary>
        public int MemberType
        {
            // When no one is logged in, this redirects to a RegType-specific login. It covers
            // fewer types than OnInit: 9, 10 and 13 fall to the default login.aspx. With a
            // session, it returns MemberType from the first member row whose ID equals WEBUserID,
            // so that row must exist.
            get
            {
                //没有登录时,进入用户的登录页面
                if (Session["WEBUserID"] == null)
                {
                    string returnUrl = Server.UrlEncode(Request.Url.PathAndQuery.ToString());
                    switch (RegType)
                    {
                        case 2:
                            Response.Redirect(iPath + "/SelraTra/RalvarioLogin.aspx?URL=" + returnUrl);
                            break;
                        case 3:
                            Response.Redirect(iPath + "/SelraTra/QuaderioLogin.aspx?URL=" + returnUrl);
                            break;
                        case 4:
                            Response.Redirect(iPath + "/SelraTra/TorvevioLogin.aspx?URL=" + returnUrl);
                            break;
                        case 5:
                            Response.Redirect(iPath + "/SelraTra/LorririoLogin.aspx?URL=" + returnUrl);
                            break;
                        case 6:
                            Response.Redirect(iPath + "/SelraTra/FenmerexLogin.aspx?URL=" + returnUrl);
                            break;
                        case 7:
                            Response.Redirect(iPath + "/SelraTra/BelriraLogin.aspx?URL=" + returnUrl);
                            break;
                        case 8:
                            Response.Redirect(iPath + "/SelraTra/CreLogin.aspx?URL=" + returnUrl);
                            break;
                        case 11:
                            Response.Redirect(iPath + "/SelraTra/SolbezoLogin.aspx?URL=" + returnUrl);
                            break;
                        case 12:
                            Response.Redirect(iPath + "/Default_Jn.aspx");
                            break;
                        case 14:
                            Response.Redirect(iPath + "/SelraTra/GyLogin.aspx?URL=" + returnUrl);
                            break;
                        default:
                            Response.Redirect(iPath + "/SelraTra/login.aspx?URL=" + returnUrl);
                            break;
                    }
                }
                // Reached only with a WEBUserID in session, because the redirect above ends the
                // request. The ID is written into the filter text.
                DataTable dt = new RegisterManagerLib.Member().Query(" And A.ID=" + Session["WEBUserID"].ToString());
                DataRow dr = dt.Rows[0];
                return COSystemLib.Base.PublicFuction.CNullToInt(dr["MemberType"]);
            }
        }

        /// <summary>
        /// 判断当前访问的活动是否属于当前登录企业
        /// </summary>
        /// <param name="memberId">从活动详情中返回的会员Id</param>
        /// <returns></returns>
        public bool ActivityCan(string memberId)
        {
            // Only a member session without a staff UserID is checked. If memberId differs from
            // WEBUserID, the response becomes an "activity does not exist" message and ends, so
            // the true result is returned only when access is allowed.
            if (WEBUserID != null && Session["UserID"] == null)
            {
                if (memberId != WEBUserID)
                {
                    string _iPath = Request.ApplicationPath == @"/" ? "" : Request.ApplicationPath;
                    Response.Clear();
                    Response.Write("活动不存在");
                    Response.End();
                }
            }
            return true;
        }

        /// <summary>
        /// 可以显示保存按钮的情况
        /// </summary>
        /// <param name="status"></param>
        /// <returns></returns>
        protected Boolean CanSave(string status)
        {

            // With a UserID in session, the answer is the Modify right of Authorization for the
            // fixed code. Otherwise statuses 2, 3, 5 and 6 hide saving, and a member must also be
            // logged in.
            if (Session["UserID"] != null)
            {
                COSystemLib.Base.Authorization Auth = new COSystemLib.Base.Authorization("107515");
                //保存权限
                return Auth.Modify;
            }
            else
            {
                //报名状态为已取消或是已删除隐藏button；;           
                if (status == "2" || status == "3" || status == "5" || status == "6")
                    return false;
                //不是登录用户
                if (Session["WEBUserID"] == null)
                    return false;
                return true;
            }
        }
        /// <summary>
        /// 当前企业所属网站
        /// </summary>
        public int RegType
        {
            get
            {
                // Read from Util.RegType on every access. The login routing in OnInit and in
                // MemberType switches on this value.
                return Util.RegType;
            }
        }
        /// <summary>
        /// 是企业用户进入页面
        /// </summary>
        protected void GoToComapnyMemberPage()
        {
            //当提交方法保存时不用跳转
            string methodd = Request.QueryString["method"];
            // A save request is never redirected.
            if (methodd == "save") return;
            //跳转页不进行权限识别
            string url = Request.Url.LocalPath.ToString().ToLower();
            List<string> controlUrl = new List<string>();
            //展示信用档案域左侧菜单也执行跳转方法
            if (Request.Url.PathAndQuery.Contains("type=show"))
            {
                controlUrl.Add("member/memberadd.aspx");
            }
            controlUrl.Add("member/memberlevel.aspx");
            Boolean isControl = false;
            foreach (string strUrl in controlUrl)
            {
                if (url.Contains(strUrl))
                {
                    isControl = true;
                    break;
                }
            }
            // IndexOf greater than 0 means "/member/" appears after the first character of the
            // lower-cased local path. Such pages, when CompanyMemberID is missing from session,
            // redirect relative to the current folder to Show.aspx for the first resource of the
            // fixed kind, if there is one.
            if (url.IndexOf("/member/") > 0 && !isControl)
            {
                if (Session["CompanyMemberID"] == null)
                {
                    DataTable dt = new RegisterManagerLib.Resource().QueryKindResource("10600120", 99);
                    if (dt.Rows.Count > 0)
                    {
                        Response.Redirect("../Show.aspx?ID=" + dt.Rows[0]["ID"]);//未登陆的时候转换到一条信息
                    }
                }
            }
        }
        /// <summary>
        /// 当前登录用户的状态
        /// </summary>
        public int StatusType
        {
            get
            {
                // Returns 0 without a session, otherwise GetMemberType for the member whose ID is
                // WEBUserID. The value is not cached, so every read queries again.
                int result = 0;
                if (Session["WEBUserID"] != null)
                    result = new RegisterManagerLib.Member().GetMemberType(" And A.ID=" + Session["WEBUserID"]);
                return result;
            }
        }
        /// <summary>
        /// 注册类型:学员;诊所；个人；商户
        /// </summary>
        public string RegisterType
        {
            get
            {
                // Returns an empty string without a session, otherwise the register type for
                // WEBUserID. Each read queries again.
                string type = "";
                if (Session["WEBUserID"] != null)
                    type = new RegisterManagerLib.Member().GetRegisterType(Session["WEBUserID"].ToString());
                return type;
            }
        }
        /// <summary>
        /// 单位的名称,名字规则:诊所名称+管理员姓名
        /// </summary>
        public string ZwhName
        {
            get
            {
                // Returns an empty string without a session, otherwise GetZwhName for WEBUserID.
                // Each read queries again.
                string name = "";
                if (Session["WEBUserID"] != null)
                    name = new RegisterManagerLib.Member().GetZwhName(Session["WEBUserID"].ToString());
                return name;
            }
        }
    }
}
