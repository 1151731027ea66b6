/*
 * Accepts spreadsheet uploads posted to this page, saves each one under a per-month folder below a
 * root path read from system parameters, then reads every worksheet with Aspose.Cells. A sheet
 * whose header row holds every expected column name is passed row by row to a stored procedure
 * that fills a staging table. A single batch then logs the old and new project counts, deletes the
 * member's existing project rows and copies the staging rows into the project table. Page_Load
 * must run first, because it fills the UserID and developid fields and the session member id that
 * every later step reads. Results and errors go back to the parent frame as script calls.
 */
using System;
using System.IO;
using System.Web;
using System.Net.Mail;
using System.Data;
using System.Data.SqlClient;
using COSystemLib;
using COSystemLib.Base;
using COSystemLib.Ado;
using Aspose.Cells;

namespace SelraTra.Association
{
    ///<summary>
    ///批量导入会员项目清单
    /// </summary>
    public class BatchUploadNewProject : SelraTra.Common.BasePage
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.WebControls.PlaceHolder dataHolder;

        /// <summary>
        /// Static, so the value is shared by every request to this page class and stays until a
        /// later Page_Load overwrites it.
        /// </summary>
        protected static string developid = "";
        protected static string UserID = "";
        protected int[] aList = new int[3];

        protected void Page_Load(object sender, EventArgs e)
        {
            AjaxPro.Utility.RegisterTypeForAjax(typeof(BatchUploadNewProject));
            // WEBUserID wins over UserID; when neither is in session, UserID keeps whatever value
            // it already held.
            if (Session["WEBUserID"] != null || Session["UserID"] != null)
                UserID = Session["WEBUserID"] != null ? Session["WEBUserID"].ToString() : Session["UserID"].ToString();
            
            // Kept in session so that SaveDataToDB and ImportToSql read the same member id; a
            // missing query parameter stores null.
            Session["companyMemberId"] = Request.QueryString["companyMemberId"];

            developid = Request.QueryString["companyMemberId"];
            // The import runs only when the request carries files; a plain load just refreshes the
            // ids above.
            if (Request.Files != null && Request.Files.Count > 0)
            {
                try
                {
                    SaveFiles();
                }
                catch (Exception ex)
                {
                    // Line breaks and backslashes are stripped so that the message stays valid
                    // inside the double-quoted JavaScript string argument.
                    Response.Write("<script>parent.Upload.Error(\"" + ex.Message.Replace("\r\n", "").Replace("\r", "").Replace("\n", "").Replace("\\", "") + "\");</script>");
                }
            }
        }

        ///<summary>
        ///将页面上传的文件保存
        /// </summary>
        private void SaveFiles()
        {
            //获取文件服务器上传文件的根目录
            SystemParamValue sd = new SystemParamValue();
            // The first cell of the first row of parameter 2010 is the upload root; an empty
            // result makes Rows[0] throw, and the catch in Page_Load reports it.
            System.Data.DataTable da = sd.SelectFilePath(2010L);
            string path = COSystemLib.Base.PublicFuction.CNullToStr(da.Rows[0][0]);
            HttpFileCollection files = Request.Files;
            // One folder per year and month, created on first use.
            string folder = path + "/WebUpload/ProjectImport/" + DateTime.Now.ToString("yyyyMM") + "/";
            if (!Directory.Exists(folder))
            {
                Directory.CreateDirectory(folder);
            }

            string inFile = string.Empty;
            for (int i = 0; i < files.Count; i++)
            {
                HttpPostedFile file = files[i];

                // The loop index suffix keeps names distinct when several files are saved within
                // the same second.
                string newFileNameWithoutExt = "ProjectInfo" + DateTime.Now.ToString("yyyyMMddHHmmss") + "_" + i.ToString();
                // Every upload is saved with an .xls extension, whatever the posted file's own
                // name or type.
                inFile = newFileNameWithoutExt + "IN.xls";

                file.SaveAs(folder + inFile);

                // Each file is imported right after it is saved, into the staging table named by
                // DBTableName.
                SaveDataToDB(folder + inFile, DBTableName);

            }
        }

