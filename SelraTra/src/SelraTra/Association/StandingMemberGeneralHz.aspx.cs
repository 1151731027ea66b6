/*
 * Serves a variant of the general recommendation page. A first request with method=save runs
 * Register_CompanyMemberRecommen_GeneralSaveHz and returns its ReturnCode as JSON. Any other first
 * request exposes the company record as JSON together with its RegisterType and raw MemberType.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using COSystemLib;
using COSystemLib.Base;

namespace SelraTra.Association
{    
    public partial class StandingMemberGeneralHz : global::SelraTra.Common.BasePage
    {
        protected string JsonCompany = "[]";
        protected int GState = 6;
        private COSystemLib.Ado.SystemParamValue bllP = new  COSystemLib.Ado.SystemParamValue();

        protected string RegisterType = "";
        /// <summary>
        /// Raw MemberType of the company record, handed to the markup. This page works out no
        /// GState from it.
        /// </summary>
        protected string CMemberType = "";
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                if (Request.QueryString["method"] == "save")
                {
                    Save();
                }
                else
                {
                    RegisterManager.CompanyMember.CompanyMember com = new RegisterManager.CompanyMember.CompanyMember();
                    // The company record is looked up by the WEBUserID that the page exposes for
                    // the signed-in member.
                    DataTable dt = com.GetCompanyMember(WEBUserID);
                    JsonCompany = Newtonsoft.Json.JsonConvert.SerializeObject(dt);
                    RegisterType = PublicFuction.CNullToStr(dt.Rows[0]["RegisterType"]);
                    CMemberType = PublicFuction.CNullToStr(dt.Rows[0]["MemberType"]);
                }
            }
        }

        private void Save()
        {
            int memberType = PublicFuction.CNullToInt((Request["MemberType"]));//会员类型
            // StatusID and MemberType are read from the request; the conversion helpers turn
            // missing values into numbers before the procedure call.
            long statusId = PublicFuction.CNullToInt64(Request["StatusID"]);
            COSystemLib.Base.ReturnCode retCode = GeneralSave(statusId,memberType);
            Response.Clear();
            Response.Write(Newtonsoft.Json.JsonConvert.SerializeObject(retCode));
            Response.End();
        }
        public COSystemLib.Base.ReturnCode GeneralSave(long statusID,int memberType)
        {
            COSystemLib.Base.ParameterList list = new COSystemLib.Base.ParameterList();
            // @ErrMsg is parameter 0, which GeneralSave reads back as the summary.
            list.addParameter("@ErrMsg", System.Data.SqlDbType.NVarChar, 100);
            list.addParameter("@StatusID", System.Data.SqlDbType.BigInt, 8, statusID);
            list.addParameter("@MemberType", System.Data.SqlDbType.Int, 4, memberType);

            COSystemLib.Base.ReturnCode code = COSystemLib.DataSource.RunProc("Register_CompanyMemberRecommen_GeneralSaveHz", list);
            // For return codes up to 9010, Summary takes the @ErrMsg text from the procedure.
            if (code.Code <= 9010)
                code.Summary = list.getParameter(0).Value.ToString();

            return code;
        }
    }
}
