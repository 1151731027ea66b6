/*
 * Renders an editable HTML table of bill rows for the registration named by the developId query
 * string. It also answers save requests that have no logged-in session with a JSON error code.
 * OnInit runs first: when method=save and neither Session["WEBUserID"] nor Session["UserID"] is
 * set, it writes the error and ends the response, so Page_Load never runs. Page_Load loads the
 * rows through Bll and, for web users, requires that they created them. It then appends one <tr>
 * per row to itemsBuilder.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using RegisterManager.Activity;

namespace SelraTra.Review
{
    public class BillItems : SelraTra.Common.BasePage
    {
        /// <summary>
        /// Receives one &lt;tr&gt; per bill row in Page_Load; it is protected so the page markup
        /// can read it.
        /// </summary>
        protected StringBuilder itemsBuilder = new StringBuilder();
        protected StringBuilder typeValueBuilder = new StringBuilder();

        /// <summary>
        /// Decides whether each row's last cell gets save and delete links; nothing in this class
        /// changes it from true.
        /// </summary>
        protected bool canSave = true;
        /// <summary>
        /// Holds the developId query value; an empty or missing value sends the browser back to the
        /// application root.
        /// </summary>
        protected string RegisterID = "";

        /// <summary>
        /// Creator id read from the first bill row, compared with Session["WEBUserID"]; it stays 0
        /// when no rows load.
        /// </summary>
        protected long Creator = 0;

        RegisterManager.Activity.CompanyDeveloperInfo Bll = new RegisterManager.Activity.CompanyDeveloperInfo();
        protected override void OnInit(EventArgs e)
        {
            // Only the exact value "save" takes the JSON path; any other value, or none, takes the
            // page path.
            string method = Request.QueryString["method"];
            if (method == "save")
            {
                //如果不是手机登录
                if (Session["WEBUserID"] == null && Session["UserID"] == null)
                {
                    // Clearing the buffer leaves the JSON object as the whole body; Response.End
                    // then stops the request.
                    Response.Clear();

                    Response.Write(
                        Newtonsoft.Json.JsonConvert.SerializeObject(
                            new { Code = 444, Summary = -1 }
                        )
                    );
                    Response.End();
                }
            }
            else
            {
                // base.OnInit is reached only here, so save requests and requests that already
                // have Session["UserID"] skip the base page's initialization.
                if (Session["UserID"] == null)
                {
                    base.OnInit(e);
                }
            }

        }

        private bool CanSave(DataRow row)
        {
            return true;
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // With isAdmin=1 the master page's top bar and links are hidden. The as-cast needs the
            // master page to be a NorsalixMasterPage, or it yields null.
            if (Request.QueryString["isAdmin"] == "1")
            {
                (this.Master as NorsalixMasterPage).siteTop1.Visible = false;
                (this.Master as NorsalixMasterPage).divTop.Visible = false;
                (this.Master as NorsalixMasterPage).pagelink.Visible = false;
            }

            RegisterID = Request.QueryString["developId"];

            if (!string.IsNullOrEmpty(RegisterID))
            {
                DataTable tableQuery = Bll.GetBillsByRegistID(RegisterID);
                // When no rows come back, no ownership check runs and itemsBuilder stays empty.
                if (tableQuery != null && tableQuery.Rows != null && tableQuery.Rows.Count > 0)
                {

                    // Only the first row's Creator is checked, so every row is taken to belong to
                    // that creator.
                    Creator = COSystemLib.Base.PublicFuction.CNullToInt64(tableQuery.Rows[0]["Creator"]);
                    // Only web logins are checked; any request with Session["UserID"] passes. For
                    // example, Creator 5 against WEBUserID "7" compares "5" with "7", which
                    // differ, so the user is alerted and redirected.
                    if (Session["WEBUserID"] != null && Session["UserID"] == null)
                    {
                        if (Creator.ToString() != Session["WEBUserID"].ToString())
                        {
                            // A root ApplicationPath "/" becomes "", so the redirect target is
                            // "/TrainingReg" rather than "//TrainingReg".
                            string path = Request.ApplicationPath == "/" ? "" : Request.ApplicationPath;
                            Response.Write("<script type='text/javascript'>alert('你没有操作的权限！，请重新登录');");
                            Response.Write("window.location='" + path + "/TrainingReg'");
                            Response.Write("</script>");
                            Response.End();
                        }
                    }
             

                    for (int i = 0; i < tableQuery.Rows.Count; i++)
                    {
                        // The row index i is concatenated into the template, so with i=2 the first
                        // cell shows 2 and every input calls rowSum(2). The last cell is built
                        // first by its own string.Format, which puts the row id into its {0}, so
                        // the cell holds no placeholder. Placeholders {0}–{15} then remain for
                        // AppendFormat. TotalTax is read-only and has no onchange handler.
                        string formatstring =
@"<tr id='cloneRow'>
<td>" + i + @"</td>

<td><input type='text' onchange='rowSum( " + i + @")' style='width:40px' class='TaxID' value='{0}' /></td>
<td><input type='text'  onchange='rowSum( " + i +@")' style='width:40px' class='CompanyName' value='{1}' /></td>
<td><input type='text'   onchange='rowSum( " + i + @")'style='width:40px' class='VAT' value='{2}' /></td>
<td><input type='text'   onchange='rowSum( " + i + @")'style='width:40px' class='BIT' value='{3}' /></td>
<td><input type='text'   onchange='rowSum( " + i + @")'style='width:40px' class='BT' value='{4}' /></td>
<td><input type='text'   onchange='rowSum( " + i + @")'style='width:40px' class='UMCT' value='{5}' /></td>
<td><input type='text'   onchange='rowSum( " + i + @")'style='width:40px' class='AEF' value='{6}' /></td>
<td><input type='text'   onchange='rowSum( " + i + @")'style='width:40px' class='LES' value='{7}' /></td>
<td><input type='text'   onchange='rowSum( " + i + @")'style='width:40px' class='PT' value='{8}' /></td>
<td><input type='text'   onchange='rowSum( " + i + @")'style='width:40px' class='ULUT' value='{9}' /></td>
<td><input type='text'   onchange='rowSum( " + i + @")'style='width:40px' class='LVAT' value='{10}' /></td>
<td><input type='text'   onchange='rowSum( " + i + @")'style='width:40px' class='VVF' value='{11}' /></td>
<td><input type='text'   onchange='rowSum( " + i + @")'style='width:40px' class='SD' value='{12}' /></td>
<td><input type='text'   onchange='rowSum( " + i + @")'style='width:40px' class='DT' value='{13}' /></td>
<td><input type='text'   onchange='rowSum( " + i + @")'style='width:40px' class='CUCF' value='{14}' /></td>
<td><input type='text'  style='width:40px' class='TotalTax' readonly='readonly' value='{15}' /></td>
<td style='width:80px' class='op'>" + (canSave ? string.Format("<a href='javascript:void(0)' class='save'     pid='" + i + ")''>保存</a><Br/><a href='javascript:void(0)' class='del' pid='{0}'>删除</a>", COSystemLib.Base.PublicFuction.CNullToInt(tableQuery.Rows[i]["id"])) : "") + @"</td></tr>";




                        // The arguments follow placeholder order {0}–{15}. Each column value is
                        // turned to a string and attribute-encoded, so quotes or angle brackets in
                        // the data cannot close the value='…' attribute.
                        itemsBuilder.AppendFormat(formatstring,
                            HttpUtility.HtmlAttributeEncode(COSystemLib.Base.PublicFuction.CNullToStr(tableQuery.Rows[i]["TaxID"])),
                            HttpUtility.HtmlAttributeEncode(COSystemLib.Base.PublicFuction.CNullToStr(tableQuery.Rows[i]["CompanyName"])),
                            HttpUtility.HtmlAttributeEncode(COSystemLib.Base.PublicFuction.CNullToStr(tableQuery.Rows[i]["VAT"])),
                            HttpUtility.HtmlAttributeEncode(COSystemLib.Base.PublicFuction.CNullToStr(tableQuery.Rows[i]["BIT"])),
                            HttpUtility.HtmlAttributeEncode(COSystemLib.Base.PublicFuction.CNullToStr(tableQuery.Rows[i]["BT"])),
                            HttpUtility.HtmlAttributeEncode(COSystemLib.Base.PublicFuction.CNullToStr(tableQuery.Rows[i]["UMCT"])),
                            HttpUtility.HtmlAttributeEncode(COSystemLib.Base.PublicFuction.CNullToStr(tableQuery.Rows[i]["AEF"])),
                            HttpUtility.HtmlAttributeEncode(COSystemLib.Base.PublicFuction.CNullToStr(tableQuery.Rows[i]["LES"])),
                            HttpUtility.HtmlAttributeEncode(COSystemLib.Base.PublicFuction.CNullToStr(tableQuery.Rows[i]["PT"])),
                            HttpUtility.HtmlAttributeEncode(COSystemLib.Base.PublicFuction.CNullToStr(tableQuery.Rows[i]["ULUT"])),
                            HttpUtility.HtmlAttributeEncode(COSystemLib.Base.PublicFuction.CNullToStr(tableQuery.Rows[i]["LVAT"])),
                            HttpUtility.HtmlAttributeEncode(COSystemLib.Base.PublicFuction.CNullToStr(tableQuery.Rows[i]["VVF"])),
                            HttpUtility.HtmlAttributeEncode(COSystemLib.Base.PublicFuction.CNullToStr(tableQuery.Rows[i]["SD"])),
                            HttpUtility.HtmlAttributeEncode(COSystemLib.Base.PublicFuction.CNullToStr(tableQuery.Rows[i]["DT"])),
                            HttpUtility.HtmlAttributeEncode(COSystemLib.Base.PublicFuction.CNullToStr(tableQuery.Rows[i]["CUCF"])),
                            HttpUtility.HtmlAttributeEncode(COSystemLib.Base.PublicFuction.CNullToStr(tableQuery.Rows[i]["TotalTax"]))
                            );

                    }
                }
            }
            else
            {
                // A missing developId shows an alert and redirects to the application root;
                // Response.End stops any further rendering.
                string path = Request.ApplicationPath == "/" ? "" : Request.ApplicationPath;
                Response.Write("<script type='text/javascript'>alert('报名不存在！');");
                Response.Write("window.location='" + path + "'");
                Response.Write("</script>");
                Response.End();
            }
        }

    }
}