        private void SaveDataToDB(string filePath, string dbTableName)
        {
            Workbook book = new Workbook();
            book.Open(filePath);
            // Counters are reset for each file, so the final message covers only the last file
            // processed.
            aList[0] = aList[1] = aList[2] = 0;
            // Both ids are required; with either one empty, only an error script is written and
            // nothing is deleted or imported.
            if (UserID == "" || developid == "")
            {
                Response.Write("<script>parent.Upload.Error('用户Session失效，请重新登录！');</script>");
            }
            else if (!new RegisterManager.CompanyMember.CompanyMember().IsMyCompanyMember(PublicFuction.CNullToStr(Session["companyMemberId"])))
            {
                Response.Write("<script>parent.Upload.Error('你没有操作的权限！');</script>");//会员只导入自己单位的项目
            }
            else
            {
                long memberId = long.Parse(Session["companyMemberId"].ToString());
                // Before any sheet is read, this clears the member's rows in Wygl_Charge_CalcError
                // for item type 107510 and the staging rows whose UserID equals developid.
                string sql = "declare @UserID int,@developid int  set @UserID=" + UserID + " set @developid=" + long.Parse(developid) + "\n delete from  Wygl_Charge_CalcError where  ChargeItemTypeID='107510' and UserID =" + memberId + "  \n delete from " + dbTableName + " Where UserID =@developid   \n"; COSystemLib.Base.ReturnCode rc = DataSource.Execute(sql);

                foreach (Aspose.Cells.Worksheet sheet in book.Worksheets)
                {
                    //当表不存在数据时跳过
                    if (sheet.Cells.MaxRow <= 0 || sheet.Cells.MaxColumn <= 0)
                    {
                        continue;
                    }

                    // The first row becomes the column names. Example: MaxRow 10 and MaxColumn 11
                    // export 10 data rows across 12 columns.
                    System.Data.DataTable dt = sheet.Cells.ExportDataTable(0, 0, sheet.Cells.MaxRow + 1, sheet.Cells.MaxColumn + 1, true);

                    if (CheckDt(dt))
                    {
                        // Refills the staging table for this member and adds the procedure counts
                        // into aList.
                        ImportToSql(dt);

                        #region 日志
                        var userValueWEB = PublicFuction.CNullToInt64(HttpContext.Current.Session["WEBUserID"]);
                        var userValue = PublicFuction.CNullToInt64(HttpContext.Current.Session["UserID"]);

                        string memberName = PublicFuction.CNullToStr(HttpContext.Current.Session["MemberName"]);
                        if (memberName == "") memberName = PublicFuction.CNullToStr(HttpContext.Current.Session["UserName"]);

                        // Without a web user id, the back-office user id is logged as the creator.
                        if (userValueWEB < 1) userValueWEB = userValue;

                        // Produces the row fed to the log insert: creator id, a text containing
                        // @OldCount and @NewCount, back-office id, name with single quotes
                        // doubled, and an empty remark.
                        string logsql = "select " + userValueWEB + ",'物业管理项目由['+ @OldCount +']变更为['+@NewCount+']个'," + userValue + ",'" + memberName.Replace("'", "''") + "',''";
                        // The old count is read from the project table before this batch deletes
                        // the member's rows; the new count is read from the staging table that
                        // ImportToSql just filled.
                        string getLogSql =
                            @"
                        declare @OldCount nvarchar(10)=0;
                        declare @NewCount nvarchar(10)=0;
                        set @OldCount=(select count(*) from Register_CompanyMemberNewProject with(nolock) where CompanyMemberId=" + memberId + @");
                        set @NewCount=(select count(*) from 协会会员批量导入项目清单样表 with(nolock) where userid=" + memberId + @");
                        insert into Register_CompanyMember_Logs(MemberID,CompanyLogs,CreateUserID,CreateUserName,Remark)
                        " + logsql + @"
                        Delete Register_CompanyMemberNewProject where CompanyMemberId=" + memberId + @"
                        ";
                        #endregion

                        #region 目标数据导入
                        // Copies the member's staging rows into the project table, mapping each
                        // staging column to its target column.
                        string sql1 =
                        @"
	                    insert into Register_CompanyMemberNewProject(CompanyMemberId,Province,City,ProjectName,ProjectManager,ContactMobile,PropertyType,CostPercent
	                    ,buildArea,CostStandard,CostType,QwnersCommittee,Remark)
	                    select UserID,项目所在省份,项目所在城市,项目名称,项目经理,联系电话,物业类型,[上年度缴费率(%)]
	                    ,[建筑面积(万m2)],[物业费标准(元/m2/月)],收费方式,业主委员会,备注 from 协会会员批量导入项目清单样表 where userid=" + memberId;

                        // Logging, deletion and copy are sent in one Execute call and run in that
                        // order.
                        DataSource.Execute(getLogSql + sql1);
                        #endregion
                    }
                    else
                    {
                        // A sheet that fails the header check stops the loop; sheets imported
                        // earlier stay imported, and no completion message is written.
                        Response.Write("<script>parent.Upload.Error('上传的文件格式不正确');</script>");
                        return;
                    }
                }
                // Reports good and error counts, then calls parent.Upload.Finish.
                Response.Write("<script>alert('导入完成!成功" + aList[2] + "条，失败" + aList[1] + "条');parent.Upload.Finish(); </script>");
            }
        }

