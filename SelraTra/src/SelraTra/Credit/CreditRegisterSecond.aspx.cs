/*
 * Runs one page that either returns a JSON result for a save or delete of a project record, or
 * renders the project table of one credit activity. Page_Load picks the branch from the "method"
 * request value; any value other than "save" or "del" renders the list. Both write paths first
 * confirm through cBll.IsMyCredit that the caller owns the activity, call the matching cBll
 * method, write a JSON object with code, msg and projectID, and end the response. The list path
 * uses the first row's status and the admin login state to decide whether the save button stays
 * and whether each row offers edit and delete links or only a view link.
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
    public class CreditRegisterSecond : System.Web.UI.Page
    {
        protected System.Web.UI.HtmlControls.HtmlHead Head1;
        protected System.Web.UI.WebControls.Literal litEmployee;
        protected System.Web.UI.HtmlControls.HtmlInputButton btnSave;

        /// <summary>
        /// One instance per request, used by every handler for ownership checks, lookups and
        /// writes.
        /// </summary>
        private RegisterManagerLib.RegisterCreditInfo cBll = new RegisterManagerLib.RegisterCreditInfo();
        /// <summary>
        /// True unless getLsit finds editing disallowed; it then selects the view-only link in each
        /// row.
        /// </summary>
        public bool modl = true;

        protected void Page_Load(object sender, EventArgs e)
        {
            string method = PublicFuction.CNullToStr(Request["method"]);

            switch (method)
            {
                case "save":
                    SaveProject();
                    break;
                case "del":
                    DelProject();
                    break;
                default:
                    getLsit();
                    break;
            }
        }

        /// <summary>
        /// 保存（新增和编辑）
        /// </summary>
        public void SaveProject()
        {
            // ID may come from query string or form; 0 or less means a new project.
            long ID = PublicFuction.CNullToInt64(Request["ID"]);

            // The activity is read from the posted form only.
            long ActivityID = PublicFuction.CNullToInt64(Request.Form["ActivityID"]);
            // The condition is the whole && expression. Example: ID 0 with an owned activity saves
            // straight away; ID 9 with ActivityID 4 saves only if project 9 already belongs to
            // activity 4; anything else returns code -1 with the permission message. ID is passed
            // by ref, so projectID in the reply is the value left after the save.
            ReturnCode rc = cBll.IsMyCredit(ActivityID) && (ID <= 0 || cBll.getProjectList(" and a.ID=" + ID + " and a.WebResourceActivityID=" + ActivityID).Rows.Count > 0) ? cBll.SaveProject(Request.Form, ref ID) : new ReturnCode(-1, "无权操作该记录") { Message = "无权操作该记录" };
            Response.Clear();
            Response.Write(JsonConvert.SerializeObject(new
                {
                    code = rc.Code,
                    msg = rc.Message,
                    projectID = ID
                })
            );
            // Clear drops any buffered output, and End stops the page, so the response body is the
            // JSON alone.
            Response.End();
        }

        /// <summary>
        /// 删除
        /// </summary>
        public void DelProject()
        {
            long ID = PublicFuction.CNullToInt64(Request["ID"]);

            // The project is found by ID only, and its stored activity is what the ownership test
            // uses.
            DataTable dt = cBll.getProjectList(" and a.ID=" + ID);
            // Checks run in order: a row must exist (so Rows[0] is safe), its activity must be
            // owned, and Editable must accept that activity. Failing the first two gives the
            // permission message, failing the third gives the not-found-or-submitted message, and
            // passing all three deletes the row.
            ReturnCode rc = dt.Rows.Count > 0 && cBll.IsMyCredit(PublicFuction.CNullToInt64(dt.Rows[0]["WebResourceActivityID"])) ? (RegisterManagerLib.RegisterCreditInfo.Editable(PublicFuction.CNullToInt64(dt.Rows[0]["WebResourceActivityID"])) ? cBll.delProjectInfo(" and ID=" + ID) : new ReturnCode(-1, "申报不存在或已提交") { Message = "申报不存在或已提交" }) : new ReturnCode(-1, "无权操作该记录") { Message = "无权操作该记录" };
            Response.Clear();
            Response.Write(JsonConvert.SerializeObject(new
            {
                code = rc.Code,
                msg = rc.Message,
                projectID = ID
            }));
            Response.End();
        }

        /// <summary>
        /// 返回工程列表
        /// </summary>
        public void getLsit()
        { 
            long ActivityID = PublicFuction.CNullToInt64(Request["ActivityID"]);
            // If the caller does not own the activity it becomes 0, so the list no longer shows
            // the requested activity's projects.
            if (!cBll.IsMyCredit(ActivityID)) ActivityID = 0;    //别人的申报不显示

            // Unlike the employee lists, no type filter is applied; every project row of the
            // activity is listed.
            DataTable dt = cBll.getProjectList(" and a.WebResourceActivityID=" + ActivityID);
            if ((dt != null) && (dt.Rows.Count > 0))
            {
                // The first row's status stands for the whole activity.
                long status=PublicFuction.CNullToInt64(dt.Rows[0]["status"]);
                COSystemLib.Ado.SystemParamValue bll = new SystemParamValue();
                string statusName = bll.getParamValueName("10750001", status);
                
                // A restricted view applies unless IsAdmin is 1 and a UserID is held in session.
                int IsAdmin = PublicFuction.CNullToInt(Request["IsAdmin"]);
                //判断是否允许修改填报的企业信息
                if (IsAdmin != 1 || Session["UserID"] == null)   //（管理员未登录）
                {
                    //未提交时，允许修改
                    if (status != 1L)
                    {
                        // Any status other than 1 hides the save button and turns every row link
                        // into a view link; status 1 leaves both in place.
                        btnSave.Visible = false;

                        this.modl = false;
                    }   
                }

                // Each row keeps its ID in a dataid attribute; the links hand their own element to
                // the EditProject and DelProject client handlers.
                StringBuilder htmlStr = new StringBuilder();
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DataRow dataRow = dt.Rows[i];

                    // Nineteen arguments fill placeholders {0} to {18} in order, so a new column
                    // needs a cell and an argument in the same position. Any literal brace added
                    // to the template must be doubled, or AppendFormat throws. The two contract
                    // dates, {16} and {17}, share one cell in stacked divs. The first cell shows i
                    // + 1, so numbering starts at 1.
                    htmlStr.AppendFormat("<tr dataid='{0}'>" +
                                              "<td class=\"C\"><div style=\"width:40px;\">{1}</div></td>" +
                                              "<td><div style=\"width:120px;\">{2}</div></td>" +
                                              "<td><div style=\"width:120px;\">{3}</div></td>" +
                                              "<td>{4}</td>" +
                                              "<td>{5}</td>" +
                                              "<td>{6}</td>" +
                                              "<td>{7}</td>" +
                                              "<td>{8}</td>" +
                                              "<td>{9}</td>" +
                                              "<td>{10}</td>" +
                                              "<td>{11}</td>" +
                                              "<td>{12}</td>" +
                                              "<td>{13}</td>" +
                                              "<td>{14}</td>" +
                                              "<td>{15}</td>" +
                                              "<td><div>{16}</div><div>{17}</div></td>" +
                                              "<td><div style=\"width:120px;\">{18}</div></td>" +
                                              "<td class=\"C\"><div style=\"width:60px;\">" +
                                              (this.modl ? "<a href=\"javascript:void(0);\" onclick=\"EditProject(this);\">编辑</a>" +
                                                           "<br />" +
                                                          "<a href=\"javascript:void(0);\" onclick=\"DelProject(this);\">删除</a>"
                                              :
                                                  "<a href=\"javascript:void(0);\" onclick=\"EditProject(this);\">查看</a>") +
                                              "</div></td>" +
                                          "</tr>",
                                        PublicFuction.CNullToStr(dataRow["ID"]),
                                        i + 1,   //序号
                                        HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dataRow["ProjectName"])),   //工程名称
                                        HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dataRow["ProjectAddress"])),   //座落
                                        PublicFuction.CNullToStr(dataRow["BuildialTotalArea"]),   //总建筑面积
                                        PublicFuction.CNullToStr(dataRow["ResidentialTotalArea"]),//----住宅总面积
                                        PublicFuction.CNullToStr(dataRow["ResidentialMultArea"]), //======多层
                                        PublicFuction.CNullToStr(dataRow["ResidentialHighArea"]), //======高层
                                        PublicFuction.CNullToStr(dataRow["ResidentialvillaArea"]),//======别墅
                                        PublicFuction.CNullToStr(dataRow["UnResidentialTotalArea"]),   //>>>>非住宅面积
                                        PublicFuction.CNullToStr(dataRow["UnResidentialOfficeArea"]), //>>>>办公
                                        PublicFuction.CNullToStr(dataRow["UnResidentialBusinessArea"]),  //>>>>商业
                                        PublicFuction.CNullToStr(dataRow["UnResidentialIndustryArea"]),  //>>>>工业
                                        PublicFuction.CNullToStr(dataRow["UnResidentialOtherArea"]),   //>>>>其他
                                        PublicFuction.CNullToStr(dataRow["ResidentialHouseNum"]),   //住宅户数
                                        PublicFuction.CNullToStr(dataRow["UnResidentialHouseNum"]),  //非住宅栋数 
                                        HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dataRow["ContractStartDate"])),   //合同时间(开始)
                                        HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dataRow["ContractEndDate"])),   //合同时间（结束）
                                        HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dataRow["DegreeInfo"]))   //工程进度情况
                                        );
                }
                // Set only when at least one project row exists; otherwise the literal keeps its
                // markup content.
                this.litEmployee.Text = htmlStr.ToString();
            }
        }

    }
}
