/*
 * Serves a page that lists, edits and deletes the managed property projects of one company member
 * registration, and answers AJAX calls chosen by the "method" query value. With no method it loads
 * the member row into table1 and builds two strings for the markup to emit: an array of areas per
 * property type and an HTML table of the member's projects. The save, getinfo, del, save1 and
 * save2 calls each write a JSON or plain body and end the response, and all of them must pass
 * IsOwnCompany first. After project changes, save1 and save2 call UpdateNumArea to write per-type
 * project counts and areas into the member's record row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using COSystemLib.Base;
using RegisterManagerLib;
using RegisterManager.CompanyMember;
using System.Text;
using System.Text.RegularExpressions;
using SelraTra.Common;

using Newtonsoft.Json;

namespace SelraTra.PrireVan
{
    public partial class QuaderioProjectItems : BasePage
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;

        /// <summary>
        /// One data-access instance, shared by Page_Load, IsOwnCompany and MemberProj_Del for
        /// member and project lookups.
        /// </summary>
        CompanyMember cBll = new CompanyMember();

        protected DataTable proTable = null;
        /// <summary>
        /// Holds one HTML table row per project, built in Page_Load for the page markup to write
        /// out.
        /// </summary>
        protected StringBuilder itemsBuilder = new StringBuilder();
        /// <summary>
        /// Holds ten member areas in the same order as listType entries 1 to 10, written as a
        /// bracketed, comma-separated list.
        /// </summary>
        protected StringBuilder typeValueBuilder = new StringBuilder();
        protected bool canSave = true;
        protected string CompanyMemberID = "";
        protected string RegisterType = "";
        protected long MemberID = 0;

        /// <summary>
        /// After the list is built this is one past the last row number, so three projects give 4.
        /// It stays 1 when the member has no projects.
        /// </summary>
        protected int DataNum = 1;
        protected DataTable table1 = null;

        /// <summary>
        /// The index is the numeric PropertyType stored on a project, and index 0 is an empty label
        /// for an unset type. UpdateNumArea treats codes 1 to 3 as housing and every other code as
        /// public.
        /// </summary>
        private List<string> listType = new List<string>() { "", "多层住宅", "高层住宅", "独立式住宅",  "办公物业", "工业物业", "学校物业", "医院物业", "商业物业", "场馆物业", "其它物业" };
        private List<string> listCostType = new List<string>() { "", "包干制", "酬金制" };
        private List<string> listCommittee = new List<string>() { "", "未成立", "已成立", "筹备中" };

        protected override void OnInit(EventArgs e)
        {
            // Only the "save" call may come from a front-end user session. Every other call runs
            // the base initialisation only when no back-office UserID is in the session.
            var method = Request.QueryString["method"];
            if (method != "save")   //物协不需要登录就可以添加
            {
                if (Session["UserID"] == null)
                    base.OnInit(e);
            }
            else
            {
                // A save with neither a front-end nor a back-office session gets the JSON body
                // {success:444,msg:-1} and stops here.
                if (Session["WEBUserID"] == null && Session["UserID"] == null)
                {
                    Response.Clear();
                    Response.Write(JsonConvert.SerializeObject(new { success = 444, msg = -1 }));
                    Response.End();
                }
            }
        }
        private bool CanSave(DataRow row)
        {
            return true;
        }

        //后台用户，或该会员申请属于当前登录会员
        private bool IsOwnCompany(string companyMemberID)
        {
            // A back-office session may act on any member.
            if (Session["UserID"] != null)
                return true;
            DataTable t = cBll.GetCompanyMemberByID(companyMemberID);
            // A front-end user passes only when the member row exists and its MemberID equals the
            // session's WEBUserID as text. A missing row or a missing session gives false.
            return Session["WEBUserID"] != null && t != null && t.Rows.Count > 0 && PublicFuction.CNullToStr(t.Rows[0]["MemberID"]) == Session["WEBUserID"].ToString();
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            string method = Request.QueryString["method"];

            CompanyMemberID = Request.QueryString["CompanyMemberID"];
            // Every call that names a method is checked here. A refused call gets a JSON Code 0
            // and Response.End, so none of the branches below run.
            if (!string.IsNullOrEmpty(method) && !IsOwnCompany(Request["CompanyMemberID"]))
            {
                Response.Clear();
                Response.Write(JsonConvert.SerializeObject(new { Code = 0, Summary = "你没有操作的权限！" }));
                Response.End();
            }
            if (method == "save1")
            {
                // The file name arrives escaped in the query string and is unescaped before it is
                // stored. The project totals are then recomputed, and the response body is left
                // empty.
                string filename = COSystemLib.Base.PublicFunction.unescape(Request.QueryString["BankFile"]);
                UpdateBankFile(CompanyMemberID, filename);
                UpdateNumArea(CompanyMemberID);
                Response.End();
            }
            else if (method == "save2")
            {
                // The response body is the bare project count. UpFillType2 runs only when the
                // member has at least one project, while the totals are recomputed in either case.
                int num = GetProjectSum(CompanyMemberID);
                if (num > 0)
                {
                    CompanyMember billBLL = new CompanyMember();
                    billBLL.UpFillType2(Int64.Parse(CompanyMemberID));
                }
                UpdateNumArea(CompanyMemberID);
                Response.Clear();
                Response.Write(num);
                Response.End();
            }
            else if (method == "del")
            {
                MemberProj_Del();
            }
            else if (method == "getinfo")
            {
                string result = "{'ID':0}";
                // The project is looked up by both pid and CompanyMemberId, so one member cannot
                // read another member's project. When nothing matches, the default {'ID':0} text
                // is written.
                DataTable dt = cBll.GetQuaderioProjectsByCompanyMemberId(" and ID="+COSystemLib.Base.PublicFuction.CNullToInt(Request.QueryString["pid"]) + " and CompanyMemberId=" + PublicFuction.CNullToInt64(CompanyMemberID));
                if (dt != null && dt.Rows.Count > 0)
                    result = PublicFunction.Data3Json(dt.Rows[0]);
                Response.Clear();
                Response.Write(result);
                Response.End();
            }
            else if (method == "save")
            {
                // Request[...] searches the query string and then the posted form. A missing or
                // non-numeric ID converts to 0 and gets the alert script instead of a save.
                long companyid = COSystemLib.Base.PublicFuction.CNullToInt64(Request["CompanyMemberID"]);
                if (companyid > 0)
                {
                    ReturnCode rc = ProjectSave(Request.Form, companyid, COSystemLib.Base.PublicFuction.CNullToInt(Request["ID"]));
                    Response.Clear();
                    Response.Write(JsonConvert.SerializeObject(rc));
                    Response.End();
                }
                else
                {
                    Response.Clear();
                    Response.Write("<script>alert('参数错误！');</script>");
                    Response.End();
                }
            }
            else
            {
                // This is the page view path. It fills MemberID, RegisterType, canSave,
                // typeValueBuilder and itemsBuilder for the markup.
                if (!string.IsNullOrEmpty(CompanyMemberID))
                {
                    table1 = cBll.GetCompanyMemberByID(CompanyMemberID);
                    if (table1 != null && table1.Rows != null && table1.Rows.Count > 0)
                    {
                        DataRow row = table1.Rows[0];
                        MemberID = COSystemLib.Base.PublicFuction.CNullToInt64(row["MemberID"]);
                        RegisterType = COSystemLib.Base.PublicFuction.CNullToStr(row["RegisterType"]);
                        // A front-end user viewing another member's page is redirected to
                        // TrainingReg under the application path. A back-office session skips this
                        // check.
                        if (Session["WEBUserID"] != null && Session["UserID"] == null && COSystemLib.Base.PublicFuction.CNullToStr(row["MemberID"]) != Session["WEBUserID"].ToString())
                        {
                            string path = Request.ApplicationPath == "/" ? "" : Request.ApplicationPath;
                            Response.Write("<script type='text/javascript'>alert('你没有操作的权限！');");
                            Response.Write("window.location='" + path + "/TrainingReg'");
                            Response.Write("</script>");
                            Response.End();
                        }
                        else
                        {
                            canSave = CanSave(row);
                        }
                        // The ten areas follow listType order (multi-storey, high-rise, detached,
                        // office, industrial, school, hospital, commercial, venue, other), so the
                        // client can pair each value with its label by position.
                        typeValueBuilder.AppendFormat("[{0},{1},{2},{3},{4},{5},{6},{7},{8},{9}]", COSystemLib.Base.PublicFuction.CNullToDec(row["MutipleFloorArea"]), COSystemLib.Base.PublicFuction.CNullToDec(row["HighFloorArea"])
                                , COSystemLib.Base.PublicFuction.CNullToDec(row["OneFloorArea"]), COSystemLib.Base.PublicFuction.CNullToDec(row["OfficeArea"]), COSystemLib.Base.PublicFuction.CNullToDec(row["IndustryArea"])
                                , COSystemLib.Base.PublicFuction.CNullToDec(row["SchoolArea"])
                                , COSystemLib.Base.PublicFuction.CNullToDec(row["HospitalArea"]), COSystemLib.Base.PublicFuction.CNullToDec(row["BusinessArea"])
                                , COSystemLib.Base.PublicFuction.CNullToDec(row["ArenaArea"])
                                , COSystemLib.Base.PublicFuction.CNullToDec(row["OtherArea"]));
                    }
                    else
                    {
                        string path = Request.ApplicationPath == "/" ? "" : Request.ApplicationPath;
                        Response.Write("<script type='text/javascript'>alert('会员不存在！');");
                        Response.Write("window.location='" + path + "'");
                        Response.Write("</script>");
                        Response.End();
                    }
                    //加载所有项目
                    DataTable dt = cBll.GetQuaderioProjectsByCompanyMemberId(" and CompanyMemberId=" + COSystemLib.Base.PublicFuction.CNullToInt64(CompanyMemberID));
                    // A member with no projects leaves itemsBuilder empty and DataNum at 1.
                    if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
                    {
                        int i = 1;
                        foreach (DataRow mlist in dt.Rows)
                        {
                            DataRow row = mlist;

                            // The row number i is joined into the template before formatting, so
                            // argument {0} (the id) goes unused here. The edit and delete links
                            // are formatted separately with the id as pid. The ptype attribute
                            // keeps the numeric type next to its listType label, and the
                            // company-name cell carries the Hid class.
                            itemsBuilder.AppendFormat(@"<tr id='cloneRow'><td>" + i + @"</td><td class='Word100'>{1}</td><td class='Word190'>{2}</td><td ptype='{8}'>{3}</td><td>{4}</td><td>{5}</td><td class='Word190'>{6}</td><td class='Word190 Hid'>{7}</td>
                            <td  class='op'>" + (canSave
                                    ? string.Format("<a href='javascript:void(0)' class='save' pid='{0}'>修改</a>&nbsp;<a href='javascript:void(0)' class='del' pid='{0}'>删除</a>", PublicFuction.CNullToInt(row["id"]))
                                    : "") + "</td></tr>"
                                , PublicFuction.CNullToInt(row["id"])
                                , HttpUtility.HtmlEncode(PublicFuction.CNullToStr(row["ProjectCity"]) + "(" + PublicFuction.CNullToStr(row["ProjectCounty"]) + ")")          //城市
                                , HttpUtility.HtmlEncode(PublicFuction.CNullToStr(row["ProjectName"]))   //项目名称
                                , listType[PublicFuction.CNullToInt(row["PropertyType"])] //物业类型
                                , HttpUtility.HtmlEncode(PublicFuction.CNullToStr(row["ProjectArea"])) //物管面积
                                , HttpUtility.HtmlEncode(PublicFuction.CNullToStr(row["CostStandard"])) //收费标准                            
                                , HttpUtility.HtmlEncode(PublicFuction.CNullToStr(row["BuildName"])) //楼盘名称
                                , HttpUtility.HtmlEncode(PublicFuction.CNullToStr(row["CompanyName"]))
                                , PublicFuction.CNullToInt(row["PropertyType"])
                                );
                            i++;
                        }
                        // This is the next free row number, one more than the projects listed.
                        DataNum = i;
                    }
                }
                else
                {
                    string path = Request.ApplicationPath == "/" ? "" : Request.ApplicationPath;
                    Response.Write("<script type='text/javascript'>alert('会员不存在！');");
                    Response.Write("window.location='" + path + "'");
                    Response.Write("</script>");
                    Response.End();
                }
            }
        }

        /// <summary>
        /// 企业相关证明文件
        /// </summary>
        /// <param name="mid"></param>
        /// <param name="filename"></param>
        protected void UpdateBankFile(string mid, string filename)
        {
            // The file is written to every member row that shares a StatusID with row @ID, not
            // only to that row.
            string strSql = "update Register_CompanyMember set BankFile=@BankFile "
              + "where StatusID in (select StatusID from Register_CompanyMember where ID=@ID) ";
            ParameterList par = new ParameterList();
            par.addParameter("@BankFile", filename ?? "");
            par.addParameter("@ID", mid ?? "");
            COSystemLib.DataSource.Execute(strSql.ToString(), par);
        }

        /// <summary>
        /// 更新填写类别
        /// </summary>
        /// <param name="mid"></param>
        protected void UpdateFillType(string mid)
        {
            // This sets FillType to 3 on the status row linked to member @ID.
            string strSql = "update Register_CompanyMember_Status set FillType=3 "
               + "where StatusID in (select StatusID from Register_CompanyMember where ID=@ID) ";
            ParameterList par = new ParameterList();
            par.addParameter("@ID", mid ?? "");
            COSystemLib.DataSource.Execute(strSql.ToString(), par);
        }

        /// <summary>
        /// 查询项目总数
        /// </summary>
        /// <param name="mid"></param>
        /// <returns></returns>
        protected int GetProjectSum(string mid)
        {
            // count(1) always returns exactly one row, so reading Rows[0][0] below holds even when
            // the member has no projects.
            string strSql = "select count(1) from Register_CompanyMemberQuaderioProject where CompanyMemberId=@CompanyMemberId";
            ParameterList par = new ParameterList();
            par.addParameter("@CompanyMemberId", mid ?? "");
            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(strSql, par, dt);

            return PublicFuction.CNullToInt(dt.Rows[0][0]);
        }

        /// <summary>
        /// 根据项目面积、个数统计业务监测统计表、业务监测统计表
        /// </summary>
        /// <param name="mid"></param>
        protected void UpdateNumArea(string mid)
        {
            // Each result row gives one PropertyType with its project count and summed
            // ProjectArea.
            string strSql = "select PropertyType,COUNT(ID) num,SUM(ProjectArea) area from Register_CompanyMemberQuaderioProject where CompanyMemberId=@CompanyMemberId group by PropertyType";
            ParameterList par = new ParameterList();
            par.addParameter("@CompanyMemberId", mid ?? "");
            DataTable dt = new DataTable();
            // Each group is added to the grand total and to two buckets. Types 1 to 3 go to
            // housing (count1) and to multi-storey (count4), high-rise (count6) or detached
            // (count9). Type 4 goes to public (count3) and office (count5), type 8 to public and
            // commercial (count7), and every other type to public and other (countA).
            int count = 0, count1 = 0,  count3 = 0,count4 = 0,count5 = 0,count6 = 0,count7 = 0,count9 = 0,countA = 0;
            double area = 0, area1 = 0, area3 = 0,area4 =0,area5=0,area6=0,area7=0,area9 =0,areaA=0;
            COSystemLib.DataSource.Query(strSql, par, dt);
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    int num = Convert.ToInt32(dt.Rows[i]["num"].ToString());
                    double area4s = Convert.ToDouble(dt.Rows[i]["area"].ToString());
                    int type = PublicFuction.CNullToInt(dt.Rows[i]["PropertyType"]);
                    count += num;
                    area += area4s;
                    // Worked example: type 1 with 3 projects and 1000 area, plus type 8 with 2
                    // projects and 500 area. This gives count=5, area=1500, count1=3, area1=1000,
                    // count4=3, count3=2, count7=2, area7=500, and all other buckets 0.
                    switch (type)
                    {
                        case 1:
                            count1 += num; area1 += area4s;
                            count4 += num; area4 += area4s;
                            break;
                        case 2:
                            count1 += num; area1 += area4s;
                            count6 += num; area6 += area4s;
                            break;
                        case 3:
                            count1 += num; area1 += area4s;
                            count9 += num; area9 += area4s;
                            break;
                        case 4:
                            count3 += num; area3 += area4s;
                            count5 += num; area5 += area4s;
                            break;
                        case 8:
                            count3 += num; area3 += area4s;
                            count7 += num; area7 += area4s;
                            break;
                        default:
                            count3 += num; area3 += area4s;
                            countA += num; areaA += area4s;
                            break;
                    }
                }
            }
            // Placeholder {0} (mid) does not appear in the template, so argument 1, the grand
            // count, fills ManagerProjectNum. The numbers are written into the SQL text, while the
            // member id is passed as @ID.
            string strSql1 = string.Format(@"update Register_CompanyMemberRecord 
                                set ManagerProjectNum={1},ManagerProjectArea={2},HouseProjectNum={3},HouseProjectArea={4},PublicNum={5},PublicArea={6}
                                ,MutipleFloorNum={7},MutipleFloorArea={8},HighFloorNum={9},HighFloorArea={10},OneFloorNum={11},OneFloorArea={12}
                                ,OfficeNum={13},OfficeArea={14},BusinessNum={15},BusinessArea={16},OtherNum={17},OtherArea={18}
                                where StatusID in (select StatusID from Register_CompanyMember where ID=@ID) ", mid, count, area, count1, area1, count3, area3, count4, area4, count6, area6, count9, area9
                , count5, area5, count7, area7, countA, areaA);
            ParameterList par1 = new ParameterList();
            par1.addParameter("@ID", mid ?? "");
            COSystemLib.DataSource.Execute(strSql1.ToString(), par1);
        }

        private void MemberProj_Del()
        {
            RegisterManager.CompanyMember.CompanyMember bll = new RegisterManager.CompanyMember.CompanyMember();
            // The delete goes ahead only when pid names a project of the current CompanyMemberID.
            // Otherwise a Code 0 permission message is returned.
            DataTable proj = cBll.GetQuaderioProjectsByCompanyMemberId(" and ID=" + PublicFuction.CNullToInt64(Request.Form["pid"]) + " and CompanyMemberId=" + PublicFuction.CNullToInt64(CompanyMemberID));
            ReturnCode rc = proj != null && proj.Rows.Count > 0 ? bll.DelQuaderioProject(Request.Form["pid"]) : new ReturnCode { Code = 0, Summary = "你没有操作的权限！" };
            Response.Clear();
            Response.Write(JsonConvert.SerializeObject(rc));
            Response.End();
        }
        
        /// <summary>
        /// Gives the markup one column of the loaded member row. With no member loaded, it returns
        /// the front-end user's WorkCompany only for CompanyName, and an empty string for anything
        /// else.
        /// </summary>
        protected string GetValue(string colName)
        {
            if (table1 != null && table1.Rows.Count > 0)
            {
                return PublicFuction.CNullToStr(table1.Rows[0][colName]);
            }
            else
            {
                if (colName == "CompanyName")
                {
                    DataTable tmp = new RegisterManagerLib.Member().Query(" And A.ID=" + Session["WEBUserID"]);
                    if (tmp != null && tmp.Rows != null && tmp.Rows.Count > 0)
                    {
                        return PublicFuction.CNullToStr(tmp.Rows[0]["WorkCompany"]);
                    }
                }
                return "";
            }
        }

        //临时保存项目信息
        public ReturnCode ProjectSave(System.Collections.Specialized.NameValueCollection data, long CompanyMemberId,int id)
        {
            StringBuilder sql = new StringBuilder();

            string field = "";
            StringBuilder cols = new StringBuilder();
            StringBuilder pars = new StringBuilder();
            StringBuilder sel = new StringBuilder();
            ParameterList par = new ParameterList();
            // Every posted key becomes a column name. For example, keys ProjectName and
            // ProjectArea give the columns "ProjectName,ProjectArea", the parameters
            // "@ProjectName,@ProjectArea" and the update set
            // "ProjectName=@ProjectName,ProjectArea=@ProjectArea".
            string[] keys = data.AllKeys;
            for (var i =0;i<keys.Length;i++)
            {
                field = keys[i];
                // A key is kept only if it is a plain identifier, so a null key or one holding
                // spaces or symbols is skipped. ID and CompanyMemberId are skipped as well, so the
                // client can never set the row key or the owner.
                if (field == null || !Regex.IsMatch(field, "^[A-Za-z_][A-Za-z0-9_]*$") || field.Equals("ID", StringComparison.OrdinalIgnoreCase) || field.Equals("CompanyMemberId", StringComparison.OrdinalIgnoreCase))
                    continue;
                cols.Append(field + ",");
                pars.Append("@"+field + ",");
                sel.Append(field + "=@" + field + ",");
                // The count and flag fields are turned into integer text and the money and area
                // fields into decimal text, so bad input becomes "0". All other values are trimmed
                // strings.
                if (field == "IsEarly" || field == "HouseholdNum" || field == "ElevatorNum" || field == "HasOwner")
                    par.addParameter("@"+field, CStrToInt(data[field]));
                else if (field == "CostStandard" || field == "ProjectArea")
                    par.addParameter("@" + field, CStrToDecimal(data[field]));
                else
                    par.addParameter("@"+field, data[field].Trim());
            }

            // The update also filters on CompanyMemberId, so an ID that belongs to another member
            // changes no rows.
            if (id > 0)
            {
                par.addParameter("@CompanyMemberId", CompanyMemberId);
                sql.AppendFormat(@"update Register_CompanyMemberQuaderioProject set {0}  where ID={1} and CompanyMemberId=@CompanyMemberId", sel.ToString().TrimEnd(','), id);
            }
            else
            {
                // The insert ends with select @@identity, so the new row's id comes back as the
                // single result value.
                sql.AppendFormat(@" insert into Register_CompanyMemberQuaderioProject({0},CompanyMemberId) values({1},{2});select @@identity;", cols.ToString().TrimEnd(','), pars.ToString().TrimEnd(','),CompanyMemberId);
            }
            DataTable info = new DataTable();
            ReturnCode rc = COSystemLib.DataSource.Query(sql.ToString(), par,info);
            // On insert, Summary carries the new project id for the client. On update, the result
            // table is normally empty and Summary is left as the data layer set it.
            if (info != null && info.Rows.Count > 0)
                rc.Summary = PublicFuction.CNullToStr(info.Rows[0][0]);
            return rc;
        }

        //把字符转为数字
        public static string CStrToInt(string objValue)
        {
            // The result is text, not a number. For example, "12" gives "12", while null, "",
            // "abc" or "12.5" all give "0", because Convert.ToInt32 rejects text with a fraction.
            try
            {
                if (!string.IsNullOrEmpty(objValue))
                {
                    return Convert.ToInt32(objValue).ToString();
                }
            }
            catch
            {
                return "0";
            }
            return "0";
        }
        //把字符转为Decimal
        public static string CStrToDecimal(string objValue)
        {
            try
            {
                if (!string.IsNullOrEmpty(objValue))
                {

                    // This uses the current culture's number format. For example, "35.50" gives
                    // "35.50", and unparsable text falls to the catch and gives "0".
                    return Convert.ToDecimal(objValue).ToString();
                }
            }
            catch
            {
                return "0";
            }
            return "0";
        }
    }
}