        private void ImportToSql(DataTable dt)
        {
            DataColumnCollection dtColumns = dt.Columns;

            int j = 1;    //批量 用
            string str = "delete  协会会员批量导入项目清单样表 where userid=" + long.Parse(Session["companyMemberId"].ToString());

            DataSource.Execute(str);

            foreach (DataRow dr in dt.Rows)
            {
                ParameterList pl = new ParameterList();
                // These three outputs must stay first, because their values are read back by index
                // 0 to 2 below.
                pl.addParameter("@WarningCount", SqlDbType.Int, 0);
                pl.addParameter("@ErrCount", SqlDbType.Int, 0);
                pl.addParameter("@GoodCount", SqlDbType.Int, 0);

                pl.addParameter("@UserID", SqlDbType.Int, 8, int.Parse(Session["companyMemberId"].ToString()));
                pl.addParameter("@developid", SqlDbType.Int, 8, int.Parse(developid));
                pl.addParameter("@Num", SqlDbType.Int, 8, j++);

                foreach (DataColumn dc in dtColumns)
                {
                    // Matching is a substring test against the comma-joined list, so any header
                    // that appears inside the list passes; other columns are ignored.
                    if (ColumsNames.IndexOf(dc.ColumnName) < 0)
                    {
                        continue;
                    }

                    // Each value is trimmed, has single quotes doubled, and is passed as
                    // nvarchar(600) under a parameter named after the trimmed header.
                    pl.addParameter("@" + dc.ColumnName.Trim(), SqlDbType.NVarChar, 600, dr[dc].ToString().Trim().Replace("'", "''"));
                }

                DataSource.RunProc("Register_CompanyMemberProject_Upload", pl);

                aList[0] += PublicFuction.CNullToInt(pl.getParameter(0).Value);
                aList[1] += PublicFuction.CNullToInt(pl.getParameter(1).Value);
                aList[2] += PublicFuction.CNullToInt(pl.getParameter(2).Value);


                // Clears the list before the next row builds its own.
                pl.clareParameters();
            }
        }

        /// <summary>
        /// 生成插入表的SQL语句
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="dbTableName"></param>
        /// <returns></returns>
        private string ConvertToSql(DataTable dt, string dbTableName, string trainingClassName)
        {
            // Builds one insert statement per row, from the listed columns plus UserID and
            // developid. Those two values refer to @UserID and @developid, which the surrounding
            // batch has to declare.
            DataColumnCollection dtColumns = dt.Columns;
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            string strValues, strColumnNames;
            foreach (DataRow dr in dt.Rows)
            {
                strValues = "(";
                strColumnNames = "(";
                foreach (DataColumn dc in dtColumns)
                {
                    if (ColumsNames.IndexOf(dc.ColumnName) < 0)
                    {
                        continue;
                    }
                    strValues += "'" + dr[dc].ToString().Trim().Replace("'", "''") + "',";
                    strColumnNames += "[" + dc.ColumnName.Trim() + "],";
                }
                strColumnNames = strColumnNames + "UserID,";
                strValues = strValues + "@UserID,";

                strColumnNames = strColumnNames + "developid";
                strValues = strValues + "@developid";

                // Both lists are closed with parentheses only when trainingClassName is null or
                // empty.
                if (string.IsNullOrEmpty(trainingClassName))
                {


                    strColumnNames = strColumnNames + ")";
                    strValues = strValues + ")";

                }

                sb.AppendLine("insert into " + dbTableName);
                sb.AppendLine(strColumnNames);
                sb.AppendLine("Values");
                sb.AppendLine(strValues);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Staging table that ImportToSql fills and the project copy reads from.
        /// </summary>
        private string DBTableName = "协会会员批量导入项目清单样表";
        /// <summary>
        /// Required headers; CheckDt demands every one, and ImportToSql passes only these.
        /// </summary>
        private string ColumsNames = "项目所在省份,项目所在城市,项目名称,项目经理,联系电话,物业类型,建筑面积,物业费标准,收缴率,收费方式,业主委员会情况,备注";

        /// <summary>
        /// 检查导入的excel格式是否正确
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        private bool CheckDt(DataTable dt)
        {
            // Returns false at the first missing name; extra columns in the sheet are allowed.
            string[] colums = ColumsNames.Split(',');
            for (int i = 0; i < colums.Length; i++)
            {
                if (dt.Columns[colums[i]] == null)
                    return false;
            }
            return true;
        }
    }
}
