/*
 * Imports uploaded Excel workbooks of property projects into one credit report and reports the
 * result to the parent frame through script calls to parent.Upload.Error or parent.Upload.Finish.
 * Page_Load takes the user from the session and the report and resource IDs from the query string,
 * then SaveFiles stores each uploaded file and passes it to SaveDataToDB. That method checks the
 * user's right to the report and its status, checks the headers of every sheet, clears the
 * report's existing projects and the user's import log, and hands each sheet to ImportToSql.
 * ImportToSql checks each row's area names, turns option text into numeric codes, builds an XML
 * list of property types and calls the import procedure. Rejected rows go to AddErrorLog, and the
 * static aList array keeps the totals for the final message.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using SelraTra.Common;
using Aspose.Cells;
using System.Data.SqlClient;
using COSystemLib;
using System.Collections.Generic;
using COSystemLib.Base;
using System.Text;
using System.IO;
using AjaxPro;
using RegisterManager.Activity;
using System.Text.RegularExpressions;

namespace SelraTra.NorsalixCreditPlatform
{
    public partial class BatchUploadNewProject : BasePage
    {
        /// <summary>
        /// Used once for each row sent to the import procedure, to write an operation log naming
        /// the project.
        /// </summary>
        private CompanyDeveloperInfo developBll = new CompanyDeveloperInfo();

        private string DBTableName = "CreditProject";

        /// <summary>
        /// Comma-separated headers that CheckDt requires on every sheet. ImportToSql reads these
        /// same columns by name, so the check also makes sure those lookups find their columns.
        /// </summary>
        private string ColumsNames = "项目所在省份,项目所在城市,项目名称,物业类型,建筑面积,合同截止日期,物业费标准,收缴率,收费方式,业主委员会情况,是否进行服务信息公示,是否实行垃圾分类,是否成立党组织,是否保障性住房项目,是否老旧小区,所获荣誉";

        /// <summary>
        /// Totals for one import: index 0 holds warnings, 1 failures and 2 successes. Because the
        /// field is static, one array is shared by every instance of this page.
        /// </summary>
        protected static int[] aList = new int[3];

        protected void Page_Load(object sender, EventArgs e)
        {
            string UserID = "";
            // Registers the page type with AjaxPro so its client proxy script is emitted.
            AjaxPro.Utility.RegisterTypeForAjax(typeof(BatchUploadNewProject));
            // WEBUserID is preferred when both keys are set. A session that has UserID skips the
            // ownership and status checks in SaveDataToDB.
            if (Session["WEBUserID"] != null || Session["UserID"] != null)
            {
                UserID = Session["WEBUserID"] != null ? Session["WEBUserID"].ToString() : Session["UserID"].ToString();
            }
            string MainID = Request.QueryString["ID"];
            string ResourceID = Request.QueryString["resourceid"];
            // A request that carries no files does nothing beyond the registration above.
            if (Request.Files != null && Request.Files.Count > 0)
            {
                try
                {
                    SaveFiles(MainID, ResourceID, UserID);
                }
                catch (Exception ex)
                {
                    // Line breaks and backslashes are removed so the message fits inside the
                    // double-quoted JavaScript string passed to Upload.Error. Parse errors from
                    // int.Parse in ImportToSql also end up here.
                    Response.Write("<script>parent.Upload.Error(\"" + ex.Message.Replace("\r\n", "").Replace("\r", "").Replace("\n", "").Replace("\\", "") + "\");</script>");
                }
            }
        }

        private void SaveFiles(string MainID, string ResourceID, string UserID)
        {
            HttpFileCollection hfc = Request.Files;
            //设置上传的文件路径
            string path = Server.MapPath("~") + "\\SelraTra\\upload\\";
            if (!System.IO.Directory.Exists(path))
            {
                System.IO.Directory.CreateDirectory(path);
            }
            string fileName = string.Empty;
            for (int i = 0; i < hfc.Count; i++)
            {
                HttpPostedFile hpof = hfc[i];
                // The name is built from a timestamp to the second plus the file's index, so files
                // in one request get different names. The result looks like "ProjectInfo" +
                // yyyyMMddHHmmss + "_0IN.xls".
                string newName = "ProjectInfo" + DateTime.Now.ToString("yyyyMMddHHmmss") + "_" + i;
                fileName = newName + "IN.xls";
                hpof.SaveAs(path + fileName);
                // Each file is imported as soon as it is saved. Every import first clears the
                // report's projects, so when several files arrive, each later file replaces what
                // the earlier ones loaded.
                SaveDataToDB(path + fileName, DBTableName, MainID, ResourceID, UserID);
            }
        }

        private void SaveDataToDB(string filePath, string dbTableName, string MainID, string ResourceID, string UserID)
        {
            Workbook workbook = new Workbook();

            workbook.Open(filePath);
            // Resets the shared totals at the start of each workbook, so the final message counts
            // only this file.
            aList[2] = aList[1] = aList[0] = 0;
            if (UserID == "")
            {
                Response.Write("<script>parent.Upload.Error('用户Session失效，请重新登录！');</script>");
            }
            else
            {
                // With no ID in the query string, the Credit_GetMainID procedure supplies the
                // report from ResourceID and UserID. Its first row is read, so it must return at
                // least one row.
                if (string.IsNullOrWhiteSpace(MainID))
                {
                    ParameterList pl = new ParameterList();
                    pl.addParameter("@ResourceID", SqlDbType.NVarChar, 20, ResourceID);
                    pl.addParameter("@UserID", SqlDbType.NVarChar, 20, UserID);
                    DataTable tlb = new DataTable();
                    DataSource.RunProc("Credit_GetMainID", pl, tlb);
                    MainID = PublicFuction.CNullToStr(tlb.Rows[0]["ID"]);
                }
                DataTable mainTable = new CreditInfoProject().GetCreditInfoReportingInfoById(MainID);
                // For a session without UserID, the report must exist and must have been created
                // by this user. This also keeps Rows[0] on the next check in range.
                if (Session["UserID"] == null && (mainTable.Rows.Count == 0 || PublicFuction.CNullToStr(mainTable.Rows[0]["CreateMemberID"]) != UserID))
                {
                    Response.Write("<script>parent.Upload.Error('你没有操作的权限！');</script>");//会员只导入自己的年度上报
                    return;
                }
                // The && skips this test for a UserID session, so such sessions reach Rows[0] only
                // through the condition's second half when it is evaluated.
                if (Session["UserID"] == null && Array.IndexOf(new[] { 3, 4, 5 }, PublicFuction.CNullToInt(mainTable.Rows[0]["ReportingStatus"])) < 0)
                {
                    Response.Write("<script>parent.Upload.Error('上报已提交，不能导入！');</script>");//只有填报中、未通过或退回的上报可以导入，已提交上报的项目不删
                    return;
                }
                // Every sheet is checked before anything is deleted, so a bad header on any sheet
                // leaves the existing data untouched.
                foreach (Worksheet sheet in workbook.Worksheets)
                {
                    // A sheet whose data stops at its first row or first column is skipped.
                    if (sheet.Cells.MaxRow <= 0 || sheet.Cells.MaxColumn <= 0)
                    {
                        continue;
                    }
                    // The true argument makes the first row the column names, and CheckDt tests
                    // those names.
                    if (!CheckDt(sheet.Cells.ExportDataTableAsString(0, 0, sheet.Cells.MaxRow + 1, sheet.Cells.MaxColumn + 1, true)))
                    {
                        Response.Write("<script>parent.Upload.Error('上传的文件格式不正确');</script>");
                        return;
                    }
                }
                // Importing replaces the data rather than adding to it: all projects under the
                // report are deleted. The user's log rows are also deleted, so the log afterwards
                // holds only this run's failures.
                string clearSql = "delete from  CreditProject where MainID=@MainID;delete from Wygl_Charge_CalcError where UserID=@UserID";
                ParameterList clearParams = new ParameterList();
                clearParams.addParameter("@MainID", SqlDbType.NVarChar, 20, MainID);
                clearParams.addParameter("@UserID", SqlDbType.NVarChar, 20, UserID);
                ReturnCode rc = DataSource.Execute(clearSql, clearParams);

                foreach (Worksheet sheet in workbook.Worksheets)
                {
                    if (sheet.Cells.MaxRow <= 0 || sheet.Cells.MaxColumn <= 0)
                    {
                        continue;
                    }
                    string strFileName = string.Empty;
                    DataTable dt = sheet.Cells.ExportDataTableAsString(0, 0, sheet.Cells.MaxRow + 1, sheet.Cells.MaxColumn + 1, true);

                    //判断数据是否从模板Excel读取
                    if (CheckDt(dt))
                    {
                        ImportToSql(dt, MainID, UserID, ResourceID);
                    }
                    else
                    {
                        Response.Write("<script>parent.Upload.Error('上传的文件格式不正确');</script>");
                        return;
                    }
                }
                // Only successes (index 2) and failures (index 1) are shown. The warning total is
                // not reported.
                Response.Write("<script>alert('导入完成!成功" + aList[2] + "条，失败" + aList[1] + "条');parent.Upload.Finish();</script>");
            }
        }

        /// <summary>
        /// Returns the first column of every row as a string, or null rather than an empty list
        /// when nothing matches. ImportToSql treats null as a failed city check.
        /// </summary>
        public static List<string> GetAreaList(string sql)
        {
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.Query(sql, null, dt);
            if (dt.Rows.Count > 0)
            {
                List<string> retList = new List<string>();
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    retList.Add(dt.Rows[i][0].ToString());
                }
                return retList;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// 导入日志添加
        /// </summary>
        public static void AddErrorLog(string errorMsg, string UserID)
        {
            // Log rows are keyed by user ID, which is what SaveDataToDB clears at the start of
            // each import.
            string addlog = "INSERT INTO wygl_charge_calcerror (userid,chargeitemtypeid,[content],opdate) VALUES (@UserID,10101,@Content,GETDATE())";
            ParameterList pl = new ParameterList();
            pl.addParameter("@UserID", SqlDbType.NVarChar, 20, UserID);
            pl.addParameter("@Content", SqlDbType.NVarChar, 4000, errorMsg);
            ReturnCode rc = DataSource.Execute(addlog, pl);
        }

        private void ImportToSql(DataTable dt, string MainID, string UserID, string ResourceID)
        {
            // Each list turns cell text into its position, and that position is sent as the code.
            // Position 0 is the empty string, so a blank cell gives "0" and text not in the list
            // gives "-1". For example, "酬金制" in 收费方式 is sent as "2".
            List<string> sonPropertyNames = new List<string>() { "", "多层住宅", "高层住宅", "独立式住宅", "办公物业", "工业物业", "学校物业", "医院物业", "商业物业", "场馆物业", "其它物业" };
            List<string> chargeMethodNames = new List<string>() { "", "包干制", "酬金制" };
            List<string> committeeMemberNames = new List<string>() { "", "未成立", "已成立", "筹备中" };
            List<string> yesOrNoNames = new List<string>() { "", "否", "是" };
            List<string> honorNames = new List<string>() { "", "无", "优秀项目", "垃圾分类示范项目" };
            Regex regex = new Regex(@"^\d+$ 或 ^[1-9]\d*|0$");

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                //获取省份和城市代码
                string province = GetAreaCode(dt.Rows[i]["项目所在省份"].ToString(), "province", "");
                // An empty cityCode makes GetAreaCode match by name alone. "0" means no area has
                // that name.
                string city = GetAreaCode(dt.Rows[i]["项目所在城市"].ToString(), "city", "");
                string county = string.Empty;
                if (province.Equals("0") || city.Equals("0"))
                {
                    aList[1]++;
                    AddErrorLog("导入文件第[" + (i + 1) + "]条记录导入失败！原因：省/市/区县信息不存在！", UserID);
                }
                else
                {
                    // Lists the area codes whose parent is the province, so the city must sit
                    // under that province.
                    string sql = "select AreaCode from System_Area where ParentAreaCode=" + province;
                    List<string> list = GetAreaList(sql);
                    if (list == null || !list.Contains(city))
                    {
                        aList[1]++;
                        AddErrorLog("导入文件第[" + (i + 1) + "]条记录导入失败！原因：该城市不属于" + dt.Rows[i]["项目所在省份"].ToString() + "！", UserID);
                    }
                    else
                    {
                        // The first three parameters added below must keep positions 0, 1 and 2.
                        // Later they are switched to output by position, and their values are read
                        // back by position.
                        ParameterList para = new ParameterList();
                        //出参（告警数，错误数，正确数，）
                        para.addParameter("@WarningCount", SqlDbType.Int, 32, 0);
                        para.addParameter("@ErrCount", SqlDbType.Int, 32, 0);
                        para.addParameter("@GoodCount", SqlDbType.Int, 32, 0);

                        //在Excel中的行数调用存储过程中记录插入日志所需要的参数
                        para.addParameter("@Num", SqlDbType.Int, 32, i + 1);

                        //入参 （主表ID，用户ID，省，市，项目名称，合同截止日期，收缴率，收费方式，物业类型，业主委员会情况，是否进行服务信息公示，是否实行垃圾分类，是否成立党组织，是否保障性住房项目，是否老旧小区，所获荣誉）
                        para.addParameter("@MainID", SqlDbType.Int, 32, int.Parse(MainID));
                        // int.Parse throws on a report ID or user ID that is not numeric. The
                        // exception leaves the import and is reported by Page_Load.
                        para.addParameter("@ResourceID", SqlDbType.NVarChar, 32, ResourceID);
                        para.addParameter("@Status", SqlDbType.Int, 2, 2);
                        para.addParameter("@UserID", SqlDbType.Int, 32, int.Parse(UserID));
                        para.addParameter("@Province", SqlDbType.NVarChar, 20, province);
                        para.addParameter("@City", SqlDbType.NVarChar, 20, city);

                        para.addParameter("@ProjectName", SqlDbType.NVarChar, 100, dt.Rows[i]["项目名称"].ToString());
                        para.addParameter("@ContractDeadline", SqlDbType.NVarChar, 50, dt.Rows[i]["合同截止日期"].ToString());
                        // An empty rate, or one float.TryParse rejects such as "95%", is sent as
                        // "0".
                        string ratio = dt.Rows[i]["收缴率"].ToString();
                        float f;
                        bool ratioVF = float.TryParse(ratio, out f);
                        if (string.IsNullOrEmpty(ratio) || !ratioVF)
                        {
                            ratio = "0";
                        }
                        para.addParameter("@PropertyServiceFeesRate", SqlDbType.VarChar, 20, ratio);
                        para.addParameter("@ChargeMethod", SqlDbType.NVarChar, 20, chargeMethodNames.IndexOf(dt.Rows[i]["收费方式"].ToString()).ToString());
                        para.addParameter("@OwnerCommitteeMember", SqlDbType.NVarChar, 20, committeeMemberNames.IndexOf(dt.Rows[i]["业主委员会情况"].ToString()).ToString());

                        para.addParameter("@IsInformationDisclosure", SqlDbType.NVarChar, 20, yesOrNoNames.IndexOf(dt.Rows[i]["是否进行服务信息公示"].ToString()).ToString());
                        para.addParameter("@IsrefuseClassification", SqlDbType.NVarChar, 20, yesOrNoNames.IndexOf(dt.Rows[i]["是否实行垃圾分类"].ToString()).ToString());
                        para.addParameter("@IsPartyOrganization", SqlDbType.NVarChar, 20, yesOrNoNames.IndexOf(dt.Rows[i]["是否成立党组织"].ToString()).ToString());
                        para.addParameter("@IsAffordableHousing", SqlDbType.NVarChar, 20, yesOrNoNames.IndexOf(dt.Rows[i]["是否保障性住房项目"].ToString()).ToString());
                        para.addParameter("@IsOldResidentialArea", SqlDbType.NVarChar, 20, yesOrNoNames.IndexOf(dt.Rows[i]["是否老旧小区"].ToString()).ToString());
                        para.addParameter("@Honor", SqlDbType.NVarChar, 20, honorNames.IndexOf(dt.Rows[i]["所获荣誉"].ToString()).ToString());

                        // All three cells split on '|' in step. For example, 物业类型 "高层住宅|商业物业" with
                        // 建筑面积 "1000|500" and 物业费标准 "2.5|3" yields two items: PropertyType 2,
                        // buildArea 1000, CostStandard 2.5, and PropertyType 8, buildArea 500,
                        // CostStandard 3.
                        string[] ProArr = dt.Rows[i]["物业类型"].ToString().Trim().Split('|');//物业类型
                        string[] MoneyArr = dt.Rows[i]["物业费标准"].ToString().Trim().Split('|');//物业费标准
                        string[] MJArr = dt.Rows[i]["建筑面积"].ToString().Trim().Split('|');//建筑面积
                        //物业费标准、建筑面积的个数须与物业类型一致
                        if (MoneyArr.Length != ProArr.Length || MJArr.Length != ProArr.Length)
                        {
                            aList[1]++;
                            AddErrorLog("导入文件第[" + (i + 1) + "]条记录导入失败！原因：每个物业类型都必须拥有物业费标准、建筑面积、户数等数据！", UserID);
                            continue;
                        }

                        // Set to false by any unknown type. The loop keeps going so that every bad
                        // entry is logged, and the row is dropped after the loop.
                        bool ignoreExcel = true;
                        StringBuilder sonpro = new StringBuilder("<Root>");
                        for (int j = 0; j < ProArr.Length; j++)
                        {
                            // IndexOf gives -1 for unknown text and 0 for blank text, and both
                            // become "0", which counts as an error.
                            string ProStr = sonPropertyNames.IndexOf(ProArr[j].Trim()).ToString() == "-1" ? "0" : sonPropertyNames.IndexOf(ProArr[j].Trim()).ToString();
                            if (ProStr.Equals("0"))
                            {
                                aList[1]++;
                                AddErrorLog("导入文件第[" + (i + 1) + "]条记录导入失败！原因：该物业类型不存在，请检查数据是否有误！", UserID);
                                ignoreExcel = false;
                            }
                            // Despite its name, Money holds the 建筑面积 entry, which goes into
                            // buildArea. area holds the 物业费标准 entry, which goes into CostStandard.
                            string Money = MJArr[j].Trim();
                            bool moneyVF = float.TryParse(Money, out f);
                            if (string.IsNullOrEmpty(Money) || !moneyVF)
                            {
                                Money = "0";
                            }
                            string area = MoneyArr[j].Trim();
                            bool areaVF = float.TryParse(area, out f);
                            if (string.IsNullOrEmpty(area) || !areaVF)
                            {
                                area = "0";
                            }

                            // PropertyType is a list index, and the other two attributes are text
                            // that parsed as a float, or "0".
                            sonpro.AppendFormat("<Item PropertyType=\"{0}\" buildArea=\"{1}\" CostStandard=\"{2}\" />", ProStr, Money, area);
                        }
                        sonpro.Append("</Root>");
                        if (!ignoreExcel)
                        {
                            continue;
                        }
                        para.addParameter("@SonProperty", sonpro.ToString());//物业类型
                        ((SqlParameter)para.getParameter(0)).Direction = System.Data.ParameterDirection.Output;
                        ((SqlParameter)para.getParameter(1)).Direction = System.Data.ParameterDirection.Output;
                        ((SqlParameter)para.getParameter(2)).Direction = System.Data.ParameterDirection.Output;
                        // The return code is not checked. The operation log below is written
                        // whatever the outcome, and the procedure's own counts are added to the
                        // totals.
                        ReturnCode rc = DataSource.RunProc("Credit_CreditProject_Import", para);
                        //写操作日志
                        developBll.AddDevelopOperateLogs(UserID, MainID, "", "导入项目:" + dt.Rows[i]["项目名称"].ToString() + "。");

                        aList[0] += PublicFuction.CNullToInt(para.getParameter(0).Value);
                        aList[1] += PublicFuction.CNullToInt(para.getParameter(1).Value);
                        aList[2] += PublicFuction.CNullToInt(para.getParameter(2).Value);
                        para.clareParameters();
                    }
                }
            }
        }

        /// <summary>
        /// Succeeds only when every name in ColumsNames is present. Extra columns and column order
        /// do not matter, so a sheet without 所获荣誉 fails.
        /// </summary>
        private bool CheckDt(DataTable dt)
        {
            string[] NameCols = ColumsNames.Split(',');
            for (int j = 0; j < NameCols.Length; j++)
            {
                if (dt.Columns[NameCols[j]] == null) return false;
            }
            return true;
        }

        /// <summary>
        /// For a province or city with no cityCode, only the name is matched. In other cases the
        /// query also compares a prefix of AreaCode with cityCode. When several areas share a name,
        /// the first row's code is used, and "0" means none was found.
        /// </summary>
        private static string GetAreaCode(string areaName, string areaType, string cityCode)
        {
            DataTable dt = new DataTable();
            string sql = string.Empty;
            ParameterList pl = new ParameterList();
            pl.addParameter("@AreaName", SqlDbType.NVarChar, 100, areaName);
            if ((areaType.Equals("province") || areaType.Equals("city")) && cityCode.Equals(""))
            {
                sql = "select AreaCode from System_Area where AreaName=@AreaName";
            }
            else
            {
                sql = "select AreaCode from System_Area where AreaName=@AreaName and Substring(AreaCode,0,5)=@CityCode";
                pl.addParameter("@CityCode", SqlDbType.NVarChar, 100, cityCode);
            }
            ReturnCode rc = DataSource.Query(sql, pl, dt);
            if (!(dt.Rows.Count > 0))
            {
                return "0";
            }
            else
            {
                return dt.Rows[0][0].ToString();
            }
        }

        private static string GetStreetCode(string streetName, string countyCode)
        {
            DataTable dt = new DataTable();
            string sql = "select distinct StreetCode from Streets where StreetName=@StreetName and CountyCode=@CountyCode";
            ParameterList pl = new ParameterList();
            pl.addParameter("@StreetName", SqlDbType.NVarChar, 100, streetName);
            pl.addParameter("@CountyCode", SqlDbType.NVarChar, 100, countyCode);
            ReturnCode rc = DataSource.Query(sql, pl, dt);
            // "无" always gives "0", even when a street by that name exists in the county.
            if (dt.Rows.Count > 0 && !streetName.Equals("无"))
            {
                return dt.Rows[0][0].ToString();
            }
            else
            {
                return "0";
            }
        }

        /// <summary>
        /// Appends the message as raw bytes in the system default encoding to errorLog.txt under
        /// the application root. No line break is added, so consecutive messages run together.
        /// </summary>
        public void Write(string errorMessage)
        {
            string path = Request.PhysicalApplicationPath + "\\errorLog.txt";
            FileStream fs = null;
            if (!File.Exists(path))
            {
                fs = new FileStream(path, FileMode.Create);
            }
            else
            {
                fs = new FileStream(path, FileMode.Append);
            }
            Byte[] info = System.Text.Encoding.Default.GetBytes(errorMessage);
            fs.Write(info, 0, info.Length);
            fs.Flush();
            fs.Close();
        }

        /// <summary>
        /// Random.Next excludes its upper bound, so the result is between 1 and 9998, written with
        /// no leading zeros.
        /// </summary>
        public static string RandomCode()
        {
            Random ro = new Random();
            return ro.Next(1, 9999).ToString();
        }
    }
}

namespace RalleDex.SelraTra.NorsalixCreditPlatform
{
    /// <summary>
    /// Plain holder that pairs a success flag with a message text.
    /// </summary>
    public class MsgClass
    {
        private bool result_value;
        private string message_value;

        public bool result
        {
            set { result_value = value; }
            get { return result_value; }
        }
        public string message
        {
            set { message_value = value; }
            get { return message_value; }
        }
    }
}
