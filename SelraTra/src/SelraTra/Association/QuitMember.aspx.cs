/*
 * Lets the signed-in user withdraw one of their memberships. On a normal request, InitData finds
 * the record for the typeId in the query string and stores its ID and type in hidden fields. A
 * later post with method=save sends typeId, id and remark back to Save, which acts only if that id
 * is among the current user's own records and answers with the result as JSON. Type 1 goes through
 * CompanyMember and CompanyMember_Status, and types 5 and 6 go through the recommendation records
 * filtered by MemberType.
 */
using System;
using System.Linq;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using COSystemLib.Base;
using System.Data;
using Newtonsoft.Json;
using RegisterManager.CompanyMember;

namespace SelraTra.Association
{
    public class QuitMember : Common.BasePage
    {
        protected HtmlHead Head1;
        protected HtmlForm form1;
        protected HtmlInputHidden hidId;
        protected HtmlInputHidden hidType;
        protected HtmlTextArea txtRemark;
        protected HtmlInputButton btnSave;
        RegisterManager.CompanyMember.CompanyMember cmBll = new RegisterManager.CompanyMember.CompanyMember();
        RegisterManager.CompanyMember.CompanyMemberRecommen cmrBll = new CompanyMemberRecommen();
        protected void Page_Load(object sender, EventArgs e)
        {
            string method = Request.Form["method"];
            if (method == "save")
            {
                Save();
            }
            else
            {
                InitData();
            }
        }

        /// <summary>
        /// Leaves result null, and so sends Code -1, when typeId is empty, is not 1, 5 or 6, or the
        /// posted id is not found among WEBUserID's rows.
        /// </summary>
        private void Save()
        {
            string typeId = Request.Form["typeId"];
            ReturnCode result = null;
            if (!string.IsNullOrEmpty(typeId))
            {
                string id = Request.Form["id"];
                string remark = Request.Form["remark"];
                DataTable own;
                switch (typeId)
                {
                    case "1":
                        own = cmBll.GetCompanyMember(WEBUserID);
                        // Checks that the posted id is one of this user's StatusID values before
                        // quitting, so an id from another member's record is not acted on.
                        if (own != null && own.Rows.Cast<DataRow>().Any(r => COSystemLib.Base.PublicFuction.CNullToStr(r["StatusID"]) == id))
                            result = new CompanyMember_Status().QuitMember(id, remark);
                        break;
                    case "5":
                    case "6":
                        own = cmrBll.GetRecommenByMemberID(WEBUserID);
                        // typeId can only be 5 or 6 here, so the filter is MemberType=5 or
                        // MemberType=6, and the id must also match the ID of one of those rows.
                        if (own != null && own.Select("MemberType=" + typeId).Any(r => COSystemLib.Base.PublicFuction.CNullToStr(r["ID"]) == id))
                            result = cmrBll.QuitMember(id, remark);
                        break;
                    default: break;
                }
            }
            result = (result == null) ? new ReturnCode() { Code = -1 } : result;
            // Clearing first and calling Response.End afterwards means the reply holds only the
            // JSON, with none of the page markup.
            Response.Clear();
            Response.Write(JsonConvert.SerializeObject(result));
            Response.End();
        }

        /// <summary>
        /// Takes the first matching record only; when none exists, the hidden fields are left
        /// unchanged.
        /// </summary>
        private void InitData()
        {
            string typeId = Request.QueryString["typeId"];
            if (!string.IsNullOrEmpty(typeId))
            {
                DataTable dt = null;
                DataRow row;
                switch (typeId)
                {
                    case "1":
                        dt = cmBll.GetCompanyMember(WEBUserID);
                        if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
                        {
                            row = dt.Rows[0];
                            hidId.Value = COSystemLib.Base.PublicFuction.CNullToStr(row["StatusID"]);
                            hidType.Value = "1";
                        }
                        break;
                    case "5":
                    case "6":
                        dt = cmrBll.GetRecommenByMemberID(WEBUserID);
                        if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
                        {
                            DataRow[] rows = dt.Select("MemberType=" + typeId);
                            if (rows != null && rows.Count() > 0)
                            {
                                row = rows[0];
                                hidId.Value = COSystemLib.Base.PublicFuction.CNullToStr(row["ID"]);
                                hidType.Value = COSystemLib.Base.PublicFuction.CNullToStr(row["MemberType"]);
                            }
                        }
                        break;
                    default: break;
                }
            }
        }

    }
}
