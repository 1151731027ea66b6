/*
 * Serves the registration page for a third-party audit body's business record, for a logged-in
 * member or, with isAdmin=1, for an administrator. OnInit decides whether the base page's
 * permission check runs. Page_Load reads the query string, picks the user ID, hides the site
 * chrome in admin mode and calls InitData. InitData loads the record into row, sets isGet, canSave
 * and the hidden ID, and loads the province table. The markup then reads values through GetValue,
 * GetDateValue and GetSelValue, which return an empty string while no record is loaded.
 */
using System;
using System.Data;

using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using RegisterManager.CompanyMember;
using COSystemLib.Base;
using COSystemLib.Ado;
using Newtonsoft.Json;
using System.Web.Services;
using SelraTra.Common;

namespace SelraTra.ThirdParty
{
    /// <summary>
    /// 第三方审核机构企业注册申请
    /// </summary>
    public class HzThirdPartyBusiness : BasePage
    {
        CompanyMember cmBll = new CompanyMember();
        CompanyThirdParty thirdBll = new CompanyThirdParty();
        protected DataTable proTable = null;
        protected DataRow row;
        protected string isback;
        protected string view;
        protected string isAdmin;
        /// <summary>
        /// Starts true and is overwritten only when InitData accepts a record, so a page with no
        /// loaded record stays editable.
        /// </summary>
        protected bool canSave = true;//可否保存（该项表单可编辑）
        /// <summary>
        /// Set together with row in InitData; the value helpers read row only when this is true.
        /// </summary>
        bool isGet = false;
        string id = null;
        protected global::SelraTra.UserControl.LeftMenu LeftMenu;
        protected HtmlInputHidden hidID;
        /// <summary>
        /// base.OnInit, which runs the permission check, is called in two cases: in admin mode
        /// without an admin session, or when there is no admin session and the request is not a
        /// postFile request from a logged-in member.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            string requestType = Request.QueryString["method"];
            if (Request.QueryString["isAdmin"] == "1")
            {
                if (Session["UserID"] == null)//用来检查是否管理员登录
                {
                    base.OnInit(e);
                    // Returning here keeps the code below from calling base.OnInit a second time.
                    return;
                }
            }
            if (requestType != "postFile" || Session["WEBUserID"] == null)
            {//已登录会员回传附件不需再验证登录
                if (Session["UserID"] == null)
                {
                    base.OnInit(e);//正常情况下调用基础父类的OnInit验证权限
                }
            }

        }
        protected void Page_Load(object sender, EventArgs e)
        {
            //1.读取URL中参数
            view = Request.QueryString["view"];
            isAdmin = Request.QueryString["isAdmin"];
            string requestType = Request.QueryString["method"];
            string userID = string.Empty;
            // The member session ID takes precedence over the admin one when both exist.
            if (Session["WEBUserID"] != null)
            {
                userID = Session["WEBUserID"].ToString();
            }
            else if (Session["UserID"] != null)
            {
                userID = Session["UserID"].ToString();
            }

            if (isAdmin == "1")
            {
                LeftMenu.Visible = false;
                ((NorsalixMasterPage)Master).siteTop1.Visible = false;
                ((NorsalixMasterPage)Master).divTop.Visible = false;
                ((NorsalixMasterPage)Master).pagelink.Visible = false;

            }
            // Any exception from assigning the menu's services is swallowed, so the page still
            // goes on to InitData.
            if (isAdmin != "1")
            {
                try
                {
                    LeftMenu.MemberServices = MemberServices;
                }
                catch (Exception)
                {
                    //不做任何操作
                }
            }
            InitData(userID);
        }



