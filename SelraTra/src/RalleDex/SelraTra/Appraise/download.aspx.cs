/*
 * Holds two Web Forms pages for appraisal applications. download fills a Word template with one
 * application record and sends it to the browser. Its Page_Load lets through a back-office user or
 * the member who owns the record, then picks a template and data loader by the method query value.
 * DownByTemplate writes each column into the bookmark of the same name and adds an item table
 * where the template has one. IntegrityActivity edits an integrity application: its Page_Load
 * dispatches posts for saving, for honor and project saves and deletes (checked through IsOwnRow),
 * and for history, and otherwise InitData renders the form with existing data as JSON and HTML
 * rows.
 */
namespace RalleDex.SelraTra.Appraise
{
    using Aspose.Words;
    using Aspose.Words.Tables;
    using COSystemLib.Base;
    using COSystemLib.Log;
    using RegisterManager.Activity;
    using RegisterManagerLib;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Web.UI;

    public class download : Page
    {
        /// <summary>
        /// Shared instance: DownTheme loads its record through it, and DownByTemplate uses it to
        /// fetch item rows for any template that has an ItemList bookmark.
        /// </summary>
        private RegisterManager.Activity.ThemeActivity Theme = new RegisterManager.Activity.ThemeActivity("Register_ThemeActivity");

        protected void Page_Load(object sender, EventArgs e)
        {
            string id = this.Request.QueryString["id"];
            //会员只能下载自己的申报（后台登录的除外）
            DataTable own = new RegisterManager.Activity.WebResourceActivity().Get(PublicFuction.CNullToInt64(id));
            // Access passes when a back-office UserID is in session. Otherwise the record must
            // exist and its MemberID, as text, must equal WEBUserID: MemberID 15 passes for the
            // session value "15", and a missing record is refused.
            if (this.Session["UserID"] == null && (own.Rows.Count == 0 || this.Session["WEBUserID"] == null || PublicFuction.CNullToStr(own.Rows[0]["MemberID"]) != this.Session["WEBUserID"].ToString()))
            {
                // Response.End stops the page after the alert, so no document is sent.
                base.Response.Write("<script type='text/javascript'>alert('未授权操作')</script>");
                base.Response.End();
                return;
            }
            // A missing or unknown method value writes nothing further.
            switch (this.Request.QueryString["method"])
            {
                case "Community":
                    this.DownCommunity(id);
                    break;

                case "Garden":
                    this.DownGarden(id);
                    break;

                case "Manager":
                    this.DownManager(id);
                    break;

                case "Servicer":
                    this.DownServicer(id);
                    break;

                case "Integrity":
                    this.DownIntegrity(id);
                    break;

                case "Theme":
                    this.DownTheme(id);
                    break;
            }
        }

        /// <summary>
        /// Each Down method maps its template relative to this page's folder and loads the record
        /// for the id query value with the loader for its type. The rest of the work is shared in
        /// DownByTemplate.
        /// </summary>
        private void DownCommunity(string id)
        {
            string template = this.Server.MapPath("../module/Appraise/AdvancedCommunity.docx");
            DataTable dt = new AdvancedCommunity("Register_AdvancedCommunity").GetInfoByResourceActivityID(id);
            this.DownByTemplate(dt, template);
        }

        private void DownGarden(string id)
        {
            string template = this.Server.MapPath("../module/Appraise/AdvancedGarden.docx");
            DataTable dt = new AdvancedGarden("Register_AdvancedGarden").GetInfoByResourceActivityID(id);
            this.DownByTemplate(dt, template);
        }

        private void DownIntegrity(string id)
        {
            string template = this.Server.MapPath("../module/Appraise/IntegrityActivity.docx");
            DataTable dt = new IntegrityActivity("Register_IntegrityActivity").GetInfoByResourceActivityID(id);
            this.DownByTemplate(dt, template);
        }

        private void DownManager(string id)
        {
            string template = this.Server.MapPath("../module/Appraise/AdvancedManager.docx");
            DataTable dt = new AdvancedManager("Register_AdvancedManager").GetInfoByResourceActivityID(id);
            this.DownByTemplate(dt, template);
        }

