/*
 * Imports property-management projects for one developer record from uploaded Excel workbooks.
 * Page_Load reads the user from the session and gives each posted file to SaveFiles, which saves
 * it under upload and passes it straight to SaveDataToDB. SaveDataToDB checks the user, the
 * ownership and the headers of every sheet, then deletes the developer's existing projects and the
 * user's earlier error log before it runs ImportToSql on each sheet. ImportToSql checks each row's
 * province, city, county and street against System_Area and Streets, logs rejected rows through
 * AddErrorLog and sends accepted rows to a stored procedure. The counts gathered in aList feed the
 * closing alert, and all responses are script blocks that call parent.Upload.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.IO;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Aspose.Words;
using Aspose.Words.Tables;
using Aspose.Cells;
using COSystemLib.Base;
using COSystemLib;
using RegisterManager.Activity;
using SelraTra.Common;

namespace SelraTra.CreditManage
{
    public class BatchUploadNewProject : SelraTra.Common.BasePage
    {
        protected HtmlForm form1;

        CompanyDeveloperInfo developBll = new CompanyDeveloperInfo();
        string DBTableName = "Register_CompanyProject";//导入到哪个表
        /// <summary>
        /// Comma-separated headers that every data sheet must contain. CheckDt splits this list on
        /// commas, and ImportToSql reads the row cells by these same names.
        /// </summary>
        string ColumsNames = "项目所在省份,项目所在城市,项目所在区县,项目所在街道,详细地址,项目名称,项目负责人,项目负责人手机,合同甲方名称,合同起始日期,合同截止日期,项目开发企业名称,收缴率,是否保障性住房项目,是否老旧小区,收费方式,年物业费收入（万元）,业主委员会情况,物业类型,建筑面积,物业费标准,户数";
        /// <summary>
        /// Counters for the current import: index 0 counts warnings, 1 failures and 2 successes.
        /// SaveDataToDB resets them to zero, ImportToSql increments them, and the final alert shows
        /// indexes 2 and 1.
        /// </summary>
        protected static int[] aList = new int[3];//保存添加记录状态@aList[0]=Warningcount,@aList[1]=Errcount,@aList[2]=Goodcount

        protected void Page_Load(object sender, EventArgs e)
        {
            string UserID = "";
            AjaxPro.Utility.RegisterTypeForAjax(typeof(BatchUploadNewProject));
            // WEBUserID takes priority when both session values exist. If neither exists, UserID
            // stays empty and SaveDataToDB refuses the import.
            if (Session["WEBUserID"] != null || Session["UserID"] !=null)            
            {
                UserID = Session["WEBUserID"] != null ? Session["WEBUserID"].ToString() : Session["UserID"].ToString();                
            }
            string developId = Request.QueryString["developid"];
            if (Request.Files != null && Request.Files.Count > 0)
            {
                try
                {
                    SaveFiles(developId, UserID);
                }
                catch (Exception ex)
                {
                    // CR, LF and backslashes are stripped from the message so that it stays a
                    // single-line, double-quoted JavaScript string argument.
                    Response.Write("<script>parent.Upload.Error(\"" + ex.Message.Replace("\r\n", "").Replace("\r", "").Replace("\n", "").Replace("\\", "") + "\");</script>");
                }
            }
        }
        /// <summary>
        /// 保存文件临时位置
        /// </summary>
        /// <param name="developId"></param>
        /// <param name="UserID"></param>
        private void SaveFiles(string developId,string UserID)
        {
            // All files posted in this request are handled one after another in the loop below.
            HttpFileCollection files = Request.Files;
            string tempFilePath = Server.MapPath("~") + "\\SelraTra\\upload\\";
            //创建文件存储路径
            if (!Directory.Exists(tempFilePath))//如果文件夹不存在则创建
            {
                Directory.CreateDirectory(tempFilePath);
            }
            string targetName = string.Empty;
            //本次处理的文件
            for (int j = 0; j < files.Count; j++)
            {
                HttpPostedFile temptFile = files[j];
                
                // The name combines the yyyyMMddHHmmss timestamp with the file index j, so files
                // from the same request differ by their _0, _1 … suffix.
                string netName = "ProjectInfo" + DateTime.Now.ToString("yyyyMMddHHmmss") + "_" + j.ToString();
                targetName = netName + "IN.xls"; 
                // 保存文件到指定路径
                temptFile.SaveAs(tempFilePath + targetName);
                // Each file is imported as soon as it is saved. Because SaveDataToDB deletes the
                // developer's projects before it imports, each file replaces whatever earlier
                // files in the same request imported.
                SaveDataToDB(tempFilePath + targetName, DBTableName, developId, UserID);

            }
        }
        /// <summary>
        /// 文件处理函数
        /// </summary>
        /// <param name="filePath"></param>
        private void SaveDataToDB(string filePath, string dbTableName, string developId, string UserID)
        {
            
            // The workbook is opened before the user and permission checks, so an unreadable file
            // throws here and Page_Load's catch reports the message.
            Workbook workbook = new Workbook();
            workbook.Open(filePath);
            // The counters are reset per file, so the completion alert reflects only this file.
            aList[2] = aList[1] = aList[0] = 0;
            // An empty user id or developer id stops the import before anything is deleted.
            if (UserID =="" || developId=="")
            {
                Response.Write("<script>parent.Upload.Error('用户Session失效，请重新登录！');</script>");
                return;
            }
            else if (!developBll.IsMyDevelop(developId))
            {
                Response.Write("<script>parent.Upload.Error('你没有操作的权限！');</script>");//会员只导入自己申报的项目
                return;
            }
            else
            {
                // Every sheet is validated before any delete runs, so a single sheet with missing
                // headers aborts the file and leaves the existing data in place. A sheet whose
                // MaxRow or MaxColumn is 0 is not checked.
                foreach (Worksheet sheet in workbook.Worksheets)
                {
                    // The last argument of ExportDataTableAsString makes the first row the column
                    // names, which are what CheckDt looks for.
                    if (sheet.Cells.MaxRow > 0 && sheet.Cells.MaxColumn > 0 && !CheckDt(sheet.Cells.ExportDataTableAsString(0, 0, sheet.Cells.MaxRow + 1, sheet.Cells.MaxColumn + 1, true)))
                    {
                        Response.Write("<script>parent.Upload.Error('上传的文件格式不正确');</script>");
                        return;
                    }
                }
                ParameterList deleteParameters = new ParameterList();
                deleteParameters.addParameter("@developId", SqlDbType.VarChar, 50, developId);
                deleteParameters.addParameter("@UserID", SqlDbType.VarChar, 50, UserID);
                // The import works as a replacement. This developer's projects and this user's
                // earlier import error rows are removed first, so the error log afterwards holds
                // only this run's messages.
                string sql = "delete from  Register_CompanyProject where developId=@developId;delete from Wygl_Charge_CalcError where UserID=@UserID";
                ReturnCode code = DataSource.Execute(sql, deleteParameters);
                // This second pass exports each non-empty sheet again and imports it; the format
                // check is repeated before each import.
                foreach (Worksheet sheet in workbook.Worksheets)
                {
                    //最大的行数和列数大于零，说明该表中存在数据 
                    if (sheet.Cells.MaxRow <= 0 || sheet.Cells.MaxColumn <= 0)//表格为空则跳过
                    {
                        continue;
                    }
                    DataTable dt = sheet.Cells.ExportDataTableAsString(0, 0, sheet.Cells.MaxRow + 1, sheet.Cells.MaxColumn + 1, true);
                    if (CheckDt(dt))
                    {
                        ImportToSql(dt,developId,UserID); 
                    }
                    else
                    {
                        Response.Write("<script>parent.Upload.Error('上传的文件格式不正确');</script>");
                        return;
                    }
                }
            // The alert shows successes from aList[2] and failures from aList[1]; the warning
            // count in aList[0] is not displayed.
            Response.Write("<script>alert('导入完成!成功" + aList[2] + "条，失败" + aList[1] + "条');parent.Upload.Finish();</script>");
            }
        }

        /// <summary>
        /// 获得地区编码List
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
        public static List<string> GetAreaList(string sql)
        {
            // Runs the given SQL and returns the first column of every row as strings. When there
            // are no rows it returns null, so callers test for null before they call Contains.
            DataTable dt = new DataTable();

            ReturnCode retCode = DataSource.Query(sql, null, dt);

            if (dt.Rows.Count > 0)
            {
                List<string> strList = new List<string>();
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    strList.Add(dt.Rows[i][0].ToString());
                }

                return strList;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// 添加导入失败的错误信息
        /// </summary>
        /// <param name="errorMsg"></param>
        public static void AddErrorLog(string errorMsg, string UserID)
        {
            //sql语句
            ParameterList parameterList = new ParameterList();
            // Writes one message for this user into wygl_charge_calcerror with the fixed
            // chargeitemtypeid 107510 and the database's current time. SaveDataToDB deletes this
            // user's rows at the start of the next import.
            parameterList.addParameter("@UserID", SqlDbType.VarChar, 50, UserID);
            parameterList.addParameter("@Content", SqlDbType.NVarChar, 4000, errorMsg);
            string sql = "INSERT INTO wygl_charge_calcerror (userid,chargeitemtypeid,[content],opdate) VALUES (@UserID,107510,@Content,GETDATE())";
            ReturnCode code = DataSource.Execute(sql, parameterList);

        }

        /// <summary>
        /// 将导入成功的数据导入到数据库
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="developId"></param>
        /// <param name="UserID"></param>
        private void ImportToSql(DataTable dt, string developId, string UserID)
        {


            //物业类型
            List<string> WyLxList = new List<string>() { "", "多层住宅", "高层住宅", "独立式住宅", "办公物业", "工业物业", "学校物业", "医院物业", "商业物业", "场馆物业", "其它物业" };
            ////收费方式
            List<string> SfFsList = new List<string>() { "", "包干制", "酬金制" };
            ////业委会情况
            List<string> ywhList = new List<string>() { "", "未成立", "已成立", "筹备中" };
            //是否选择 0
            List<string> BsList = new List<string>() { "", "否", "是" };
            //匹配0或纯数字
            Regex regex = new Regex(@"^\d+$ 或 ^[1-9]\d*|0$");
            // Processes one sheet row by row. A row that fails any check increments aList[1], logs
            // a message with its 1-based number (i + 1) and is skipped with continue. A row that
            // passes is sent to Register_CompanyProject_Import, and the procedure's three output
            // counts are added to aList.
            for (int i = 0; i < dt.Rows.Count; i++)
            {
 
                //省份编码
                string provinceCode = GetAreaCode(dt.Rows[i]["项目所在省份"].ToString(), "province", "");
                //城市编码
                string cityCode = GetAreaCode(dt.Rows[i]["项目所在城市"].ToString(), "city", "");
                //区县编码
                string countyCode = GetAreaCode(dt.Rows[i]["项目所在区县"].ToString(), "county",cityCode);
                //街道编码
                string streetName = dt.Rows[i]["项目所在街道"].ToString();
                // GetAreaCode returns "0" when a name is not found. The county lookup is also
                // restricted by the resolved city code.
                string StreetCode = string.Empty;
                // Only the province code "33" passes. A province name that is not found comes back
                // as "0" and is rejected at this point.
                if (!provinceCode.Equals("33"))//不是浙江
                {
                    aList[1]++;
                    AddErrorLog("导入文件第[" + (i + 1) + "]条记录导入失败！原因：只能导入浙江省内的项目！", UserID);
                    continue;
                }

                // The street code is looked up within the resolved county. A street that is not
                // found, or whose name is "无", gives "0".
                StreetCode = GetStreetCode(dt.Rows[i]["项目所在街道"].ToString(),countyCode);
                // A city or county name that could not be resolved comes back as "0", which
                // rejects the row.
                if (provinceCode.Equals("0") || cityCode.Equals("0") || countyCode.Equals("0"))//省市区存在问题都跳过不能录入
                {
                    aList[1]++;
                    AddErrorLog("导入文件第[" + (i + 1) + "]条记录导入失败！原因：省/市/区县信息不存在！", UserID);
                    continue;
                }
                //判断省市县是否对应
                string sql = "select AreaCode from System_Area where ParentAreaCode=" + provinceCode;
                // The city must be a child of the province in System_Area, and the next check
                // requires the county to be a child of the city. A parent with no children returns
                // null, which also fails.
                List<string> strList = GetAreaList(sql);
                if (strList == null || !strList.Contains(cityCode))
                {
                    aList[1]++;
                    AddErrorLog("导入文件第[" + (i + 1) + "]条记录导入失败！原因：该城市不属于" + dt.Rows[i]["项目所在省份"].ToString() + "！", UserID);
                    continue;
                }
                sql = "select AreaCode from System_Area where ParentAreaCode=" + cityCode;
                strList = GetAreaList(sql);
                if (strList == null || !strList.Contains(countyCode))
                {
                    aList[1]++;
                    AddErrorLog("导入文件第[" + (i + 1) + "]条记录导入失败！原因：该区县不属于" + dt.Rows[i]["项目所在城市"].ToString() + "！", UserID);
                    continue;
                }
                //判断：只有浙江的街道需要验证
                //浙江
                //街道为空或者无
                if (provinceCode.Equals("33")&&!streetName.Equals("")&&!streetName.Equals("0"))
                {
                    // Streets are validated only when a street name was given; an empty cell or
                    // "0" skips the check. Otherwise the looked-up StreetCode must appear among
                    // the county's street codes.
                    sql = "select distinct StreetCode from Streets where CountyCode=" + countyCode;
                    List<string> streetCodeList = GetAreaList(sql);
                    if (streetCodeList == null || !streetCodeList.Contains(StreetCode))
                    {
                        aList[1]++;
                        AddErrorLog("导入文件第[" + (i + 1) + "]条记录导入失败！原因：该街道不属于" + dt.Rows[i]["项目所在区县"].ToString() + "！", UserID);
                        continue;
                    }
                }
                ParameterList parameterList = new ParameterList();
                // The three counters are added first because getParameter(0), (1) and (2) later
                // turn them into outputs and read them back by position.
                parameterList.addParameter("@WarningCount", SqlDbType.Int, 32, 0);
                parameterList.addParameter("@ErrCount", SqlDbType.Int, 32, 0);
                parameterList.addParameter("@GoodCount", SqlDbType.Int, 32, 0);
                // int.Parse throws on a non-numeric user or developer id. The exception leaves the
                // import and is reported through Page_Load's catch.
                parameterList.addParameter("@UserID", SqlDbType.Int, 32, int.Parse(UserID));
                parameterList.addParameter("@developid", SqlDbType.Int, 32, int.Parse(developId));
                parameterList.addParameter("@Num", SqlDbType.Int, 32, i + 1);
                parameterList.addParameter("@Province", SqlDbType.NVarChar, 20, provinceCode);
                parameterList.addParameter("@City", SqlDbType.NVarChar, 20, cityCode);
                parameterList.addParameter("@Area", SqlDbType.NVarChar, 50, countyCode);
                parameterList.addParameter("@Street", SqlDbType.NVarChar, 50, StreetCode);


                //循环随机生成项目编码规则
                /*********************
                 * 用户Id+区县编码+街道编码+4位顺序随机
                 * */
                bool s = true;
                // The project code is user id + county code + street code + a random suffix. For
                // example, user "12", county "5501", street "0" and random "57" give "125501057".
                string sql2 = UserID.ToString() + countyCode + StreetCode;
                string sjcode = "";
                // SelectSameProjectCode returns true while the candidate code already exists, so
                // the loop draws new suffixes until it finds an unused code.
                while (s)
                {
                    //随机4位码
                    sjcode = RandomCode();
                    s = developBll.SelectSameProjectCode(sql2 + sjcode.ToString());
                    //true的话说明重复，，依旧循环
                }
                parameterList.addParameter("@ProjectCode", SqlDbType.VarChar, 50, sql2 + sjcode);

                parameterList.addParameter("@Address", SqlDbType.NVarChar, 50, dt.Rows[i]["详细地址"].ToString());
                parameterList.addParameter("@ProjectName", SqlDbType.NVarChar, 100, dt.Rows[i]["项目名称"].ToString());
                parameterList.addParameter("@ProjectPerson", SqlDbType.NVarChar, 20, dt.Rows[i]["项目负责人"].ToString());
                parameterList.addParameter("@ProjectManagePhone", SqlDbType.NVarChar, 50, dt.Rows[i]["项目负责人手机"].ToString());
                parameterList.addParameter("@CompanyName", SqlDbType.NVarChar, 200, dt.Rows[i]["合同甲方名称"].ToString());
                parameterList.addParameter("@ContractBeginDate", SqlDbType.VarChar, 20, dt.Rows[i]["合同起始日期"].ToString());
                parameterList.addParameter("@ContractCloseDate", SqlDbType.NVarChar, 20, dt.Rows[i]["合同截止日期"].ToString());
                parameterList.addParameter("@DevelopName", SqlDbType.NVarChar, 100, dt.Rows[i]["项目开发企业名称"].ToString());

                // An empty or non-numeric collection rate is sent as "0". A value that parses as
                // float is sent as its original text.
                var costPercent = dt.Rows[i]["收缴率"].ToString();
                float zzz = 0;
                if (string.IsNullOrEmpty(costPercent) || !float.TryParse(costPercent, out zzz))
                {
                    costPercent = "0";
                }
                parameterList.addParameter("@CostPercent", SqlDbType.VarChar, 20, costPercent);
                // The annual fee income follows the same rule: text that does not parse as float
                // becomes "0".
                var wyfsr = dt.Rows[i]["年物业费收入（万元）"].ToString();
                float ssss = 0;
                if (string.IsNullOrEmpty(wyfsr) || !float.TryParse(wyfsr, out ssss))
                {
                    wyfsr = "0";
                }

                parameterList.addParameter("@YearCapital", SqlDbType.VarChar, 20, wyfsr);

                //因为在数据库中这些字段是数字型的，所以把从excel中定入的数据都进行预处理，转化为整数类型，其值与相应列表顺序值相同
                parameterList.addParameter("@IsSecurity", SqlDbType.NVarChar, 20, BsList.IndexOf(dt.Rows[i]["是否保障性住房项目"].ToString()).ToString());
                parameterList.addParameter("@IsOld", SqlDbType.NVarChar, 20, BsList.IndexOf(dt.Rows[i]["是否老旧小区"].ToString()).ToString());
                parameterList.addParameter("@CostType", SqlDbType.NVarChar, 20, SfFsList.IndexOf(dt.Rows[i]["收费方式"].ToString()).ToString());
                parameterList.addParameter("@QwnersCommittee", SqlDbType.NVarChar, 20, ywhList.IndexOf(dt.Rows[i]["业主委员会情况"].ToString()).ToString());

                //这里做了部分处理，支持多个物业类型

                //对于每条记录，都包含多个物业类型，将其分隔开，每个物业类型都包含了相应的物业面积等信息
                string[] WyLxArray = dt.Rows[i]["物业类型"].ToString().Trim().Split('|');

                string[] WyFArray = dt.Rows[i]["物业费标准"].ToString().Trim().Split('|');

                string[] HSArray = dt.Rows[i]["户数"].ToString().Trim().Split('|');

                string[] JZMArray = dt.Rows[i]["建筑面积"].ToString().Trim().Split('|');
                // The four multi-value cells are split on '|' and must have the same number of
                // parts. For example, the type "多层住宅|办公物业" needs two area values, two fee values
                // and two household values. An empty cell splits into one empty part.
                if(WyFArray.Length != WyLxArray.Length || HSArray.Length != WyLxArray.Length || JZMArray.Length != WyLxArray.Length)
                {
                    aList[1]++;
                    AddErrorLog("导入文件第[" + (i + 1) + "]条记录导入失败！原因：每个物业类型都必须拥有物业费标准、建筑面积、户数等数据！", UserID);
                    continue;
                }
                // An unknown property type sets canGoOn to false, but the loop still finishes.
                // Each unknown part adds its own failure and log entry; two unknown types in one
                // row add 2 to aList[1] before the row is skipped.
                bool canGoOn = true; //是否继续执行，通过该变量来控制集合类型一类和二类都增加完整，以免只增加部分，出现数据问题
                //下面拼凑xml作为二级物业类型参数.
                //这里二级物业类型，就是用上面字符串数组的数量限制
                StringBuilder xmlStr = new StringBuilder("<Root>");

                //一个物业数据集合
                for (int j = 0; j < WyLxArray.Length; j++)
                {
                    //物业数据集合中的物业类型编码
                    //注意index如果不存在会返回-1
                    string WyLxIndex = (WyLxList.IndexOf(WyLxArray[j].Trim()).ToString() == "-1" ? "0" : WyLxList.IndexOf(WyLxArray[j].Trim()).ToString());
                    // IndexOf returns -1 for an unknown name and 0 for an empty one. Both are
                    // turned into "0" and treated as a missing type.
                    if (WyLxIndex.Equals("0"))
                    {
                        aList[1]++;
                        AddErrorLog("导入文件第[" + (i + 1) + "]条记录导入失败！原因：该物业类型不存在，请检查数据是否有误！", UserID);
                        canGoOn = false;
                    }

                 
                    // The area, fee and household values each fall back to "0" when empty or when
                    // they do not parse; households must parse as int, the other two as float.
                    string jzValue = JZMArray[j].Trim();
                    float jzstest = 0;
                    if (string.IsNullOrEmpty(jzValue) || !float.TryParse(jzValue, out jzstest))
                    {
                        jzValue = "0";
                    }

                    //物业费标准
                    string wyfbzArray = WyFArray[j].Trim();
                    float floatTest = 0;
                    if (string.IsNullOrEmpty(wyfbzArray) || !float.TryParse(wyfbzArray, out floatTest))
                    {
                        wyfbzArray = "0";
                    }

                    //物业户数
                    string whshs = HSArray[j].Trim();
                    int intTest = 0;
                    if (string.IsNullOrEmpty(whshs) || !int.TryParse(whshs, out intTest))
                    {
                        whshs = "0";
                    }


                    // One Item is written per part, for example <Item PropertyType="2"
                    // buildArea="1200" CostStandard="1.5" ProjectHomeNum="80"/>, where the type is
                    // the list index and the other values are the cleaned texts.
                    xmlStr.AppendFormat("<Item PropertyType=\"{0}\" buildArea=\"{1}\" CostStandard=\"{2}\" ProjectHomeNum=\"{3}\"/>", WyLxIndex, jzValue, wyfbzArray, whshs);
                }
                xmlStr.Append("</Root>");

                // The check is made only after the loop, so a row with any unknown type is not
                // sent to the procedure, even if its other parts are valid.
                if (!canGoOn)
                {
                    continue;
                }

                // The whole <Root> document goes to the procedure as one parameter, carrying every
                // property type of the row.
                parameterList.addParameter("@SonProperty", xmlStr.ToString());

                // The first three parameters are switched to output just before the call so that
                // the procedure can return its warning, error and success counts.
                parameterList.getParameter(0).Direction = ParameterDirection.Output;
                parameterList.getParameter(1).Direction = ParameterDirection.Output;
                parameterList.getParameter(2).Direction = ParameterDirection.Output;

                ReturnCode retCode = DataSource.RunProc("Register_CompanyProject_Import", parameterList);

                // An operation log entry is written for each row sent to the procedure, whatever
                // counts the procedure returns.
                developBll.AddDevelopOperateLogs(UserID, developId, "", "导入项目:" + dt.Rows[i]["项目名称"].ToString() + "。");

                aList[0] += PublicFuction.CNullToInt(parameterList.getParameter(0).Value);
                aList[1] += PublicFuction.CNullToInt(parameterList.getParameter(1).Value);
                aList[2] += PublicFuction.CNullToInt(parameterList.getParameter(2).Value);
                // The list is built fresh for every row; it is cleared once its output values have
                // been read.
                parameterList.clareParameters();



            }


        }

        #region 提交Insert语句
        /// <summary>
        /// 将Datatable的数据拼接为insert语句
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="dbTableName"></param>
        /// <param name="trainingClassName"></param>
        private string ConvertToSql(DataTable dt, string dbTableName, string trainingClassName)
        {
            // Builds one INSERT statement per row from the columns whose names occur in
            // ColumsNames. Each value is quoted with its single quotes doubled, and the statement
            // ends with the UserID and developid parameters. The closing parentheses are added
            // only when trainingClassName is empty. The IndexOf test is a substring match on the
            // whole list.
            DataColumnCollection dcs = dt.Columns;
            StringBuilder builder = new StringBuilder();
            string s = "(";
            string      r = "(";

            foreach (DataRow rows in dt.Rows)
            {
                s = "(";
                r = "(";
                foreach (DataColumn dc in dcs)
                {
                    {
                        if (ColumsNames.IndexOf(dc.ColumnName) < 0)
                        {
                            continue;
                        }
                        s = s + "'" + rows[dc].ToString().Trim().Replace("'", "''") + "',";
                        r = r + "[" + dc.ColumnName.Trim() + "],";
                    }
                }
                r += "UserID,";
                s += "@UserID,";
                r += "developid";
                s += "@developid";
                //主表
                if (string.IsNullOrEmpty(trainingClassName))
                {
                    r += ")";
                    s += ")";
                }
                builder.AppendLine("insert into " + dbTableName);
                builder.AppendLine(r);
                builder.AppendLine("Values");
                builder.AppendLine(s);
            }
            return builder.ToString();

        }
        /// <summary>
        /// 校验DataTable是否有合法的字段
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        private bool CheckDt(DataTable dt)
        {
            // Returns false as soon as one required header is missing. Extra columns and the order
            // of the columns do not matter.
            string[] tem = ColumsNames.Split(',');
            for (int i = 0; i < tem.Length; i++)
            {
                //字段名不存在
                if (dt.Columns[tem[i]] == null)
                    return false;
            }
            return true;
        }
        #endregion
        /// <summary>
        /// 获得地区编码
        /// </summary>
        /// <param name="areaName"></param>
        /// <param name="areaType"></param>
        /// <param name="cityCode"></param>
        /// <returns></returns>
       private static string GetAreaCode(string areaName, string areaType,string cityCode)
        {
            // Resolves an area name to its code and returns the first match, or "0" when there is
            // none. When cityCode is empty for a province or city lookup, only the name is
            // matched. Otherwise SQL Server's Substring(AreaCode,0,5) yields the first four
            // characters, which must equal cityCode; for example, "ABCD12" is compared as "ABCD".
            DataTable dt = new DataTable();

            string sql = string.Empty;
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@AreaName", SqlDbType.NVarChar, 100, areaName);
            parameterList.addParameter("@CityCode", SqlDbType.VarChar, 20, cityCode);

            if ((areaType.Equals("province") || areaType.Equals("city")) && cityCode.Equals(""))
            {
                sql = "select AreaCode from System_Area where AreaName=@AreaName";
            }
            else
            {
                sql = "select AreaCode from System_Area where AreaName=@AreaName and Substring(AreaCode,0,5)=@CityCode";
            }
            ReturnCode retCode = DataSource.Query(sql, parameterList, dt);
            if (!(dt.Rows.Count > 0))
            {
                return "0";
            }
            else
            {
                return dt.Rows[0][0].ToString();
            }
        }

       /// <summary>
       /// 获得街道编码
       /// </summary>
       /// <param name="streetName"></param>
       /// <param name="countyCode"></param>
       /// <returns></returns>
       private static string GetStreetCode(string streetName,string countyCode)
       {
           // Returns the first street code with this name inside the county. It returns "0" when
           // no code matches or when the name is "无", even if a street of that name exists.
           DataTable dt = new DataTable();
           ParameterList parameterList = new ParameterList();
           parameterList.addParameter("@StreetName", SqlDbType.NVarChar, 100, streetName);
           parameterList.addParameter("@CountyCode", SqlDbType.VarChar, 20, countyCode);
           string sql = "select distinct StreetCode from Streets where StreetName=@StreetName and CountyCode=@CountyCode";
           ReturnCode retCode = DataSource.Query(sql, parameterList, dt);
           if (dt.Rows.Count > 0 && !streetName.Equals("无"))
           {
               return dt.Rows[0][0].ToString();
           }
           else return "0";
       }

        /// <summary>
       /// 记录日志
        /// </summary>
        /// <param name="errorMessage"></param>
        public void Write( string errorMessage)
        {
            // Appends the message to errorLog.txt in the application root, creating the file on
            // first use. The text is written in the system default encoding and without a line
            // break.
            string filePath = Request.PhysicalApplicationPath + "\\errorLog.txt";
            FileStream file = null;
            if (!File.Exists(filePath))
            {
                file = new FileStream(filePath, FileMode.Create);
            }
            else
            {
                file = new FileStream(filePath, FileMode.Append);
            }
            byte[] errorByte = System.Text.Encoding.Default.GetBytes(errorMessage);
            file.Write(errorByte, 0, errorByte.Length);
            file.Flush();
            file.Close();

        }

        

        /// <summary>
        /// 随机4位码
        /// </summary>
        /// <returns></returns>
        public static string RandomCode()
        {
            // Next(1, 9999) excludes its upper bound, so the result is 1–9998. It is not
            // zero-padded, which means the project-code suffix has one to four digits.
            Random ran = new Random();

                return ran.Next(1,9999).ToString();
            

        }

    }
}
