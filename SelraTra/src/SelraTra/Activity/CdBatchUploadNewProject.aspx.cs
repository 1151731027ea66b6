/*
 * Takes Excel files posted to the page, saves each one to an upload folder and loads its rows into
 * the database through a stored procedure. Results go back to the parent frame as script calls on
 * parent.Upload. Page_Load works out the user and developid, then SaveFiles saves each file and
 * passes it to SaveDataToDB. SaveDataToDB resets the counters, clears the user's earlier rows,
 * checks each sheet's headers with CheckDt and hands the sheet to ImportToSql. ImportToSql runs
 * the procedure once per row and adds its three output counts into the static aList, which
 * SaveDataToDB reports at the end.
 */
using System;
using System.Data;
using System.Web;
using AjaxPro;
using Aspose.Cells;
using COSystemLib;
using COSystemLib.Base;
using COSystemLib.Ado;
using System.IO;
namespace SelraTra.Activity
{
    public partial class CdBatchUploadNewProject : Common.BasePage
    {
        protected static string developid = "";
        protected static string UserID = "";
        private string currentUserID = "";
        private string currentDevelopId = "";
        protected void Page_Load(object sender, EventArgs e)
        {
            Utility.RegisterTypeForAjax(typeof(BatchUploadNewProject));
            // WEBUserID takes precedence over UserID. If neither is set, the ID stays empty and
            // SaveDataToDB later stops with a session message.
            if (Session["WEBUserID"] != null || Session["UserID"] != null)
                currentUserID = Session["WEBUserID"] != null ? Session["WEBUserID"].ToString() : Session["UserID"].ToString();
            else
                currentUserID = "";
            currentDevelopId = Request.QueryString["developid"];
            UserID = currentUserID;
            developid = currentDevelopId;
            // Files are only processed when the request carries them. Any exception from saving or
            // importing, including int.Parse on a non-numeric ID, ends up in the catch below.
            if (Request.Files != null && Request.Files.Count > 0)
            {
                try
                {
                    this.SaveFiles();
                }
                catch (Exception ex)
                {
                    // Line breaks and backslashes are removed so the message fits inside one
                    // JavaScript string literal.
                    Response.Write("<script>parent.Upload.Error(\"" + ex.Message.Replace("\r\n", "").Replace("\r", "").Replace("\n", "").Replace("\\", "") + "\");</script>");
                }
            }
        }
        private void SaveFiles()
        {

            HttpFileCollection files = Request.Files;
            string dir = Server.MapPath ("~") + @"\SelraTra\upload\";
            if (!System.IO.Directory.Exists(dir))
            {
                System.IO.Directory.CreateDirectory(dir);
            }
            string fileName = string.Empty;
            for (int i = 0; i < files.Count; i++)
            {
                System.Web.HttpPostedFile file = files[i];
                // The name is a 14-digit timestamp to the second plus the file's index, so files
                // in one request get distinct names.
                string strFileName = "ProjectInfo" + DateTime.Now.ToString("yyyyMMddHHmmss") + "_" + i.ToString();
                fileName = strFileName + "IN.xls";
                file.SaveAs(dir + fileName);
                SaveDataToDB(dir + fileName, this.DBTableName);
            }
        }
        private string DBTableName = "[项目清单批量导入样表]";
        private string ColumsNames = "项目所在省份,项目所在城市,项目名称,项目交付日期,三年内是否上涨物业费,物业费上涨幅度,2022年收缴率,收费方式,业主委员会情况,示范项目年份,示范项目级别,物业类型,建筑面积,物业费标准,项目来源";
        /// <summary>
        /// Three running counts: [0] sums the warning output, [1] the error output and [2] the
        /// success output of the procedure.
        /// </summary>
        protected static int[] aList = new int[3];
        private void SaveDataToDB(string filePath, string dbTableName)
        {
            Workbook workbook = new Workbook();
            workbook.Open(filePath);
            int[] iResult = CdBatchUploadNewProject.aList;
            int[] array = CdBatchUploadNewProject.aList;
            int num = 0;
            CdBatchUploadNewProject.aList[2] = (CdBatchUploadNewProject.aList[2] = (CdBatchUploadNewProject.aList[2] = 0));
            array[num] = (iResult[1] = (iResult[0] = 0));
            // This check runs after the file has already been saved and opened. Returning here
            // leaves the database untouched.
            if (currentUserID == "" || currentDevelopId == "")
            {
                Response.Write("<script>parent.Upload.Error('用户Session失效，请重新登录！');</script>");
                return;
            }
            ParameterList delParams = new ParameterList();
            delParams.addParameter("@UserID", SqlDbType.Int, 8, int.Parse(currentUserID));
            delParams.addParameter("@developid", SqlDbType.Int, 8, int.Parse(currentDevelopId));
            // Deletes this user's earlier imported rows and error rows before any sheet is read,
            // so each upload replaces the previous one.
            string delsql = "delete from  Wygl_Charge_CalcError where  ChargeItemTypeID='107510' and UserID =@UserID  \n delete from " + dbTableName + " Where UserID =@UserID   \n";
            DataSource.Execute(delsql, delParams);
            foreach (Worksheet ws in workbook.Worksheets)
            {
                // MaxRow and MaxColumn are zero-based, so a sheet needs at least two rows and two
                // columns. For example, MaxRow 10 exports 11 rows: the first becomes column names
                // and the rest are 10 data rows.
                if (ws.Cells.MaxRow > 0 && ws.Cells.MaxColumn > 0)
                {
                    DataTable dt = ws.Cells.ExportDataTable(0, 0, ws.Cells.MaxRow + 1, ws.Cells.MaxColumn + 1, true);
                    // Returning here skips later sheets and the Finish call. Rows from earlier
                    // sheets stay imported.
                    if (!this.CheckDt(dt))
                    {
                        Response.Write("<script>parent.Upload.Error('上传的文件格式不正确');</script>");
                        return;
                    }
                    this.ImportToSql(dt);
                }
            }
            // Only successes (aList[2]) and failures (aList[1]) are reported; warnings (aList[0])
            // are not shown.
            Response.Write("<script>alert('导入完成!成功" + CdBatchUploadNewProject.aList[2] + "条，失败" + CdBatchUploadNewProject.aList[1] + "条');parent.Upload.Finish();</script>");
        }
        private void ImportToSql(DataTable dt)
        {
            DataColumnCollection DC = dt.Columns;
            int num = 1;
            foreach (DataRow r in dt.Rows)
            {
                ParameterList parameterList = new ParameterList();
                parameterList.addParameter("@WarningCount", SqlDbType.Int, 0);
                parameterList.addParameter("@ErrCount", SqlDbType.Int, 0);
                parameterList.addParameter("@GoodCount", SqlDbType.Int, 0);
                parameterList.addParameter("@UserID", SqlDbType.Int, 8, int.Parse(currentUserID));
                parameterList.addParameter("@developid", SqlDbType.Int, 8, int.Parse(currentDevelopId));
                // Row number sent to the procedure. It starts at 1 again for each sheet.
                parameterList.addParameter("@Num", SqlDbType.Int, 8, num++);
                foreach (DataColumn c in DC)
                {
                    // Only headers found in the ColumsNames string become parameters. Each is
                    // named "@" plus the trimmed header, and its value has single quotes doubled.
                    if (this.ColumsNames.IndexOf(c.ColumnName) >= 0)
                    {
                        string parvalue = r[c].ToString().Trim();
                        parameterList.addParameter("@" + c.ColumnName.Trim(), SqlDbType.NVarChar, 600, parvalue.Trim().Replace("'", "''"));
                    }
                }
                DataSource.RunProc("Register_CompanyProject_CdUpload", parameterList);
                // Positions 0 to 2 are the three counters added first for this row, read after the
                // procedure has run.
                CdBatchUploadNewProject.aList[0] += PublicFuction.CNullToInt(parameterList.getParameter(0).Value);
                CdBatchUploadNewProject.aList[1] += PublicFuction.CNullToInt(parameterList.getParameter(1).Value);
                CdBatchUploadNewProject.aList[2] += PublicFuction.CNullToInt(parameterList.getParameter(2).Value);
                parameterList.clareParameters();
            }
        }
        private bool CheckDt(DataTable dt)
        {
            string[] allFileds = this.ColumsNames.Split(new char[]
            {
                ','
            });
            for (int i = 0; i < allFileds.Length; i++)
            {
                // Every one of the fifteen listed names must exist as a column. Extra columns are
                // still accepted.
                if (dt.Columns[allFileds[i]] == null)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
