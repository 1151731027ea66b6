/*
 * Lists the signed-in web user's invoices in two repeaters: one for invoices tied to meeting
 * registrations and one for invoices tied to training-class registrations. A system parameter
 * decides how each row's download cell is built. It is either a direct link to the stored invoice
 * URL or a client script call with a system_file ID. Both queries share that computed column, so
 * the markup reads the same abillurl field in either list.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace SelraTra.Meeting
{
    public partial class BillList:SelraTra.Common.BasePage
    {
        private COSystemLib.Ado.SystemParamValue pBll = new COSystemLib.Ado.SystemParamValue();
        protected void Page_Load(object sender, EventArgs e)
        {
            // Data is bound only on the first load, so postbacks rely on the repeaters' view state
            // instead of querying again.
            if (!this.Page.IsPostBack)
            {
                bindData();
            }
        }

        /// <summary>
        /// Default display text for the markup; this code never reassigns these fields.
        /// </summary>
        protected string sorce = "无";
        protected string rank = "无";
        protected string rank2 = "无";


        private void bindData()
        {
            string sParam = "";
            // Only the first matching row is read; a null or empty table leaves sParam empty,
            // which selects the direct URL link.
            DataTable pDt = pBll.queryParam(" and  ParamTypeID='10403015' and  ParamValueID=14 ");
            if (pDt != null && pDt.Rows.Count > 0)
                sParam = COSystemLib.Base.PublicFuction.CNullToStr(pDt.Rows[0]["ParamValue"]);
            string sFileDown = @" ,case   when Invoice.BillState =2  and isnull(Invoice.billurl,'') <>''  then'<a href=""'+Invoice.billurl+'""  target=""view_window"">下载发票</a>'  else'发票尚未开具'  end abillurl";//发票下载路径
            // Mode "2" needs a joined system_file row, so an invoice without a matching
            // ImageFileID shows the not-issued text even when BillState is 2.
            if (sParam == "2")
                sFileDown = @" ,case   when Invoice.BillState =2  and isnull(sfile.ID,0) <>0  then '<a href=""#"" onclick=""_File.DownloadNew('+convert(nvarchar(20),sfile.ID)+')"">下载发票</a>'  else '发票尚未开具'  end abillurl";
            // The session value goes through a 64-bit integer conversion before it is placed in
            // both queries' member filter.
            string sUserID = COSystemLib.Base.PublicFuction.CNullToInt64(Session["WEBUserID"]).ToString();
            // Meeting invoices have a Kind of null or 0 and are reached through the meeting
            // registration tables.
            string msql = @"select  case Invoice.BillType when 1 then'增值税专用发票' else '增值税普通发票' end BillTypeName,
case Invoice.BillState when 2 then'已发送' when 1 then'已选择'when 3 then'发送失败' else '未选择' end BillStateName,
Invoice.*,a1.companyname,W.Title
" + sFileDown + @"
from register_Invoice Invoice   
Left
join Register_Meeting_MemberRegister a on a.id = Invoice.Registerid
Left
join Register_Member b on a.MemberID = b.ID
LEFT
join Register_CompanyMember a1 on a.MemberID = a1.MemberID
Left
join Register_Meeting_MemberRegisterTrainingClass g on a.ID = g.MemberRegisterID
Left Join Register_Meeting_TrainingClass f on g.TrainingClassID = f.ID
Left join WEB_Resource W on W.ID = f.ResourceID
Left Join system_file sfile on Invoice.ImageFileID=sfile.FileID
where 1 = 1 and isnull(Invoice.Kind,0)=0 and b.id = '" + sUserID + @"'";
            DataTable pDt1 = new DataTable();
            COSystemLib.DataSource.Query(msql, null, pDt1);
            rptIntegral.DataSource = pDt1;
            rptIntegral.DataBind();


            // Training invoices have a Kind of exactly 1 and are reached through the non-meeting
            // registration and training-class tables; the selected columns match the first query.
            msql = @"select  case Invoice.BillType when 1 then'增值税专用发票' else '增值税普通发票' end BillTypeName,
case Invoice.BillState when 2 then'已发送' when 1 then'已选择'when 3 then'发送失败' else '未选择' end BillStateName,
Invoice.*,a1.companyname,W.Title " + sFileDown + @"
from register_Invoice Invoice   
Left
join Register_MemberRegister a on a.id = Invoice.Registerid
Left
join Register_Member b on a.MemberID = b.ID
LEFT
join Register_CompanyMember a1 on a.MemberID = a1.MemberID
Left
join Register_MemberRegisterTrainingClass g on a.ID = g.MemberRegisterID
Left Join Register_TrainingClass f on g.TrainingClassID = f.ID
Left join WEB_Resource W on W.ID = f.ResourceID
Left Join system_file sfile on Invoice.ImageFileID=sfile.FileID
where 1 = 1 and Invoice.Kind=1 and b.id = '" + sUserID + @"'";
            pDt1 = new DataTable();
            COSystemLib.DataSource.Query(msql, null, pDt1);
            rptIntegral_training.DataSource = pDt1;
            rptIntegral_training.DataBind();
        }

        protected string GetCssStr(object oMemberID)
        {
            // Compares against the page's WEBUserID, so only the current member's row gets the
            // select class.
            if (COSystemLib.Base.PublicFuction.CNullToStr(oMemberID) == WEBUserID)
            {
                return " class='select' ";
            }
            return "";
        }
    }
}
