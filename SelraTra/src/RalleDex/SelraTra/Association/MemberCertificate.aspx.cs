/*
 * Fills the labels of a member certificate from the member number in the request and the web user
 * in session. Two lookups of parameter type 10403015 run first. The row with value ID 0 sets cID,
 * which later switches the label format, and the row with value ID 3, if present, gives the root
 * for memberInfoUrl. The certificate row is read once and its columns are copied into the labels.
 * A second formatting pass overwrites some labels when cID is 14.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using COSystemLib.Ado;
using RegisterManager.CompanyMember;
using COSystemLib.Base;

namespace RalleDex.SelraTra.Association
{
    public class MemberCertificate : System.Web.UI.Page
    {
        SystemParamValue pBll = new SystemParamValue();
        protected string cID = "";
        protected string memberInfoUrl = "";
        protected Label MemberName;
        protected Label MemberNo;
        protected Label MemberType;
        protected Label MemberDate;
        protected Label effectiveDate;

        protected void Page_Load(object sender, EventArgs e)
        {
            //查询单位会员显示名称，参数设置中的键值为0
            DataTable dataTable = pBll.queryParam(" and  ParamTypeID='10403015' and  ParamValueID=0 ");
            // The first row is indexed directly, so the page fails when no parameter row with
            // value ID 0 exists.
            cID = dataTable.Rows[0]["ParamValue"].ToString();
            string urlRoot = "";
            //查询是否存在个人会员
            DataTable personalTable = pBll.queryParam(" and ParamTypeID='10403015' and ParamValueID in(3) ");
            // Without the value ID 3 row, urlRoot stays empty and memberInfoUrl becomes a path
            // from the site root.
            if (personalTable != null && personalTable.Rows.Count > 0)
            {
                urlRoot = personalTable.Rows[0]["ParamValue"].ToString();
            }

            string memberNumber = Request["memberNumber"];
            long uId = PublicFuction.CNullToInt64(Session["WebUserID"]);
            DataTable memTable = new CompanyMember().MemberCertificateInfo(memberNumber, uId);
            MemberNo.Text = memberNumber;
            MemberName.Text = memTable.Rows[0]["CompanyName"].ToString();
            MemberType.Text = memTable.Rows[0]["ParamValueName"].ToString();
            MemberDate.Text = memTable.Rows[0]["MemberDate"].ToString();
            //会员有效期--判断金额是否为零。
            effectiveDate.Text = memTable.Rows[0]["FeePrice"].ToString().Equals("0.00") ? "签注已过期待缴费" : (memTable.Rows[0]["FeeYear"].ToString() + "-12");

            memberInfoUrl = urlRoot + "/MemberDetailH5.aspx?MemberID=" + uId.ToString();


            // In this branch the labels set above are overwritten. The type gets a suffix, the
            // member date uses the current culture's long date pattern D, and validity depends on
            // status being 1 rather than on the fee amount.
            if (cID == "14")
            {
                MemberType.Text = memTable.Rows[0]["ParamValueName"].ToString() + "单位";
                MemberDate.Text = PublicFuction.CNullToDate(memTable.Rows[0]["MemberDate"]).ToString("D");
                effectiveDate.Text = memTable.Rows[0]["status"].ToString().Equals("1") ? memTable.Rows[0]["FeeYear"].ToString() + "年12月31日" : "签注已过期待缴费";
            }
        }
    }
}