        private void DownServicer(string id)
        {
            string template = this.Server.MapPath("../module/Appraise/AdvancedServicer.docx");
            DataTable dt = new AdvancedServicer("Register_AdvancedServicer").GetInfoByResourceActivityID(id);
            this.DownByTemplate(dt, template);
        }

        private void DownTheme(string id)
        {
            string template = this.Server.MapPath("../module/Appraise/ThemeActivity.docx");
            // Uses the shared Theme instance instead of creating a new loader.
            DataTable dt = this.Theme.GetInfoByResourceActivityID(id);
            this.DownByTemplate(dt, template);
        }

        private void DownByTemplate(DataTable dt, string template)
        {
            // "ssss" writes the seconds twice, so a save at 14:05:09 gives a name ending in
            // 14050909.doc.
            string filename = DateTime.Now.ToString("yyyyMMddHHmmssss") + ".doc";
            try
            {
                Document document = new Document(template);
                DocumentBuilder builder = new DocumentBuilder(document);
                // Each column whose name is also a bookmark in the template gets its value from
                // the first row, and columns without a bookmark are skipped. An empty table throws
                // on Rows[0], and the catch below reports it.
                foreach (DataColumn column2 in dt.Columns)
                {
                    string columnName = column2.ColumnName;
                    if (builder.MoveToBookmark(columnName))
                    {
                        // Every case ends with continue, which skips the generic write at the
                        // bottom of the loop for that column.
                        switch (columnName)
                        {
                            case "SenderType":
                                // The sender type "其他" is replaced by the free text in
                                // OtherSenderType.
                                if (PublicFuction.CNullToStr(dt.Rows[0][columnName]) == "其他")
                                {
                                    builder.Write(PublicFuction.CNullToStr(dt.Rows[0]["OtherSenderType"]));
                                    continue;
                                }
                                builder.Write(PublicFuction.CNullToStr(dt.Rows[0][columnName]));
                                continue;

                            case "ProjectType":
                                // For "住宅", the satisfaction rank from ManYi is appended after
                                // spacing when that column exists; otherwise only the type is
                                // written.
                                if (PublicFuction.CNullToStr(dt.Rows[0][columnName]) == "住宅")
                                {
                                    string projectType = PublicFuction.CNullToStr(dt.Rows[0]["ProjectType"]);
                                    string satisfaction = dt.Columns.Contains("ManYi") ? ("        满意度" + PublicFuction.CNullToStr(dt.Rows[0]["ManYi"]) + "名") : "";
                                    builder.Write(projectType + satisfaction);
                                    continue;
                                }
                                builder.Write(PublicFuction.CNullToStr(dt.Rows[0][columnName]));
                                continue;

                            case "applydegree":
                                builder.Write(PublicFuction.CNullToStr(dt.Rows[0][columnName]));
                                // When the template has a second bookmark (applydegree2 or
                                // region2), it receives the same value.
                                if (builder.MoveToBookmark("applydegree2"))
                                {
                                    builder.Write(PublicFuction.CNullToStr(dt.Rows[0][columnName]));
                                }
                                continue;

                            case "region":
                                builder.Write(PublicFuction.CNullToStr(dt.Rows[0][columnName]));
                                if (builder.MoveToBookmark("region2"))
                                {
                                    builder.Write(PublicFuction.CNullToStr(dt.Rows[0][columnName]));
                                }
                                continue;

                            case "companydegree":
                                // Level codes are turned into text labels by GetDegree, as for
                                // ConstructionQuality below.
                                builder.Write(this.GetDegree(PublicFuction.CNullToStr(dt.Rows[0][columnName])));
                                continue;

                            case "ConstructionQuality":
                                builder.Write(this.GetDegree(PublicFuction.CNullToStr(dt.Rows[0][columnName])));
                                continue;
                        }
                        builder.Write(PublicFuction.CNullToStr(dt.Rows[0][columnName]));
                    }
                }
                // The template's item table is the second table in the document, index 1. The
                // widths of its first row's eight cells are read so the inserted cells line up
                // with that header.
                if (builder.MoveToBookmark("ItemList"))
                {
                    int num;
                    double cellWidth;
                    List<double> list = new List<double>();
                    for (num = 0; num <= 7; num++)
                    {
                        builder.MoveToCell(1, 0, num, 0);
                        cellWidth = builder.CellFormat.Width;
                        list.Add(cellWidth);
                    }
                    // The items belong to the ID in the first data row.
                    DataTable activityItem = this.Theme.GetActivityItem(PublicFuction.CNullToStr(dt.Rows[0]["ID"]));
                    // Moving back to the bookmark puts the builder where the new rows go. Each
                    // item becomes eight cells, closed by EndRow.
                    builder.MoveToBookmark("ItemList");
                    for (num = 0; num < activityItem.Rows.Count; num++)
                    {
                        this.CreateColumn(builder, list[0], activityItem.Rows[num]["City"]);
                        this.CreateColumn(builder, list[1], activityItem.Rows[num]["AreaName"]);
                        this.CreateColumn(builder, list[2], activityItem.Rows[num]["Content"]);
                        this.CreateColumn(builder, list[3], activityItem.Rows[num]["ContentDate"]);
                        this.CreateColumn(builder, list[4], activityItem.Rows[num]["OtherUnit"]);
                        this.CreateColumn(builder, list[5], activityItem.Rows[num]["ItemType"]);
                        this.CreateColumn(builder, list[6], activityItem.Rows[num]["Contact"]);
                        this.CreateColumn(builder, list[7], activityItem.Rows[num]["Tel"]);
                        builder.EndRow();
                    }
                }
                // SaveFormat.Doc with OpenInBrowser streams the document into the response under
                // the generated file name.
                document.Save(filename, SaveFormat.Doc, SaveType.OpenInBrowser, base.Response);
            }
            catch (Exception exception)
            {
                // Any failure is logged and its message shown in an alert, and Response.End then
                // stops the page.
                Logger logger = new DBLogger();
                logger.LogException("导出word异常", exception);
                base.Response.Write("<script type='text/javascript'>alert('" + exception.Message + "')</script>");
                base.Response.End();
            }
            finally
            {
            }
        }

