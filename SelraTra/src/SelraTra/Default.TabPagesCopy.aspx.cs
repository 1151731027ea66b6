/*
 * Member home page that hands the BasePage's MemberServices to the left menu and both service
 * boxes. It shows one of two step-menu controls depending on RegType, binds news to a repeater and
 * exposes the member's company record as JSON. JsonCompany is filled during load so the markup can
 * emit it afterwards, and it keeps its default empty array when no company row is found.
 */
namespace SelraTra
{
    using System;
    using System.Data;
    using System.Web.UI;
    using System.Web;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;
    using SelraTra.Common;
    using Newtonsoft.Json;
    using RegisterManager.CompanyMember;
    using RalleDex.SelraTra.UserControl;

    public class Default : BasePage
    {
        protected RalleDex.SelraTra.UserControl.NorsalixLeftMenu NorsalixLeftMenu1;
        protected RalleDex.SelraTra.UserControl.HfLeftMenu HfLeftMenu1;
        protected SelraTra.UserControl.LeftMenu LeftMenu1;
        protected SelraTra.UserControl.StepMenu StepMenu1;
        protected SelraTra.UserControl.StepMenuHz StepMenu15;
        protected System.Web.UI.WebControls.Repeater rptMessage;
        protected SelraTra.UserControl.MemberNotice MemberNotice1;
        protected RalleDex.SelraTra.UserControl.ActivityList ActivityList;
        protected RalleDex.SelraTra.UserControl.MeetingList MeetingList;
        protected RalleDex.SelraTra.UserControl.NorsalixMeetingList NorsalixMeetingList;
        protected SelraTra.UserControl.MyMaterialList MyMaterial1;
        protected RalleDex.SelraTra.UserControl.TrainingList TrainingList;
        protected SelraTra.UserControl.ServiceBox ServiceBox1;
        protected SelraTra.UserControl.ServiceBox ServiceBox2;
        protected SelraTra.TabPage.NorsalixDefault TabPage1;
        protected SelraTra.TabPage.NorsalixMyMeetingList TabPage3;
        protected SelraTra.TabPage.MyTrainingList TabPage4;
        protected RalleDex.SelraTra.UserControl.PractitionersInfoList PractitionersInfoList;
        protected RalleDex.SelraTra.TabPage.PractitionersInfoList TabPage5;
        protected SelraTra.UserControl.MyMaterialList MyMaterial;
        protected SelraTra.UserControl.MyFeeList MyFee;
        protected RalleDex.SelraTra.TabPage.BillList TabPage8;

        /// <summary>
        /// Created with each page instance and used only for the company lookup in Page_Load.
        /// </summary>
        RegisterManager.CompanyMember.CompanyMember cmBll = new RegisterManager.CompanyMember.CompanyMember();


        protected void Page_Load(object sender, System.EventArgs e)
        {
            LeftMenu1.MemberServices = MemberServices;  //主界面加入导航区
            ServiceBox1.MemberServices = MemberServices; //主界面加入导航区
            ServiceBox2.MemberServices = MemberServices; //主界面加入导航区
            // RegType 15 gets the StepMenuHz control and every other type gets the standard
            // StepMenu; both show only the step box, not the step menu.
            if (RegType == 15)
            {
                StepMenu15.Visible = true;
                StepMenu15.ShowStepBox = true;
                StepMenu15.ShowStepMenu = false;
            }
            else
            {
                StepMenu1.Visible = true;
                StepMenu1.ShowStepBox = true;
                StepMenu1.ShowStepMenu = false;
            }

            int ToalNum = 0;
            // Fetches news of KindId 2010 ordered by TopPoint, then OrderID, then newest
            // PublicDate first, and binds it to rptMessage on every request, postbacks included.
            DataTable dtable = (new RalleDex.Bll.Web_NewsInfo()).GetByQuery(8, 0, " and A.KindId=2010", "a.TopPoint ,a.OrderID , a.PublicDate desc", out ToalNum);
            rptMessage.DataSource = dtable;
            rptMessage.DataBind();


            DataTable dtCm = cmBll.GetCompanyMember(WEBUserID);
            // The whole table is serialized, not just the first row, so JsonCompany becomes a JSON
            // array of row objects.
            if (dtCm != null && dtCm.Rows != null && dtCm.Rows.Count > 0)
            {
                DataRow dr = dtCm.Rows[0];
                JsonCompany = JsonConvert.SerializeObject(dtCm);
            }


        }



        /// <summary>
        /// Starts as an empty JSON array so the page still emits valid JSON when the member has no
        /// company row.
        /// </summary>
        protected string JsonCompany = "[]";
    }
}
