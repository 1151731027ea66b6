/*
 * Receives spreadsheet uploads, saves each file under the site's upload folder, and loads its rows
 * into a staging table and then into the member's project table. Page_Load reads the user id from
 * session and the member id from the query string into static fields, then SaveFiles saves each
 * posted file and passes its path to SaveDataToDB. SaveDataToDB checks the session and member
 * ownership, and clears earlier staging rows and import error rows. For each non-empty worksheet
 * it checks the headers with CheckDt, sends every row to a stored procedure through ImportToSql,
 * writes a company log line and copies the staged rows into the project table. Results reach the
 * parent frame as script calls written into the response.
 */
using System;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Data;
using COSystemLib;
using COSystemLib.Base;
using RegisterManager;
using RegisterManager.CompanyMember;
using System.IO;
using System.Data.SqlTypes;
using System.Web.UI.WebControls;
using COSystemLib.Ado;
using Aspose.Cells;
using SelraTra.Common;
namespace SelraTra.QualeRa
{
    /// <summary>
    /// Page that takes the posted upload and reports back only through script written to the
    /// response, calling parent.Upload.Error or parent.Upload.Finish.
    /// </summary>
    public class BatchUploadNewProject : BasePage
    {
        protected HtmlForm form1;
        protected PlaceHolder dataHolder;
        /// <summary>
        /// Static, so it holds the companyMemberId from the most recent Page_Load and is shared by
        /// every instance of this page.
        /// </summary>
        protected static string developid = "";
        /// <summary>
        /// Static like developid, and Page_Load only reassigns it when one of the two session keys
        /// is present.
        /// </summary>
        protected static string UserID = "";
        string DBTableName = "成都协会项目批量导入样表";
        /// <summary>
        /// Totals read back from the first three stored procedure parameters: index 0 warnings,
        /// index 1 errors, index 2 good rows. They are reset for each file in SaveDataToDB.
        /// </summary>
        protected int[] aList = new int[3];//统计条数
        /// <summary>
        /// CheckDt requires every name here as a column. ImportToSql and ConvertToSql take a column
        /// only if its name occurs anywhere in this string, so a header that is just part of one
        /// name also passes.
        /// </summary>
        string ColumsNames = "项目所在省份,项目所在城市,项目所在区县,项目名称,物业类型,建筑面积,物业费标准,联系方式,收费方式,业主委员会情况";
        protected void Page_Load(object sender, EventArgs e)
        {
            // Registers the page type with AjaxPro so client script can call its AJAX methods.
            AjaxPro.Utility.RegisterTypeForAjax(typeof(BatchUploadNewProject));
            // WEBUserID takes priority over UserID when both are present.
            if (Session["WEBUserID"] != null || Session["UserID"] != null)
                UserID = Session["WEBUserID"] != null ? Session["WEBUserID"].ToString() : Session["UserID"].ToString();
            // Kept in session because SaveDataToDB and ImportToSql read it back from there for the
            // ownership check and the SQL parameters.
            Session["companyMemberId"] = Request.QueryString["companyMemberId"];
            developid = Request.QueryString["companyMemberId"];
            // Only a post that carries files starts an import. A plain page load just refreshes
            // the ids.
            if (Request.Files != null && Request.Files.Count > 0)
            {
                try
                {
                    SaveFiles();
                }
                catch (Exception err)
                {
                    // Removes line breaks and backslashes so the exception message stays on one
                    // line inside the double-quoted script argument.
                    Response.Write("<script>parent.Upload.Error(\"" + err.Message.Replace("\r\n", "").Replace("\r", "").Replace("\n", "").Replace("\\", "") + "\");</script>");
                }
            }
        }
        /// <summary>
        /// 保存要上传的文件
        /// </summary>
        private void SaveFiles()
        {
            HttpFileCollection files = Request.Files;

            for (int i = 0; i < files.Count; i++)
            {
                HttpPostedFile file = files[i];
                // Every file goes to the same folder under the site root, which is created on
                // first use.
                string upPath = Server.MapPath("~") + "\\SelraTra\\upload\\";
                if (!Directory.Exists(upPath))
                {
                    Directory.CreateDirectory(upPath);
                }
                string url = string.Empty;
                // A timestamp to the second plus the loop index keeps the names of files from one
                // request apart. The saved name always ends in IN.xls, whatever was uploaded.
                string aa = "ProjectInfo" + DateTime.Now.ToString("yyyyMMddHHmmss") + "_" + i.ToString();
                url = aa + "IN.xls";

                //文件保存目录路径
                file.SaveAs(upPath + url);
                string fileUrl = upPath + url;
                // Each file is imported right after it is saved. An exception stops the remaining
                // files and is reported by Page_Load's catch.
                SaveDataToDB(fileUrl, DBTableName);
            }

        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="filePath">上传文件地址</param>
        /// <param name="dbTableName">表名</param>
        private void SaveDataToDB(string filePath, string dbTableName)
        {

            Workbook book = new Workbook();
            // The workbook is opened before the session and permission checks, so an unreadable
            // file fails with an exception rather than a check message.
            book.Open(filePath);
            // Counters restart for each file, so the closing message only reports this file's
            // rows.
            aList[2] = aList[1] = aList[0] = 0;

            // An empty user or member id ends the import with the session-expired message before
            // anything is deleted.
            if (string.IsNullOrEmpty(UserID) || developid == "")
            {
                Response.Write("<script>parent.Upload.Error('用户Session失效，请重新登录！');</script>");
                return;
            }
            else if (!new CompanyMember().IsMyCompanyMember(PublicFuction.CNullToStr(Session["companyMemberId"])))
            {
                Response.Write("<script>parent.Upload.Error('你没有操作的权限！');</script>");//会员只导入自己单位的项目
                return;
            }
            else
            {
                // One batch first copies the two string parameters into int variables. It then
                // deletes this member's error rows of the import's charge item type, and every row
                // of the staging table whose UserID equals the member id.
                string sql2 = "declare @UserID int,@developid int  set @UserID=@UserIDValue set @developid=@developidValue\n delete from  Wygl_Charge_CalcError where  ChargeItemTypeID='107510' and UserID =@companyMemberId  \n delete from " + dbTableName + " Where UserID =@developid   \n";
                ParameterList pl2 = new ParameterList();
                pl2.addParameter("@UserIDValue", System.Data.SqlDbType.NVarChar, 50, UserID);
                pl2.addParameter("@developidValue", System.Data.SqlDbType.NVarChar, 50, developid);
                pl2.addParameter("@companyMemberId", System.Data.SqlDbType.NVarChar, 50, Session["companyMemberId"].ToString());
                COSystemLib.Base.ReturnCode returnCode2 = COSystemLib.DataSource.Execute(sql2, pl2);

                foreach (Worksheet sheet in book.Worksheets)
                {
                    // MaxRow and MaxColumn are zero-based, so a sheet holding only a header row,
                    // or only one column, is skipped.
                    if (sheet.Cells.MaxRow <= 0 || sheet.Cells.MaxColumn <= 0) continue;
                    string msg = string.Empty;

                    // Exports rows 0 through MaxRow and columns 0 through MaxColumn inclusive. The
                    // final true turns the first row into column names.
                    DataTable dt = sheet.Cells.ExportDataTable(0, 0, sheet.Cells.MaxRow + 1, sheet.Cells.MaxColumn + 1, true);
                    // A sheet without every required header stops the loop with the format error.
                    // Sheets already imported in this call stay imported.
                    if (CheckDt(dt))
                    {
                        ImportToSql(dt);
                        // The log entry's member id falls back to UserID when WEBUserID is missing
                        // or below 1. Its name falls back to UserName when MemberName is empty.
                        Int64 CompanyMemberWebUserID = PublicFuction.CNullToInt64(System.Web.HttpContext.Current.Session["WEBUserID"]); //企业网站用户ID
                        Int64 CompanyMemberUserID = PublicFuction.CNullToInt64(System.Web.HttpContext.Current.Session["UserID"]); //企业用户ID
                        string CompanyMemberUserName = PublicFuction.CNullToStr(System.Web.HttpContext.Current.Session["MemberName"]);
                        //企业名称
                        if (CompanyMemberUserName == "")
                            CompanyMemberUserName = PublicFuction.CNullToStr(System.Web.HttpContext.Current.Session["UserName"]);//网站用户名称
                        if (CompanyMemberWebUserID < 1)
                            CompanyMemberWebUserID = CompanyMemberUserID;
                        //记录企业日志
                        string sql = "select " + CompanyMemberWebUserID + "," +
                                    "'物业管理项目由['+ @OldCount +']变更为['+@NewCount+']个'," +
                                    "" + CompanyMemberUserID + ",@CreateUserName," +
                                    "''";


                        // Counts the current projects and the staged rows before the DELETE, so
                        // the log records the old count. It then replaces the member's projects
                        // with the staged rows, renaming the staging columns into the project
                        // columns.
                        string flagSql1 = @"
                        declare @OldCount nvarchar(10)=0;
                        declare @NewCount nvarchar(10)=0;
                        set @OldCount=(select count(*) from Register_CompanyMemberNewProject with(nolock) where CompanyMemberId=@CompanyMemberId);
                        set @NewCount=(select count(*) from 成都协会项目批量导入样表 with(nolock) where userid=@CompanyMemberId);" +
                        "\r\n                        insert into Register_CompanyMember_Logs(MemberID,CompanyLogs,CreateUserID,CreateUserName,Remark)\r\n                        " + sql + "\r\n                        Delete Register_CompanyMemberNewProject where CompanyMemberId=@CompanyMemberId" + @"
                        
	                    insert into Register_CompanyMemberNewProject(CompanyMemberId,Province,City,Area,ProjectName,PropertyType,ContactMobile
	                    ,buildArea,CostStandard,CostType,QwnersCommittee )
	                    select UserID,项目所在省份,项目所在城市,项目所在区县,项目名称,物业类型,联系方式
	                    ,[建筑面积(万m2)],[物业费标准(元/m2/月)],收费方式,业主委员会 from 成都协会项目批量导入样表 where userid=@CompanyMemberId";
                        ParameterList flagParams = new ParameterList();
                        flagParams.addParameter("@CompanyMemberId", System.Data.SqlDbType.NVarChar, 50, PublicFuction.CNullToStr(Session["companyMemberId"]));
                        flagParams.addParameter("@CreateUserName", System.Data.SqlDbType.NVarChar, 500, CompanyMemberUserName);
                        DataSource.Execute(flagSql1, flagParams);
                    }
                    else
                    {
                        Response.Write("<script>parent.Upload.Error('上传的文件格式不正确');</script>");
                        return;
                    }
                }

                // Reports good rows from aList[2] and failed rows from aList[1]. Warnings in
                // aList[0] are not shown.
                Response.Write("<script>alert('导入完成!成功" + aList[2] + "条，失败" + aList[1] + "条');parent.Upload.Finish(); </script>");
            }
        }

        /// <summary>
        /// 将datatble转换为sql语句，用于导入数据库
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="dbTableName"></param>
        /// <param name="trainingClassName"></param>
        /// <returns></returns>
        string ConvertToSql(DataTable dt, string dbTableName, string trainingClassName)
        {
            DataColumnCollection dtcol = dt.Columns;
            StringBuilder sb = new StringBuilder();
            foreach (DataRow row in dt.Rows)
            {
                string Vals = "(";
                string Cols = "(";
                foreach (DataColumn col in dtcol)
                {
                    if (ColumsNames.IndexOf(col.ColumnName) < 0)
                    { continue; }
                    Vals += "'" + row[col.ColumnName].ToString().Trim().Replace("'", "''") + "',";
                    Cols += "[" + col.ColumnName.Trim() + "],";

                }
                Cols += "UserID,";
                Vals += "@UserID,";
                Cols += "developid";
                Vals += "@developid";
                if (string.IsNullOrEmpty(trainingClassName))
                {
                    Cols += ")";
                    Vals += ")";
                }
                sb.AppendLine(("insert into " + dbTableName));
                sb.AppendLine(Cols);
                sb.AppendLine("Values");
                sb.AppendLine(Vals);

            }
            return sb.ToString();
        }

        /// <summary>
        /// Clears this member's staging rows, then calls the upload procedure once per row and adds
        /// its three counters into aList.
        /// </summary>
        private void ImportToSql(DataTable dt)
        {
            DataColumnCollection dtcol = dt.Columns;
            int num = 1;
            string sql = "delete  成都协会项目批量导入样表 where userid=@CompanyMemberId";
            ParameterList deleteParams = new ParameterList();
            deleteParams.addParameter("@CompanyMemberId", System.Data.SqlDbType.NVarChar, 50, PublicFuction.CNullToStr(Session["companyMemberId"]));
            DataSource.Execute(sql, deleteParams);
            foreach (DataRow row in dt.Rows)
            {
                // Rows whose first cell is empty are skipped and not numbered.
                if (string.IsNullOrEmpty(row[0].ToString()))
                { continue; }
                ParameterList pl = new ParameterList();
                // The three counters must stay the first parameters, because they are read back by
                // index 0, 1 and 2 below.
                pl.addParameter("@WarningCount", System.Data.SqlDbType.Int, 0);
                pl.addParameter("@ErrCount", System.Data.SqlDbType.Int, 0);
                pl.addParameter("@GoodCount", System.Data.SqlDbType.Int, 0);
                // int.Parse throws on a non-numeric member id. The exception ends the import and
                // is reported by Page_Load.
                pl.addParameter("@UserID", System.Data.SqlDbType.Int, 8, int.Parse(Session["companyMemberId"].ToString()));
                pl.addParameter("@developid", System.Data.SqlDbType.Int, 8, int.Parse(developid));
                // Num counts only rows actually sent, starting at 1, so it can differ from the
                // sheet row when blank rows were skipped.
                pl.addParameter("@Num", System.Data.SqlDbType.Int, 8, num++);

                foreach (DataColumn col in dtcol)
                {
                    if (ColumsNames.IndexOf(col.ColumnName) < 0)
                    { continue; }
                    // Each parameter is named "@" plus the header, so the procedure's parameter
                    // names must match the spreadsheet headers.
                    pl.addParameter("@" + col.ColumnName.Trim(), System.Data.SqlDbType.NVarChar, 600, row[col].ToString().Trim().Replace("'", "''"));
                }
                DataSource.RunProc("Register_CdCompanyMemberProject_Upload", pl);

                aList[0] += PublicFuction.CNullToInt(pl.getParameter(0).Value);
                aList[1] += PublicFuction.CNullToInt(pl.getParameter(1).Value);
                aList[2] += PublicFuction.CNullToInt(pl.getParameter(2).Value);
                // Cleared only after the counters have been read, because the values come from
                // this list.
                pl.clareParameters();

            }
            return;
        }
        /// <summary>
        /// Returns true only when every name in ColumsNames exists as a column. Extra columns and
        /// column order do not matter.
        /// </summary>
        bool CheckDt(DataTable dt)
        {
            string[] arrayStr = ColumsNames.Split(',');
            for (int i = 0; i < arrayStr.Length; i++)
            {
                if (dt.Columns[arrayStr[i]] == null) return false;
            }
            return true;
        }
    }
}