        /// <summary>
        /// "1", "2" and "3" map to 一级, 二级 and 三级. Anything else, including null, "" or "4", gives
        /// "其他".
        /// </summary>
        public string GetDegree(string type)
        {
            string str = type;
            if (str != null)
            {
                if (str == "1")
                {
                    return "一级";
                }
                if (str == "2")
                {
                    return "二级";
                }
                if (str == "3")
                {
                    return "三级";
                }
            }
            return "其他";
        }

        /// <summary>
        /// Inserts one cell at the builder position and writes the value into it. Formatting set
        /// after InsertCell applies to this cell and stays on the builder for the cells that
        /// follow: a single black border with zero left line width, and the width taken from the
        /// header cell.
        /// </summary>
        public void CreateColumn(DocumentBuilder builder, double width, object value)
        {
            builder.InsertCell();
            builder.CellFormat.Borders.LineStyle = LineStyle.Single;
            builder.CellFormat.Borders.Color = System.Drawing.Color.Black;
            builder.CellFormat.Borders.Left.LineWidth = 0.0;
            builder.CellFormat.Width = width;
            builder.CellFormat.VerticalAlignment = CellVerticalAlignment.Center;
            builder.Write(PublicFuction.CNullToStr(value));
        }
    }
}


namespace SelraTra.Appraise
{
    using COSystemLib;
    using COSystemLib.Base;
    using RegisterManager.Activity;
    using RegisterManagerLib;
    using System;
    using System.Collections;
    using System.Data;
    using System.Text;
    using System.Web;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using SelraTra.Common;
    using SelraTra.UserControl;

