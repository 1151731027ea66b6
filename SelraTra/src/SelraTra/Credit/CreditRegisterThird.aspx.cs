/*
 * Runs one page that serves JSON save and delete actions for employee records and otherwise
 * renders the EmployeeType 1 records of one credit activity as table rows. Page_Load dispatches on
 * the "method" request value, and any value but "save" or "del" renders the list. Both actions
 * verify through cBll.IsMyCredit that the caller owns the activity before writing, then clear the
 * response, write code, msg and employeeID, and end it. The list path reads the first row's status
 * and the admin login state to decide whether the save button and the edit and delete links are
 * shown.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using COSystemLib.Base;
using COSystemLib.Ado;
using System.Text;
using System.Data;
using Newtonsoft.Json;

namespace SelraTra.Credit
{
    public class CreditRegisterThird : System.Web.UI.Page
    {
        protected System.Web.UI.HtmlControls.HtmlHead Head1;
        protected System.Web.UI.WebControls.Literal litEmployee;
        protected System.Web.UI.HtmlControls.HtmlInputButton btnSave;

        /// <summary>
        /// Shared by all handlers of the request for ownership checks, lookups and writes.
        /// </summary>
        private RegisterManagerLib.RegisterCreditInfo cBll = new RegisterManagerLib.RegisterCreditInfo();
        /// <summary>
        /// Cleared by getLsit when the user may only view; each row then shows one view link.
        /// </summary>
        public bool modl = true;

        protected void Page_Load(object sender, EventArgs e)
        {
            string method = PublicFuction.CNullToStr(Request["method"]);

            switch (method)
            {
                case "save":
                    SaveEmployee();
                    break;
                case "del":
                    DelEmployee();
                    break;
                default:
                    getLsit();
                    break;
            }

        }

        /// <summary>
        /// 保存（新增和编辑）
        /// </summary>
        public void SaveEmployee()
        {
            // A value of 0 or less means a new employee; a positive value names an existing row.
            long ID = PublicFuction.CNullToInt64(Request["ID"]);

            // Only the posted form supplies the activity here.
            long ActivityID = PublicFuction.CNullToInt64(Request.Form["ActivityID"]);
            // Saves only for an owned activity when the record is new or already sits under it; ID
            // 12 with ActivityID 3 needs an existing row 12 under activity 3. Otherwise code -1 is
            // returned. ID goes by ref so the reply carries the post-save value.
            ReturnCode rc = cBll.IsMyCredit(ActivityID) && (ID <= 0 || cBll.getEmployeeList(" and a.ID=" + ID + " and a.WebResourceActivityID=" + ActivityID).Rows.Count > 0) ? cBll.SaveEmployee(Request.Form, ref ID) : new ReturnCode(-1, "无权操作该记录") { Message = "无权操作该记录" };
            Response.Clear();
            Response.Write(JsonConvert.SerializeObject(new
            {
                code = rc.Code,
                msg = rc.Message,
                employeeID = ID
            }));
            // End halts page processing so no page markup follows the JSON written after Clear.
            Response.End();
        }

        /// <summary>
        /// 删除
        /// </summary>
        public void DelEmployee()
        {
            long ID = PublicFuction.CNullToInt64(Request["ID"]);

            // Found by ID alone; the row's own activity is what decides ownership.
            DataTable dt = cBll.getEmployeeList(" and a.ID=" + ID);
            // An empty result or foreign activity yields the permission error, an owned activity
            // that Editable rejects yields the not-found-or-submitted message, and only then is
            // the row deleted. Testing Rows.Count first keeps Rows[0] from being read on an empty
            // table.
            ReturnCode rc = dt.Rows.Count > 0 && cBll.IsMyCredit(PublicFuction.CNullToInt64(dt.Rows[0]["WebResourceActivityID"])) ? (RegisterManagerLib.RegisterCreditInfo.Editable(PublicFuction.CNullToInt64(dt.Rows[0]["WebResourceActivityID"])) ? cBll.delEmployeeInfo(" and ID=" + ID) : new ReturnCode(-1, "申报不存在或已提交") { Message = "申报不存在或已提交" }) : new ReturnCode(-1, "无权操作该记录") { Message = "无权操作该记录" };
            Response.Clear();
            Response.Write(JsonConvert.SerializeObject(new
            {
                code = rc.Code,
                msg = rc.Message,
                employeeID = ID
            }));
            Response.End();
        }

        /// <summary>
        /// 返回信用列表
        /// </summary>
        public void getLsit()
        {
            long ActivityID = PublicFuction.CNullToInt64(Request["ActivityID"]);
            // A foreign activity is swapped for 0, so its records are not queried.
            if (!cBll.IsMyCredit(ActivityID)) ActivityID = 0;    //别人的申报不显示
            //1经理 2客户

            DataTable dt = cBll.getEmployeeList(" and a.EmployeeType=1 and a.WebResourceActivityID=" + ActivityID);
            if ((dt != null) && (dt.Rows.Count > 0))
            {
                // Status is taken from the first row and applies to the whole list.
                long status=PublicFuction.CNullToInt64(dt.Rows[0]["status"]);
                COSystemLib.Ado.SystemParamValue bll = new SystemParamValue();
                string statusName = bll.getParamValueName("10750001", status);
                
                // Unless IsAdmin is 1 and a UserID is in session, the restricted checks below
                // apply.
                int IsAdmin = PublicFuction.CNullToInt(Request["IsAdmin"]);
                //判断是否允许修改填报的企业信息
                if (IsAdmin != 1 || Session["UserID"] == null)    //管理员须后台登录
                {
                    //未提交时，允许修改
                    if (status != 1L)
                    {
                        // A status other than 1 hides save and switches rows to view-only; status
                        // 1 keeps both.
                        btnSave.Visible = false;

                        this.modl = false;
                    }   
                }

                StringBuilder htmlStr = new StringBuilder();
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DataRow dataRow = dt.Rows[i];

                    // Ten arguments fill {0} to {9} in order; every value is HTML-encoded, the
                    // tenth lands in a cell with class "hide", and a literal brace in the template
                    // must be doubled or AppendFormat throws.
                    htmlStr.AppendFormat("<tr dataid='{0}'>" +
                                              "<td class=\"C\">{1}</td>" +
                                              "<td><div style=\"width:100px;\">{2}</div></td>" +
                                              "<td class=\"C\">{3}</td>" +
                                              "<td><div style=\"width:120px;\">{4}</div></td>" +
                                              "<td><div style=\"width:165px;\">{5}</div></td>" +
                                              "<td>{6}</td>" +
                                              "<td><div style=\"width:160px;\">{7}</div></td>" +
                                              "<td><div style=\"width:220px;\">{8}</div></td>" +
                                              "<td class=\"hide\">{9}</td>" +
                                              "<td class=\"C\">" +
                                              (this.modl ? "<a href=\"javascript:void(0);\" onclick=\"EditEmployee(this);\">编辑</a>" +
                                                           "<br/>" +
                                                          "<a href=\"javascript:void(0);\" onclick=\"DelEmployee(this);\">删除</a>" :
                                                  "<a href=\"javascript:void(0);\" onclick=\"EditEmployee(this);\">查看</a>") +
                                              "</td>" +
                                          "</tr>",
                                        HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dataRow["ID"])),
                                        i + 1,   //序号
                                        HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dataRow["EmployeeName"])),   //姓名
                                        HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dataRow["EmployeeSex"])),   //性别
                                        HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dataRow["EmployeeDuty"])),   //职务
                                        HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dataRow["IdentityNumber"])),   //身份证号
                                        HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dataRow["EducationLevel"])),   //文化程度
                                        HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dataRow["EmployeeJob"])),   //现从事专业
                                        HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dataRow["JobCertificate"])),   //岗位证书
                                        HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dataRow["Remark"]))   //建造师注册证号及有效期
                                        );
                }

                // Filled only when rows exist; otherwise the literal keeps its markup content.
                this.litEmployee.Text = htmlStr.ToString();
            }
        }
    }
}