        /// <summary>
        /// 读取原始表单数据
        /// </summary>
        private void InitData(string userID)
        {
            id = Request.QueryString["ID"];//公司ID
            // In admin mode the ID comes from the posted form rather than the query string.
            if (Request.QueryString["isAdmin"] == "1")
                id = Request.Form["ID"];
            DataTable dt = thirdBll.GetThirdPartyBusinessByID(id);//根据企业ID
            // A record is accepted only when an admin session exists or its MemberID equals
            // userID; e.g. member 42 requesting a record with MemberID 17 gets no row, so isGet
            // stays false and the form renders empty.
            if (dt != null && dt.Rows != null && dt.Rows.Count > 0 && (Session["UserID"] != null || PublicFuction.CNullToStr(dt.Rows[0]["MemberID"]) == userID))//会员只看本会员的业务备案
            {
                row = dt.Rows[0];
                isGet = true;
                id = PublicFuction.CNullToStr(row["ID"]);
                // CanSave must run after row is set, because its member branch reads
                // row["status"].
                canSave = CanSave;          //判断是否可保存，第三方声明，提交后不能修改
                hidID.Value = id;
            }
            proTable = cmBll.GetProvincesHz();


        }



        /// <summary>
        /// 可否保存(注册单位提交后不可再保存)
        /// </summary>
        public bool CanSave
        {
            get
            {

                // Admins may edit whenever their Authorization for this code grants Modify,
                // whatever the record's status.
                if (Session["UserID"] != null)//管理员
                {//有修改权限可编辑
                    COSystemLib.Base.Authorization entity = new COSystemLib.Base.Authorization("105510");
                    return entity.Modify;
                }
                else
                {
                    string status = PublicFuction.CNullToStr(row["status"]);
                    // e.g. status "1" gives false; status "0" with a member session gives true.
                    return (status != "1" && WEBUserID != null);
                }
            }
        }

        /// <summary>
        /// row["colName"]转String+空处理
        /// </summary>
        /// <param name="colName">row["colName"]</param>
        /// <returns></returns>
        protected string GetDateValue(string colName)
        {
            // Null or empty values return "" instead of going to the date formatter.
            if (isGet)
            {
                if (row != null)
                {
                    string val = PublicFuction.CNullToStr(row[colName]);
                    if (string.IsNullOrEmpty(val))
                    {
                        return "";
                    }
                    return PublicFuction.CNullToDateString(row[colName]);
                }
            }
            return "";
        }

        /// <summary>
        /// row["colName"]转String+空处理
        /// </summary>
        /// <param name="colName">row["colName"]</param>
        /// <returns></returns>
        protected string GetValue(string colName)
        {
            // With no record loaded, CompanyName falls back to the WorkCompany of the member found
            // by the WEBUserID session, so a new application starts with the company filled in;
            // every other column returns "".
            if (isGet)
            {
                if (row != null)
                {
                    return PublicFuction.CNullToStr(row[colName]);
                }
                else if (colName == "CompanyName")
                {
                    DataTable dt = new RegisterManagerLib.Member().Query(" And A.ID=" + Session["WEBUserID"]);
                    if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
                    {
                        return PublicFuction.CNullToStr(dt.Rows[0]["WorkCompany"]);
                    }
                }
            }
            else if (colName == "CompanyName")
            {
                DataTable dt = new RegisterManagerLib.Member().Query(" And A.ID=" + Session["WEBUserID"]);
                if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
                {
                    return PublicFuction.CNullToStr(dt.Rows[0]["WorkCompany"]);
                }
            }
            return "";
        }

        /// <summary>
        /// select赋值
        /// </summary>
        /// <param name="colName">字段</param>
        /// <param name="val">值</param>
        /// <returns></returns>
        protected string GetSelValue(string colName, string val)
        {
            // e.g. a stored value "3" with val "3" gives selected="selected" and with val "4"
            // gives ""; with no record, the option whose value is empty is selected as the
            // default.
            if (isGet)
            {
                if (row != null)
                {
                    string data = PublicFuction.CNullToStr(row[colName]);
                    if (data == val) return "selected=\"selected\"";
                }
            }
            else
            {
                if (string.IsNullOrEmpty(val)) //默认
                    return "selected=\"selected\"";
            }
            return "";
        }


    }
}