    public class IntegrityActivity : BasePage
    {
        protected LeftMenu LeftMenu1;
        protected HtmlInputHidden activityId;
        protected HtmlInputHidden txtid;
        protected HtmlInputHidden txtresourceId;
        protected Literal litHonor;
        protected Literal litProject;
        protected string strTitle = "";
        /// <summary>
        /// Both JSON fields stay "[]" so the page script gets an empty array when no record is
        /// loaded.
        /// </summary>
        protected string jsonActivity = "[]";
        protected string jsonOldActivity = "[]";
        protected string IsMember = "0";
        /// <summary>
        /// Service does every read and write for the integrity record and its honor and project
        /// rows.
        /// </summary>
        private RegisterManager.Activity.IntegrityActivity Service = new RegisterManager.Activity.IntegrityActivity("Register_IntegrityActivity");
        private Resource rBll = new Resource();

        protected void Page_Load(object sender, EventArgs e)
        {
            string key = base.Request.QueryString["method"];
            // Any other or missing method value renders the form through InitData.
            switch (key)
            {
                case "save":
                    this.Save();
                    break;

                case "saveHonor":
                case "saveProject":
                    this.SaveHonorAndProject(key);
                    break;

                case "delHonor":
                case "delProject":
                    this.Del(key);
                    break;

                case "saveHistory":
                    this.SaveHistory();
                    break;

                default:
                    this.InitData();
                    break;
            }
        }

        private void Del(string type)
        {
            string id = base.Request.Form["id"];
            // The delete goes ahead only when IsOwnRow accepts the posted row ID, and 0 is passed
            // as the integrity ID because the row lookup supplies it. A refusal returns code -1
            // with a no-permission message.
            ReturnCode code = !this.IsOwnRow((type == "delHonor") ? "Register_IntegrityHonor" : "Register_IntegrityProject", PublicFuction.CNullToInt64(id), 0L) ? new ReturnCode(-1, "无权操作该记录") : (type == "delHonor") ? this.Service.DelHonor(id) : this.Service.DelProject(id);
            this.ShowMessage(code);
        }

        //后台用户，或荣誉、项目（rowId 大于 0 时按行，否则按 integrityId）所在的申报属于当前登录会员
        private bool IsOwnRow(string table, long rowId, long integrityId)
        {
            // A back-office user passes without any lookup.
            if (this.Session["UserID"] != null)
                return true;
            if (rowId > 0L)
            {
                ParameterList pl = new ParameterList();
                pl.addParameter("@ID", rowId);
                DataTable row = new DataTable();
                // The table name comes only from the two fixed names the callers pass, and the row
                // ID is bound as a parameter.
                DataSource.Query("Select IntegrityID From " + table + " Where ID=@ID", pl, row);
                // A row ID that is not found leaves an integrity ID of 0.
                integrityId = (row.Rows.Count > 0) ? PublicFuction.CNullToInt64(row.Rows[0]["IntegrityID"]) : 0L;
            }
            // When rowId is 0, the integrityId passed in is checked directly, as for a new honor
            // or project. Ownership holds only when the record exists and its MemberId, as text,
            // equals WEBUserID.
            DataTable dt = this.Service.GetInfoByID(integrityId.ToString());
            return (dt.Rows.Count > 0) && (PublicFuction.CNullToStr(dt.Rows[0]["MemberId"]) == base.WEBUserID);
        }

