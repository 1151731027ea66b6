/*
 * Shows one material's details and the current member's orders for it, and deletes an order when
 * the page is posted with method=del. The delete path first checks that the order exists and
 * belongs to the current user, then answers with JSON. Otherwise the query id loads the material
 * into the spans, image and limitDate, and list receives this member's orders for that material.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Data;
using COSystemLib.Ado;
using COSystemLib.Base;
using Newtonsoft.Json;
using RegisterManager.CompanyMember;
namespace SelraTra.Material
{
    public class MaterialDetail : SelraTra.Common.BasePage
    {
        protected SelraTra.UserControl.LeftMenu LeftMenu1;
        protected HtmlImage mPic;
        protected HtmlGenericControl hTitle;
        protected HtmlGenericControl spanMaterialName;
        protected HtmlGenericControl spanUnitPrice;
        protected HtmlGenericControl spanPostage;
        protected HtmlGenericControl spanMailType;
        protected HtmlGenericControl mailRemark;
        protected string BackUrl
        {
            // Every read queries the system parameter again.
            get
            {
                SystemParamValue bllSystemParamValue = new SystemParamValue();
                return bllSystemParamValue.GetBackWebUrl();
            }
        }
        protected string detail = null;
        protected string id = null;
        protected void Page_Load(object sender, EventArgs e)
        {
             // Passes the base page's member services to the menu control.
             this.LeftMenu1.MemberServices = MemberServices;
            MaterialOrder bllMaterialOrder = new MaterialOrder();
            string method = Request.Form["method"];
            if (method == "del")
            {
                id = Request.Form["id"];
                DataTable order = bllMaterialOrder.GetMaterialOrderBookByID(id);
                // A missing order, or one owned by another member, gets the not-found text. The
                // return makes sure DelBook is never reached on this path.
                if (order == null || order.Rows == null || order.Rows.Count == 0 || PublicFuction.CNullToStr(order.Rows[0]["MemberID"]) != WEBUserID)
                {
                    Response.Clear();
                    Response.Write("订单不存在！");
                    Response.End();
                    return;
                }
                ReturnCode resultCode = bllMaterialOrder.DelBook(id);
                Response.Clear();
                Response.Write(JsonConvert.SerializeObject(new
                {
                    code = resultCode.Code,
                    message = resultCode.Message
                }));
                Response.End();
            }
            else
            {
                id = Request.QueryString["id"];
                DataTable data = bllMaterialOrder.GetMaterialByID(id);
                if (data != null && data.Rows != null && data.Rows.Count > 0)
                {
                    DataRow dr = data.Rows[0];

                    // Stays DateTime.MaxValue when the material row is missing.
                    limitDate = (PublicFuction.CNullToDate(dr["LimitDate"]));
                    // Prefixes every src attribute in the remark HTML with BackUrl, so
                    // src="/img/a.png" becomes src="<BackUrl>/img/a.png".
                    detail = PublicFuction.CNullToStr(dr["Remark"]).Replace("src=\"", "src=\"" + BackUrl);
                    spanMaterialName.InnerText = PublicFuction.CNullToStr(dr["MaterialName"]);
                    spanPostage.InnerText = PublicFuction.CNullToStr(dr["Postage"]);
                    spanUnitPrice.InnerText = PublicFuction.CNullToStr(dr["UnitPrice"]);
                    // The file URL is appended to the Src already set in the markup; an unknown
                    // file ID appends "".
                    mPic.Src = mPic.Src + GetFile(PublicFuction.CNullToStr(dr["Attachment"]));
                    mailRemark.InnerHtml = PublicFunction.ToHtml(PublicFuction.CNullToStr(dr["MailRemark"]));
                    hTitle.InnerText = PublicFuction.CNullToStr(dr["MaterialTitle"]);
                    // MailType 1 shows postage as charged "每笔" (per order); any other value shows
                    // "每本" (per copy).
                    spanMailType.InnerText = PublicFuction.CNullToInt(dr["MailType"]) == 1 ? "每笔" : "每本";
                }
                // Loaded even when the material is not found, so the order list still shows.
                list = bllMaterialOrder.GetMaterialOrderBooks(id, WEBUserID);
            }
        }
        protected DataTable list = null;
        protected DateTime limitDate = DateTime.MaxValue;
        protected string fileSrc = "";
        /// <summary>
        /// Converts the stored ID to Int64 and returns the URL column of the first matching file,
        /// or "" when none exists.
        /// </summary>
        protected string GetFile(string fileID)
        {
            SystemFile file = new SystemFile();
            DataTable dt = file.QueryFile(PublicFuction.CNullToInt64(fileID));
            if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
            {
                string url = PublicFuction.CNullToStr(dt.Rows[0]["URL"]);
                return url;
            }
            return "";
        }
    }
}
