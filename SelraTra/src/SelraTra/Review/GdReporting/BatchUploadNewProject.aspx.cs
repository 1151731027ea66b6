/*
 * Imports an uploaded project spreadsheet for one developer record into Register_CompanyProject
 * through a stored procedure, checking each row first. Page_Load takes the user id from session
 * and developid from the query string and passes both to SaveFiles, which saves each posted file
 * and calls SaveDataToDB. SaveDataToDB checks the session and ownership and checks the headers of
 * every non-empty sheet before deleting anything. It then removes the developer's existing
 * projects and the user's import error rows and imports each sheet with ImportToSql. ImportToSql
 * checks each row against area lookups and fixed option lists, logs failures with AddErrorLog, and
 * passes the pipe-separated sub-type values to the procedure as XML.
 */
using System;
using System.IO;
using System.Web;
using System.Data;
using COSystemLib;
using COSystemLib.Base;
using AjaxPro;
using RegisterManager;
using System.Collections.Generic;
using System.Text;
using RegisterManager.Activity;
using SelraTra.Common;

namespace SelraTra.Review.GdReporting
{
    public partial class BatchUploadNewProject : SelraTra.Common.BasePage
    {
        /// <summary>
        /// Used for the ownership check in SaveDataToDB and for the operation log written after
        /// each imported row.
        /// </summary>
        CompanyDeveloperInfo developBll = new CompanyDeveloperInfo();
        /// <summary>
        /// Static, so every request of this page uses the same array. Index 0 holds warnings, 1
        /// failures and 2 successes. Failures rise both from local row checks and from the
        /// procedure's output.
        /// </summary>
        protected static int[] aList = new int[3];
       string DBTableName = "Register_CompanyProject";
        /// <summary>
        /// The fourteen headers CheckDt requires. They must match exactly, including the full-width
        /// brackets.
        /// </summary>
        string ColumsNames = "项目所在省份,项目所在城市,项目名称,合同开始日期,合同截止日期,服务方案类型,项目所有员工数量（人）（包括外包人员）,物业业态大类,物业业态小类,收费面积（万平方米）,物业费标准,合同总金额（元）,房屋总户数,业主委员会情况";
        protected void Page_Load(object sender, EventArgs e)
        {
            AjaxPro.Utility.RegisterTypeForAjax(typeof(BatchUploadNewProject));
            string userId = string.Empty;
            // Left empty when neither session key exists, which SaveDataToDB reports as an expired
            // session.
            if (Session["WEBUserID"] != null || Session["UserID"] != null)
            {
                userId = Session["WEBUserID"] != null ? Session["WEBUserID"].ToString() : Session["UserID"].ToString();
            }
            string developId = Request.QueryString["developid"];
            if (Request.Files != null && Request.Files.Count > 0)
            {
                try
                {
                    SaveFiles(developId, userId);
                }
                catch (System.Exception exc)
                {
                    // Removes line breaks and backslashes so the message stays on one line inside
                    // the double-quoted script argument.
                    Response.Write("<script>parent.Upload.Error(\"" + exc.Message.Replace("\r\n", "").Replace("\r", "").Replace("\n", "").Replace(@"\", "") + "\");</script>");
                }
            }
        }

        /// <summary>
        /// 保存文件，并提取文件名，插入数据库中
        /// </summary>
        private void SaveFiles(string developId, string userId)
        {
            HttpFileCollection files = Request.Files;

            string fileImgUrl = Server.MapPath("~") + "\\SelraTra\\upload\\";
            if (!Directory.Exists(fileImgUrl))
            {
                Directory.CreateDirectory(fileImgUrl);
            }
            string lastfile = string.Empty;
            for (int i = 0; i < files.Count; i++)
            {
                HttpPostedFile file = files[i];
                // A timestamp to the second plus the loop index keeps the names of files from one
                // request apart. Every file is saved with an .xls name.
                string tempName = "ProjectInfo" + DateTime.Now.ToString("yyyyMMddHHmmss") + "_" + i.ToString();
                lastfile = tempName + "IN.xls"; //加后缀重命名
                file.SaveAs(fileImgUrl + lastfile);
                // Each file is imported right after it is saved. An exception stops the remaining
                // files and is reported by Page_Load's catch.
                SaveDataToDB(fileImgUrl + lastfile, DBTableName, developId, userId);
            }
        }
        /// <summary>
        /// 读取Excel保存到数据库
        /// </summary>
        /// <param name="filePath">Excel文件路径</param>
        /// <param name="dbTableName">要插入数据的数据表名称</param>
        private void SaveDataToDB(string filePath, string dbTableName, string developId, string userId)
        {
            Aspose.Cells.Workbook workbook = new Aspose.Cells.Workbook();
            workbook.Open(filePath);

           

            // Counters restart for each file, so the message below reflects only this file.
            aList[0] = aList[1] = aList[2] = 0;
            // The two failed checks only write a message. The else-if chain keeps the delete and
            // import from running.
            if (userId == ""  || developId == "")
            {
                Response.Write("<script>parent.Upload.Error('用户Session失效，请重新登录！');</script>");
            }
            else if (!developBll.IsMyDevelop(developId))
            {
                Response.Write("<script>parent.Upload.Error('你没有操作的权限！');</script>");//会员只导入自己申报的项目
            }
            else
            {
                // First pass: every non-empty sheet must have all headers before anything is
                // deleted, so a bad sheet leaves existing data untouched.
                foreach (Aspose.Cells.Worksheet sheet in workbook.Worksheets)
                {
                    if (sheet.Cells.MaxRow <= 0 || sheet.Cells.MaxColumn <= 0)
                        continue;
                    // ExportDataTableAsString gives every cell as text, with the first row used as
                    // column names.
                    if (!CheckDt(sheet.Cells.ExportDataTableAsString(0, 0, sheet.Cells.MaxRow + 1, sheet.Cells.MaxColumn + 1, true)))
                    {
                        Response.Write("<script>parent.Upload.Error('上传的文件格式不正确');</script>");
                        return;
                    }
                }
                // Runs only after all sheets pass. It deletes every project of this developer and
                // the user's import error rows, so an import replaces the existing projects rather
                // than adding to them.
                string sql = "delete from  Register_CompanyProject where developId=@developId;delete from Wygl_Charge_CalcError where UserID=@UserID";
                ParameterList deleteParams = new ParameterList();
                deleteParams.addParameter("@developId", SqlDbType.NVarChar, 50, developId);
                deleteParams.addParameter("@UserID", SqlDbType.NVarChar, 50, userId);
                ReturnCode rc = DataSource.Execute(sql, deleteParams);

                // Second pass: each non-empty sheet is imported row by row.
                foreach (Aspose.Cells.Worksheet sheet in workbook.Worksheets)
                {
                    if (sheet.Cells.MaxRow <= 0 || sheet.Cells.MaxColumn <= 0)
                        continue;
                    string sqlStr = string.Empty;
                    DataTable dt = sheet.Cells.ExportDataTableAsString(0, 0, sheet.Cells.MaxRow + 1, sheet.Cells.MaxColumn + 1, true);

                    if (CheckDt(dt))
                    {
                        ImportToSql(dt, developId, userId);
                    }
                    else
                    {
                        Response.Write("<script>parent.Upload.Error('上传的文件格式不正确');</script>");
                        return;
                    }
                }
                // Reports successes and failures, then reloads the parent page so it shows the
                // replaced project list.
                Response.Write("<script>alert('导入完成!成功" + aList[2] + "条，失败"+aList[1]+"条');parent.Upload.Finish();parent.location.reload();</script>");
                
            }
        }
        //新增导入错误日志
        public static void AddErrorLog(string errorMsg,string UserID)
        {
            string sql = "INSERT INTO wygl_charge_calcerror (userid,chargeitemtypeid,[content],opdate) VALUES (@UserID,107510,@Content,GETDATE())";
            ParameterList logParams = new ParameterList();
            logParams.addParameter("@UserID", SqlDbType.NVarChar, 50, UserID);
            logParams.addParameter("@Content", SqlDbType.NVarChar, 4000, errorMsg);
            ReturnCode rc = DataSource.Execute(sql, logParams);
        }
        private void ImportToSql(DataTable dt, string developId, string userId)
        {
            // Option lists for the service type, property categories and owner committee. The
            // index of a value in its list is the code sent to the database, and the leading ""
            // makes real options start at 1. For example, "顾问" in list3 becomes ServiceType "2".
            List<string> list = new List<string>() { "", "住宅物业", "商写物业", "城市服务" };
            List<string> list2 = new List<string>() { "", "多层住宅物业", "高层住宅物业", "独立式住宅物业", "其他类型住宅物业", "工业园区物业", "学校物业", "医院物业", "写字楼物业", "商场物业", "酒店物业", "场馆物业", "公共交通物业", "其他类型商写物业", "城市环境卫生管理", "城市公共绿地养护", "市政基础设施养护", "城市市容市貌管理", "其他类型城市服务", "政府机关物业" };
            List<string> list3 = new List<string>() { "", "全委", "顾问", "单项" };
            List<string> list4 = new List<string>() { "", "未成立", "已成立", "筹备中" };
            // The sub-types allowed under each of the three large types, used to check that each
            // pair matches.
            List<string> zhuzhaiwuye = new List<string>() { "多层住宅物业", "高层住宅物业", "独立式住宅物业", "其他类型住宅物业" };
            List<string> shangxiewuye = new List<string>() { "工业园区物业", "学校物业", "医院物业", "写字楼物业", "商场物业", "酒店物业", "场馆物业", "公共交通物业", "其他类型商写物业", "政府机关物业" };
            List<string> chengshifuwu = new List<string>() { "城市环境卫生管理", "城市公共绿地养护", "市政基础设施养护", "城市市容市貌管理", "其他类型城市服务" };
            // i is zero-based over the data rows, and the messages report i + 1 as the row number.
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                // GetAreaCode returns "0" when no area has the given name, so either lookup
                // failing rejects the row.
                string provinceId = GetAreaCode(dt.Rows[i]["项目所在省份"].ToString(), "province","");
                string cityId = GetAreaCode(dt.Rows[i]["项目所在城市"].ToString(), "city", "");
                if(provinceId.Equals("0")||cityId.Equals("0"))
                {
                    aList[1]++;
                    AddErrorLog("导入项目第[" + (i+1) + "]条数据失败！原因：省/市/区县信息不存在！", userId);
                    continue;
                }

                //验证市与省是否匹配
                string sqlStr = "select AreaCode from System_Area where ParentAreaCode=" + provinceId + "";
                List<string> list5 = GetAreaList(sqlStr);
                if (list5 == null || !list5.Contains(cityId))
                {
                    aList[1]++;
                    AddErrorLog("导入项目第[" + (i + 1) + "]条数据失败！原因：" + dt.Rows[i]["项目所在城市"].ToString() + "不属于" + dt.Rows[i]["项目所在省份"].ToString() + "！", userId);
                    continue;
                }

                ParameterList list1 = new ParameterList();
                // The three counters must stay at indexes 0, 1 and 2. They are switched to output
                // parameters just before the procedure call and read back by index.
                list1.addParameter("@WarningCount", SqlDbType.Int, 32, 0);
                list1.addParameter("@ErrCount", SqlDbType.Int, 32, 0);
                list1.addParameter("@GoodCount", SqlDbType.Int, 32, 0);
                // Int32.Parse throws on a non-numeric id. The exception stops the whole import and
                // is reported by Page_Load.
                list1.addParameter("@UserID", SqlDbType.Int, 32, Int32.Parse(userId));
                list1.addParameter("@developId", SqlDbType.Int, 32, Int32.Parse(developId));//页面传入
                list1.addParameter("@Num", SqlDbType.Int, 32, i + 1);
                list1.addParameter("@Province", SqlDbType.NVarChar, 20, dt.Rows[i]["项目所在省份"].ToString());
                list1.addParameter("@City", SqlDbType.NVarChar, 20, dt.Rows[i]["项目所在城市"].ToString());
                list1.addParameter("@ProjectName", SqlDbType.NVarChar, 100, dt.Rows[i]["项目名称"].ToString());
                list1.addParameter("@ContractBeginDate", SqlDbType.NVarChar, 20, dt.Rows[i]["合同开始日期"].ToString());
                list1.addParameter("@ContractCloseDate", SqlDbType.NVarChar, 20, dt.Rows[i]["合同截止日期"].ToString());
                list1.addParameter("@EmployerNumber", SqlDbType.NVarChar, 20, dt.Rows[i]["项目所有员工数量（人）（包括外包人员）"].ToString());
                // Multi-valued columns hold one value per sub-type, separated by '|' and aligned
                // by position. For example, sub-types "A|B" with areas "1.2|3" pair A with 1.2 and
                // B with 3. A blank cell splits into one empty element, so a Length of 1 means
                // either blank or a single value.
                string[] arr1 = dt.Rows[i]["物业业态大类"].ToString().Trim().Split('|');
                string[] arr2 = dt.Rows[i]["物业业态小类"].ToString().Trim().Split('|');
                string[] arr3 = dt.Rows[i]["物业费标准"].ToString().Trim().Split('|');
                string[] arr4 = dt.Rows[i]["收费面积（万平方米）"].ToString().Trim().Split('|');
                string[] arr5 = dt.Rows[i]["合同总金额（元）"].ToString().Trim().Split('|');
                string[] arr6 = dt.Rows[i]["房屋总户数"].ToString().Trim().Split('|');
                string[] arr7 = dt.Rows[i]["业主委员会情况"].ToString().Trim().Split('|');
                // Matched against the untrimmed cell text. A blank cell matches the leading "" and
                // passes as ServiceType "0".
                if (list3.IndexOf(dt.Rows[i]["服务方案类型"].ToString()) < 0)
                {
                    aList[1]++;
                    AddErrorLog("导入项目第[" + (i + 1) + "]条数据失败！原因：该服务方案类型不存在！", userId);
                    continue;
                }
                else
                {
                    list1.addParameter("@ServiceType", SqlDbType.NVarChar, 20, list3.IndexOf(dt.Rows[i]["服务方案类型"].ToString()).ToString());
                }

                // At least one of fee standard or contract amount is required. When only one is
                // filled, it needs one value per sub-type. When both are filled, no count is
                // checked here, and missing positions become "0" further down.
                if ((dt.Rows[i]["物业费标准"].ToString().Trim().Equals("")) && arr3.Length == 1 && (dt.Rows[i]["合同总金额（元）"].ToString().Trim().Equals("")) && arr5.Length == 1)
                {
                    aList[1]++;
                    AddErrorLog("导入项目第[" + (i + 1) + "]条数据失败！原因：物业费标准和合同总金额（元）至少选填一项！", userId);
                    continue;
                }
                else if ((dt.Rows[i]["物业费标准"].ToString().Trim().Equals("")) && arr3.Length == 1 && (arr5.Length != arr2.Length))
                {
                    aList[1]++;
                    AddErrorLog("导入项目第[" + (i + 1) + "]条数据失败！原因：每个物业业态小类都必须拥有合同总金额数据！", userId);
                    continue;
                }
                else if ((dt.Rows[i]["合同总金额（元）"].ToString().Trim().Equals("")) && arr5.Length == 1 && (arr3.Length != arr2.Length))
                {
                    aList[1]++;
                    AddErrorLog("导入项目第[" + (i + 1) + "]条数据失败！原因：每个物业业态小类都必须拥有物业费标准数据！", userId);
                    continue;
                }
                // Areas must match sub-types one to one. Large types may outnumber sub-types, but
                // not fall short.
                if (arr4.Length != arr2.Length)
                {
                    aList[1]++;
                    AddErrorLog("导入项目第[" + (i + 1) + "]条数据失败！原因：每个物业业态小类都必须拥有建筑面积等数据！", userId);
                    continue;
                }
                if (arr1.Length < arr2.Length)
                {
                    aList[1]++;
                    AddErrorLog("导入项目第[" + (i + 1) + "]条数据失败！原因：每个物业业态小类都必须拥有物业业态大类数据！", userId);
                    continue;
                }
                // Cleared by any failure inside the loop below. A row with log false is counted as
                // failed and never reaches the procedure.
                bool log = true;
                StringBuilder xmlstr = new StringBuilder("<Root>");
                
                for (int j = 0; j < arr2.Length; j++)
                {
                    // Unknown and blank large types both end up as "0" and fail, because "" sits
                    // at index 0.
                    string LargePropertyType = list.IndexOf(arr1[j].Trim()).ToString() == "-1" ? "0" : list.IndexOf(arr1[j].Trim()).ToString();
                    if (LargePropertyType.Equals("0"))
                    {
                        aList[1]++;
                        AddErrorLog("导入项目第[" + (i + 1) + "]条数据失败！原因："+arr1[j].Trim()+"物业业态大类不存在，请检查数据！", userId);
                        log = false;
                        break;
                    }
                    
                    // A mismatch marks the row failed but does not leave the loop, so later checks
                    // for this sub-type still run and can log further messages for the same row.
                    switch (arr1[j].Trim())
                    {
                        case "住宅物业":

                            if (!zhuzhaiwuye.Contains(arr2[j].Trim()))
                            {
                                aList[1]++;
                                AddErrorLog("导入项目第[" + (i + 1) + "]条数据失败！原因：物业业态大类与物业业态小类不对应，请检查数据！", userId);
                                log = false;
                            }
                            break;
                        case "商写物业":
                            if (!shangxiewuye.Contains(arr2[j].Trim()))
                            {
                                aList[1]++;
                                AddErrorLog("导入项目第[" + (i + 1) + "]条数据失败！原因：物业业态大类与物业业态小类不对应，请检查数据！", userId);
                                log = false;
                            }
                            break;
                        case "城市服务":
                            if (!chengshifuwu.Contains(arr2[j].Trim()))
                            {
                                aList[1]++;
                                AddErrorLog("导入项目第[" + (i + 1) + "]条数据失败！原因：物业业态大类与物业业态小类不对应，请检查数据！", userId);
                                log = false;
                            }
                            break;
                    }
                                             
                    string PropertyType = list2.IndexOf(arr2[j].Trim()).ToString() == "-1" ? "0" : list2.IndexOf(arr2[j].Trim()).ToString();
                    if (PropertyType.Equals("0"))
                    {
                        aList[1]++;
                        AddErrorLog("导入项目第[" + (i + 1) + "]条数据失败！原因：" + arr2[j].Trim() + "物业业态小类不存在，请检查数据！", userId);
                        log = false;
                        break;
                    }
                    // A blank or non-numeric area is sent as "0" rather than failing the row.
                    string buildArea = arr4[j].Trim();
                    float f;
                    bool reult = float.TryParse(buildArea, out f);
                    if (string.IsNullOrEmpty(buildArea) || !reult)
                    {
                        buildArea = "0";
                    }
                    
                    // Residential sub-types, at index 1 of list, need household and committee
                    // values for every sub-type.
                    if (arr6.Length != arr2.Length && list.IndexOf(arr1[j].Trim())==1)
                    {
                        aList[1]++;
                        AddErrorLog("导入项目第[" + (i + 1) + "]条数据失败！原因：每个住宅物业类型项目都必须拥有房屋总户数数据！", userId);
                        log = false;
                        break;
                    }

                    if (arr7.Length != arr2.Length && list.IndexOf(arr1[j].Trim()) == 1)
                    {
                        aList[1]++;
                        AddErrorLog("导入项目第[" + (i + 1) + "]条数据失败！原因：每个住宅物业类型项目都必须拥有业主委员会情况数据！", userId);
                        log = false;
                        break;
                    }
                  
                    //costStandard
                    string costStandard = (dt.Rows[i]["物业费标准"].ToString().Equals("") || j >= arr3.Length)?"0":arr3[j].Trim();
                    float cSresult;
                    bool cS = float.TryParse(costStandard, out cSresult);
                    if (string.IsNullOrEmpty(costStandard) || !cS)
                    {
                        costStandard = "0";
                    }

                    string ContractCapital = (dt.Rows[i]["合同总金额（元）"].ToString().Equals("") || j >= arr5.Length) ? "0" : arr5[j].Trim();

                    float ccresult;
                    bool cc = float.TryParse(ContractCapital, out ccresult);
                    if (string.IsNullOrEmpty(ContractCapital) || !cc)
                    {
                        ContractCapital = "0";
                    }

                    // Non-residential items keep "0" for both values.
                    string HouseNumber = "0";
                    string QwnersCommittee = "0";
                    // For residential items the household count must be a non-empty integer, and
                    // the committee value must be one of list4's options. The empty option is
                    // rejected first, so the stored code is 1 to 3.
                    if (list.IndexOf(arr1[j].Trim()) == 1)
                    {
                        //必填
                        if (arr6[j].Trim().Equals(""))
                        {
                            aList[1]++;
                            AddErrorLog("导入项目第[" + (i + 1) + "]条数据失败！原因：住宅物业的房屋总户数必填！", userId);
                            log = false;
                            break;
                        }
                        int j1=0;
                        bool hujin=int.TryParse(arr6[j].Trim(),out j1);
                        if(hujin==false)
                        {
                            aList[1]++;
                            AddErrorLog("导入项目第[" + (i + 1) + "]条数据失败！原因：住宅物业的房屋总户数必须为整数！", userId);
                            log = false;
                            break;
                        }
                        HouseNumber = arr6[j].Trim();
                        //必填
                        if (arr7[j].Trim().Equals(""))
                        {
                            aList[1]++;
                            AddErrorLog("导入项目第[" + (i + 1) + "]条数据失败！原因：住宅物业的业主委员会情况必填！", userId);
                            log = false;
                            break;
                        }
                        
                        if (list4.IndexOf(arr7[j].Trim())==-1)
                        {
                            aList[1]++;
                            AddErrorLog("导入项目第[" + (i + 1) + "]条数据失败！原因：住宅物业的业主委员会情况选项不存在，请注意数据规范！", userId);
                            log = false;
                            break;
                        }
                        QwnersCommittee = list4.IndexOf(arr7[j].Trim()).ToString();
                    }
                    else
                    {
                        // Non-residential items must leave both values blank at their own
                        // position. The length checks allow those columns to have fewer entries
                        // than sub-types.
                        if(j < arr6.Length && !arr6[j].Trim().Equals(""))
                        {
                            aList[1]++;
                            AddErrorLog("导入项目第[" + (i + 1) + "]条数据失败！原因：非住宅物业的房屋总户数不填！", userId);
                            log = false;
                            break;
                        }
                        if (j < arr7.Length && !arr7[j].Trim().Equals(""))
                        {
                            aList[1]++;
                            AddErrorLog("导入项目第[" + (i + 1) + "]条数据失败！原因：非住宅物业的业主委员会情况不填！", userId);
                            log = false;
                            break;
                        }
                        
                    }
                    // One Item element per sub-type. Every attribute is a list index, a string
                    // that parsed as a number, or "0".
                    xmlstr.AppendFormat(@"<Item LargePropertyType=""{0}""  PropertyType=""{1}"" buildArea=""{2}"" CostStandard=""{3}"" ContractCapital=""{4}"" HouseNumber=""{5}"" QwnersCommittee=""{6}"" />", LargePropertyType, PropertyType, buildArea, costStandard, ContractCapital, HouseNumber, QwnersCommittee);
                }
                xmlstr.Append("</Root>");

                if (!log)
                {
                    continue;
                }
                list1.addParameter("@SonProperty", xmlstr.ToString()); //写入数据库的字符串（xml格式）
                list1.getParameter(0).Direction = ParameterDirection.Output;
                list1.getParameter(1).Direction = ParameterDirection.Output;
                list1.getParameter(2).Direction = ParameterDirection.Output;

                // The operation log is written for every row that reaches the procedure, without
                // checking rc. The procedure's counts are then added to the totals.
                ReturnCode rc = DataSource.RunProc("Register_CompanyProject_GdImport", list1);
                developBll.AddDevelopOperateLogs(userId, developId, "", "导入项目:"+dt.Rows[i]["项目名称"].ToString()+"。");
                aList[0] += PublicFuction.CNullToInt(list1.getParameter(0).Value);
                aList[1] += PublicFuction.CNullToInt(list1.getParameter(1).Value);
                aList[2] += PublicFuction.CNullToInt(list1.getParameter(2).Value);
            }
        }
        /// <summary>
        /// 根据表将DataTable转为字符串，与数据表结构一一对应
        /// </summary>
        /// <param name="dt">DataTable</param>
        /// <param name="dbTableName">对应数据表名称</param>
        /// <returns>连接的sql字符串</returns>
        private string ConvertToSql(DataTable dt, string dbTableName, string trainingClassName)
        {
            DataColumnCollection dataColumnCollection = dt.Columns;
            StringBuilder result = new StringBuilder();

            foreach (DataRow rows in dt.Rows)
            {
                string value = "(";
                string columns = "(";
                //如果数据的列与数据库表的字段一一对应， 则生成插入sql
                foreach (DataColumn column in dataColumnCollection)
                {
                    if (ColumsNames.IndexOf(column.ColumnName) < 0)
                        continue;
                    value += "'" + rows[column].ToString().Trim().Replace("'", "''") + "',";
                    columns += "[" + column.ColumnName.Trim() + "],";
                }
                columns += "UserID,";
                value += "@UserID,";
                columns += "developid";
                value += "@developid";
                if (string.IsNullOrEmpty(trainingClassName))
                {
                    columns += ")";
                    value += ")";
                }

                result.AppendLine("insert into " + dbTableName);
                result.AppendLine(columns);
                result.AppendLine("Values");
                result.AppendLine(value);
            }
            return result.ToString();
        }

