/*
 * Imports project records from uploaded spreadsheets. Page_Load takes the user ID from the session
 * and developid from the query string. When files are posted, SaveFiles stores each file under the
 * upload folder with a timestamped name and hands it to SaveDataToDB. SaveDataToDB opens the
 * workbook with Aspose.Cells, deletes this user's earlier import and error rows, and checks that
 * every non-empty sheet has all the headers in ColumsNames. It then passes the rows to
 * ImportToSql, which runs a stored procedure per row and adds its three counts into aList.
 * Progress and errors go back as script calls on parent.Upload in the enclosing frame.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using COSystemLib;
using HumanResourceLib;
using Aspose.Cells;
using System.Data;
using System.Text;
using COSystemLib.Base;
using SelraTra.Common;

namespace SelraTra.SyriTo
{
    public partial class BatchUploadNewProject : SelraTra.Common.BasePage
    {
        protected string developid = "";
        protected string UserID = "";

        protected int[] aList = new int[3];
        protected void Page_Load(object sender, EventArgs e)
        {
            // Registers this page type with AjaxPro so its AJAX methods can be called from script.
            AjaxPro.Utility.RegisterTypeForAjax(typeof(BatchUploadNewProject));
            //获取登录会员ID
            if (Session["WEBUserID"] != null || Session["UserID"] != null)
                UserID = Session["WEBUserID"] != null
                                       ? Session["WEBUserID"].ToString()
                                       : Session["UserID"].ToString();

            developid = Request.QueryString["developid"];

            // Saving and importing run only on a postback that carries files. A plain GET only
            // fills UserID and developid.
            if (Request.Files != null && Request.Files.Count > 0)
            {
                try
                {
                    SaveFiles();
                }
                catch (Exception err)
                {
                    // Newlines and backslashes are stripped so the message fits on one line inside
                    // a double-quoted JavaScript string.
                    Response.Write("<script>parent.Upload.Error(\"" + err.Message.Replace("\r\n", "").Replace("\r", "").Replace("\n", "").Replace("\\", "") + "\");</script>");
                }
            }
        }

        /// <summary>
        /// 保存文件
        /// </summary>
        private void SaveFiles()
        {
            HttpFileCollection hfc = Request.Files;
            string prefix = Server.MapPath("~") + "\\SelraTra\\upload\\";
            if (!System.IO.Directory.Exists(prefix))
            {
                System.IO.Directory.CreateDirectory(prefix);
            }
            string fn = string.Empty;
            for (int i = 0; i < hfc.Count; i++)
            {
                HttpPostedFile hpf = hfc[i];

                //给上传文件一个全局唯一的文件名
                string fileEx = "ProjectInfo" + System.DateTime.Now.ToString("yyyyMMddHHmmss") + "_" + i.ToString();
                fn = fileEx + "IN.xls";

                string sFilePath = @"" + prefix + fn + "";

                hpf.SaveAs(sFilePath);

                SaveDataToDB(sFilePath, DBTableName);

            }
        }
        private void SaveDataToDB(string filePath, string dbTableName)
        {
            Workbook wb = new Workbook();
            wb.Open(filePath);

            // Resetting here means the final message only reports the counts for the current file.
            aList[2] = aList[1] = aList[0] = 0;
            // The session and developid check happens after the file is already saved to disk. An
            // empty value stops the import before any delete.
            if (UserID == "" || developid == "")
            {
                Response.Write("<script>parent.Upload.Error('用户Session失效，请重新登录！');</script>");
                return;
            }
            // Clears this user's earlier error rows for item type 107510 and this user's rows in
            // the import table before the new import. The table name is joined into the SQL text
            // from DBTableName.
            string delSql = "declare @UserID int,@developid int  set @UserID=@ParamUserID set @developid=@ParamDevelopid\n delete from  Wygl_Charge_CalcError where  ChargeItemTypeID='107510' and UserID =@UserID  \n delete from " + dbTableName + " Where UserID =@UserID   \n";
            ParameterList delParams = new ParameterList();
            delParams.addParameter("@ParamUserID", System.Data.SqlDbType.VarChar, 32, UserID ?? string.Empty);
            delParams.addParameter("@ParamDevelopid", System.Data.SqlDbType.VarChar, 32, developid ?? string.Empty);

            ReturnCode res = DataSource.Execute(delSql, delParams);

            foreach (Worksheet sheet in wb.Worksheets)
            {
                // MaxRow and MaxColumn are zero-based. A value of 0 means only a header row or a
                // single column, so such sheets are skipped.
                if (sheet.Cells.MaxRow <= 0 || sheet.Cells.MaxColumn <= 0)
                    continue;
                string exceptData = string.Empty;
                // Exports MaxRow+1 rows and MaxColumn+1 columns starting at cell (0,0), using the
                // first row as column names. For example, MaxRow 10 gives a header plus 10 data
                // rows.
                DataTable dataTable = sheet.Cells.ExportDataTable(0, 0, sheet.Cells.MaxRow + 1, sheet.Cells.MaxColumn + 1, true);
                // A sheet missing a required header stops the whole file with an error. Sheets
                // imported before it stay in the database.
                if (CheckDt(dataTable))
                {
                    //执行批量导入操作
                    ImportToSql(dataTable);
                }
                else
                {
                    Response.Write("<script>parent.Upload.Error('上传的文件格式不正确');</script>");
                    return;
                }
            }
            // Reports only the good count ([2]) as successes and the error count ([1]) as
            // failures. Warnings are counted but not shown.
            Response.Write("<script>alert('导入完成!成功" + aList[2] + "条，失败" + aList[1] + "条');parent.Upload.Finish();</script>");
        }

        private void ImportToSql(DataTable dt)
        {
            DataColumnCollection columns = dt.Columns;
            // Row number passed as @Num. It restarts at 1 for each sheet.
            int i = 1;      //Order line
            ParameterList p;
            foreach (DataRow Row in dt.Rows)
            {
                p = new ParameterList();
                // The first three parameters must keep this order, because indices 0 to 2 are read
                // back as counts after the call.
                p.addParameter("@WarningCount", System.Data.SqlDbType.Int, 0);
                p.addParameter("@ErrCount", System.Data.SqlDbType.Int, 0);
                p.addParameter("@GoodCount", System.Data.SqlDbType.Int, 0);
                // int.Parse throws on a non-numeric UserID or developid. SaveDataToDB has only
                // rejected empty values.
                p.addParameter("@UserID", System.Data.SqlDbType.Int, 8, int.Parse(UserID));
                p.addParameter("@developid", System.Data.SqlDbType.Int, 8, int.Parse(developid));
                p.addParameter("@Num", System.Data.SqlDbType.Int, 8, i++);
                foreach (DataColumn item in columns)
                {
                    // This is a substring search in the comma-joined list, so any header contained
                    // in that text is passed on as a parameter.
                    if (ColumsNames.IndexOf(item.ColumnName) < 0)
                        continue;
                    // The parameter name comes from the column header. Values are trimmed and
                    // single quotes are doubled.
                    p.addParameter("@" + item.ColumnName.Trim(), System.Data.SqlDbType.NVarChar, 600, Row[item].ToString().Trim().Replace("'", "''"));
                }
                COSystemLib.DataSource.RunProc("Register_WhCompanyProject_Upload", p);
                aList[0] += PublicFuction.CNullToInt(p.getParameter(0).Value);
                aList[1] += PublicFuction.CNullToInt(p.getParameter(1).Value);
                aList[2] += PublicFuction.CNullToInt(p.getParameter(2).Value);
                p.clareParameters();
            }
        }


        /// <summary>
        /// Builds one INSERT statement per row for the listed columns, followed by UserID and
        /// developid parameters. The closing parentheses are added only when trainingClassName is
        /// empty.
        /// </summary>
        private string ConvertToSql(DataTable dt, string dbTableName, string trainingClassName)
        {
            DataColumnCollection columns = dt.Columns;
            StringBuilder strSQL = new StringBuilder();
            string strColums, strValues;
            foreach (DataRow Row in dt.Rows)
            {
                strValues = "(";
                strColums = "(";
                foreach (DataColumn item in columns)
                {

                    if (ColumsNames.IndexOf(item.ColumnName) < 0)
                        continue;
                    strValues += "'" + Row[item].ToString().Trim().Replace("'", "''") + "',";
                    strColums += "[" + item.ColumnName.Trim() + "],";

                }
                strColums += "UserID,";
                strValues += "@UserID,";
                strColums += "developid";
                strValues += "@developid";
                if (string.IsNullOrEmpty(trainingClassName))
                {
                    strColums += ")";
                    strValues += ")";
                }
                strSQL.AppendLine("insert into " + dbTableName);
                strSQL.AppendLine(strColums);
                strSQL.AppendLine("Values");
                strSQL.AppendLine(strValues);
            }
            return strSQL.ToString();

        }

        private string DBTableName = "[项目清单批量导入样表]";
        /// <summary>
        /// The required headers. CheckDt demands every one of them, and ImportToSql sends only
        /// columns that match this text.
        /// </summary>
        private string ColumsNames = "项目所在省份,项目所在城市,项目名称,合同截止日期,项目开发企业名称,项目负责人,收缴率,收费方式,业主委员会情况,获奖年份,获奖级别,物业类型,建筑面积,物业费标准,二手房交易均价";

        /// <summary>
        /// Returns false at the first required header that the sheet's columns lack. The
        /// DataColumnCollection name lookup ignores case.
        /// </summary>
        private bool CheckDt(DataTable dt)
        {
            string[] arrcol = ColumsNames.Split(',');
            for (int i = 0; i < arrcol.Length; i++)
            {
                if (dt.Columns[arrcol[i]] == null)
                    return false;
            }
            return true;
        }
    }
}
