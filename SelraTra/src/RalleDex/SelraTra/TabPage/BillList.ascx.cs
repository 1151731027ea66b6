/*
 * User control that lists the logged-in member's invoices in two repeaters, bound only on the
 * first load. The first shows invoices whose Kind is 0 or null, joined through meeting
 * registrations, and the second shows Kind 1, joined through training registrations. Both queries
 * share one select list that turns BillType and BillState into display text and builds a download
 * link column. Session["WEBUserID"] must be set, since its ToString throws on a missing entry.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;

using COSystemLib.Ado;
using SelraTra.Common;

using RegisterManager.Activity;

namespace RalleDex.SelraTra.TabPage
{
    public class BillList : System.Web.UI.UserControl
    {
        /// <summary>
        /// Bound to the Kind 0 or null invoices.
        /// </summary>
        protected System.Web.UI.WebControls.Repeater rptIntegral;
        /// <summary>
        /// Bound to the Kind 1 invoices.
        /// </summary>
        protected System.Web.UI.WebControls.Repeater rptIntegral_training;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                bindData();

            }
        }
        private void bindData()
        {
            // BillType 1 gets one label and every other value the other. BillState 2, 1 and 3 each
            // get a label, and any other value, null included, gets the remaining label.
            string strSql1 = "select  case Invoice.BillType when 1 then'增值税专用发票' else '增值税普通发票' end BillTypeName,";
            strSql1 += "\r\ncase Invoice.BillState when 2 then'已发送' when 1 then'已选择'when 3 then'发送失败' else '未选择' end BillStateName,";
            strSql1 += "\r\nInvoice.*,a1.companyname,W.Title ,";
            // The link markup is built in SQL, and only for invoices with BillState 2 and a
            // non-empty billurl. All other invoices show placeholder text.
            strSql1 += "\r\ncase   when Invoice.BillState =2  and isnull(Invoice.billurl,'') <>''  then'<a href=\"'+Invoice.billurl+'\"  target=\"view_window\">下载发票</a>'  else'发票尚未开具'  end abillurl";
            strSql1 += "\r\n\r\nfrom register_Invoice Invoice   \r\nLeft";
            strSql1 += "\r\njoin Register_Meeting_MemberRegister a on a.id = Invoice.Registerid";
            strSql1 += "\r\nLeft";
            strSql1 += "\r\njoin Register_Member b on a.MemberID = b.ID\r\nLEFT";
            strSql1 += "\r\njoin Register_CompanyMember a1 on a.MemberID = a1.MemberID";
            strSql1 += "\r\nLeft";
            // Because the training-class joins are left joins, a registration with several classes
            // yields one invoice row per class.
            strSql1 += "\r\njoin Register_Meeting_MemberRegisterTrainingClass g on a.ID = g.MemberRegisterID";
            strSql1 += "\r\nLeft Join Register_Meeting_TrainingClass f on g.TrainingClassID = f.ID";
            strSql1 += "\r\nLeft join WEB_Resource W on W.ID = f.ResourceID";
            // isnull maps a null Kind to 0, so invoices without a Kind land in this list. Single
            // quotes in the session value are doubled before it is placed in the string.
            strSql1 += "\r\nwhere 1 = 1 and isnull(Invoice.Kind,0)=0 and b.id = '" + Session["WEBUserID"].ToString().Replace("'", "''") + "'";
            System.Data.DataTable dt1 = new System.Data.DataTable();
            COSystemLib.DataSource.Query(strSql1, null, dt1);
            rptIntegral.DataSource = dt1;
            rptIntegral.DataBind();


            //看培训报名
            strSql1 = "select  case Invoice.BillType when 1 then'增值税专用发票' else '增值税普通发票' end BillTypeName,";
            strSql1 += "\r\ncase Invoice.BillState when 2 then'已发送' when 1 then'已选择'when 3 then'发送失败' else '未选择' end BillStateName,";
            strSql1 += "\r\nInvoice.*,a1.companyname,W.Title ,";
            strSql1 += "\r\ncase   when Invoice.BillState =2  and isnull(Invoice.billurl,'') <>''  then'<a href=\"'+Invoice.billurl+'\"  target=\"view_window\">下载发票</a>'  else'发票尚未开具'  end abillurl";
            strSql1 += "\r\n\r\nfrom register_Invoice Invoice   \r\nLeft";
            // Differs from the first query only in its registration and training tables and its
            // Kind=1 filter. Invoices with any Kind other than 0, null or 1 appear in neither
            // list.
            strSql1 += "\r\njoin Register_MemberRegister a on a.id = Invoice.Registerid";
            strSql1 += "\r\nLeft";
            strSql1 += "\r\njoin Register_Member b on a.MemberID = b.ID\r\nLEFT";
            strSql1 += "\r\njoin Register_CompanyMember a1 on a.MemberID = a1.MemberID";
            strSql1 += "\r\nLeft";
            strSql1 += "\r\njoin Register_MemberRegisterTrainingClass g on a.ID = g.MemberRegisterID";
            strSql1 += "\r\nLeft Join Register_TrainingClass f on g.TrainingClassID = f.ID";
            strSql1 += "\r\nLeft join WEB_Resource W on W.ID = f.ResourceID";
            strSql1 += "\r\nwhere 1 = 1 and Invoice.Kind=1 and b.id = '" + Session["WEBUserID"].ToString().Replace("'", "''") + "'";
            // A fresh table is created so the first repeater keeps its own data source.
            dt1 = new System.Data.DataTable();
            COSystemLib.DataSource.Query(strSql1, null, dt1);
            rptIntegral_training.DataSource = dt1;
            rptIntegral_training.DataBind();
            
        }
    }
}