        protected void InitData()
        {
            string str = base.Request.QueryString["resourceId"];
            string id = base.Request.QueryString["id"];
            this.txtresourceId.Value = str;
            // An id below 1 (missing, "0" or not a number) is resolved to the member's existing
            // activity record for resourceId, and that record's Title is taken as well.
            if (PublicFuction.CNullToInt64(id) < 1L)
            {
                DataTable webResourceActivity = new WebResourceActivity().GetWebResourceActivity(base.WEBUserID, str);
                if (((webResourceActivity != null) && (webResourceActivity.Rows != null)) && (webResourceActivity.Rows.Count > 0))
                {
                    id = PublicFuction.CNullToStr(webResourceActivity.Rows[0]["ID"]);
                    this.strTitle = PublicFuction.CNullToStr(webResourceActivity.Rows[0]["Title"]);
                }
            }
            // When no record supplied a title, the activity's own title is used.
            if (this.strTitle == "")
            {
                this.strTitle = base.GetActivityTitle(str);
            }
            this.txtid.Value = id;
            // An id of "0" that found no record is not empty, so it still takes this branch.
            if (!string.IsNullOrEmpty(id))
            {
                this.activityId.Value = id;
                DataTable infoByResourceActivityID = this.Service.GetInfoByResourceActivityID(id);
                if (((infoByResourceActivityID != null) && (infoByResourceActivityID.Rows != null)) && (infoByResourceActivityID.Rows.Count > 0))
                {
                    DataRow row = infoByResourceActivityID.Rows[0];
                    // Honor and project rows are rendered only when ActivityCan accepts the
                    // record's member, but the record still goes into jsonActivity either way.
                    if (base.ActivityCan(PublicFuction.CNullToStr(row["MemberId"])))
                    {
                        string integrityId = PublicFuction.CNullToStr(row["ID"]);
                        // From here txtid holds the integrity record's own ID instead of the
                        // activity ID.
                        this.txtid.Value = integrityId;
                        DataSet honorAndProjectByIntegrityID = this.Service.GetHonorAndProjectByIntegrityID(integrityId);
                        // Both tables must be present, honors first and projects second, before
                        // either is rendered.
                        if (((honorAndProjectByIntegrityID != null) && (honorAndProjectByIntegrityID.Tables != null)) && (honorAndProjectByIntegrityID.Tables.Count > 1))
                        {
                            DataTable honors = honorAndProjectByIntegrityID.Tables[0];
                            DataTable projects = honorAndProjectByIntegrityID.Tables[1];
                            this.InitDataHonor(honors);
                            this.InitDataProject(projects);
                        }
                    }
                    this.jsonActivity = PublicFunction.Data2JsonNew(infoByResourceActivityID);
                }
            }
            else
            {
                // With no id, the member's earlier information is offered to the page as
                // jsonOldActivity.
                long num = PublicFuction.CNullToInt64(this.Session["WEBUserID"]);
                DataTable oldInfo = this.Service.GetOldInfo(" and B.MemberID=" + num);
                if (((oldInfo != null) && (oldInfo.Rows.Count > 0)))
                {
                    this.jsonOldActivity = PublicFunction.Data2JsonNew(oldInfo);
                }
            }
            this.IsMember = PublicFuction.CNullToStr(HttpContext.Current.Session["IsMember"]);
        }

        private void InitDataHonor(DataTable table)
        {
            // A missing or empty table leaves litHonor unchanged.
            if (((table != null) && (table.Rows != null)) && (table.Rows.Count > 0))
            {
                StringBuilder builder = new StringBuilder();
                foreach (DataRow row in table.Rows)
                {
                    // Every cell value is HTML-encoded, and the row ID goes into the row's dataid
                    // attribute, next to the edit and delete links.
                    builder.AppendFormat("<tr dataid='{4}'><td>{0}</td><td>{1}</td><td>{2}</td><td>{3}</td><td class=\"w30\"><a href=\"javascript:void(0);\" class=\"delete\">删除</a><a href=\"javascript:void(0);\" class=\"edit\">编辑</a></td></tr>", new object[] { HttpUtility.HtmlEncode(PublicFuction.CNullToStr(row["respectname"])), HttpUtility.HtmlEncode(PublicFuction.CNullToStr(row["degree"])), HttpUtility.HtmlEncode(PublicFuction.CNullToStr(row["department"])), HttpUtility.HtmlEncode(PublicFuction.CNullToStr(row["ontime"])), HttpUtility.HtmlEncode(PublicFuction.CNullToStr(row["ID"])) });
                }
                this.litHonor.Text = builder.ToString();
            }
        }