        /// <summary>
        /// 判断数据表列与字典表数据是否匹配
        /// </summary>
        /// <param name="dt">Excel导入的DataTable</param>
        /// <returns></returns>
        private bool CheckDt(DataTable dt)
        {
            //比较的列（第一列从我们定义的开始）
            string[] str = ColumsNames.Split(',');
            for (int i = 0; i < str.Length; i++)
            {
                if (dt.Columns[str[i]] == null)
                    return false;
            }
            return true;
        }
        /// <summary>
        /// 获取省市Code
        /// </summary>
        /// <param name="areaName">省市名称</param>     
        /// <param name="cityCode">市区县code前：4位数</param>
        /// <returns>省市Code</returns>
        private static string GetAreaCode(string areaName,string areaType,string cityCode)
        {
            DataTable dt = new DataTable();
            string sql=string.Empty;
            ParameterList areaParams = new ParameterList();
            areaParams.addParameter("@AreaName", SqlDbType.NVarChar, 100, areaName);
            if(areaType.Equals("province")&&cityCode.Equals(""))
            {
                sql = "select AreaCode from System_Area where AreaName=@AreaName and layer=1";
            }
            else if((areaType.Equals("city")&&cityCode.Equals("")))
            {
                sql = "select AreaCode from System_Area where AreaName=@AreaName and layer<>1";
            }
            else
            {
                sql = "select AreaCode from System_Area where AreaName=@AreaName and Substring(AreaCode,0,5)=@CityCode";
                areaParams.addParameter("@CityCode", SqlDbType.NVarChar, 20, cityCode);
            }

            ReturnCode rc = DataSource.Query(sql, areaParams, dt);
            if (!(dt.Rows.Count > 0))
            {
                return "0";
            }
            return dt.Rows[0][0].ToString();
        }
        /// <summary>
        /// Runs the given SQL without parameters and returns the first column of each row as text.
        /// It returns null, not an empty list, when there are no rows.
        /// </summary>
        public static List<string> GetAreaList(string sql)
        {
            DataTable dt = new DataTable();

            ReturnCode rc = DataSource.Query(sql, null, dt);
            if (dt.Rows.Count > 0)
            {
                List<string> list = new List<string>();
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    list.Add(dt.Rows[i][0].ToString());
                }
                return list;
            }
            else
            {
                return null;
            }
        }
    }
}
