/*
 * Serves the general recommendation page. A first request with method=save runs GeneralSave and
 * writes its ReturnCode as JSON. Any other first request exposes the member's company record as
 * JSON, its RegisterType, and GState, which chooses the recommendation form to show.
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
    public partial class StandingMemberGeneral : global::SelraTra.Common.BasePage
    {
        protected string JsonCompany = "[]";
        /// <summary>
        /// Starts at 6, but every non-save first load sets it again from the member type and the
        /// opening flags.
        /// </summary>
        protected int GState = 6;
        private COSystemLib.Ado.SystemParamValue bllP = new  COSystemLib.Ado.SystemParamValue();

        protected string RegisterType = "";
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
                    DataTable dt = com.GetCompanyMember(WEBUserID);
                    JsonCompany = Newtonsoft.Json.JsonConvert.SerializeObject(dt);
                    RegisterType = PublicFuction.CNullToStr(dt.Rows[0]["RegisterType"]);

                    // Opening flags from system parameters 2000 and 2002; any positive value
                    // counts as open.
                    int openRecommendState1 =PublicFuction.CNullToInt(bllP.GetParamValue(2000, 1));
                    int openRecommendState2 = PublicFuction.CNullToInt(bllP.GetParamValue(2002, 1));
                    string memberType = PublicFuction.CNullToStr(dt.Rows[0]["MemberType"]);

                    //申请会员类型 2联席理事 5理事 6常务理事
                    if (memberType == "2" && openRecommendState1 > 0)
                    {
                        // For example, type "2" with parameter 2000 set to 1 gives 5. Type "5"
                        // with parameter 2002 set to 0 gives 0, because it falls to the last
                        // branch.
                        GState = 5;
                    }
                    else if(memberType == "5" && openRecommendState2 > 0)
                    {
                        GState = 6;//6 常务理事推荐表
                    }
                    else
                    {
                        GState = 0;//非推荐会员
                    }
                }
            }
        }

        private void Save()
        {
            int memberType = PublicFuction.CNullToInt((Request["MemberType"]));//会员类型
            long statusId = PublicFuction.CNullToInt64(Request["StatusID"]);
            COSystemLib.Base.ReturnCode retCode = GeneralSave(statusId,memberType);
            // The response is cleared and ended, so only the JSON reaches the client.
            Response.Clear();
            Response.Write(Newtonsoft.Json.JsonConvert.SerializeObject(retCode));
            Response.End();
        }
        public COSystemLib.Base.ReturnCode GeneralSave(long statusID,int memberType)
        {
            COSystemLib.Base.ParameterList list = new COSystemLib.Base.ParameterList();
            // @ErrMsg is added first, so getParameter(0) below reads it.
            list.addParameter("@ErrMsg", System.Data.SqlDbType.NVarChar, 100);
            list.addParameter("@StatusID", System.Data.SqlDbType.BigInt, 8, statusID);
            list.addParameter("@MemberType", System.Data.SqlDbType.Int, 4, memberType);

            COSystemLib.Base.ReturnCode code = COSystemLib.DataSource.RunProc("Register_CompanyMemberRecommen_GeneralSave", list);
            // For codes up to 9010, Summary is replaced by the procedure's @ErrMsg output text.
            if (code.Code <= 9010)
                code.Summary = list.getParameter(0).Value.ToString();

            return code;
        }
    }
}