        private void InitDataProject(DataTable table)
        {
            if (((table != null) && (table.Rows != null)) && (table.Rows.Count > 0))
            {
                StringBuilder builder = new StringBuilder();
                foreach (DataRow row in table.Rows)
                {
                    // Address goes into a hidden cell, so it travels with the row without being
                    // displayed.
                    builder.AppendFormat("<tr dataid='{8}'><td>{0}</td><td>{1}</td><td>{2}</td><td>{3}</td><td>{4}</td><td>{5}</td><td>{6}</td><td class=\"hide\">{7}</td><td  class=\"w30\"><a href=\"javascript:void(0);\" class=\"edit\">编辑</a><a href=\"javascript:void(0);\" class=\"delete\">删除</a></td></tr>", new object[] { HttpUtility.HtmlEncode(PublicFuction.CNullToStr(row["ProjectName"])), HttpUtility.HtmlEncode(PublicFuction.CNullToStr(row["ProjectType"])), HttpUtility.HtmlEncode(PublicFuction.CNullToStr(row["Region"])), HttpUtility.HtmlEncode(PublicFuction.CNullToStr(row["Area"])), HttpUtility.HtmlEncode(PublicFuction.CNullToStr(row["Telphone"])), HttpUtility.HtmlEncode(PublicFuction.CNullToStr(row["Manager"])), HttpUtility.HtmlEncode(PublicFuction.CNullToStr(row["Respect"])), HttpUtility.HtmlEncode(PublicFuction.CNullToStr(row["Address"])), HttpUtility.HtmlEncode(PublicFuction.CNullToStr(row["ID"])) });
                }
                this.litProject.Text = builder.ToString();
            }
        }

        private void Save()
        {
            Hashtable param = new Hashtable();
            // Every posted field is copied by name into the parameter table handed to the service.
            foreach (string str in base.Request.Form.AllKeys)
            {
                param.Add(str, base.Request.Form[str]);
            }
            long userID = PublicFuction.CNullToInt64(this.Session["WebUserID"]);
            long objectID = PublicFuction.CNullToInt64(param["id"]);
            // objectID is passed by ref, and whatever it holds afterwards is used for the history
            // link and returned in the message.
            ReturnCode rCode = this.Service.NewSave(param, ref objectID, userID);
            int isHistory = PublicFuction.CNullToInt(base.Request["isHistory"]);
            // A positive isHistory also stores this record in the member's history.
            if (isHistory > 0)
            {
                this.Service.SetMemberHistory(userID, objectID);
            }
            this.ShowMessage(rCode, objectID.ToString());
        }

        /// <summary>
        /// Writes the member's history rows as JSON and ends the response; nothing is stored here.
        /// </summary>
        private void SaveHistory()
        {
            long num = PublicFuction.CNullToInt64(this.Session["WebUserID"]);
            DataTable memberHistory = this.Service.GetMemberHistory(num);
            base.Response.Clear();
            base.Response.Write(PublicFunction.Data2JsonNew(memberHistory));
            base.Response.End();
        }

        private void SaveHonorAndProject(string type)
        {
            Hashtable param = new Hashtable();
            foreach (string str in base.Request.Form.AllKeys)
            {
                param.Add(str, base.Request.Form[str]);
            }
            long ObjectID = 0L;
            // The row ID is read from "id" and, when that is absent, from "ID", since Hashtable
            // keys are case-sensitive. IntegrityID is what gets checked when the row ID is 0, as
            // for a new row. The action name picks the honor or project table.
            ReturnCode rCode = !this.IsOwnRow((type == "saveHonor") ? "Register_IntegrityHonor" : "Register_IntegrityProject", PublicFuction.CNullToInt64(param["id"] ?? param["ID"]), PublicFuction.CNullToInt64(param["IntegrityID"])) ? new ReturnCode(-1, "无权操作该记录") : (type == "saveHonor") ? this.Service.SaveHonorAndProject(param, "Register_IntegrityHonor", ref ObjectID) : this.Service.SaveHonorAndProject(param, "Register_IntegrityProject", ref ObjectID);
            this.ShowMessage(rCode, ObjectID.ToString());
        }
    }
}
