/*
 * Renders a logged-in member's credit declaration records as HTML table rows and answers
 * query-string actions on the same page. On the first non-postback load it fills the resource list
 * and the member's latest credit rank. When the "method" parameter is "del" or "upload", the
 * handler first checks that the activity ID belongs to the member in Session["WEBUserID"], then
 * writes a JSON object with Code and Message and ends the response. The upload path runs in order:
 * a project attachment check, a check that the company's base fields are filled, closing the
 * declaration, updating project totals, and recalculating scores. GetList builds each row from
 * GetStatusStr, getRemark and GetOperate.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using RegisterManager.Activity;
using COSystemLib.Base;
using RegisterManagerLib;
using System.Text;
using System.Collections.Generic;
using COSystemLib;
using Newtonsoft.Json;
using RegisterManager;
using Newtonsoft.Json.Converters;
namespace SelraTra.CreditManage
{
    public class Default : Common.BasePage
    {
        protected SelraTra.UserControl.LeftMenu_Cre LeftMenu1;

        /// <summary>
        /// Filled only on the first, non-postback request, so on postbacks it keeps its initial
        /// null.
        /// </summary>
        protected DataTable list = null;

        /// <summary>
        /// Not cached: every read runs a fresh role lookup for Session["UserID"], which is a
        /// different session key from the WEBUserID used elsewhere on this page.
        /// </summary>
        public String[] RoleID
        {
            get
            {
                return new RegisterManager.Activity.CompanyDeveloperInfo().GetRoleID(PublicFuction.CNullToStr(Session["UserID"]));
            }
        }
        /// <summary>
        /// Stays empty when the member has no activity in status 5 or 7.
        /// </summary>
        protected string rank = "";
        protected void Page_Load(object sender, EventArgs e)
        {
            // Runs on every request, postbacks included, so the menu always has the member
            // services before it renders.
            LeftMenu1.MemberServices = this.MemberServices;
            if (!IsPostBack)
            {
                // The third argument is an extra SQL filter that keeps TypeID 1 rows, and the last
                // flag is false only when RegType is 8.
                list = new Resource().QueryKindResource2("10600115", 99, " and A.TypeID=1 ", Session["WEBUserID"].ToString(), (RegType != 8));
                // Picks the CreRank of the member's most recent activity in status 5 or 7, ordered
                // by CreateDate descending.
                string str = "select top 1 CreRank from Register_WebResourceActivity \r\n                            where status in(5,7) and MemberID=" + Session["WEBUserID"].ToString() + "order by CreateDate desc";
               
                DataTable tb = new DataTable();
                DataSource.Query(str, null, tb);
                if(tb.Rows.Count > 0)
                {
                    rank = tb.Rows[0][0].ToString();
                }
            }
            // The action dispatch sits outside the IsPostBack check, so a "method" parameter is
            // handled on postbacks as well as on first loads.
            string action = Request.QueryString["method"];
            if (action == "del")//删除
            {
                string id = Request.QueryString["id"];
                string typeId = Request.QueryString["typeId"];
                ReturnCode code = new ReturnCode();
                // An ID that is not the member's own returns Code -1 and nothing is deleted.
                if (!IsOwnRecord(id))
                {
                    code.Code = -1;
                    code.Summary = "无权操作该记录";
                }
                else
                switch (typeId)
                {
                    // Only typeId "1" leads to a delete; any other value returns the ReturnCode as
                    // constructed, with its Code and Summary unchanged.
                    case "1":
                        {
                            code = new CompanyDeveloperInfo().del(id);
                            break;
                        }
                }
                // Clearing the buffer drops any page output already written, so the client gets
                // only the JSON, and Response.End stops the page from rendering after it.
                Response.Clear();
                Response.Write(JsonConvert.SerializeObject(new { Code = code.Code, Message = code.Summary }));
                Response.End();
            }
            else if (action == "upload") //上报
            {
                string id = Request.QueryString["id"];
                string typeId = Request.QueryString["typeId"];
                //判断是否上传附件
                string strExistsPrjSql = @"select ProjectName, id, ContractFile,IsSecurity, HouseFile,IsOld, OldFile from Register_CompanyProject
                                where   1=1 and   ( isnull(ContractFile,'')='' or(IsSecurity=2 and isnull(HouseFile,'')='') or(IsOld=2 and isnull(OldFile,'')='')    ) 
                                and  DevelopId=(select ID from  Register_CompanyDeveloperInfo where WebResourceActivityID=@id)";
                // The query above finds projects under the developer info tied to this activity
                // that have no contract file, or have IsSecurity=2 and no house file, or have
                // IsOld=2 and no old file.
                DataTable dtExistsPrjSql = new DataTable();
                ReturnCode code = new ReturnCode();
                string prjname = "";
                ParameterList prjParame = new ParameterList();
                prjParame.addParameter("@id", SqlDbType.Int, 20, id);
                DataSource.Query(strExistsPrjSql, prjParame, dtExistsPrjSql);
                // The attachment query has already run at this point, but the ownership result is
                // tested first, so a foreign ID always gets -1 and never reveals project names.
                if (!IsOwnRecord(id))
                {
                    code.Code = -1;
                    code.Summary = "无权操作该记录";
                }
                else if (dtExistsPrjSql.Rows.Count > 0) //项目有附件没上传也会被禁止
                {
                    // For example, with three missing rows and the first project named P, the
                    // message becomes "P" in quotes, then 等3个, then 项目附件未上传.
                    prjname = "\"" + dtExistsPrjSql.Rows[0]["ProjectName"].ToString() + "\"";
                    if (dtExistsPrjSql.Rows.Count > 1)
                    {
                        prjname += "等" + dtExistsPrjSql.Rows.Count + "个";
                    }
                    prjname += "项目附件未上传";
                    // The message sent for -100 is prjname itself, not the Summary after the '-'
                    // split below.
                    code.Code = -100;
                    code.Summary = prjname;
                }
                else //项目附件都上传
                {
                    //---基本信息未填写完整不允许上报
                    //房企信息包括:CreateDate<成立日期>,CorporationCode<法人证书号码>,WebSite<网站>
                    string sql = @"select * from  Register_CompanyDeveloperInfo where WebResourceActivityID=@id and (
CompanyName is null 
or CompanyProvince is null 
or CompanyCity is null 
or Area is null 
or Address is null 
or PostCode is null 
or CompanyRange is null 
or CreateDate is null 
or WebSite is null 
or CorporationCode is null 
or RegisterType is null 
or Corporation is null 
or CorporationBusiness is null 
or Telephone is null 
or CorporationMail is null 
or GeneralManager is null 
or ManagerBusiness is null 
or MobilePhone is null 
or ManagerMail is null 
or ContactName is null 
or ContactBusiness is null 
or ContactMobile is null 
or ContactMail is null 
or MainBusiness is null 
or FileBusinesslicense is null
or FileTaxproof is null
or Filesocialsecurity is null
or CompanyName ='' 
or CompanyProvince =''
or CompanyCity ='' 
or Area =''
or Address =''
or PostCode ='' 
or CompanyRange ='' 
or CreateDate =''
or WebSite =''
or CorporationCode =''
or RegisterType =''
or Corporation =''
or CorporationBusiness =''
or Telephone =''
or CorporationMail =''
or GeneralManager =''
or ManagerBusiness =''
or MobilePhone =''
or ManagerMail =''
or ContactName =''
or ContactBusiness =''
or ContactMobile =''
or ContactMail =''
or MainBusiness =''
or FileBusinesslicense =''
or FileTaxproof =''
or Filesocialsecurity =''

)";
                    // The query above returns the developer info row when any listed required
                    // field is NULL or an empty string, so one hit is enough to block the
                    // submission with -200.
                    DataTable dt = new DataTable();
                    code = new ReturnCode();
                    ParameterList infoParame = new ParameterList();
                    infoParame.addParameter("@id", SqlDbType.Int, 20, id);
                    DataSource.Query(sql, infoParame, dt);
                    if (dt.Rows.Count > 0)
                    {
                        code.Code = -200;
                        code.Summary = "企业基本信息未填写完整，不能上报";
                    }
                    else
                    {
                        #region 上报
                        // The developer info ID is looked up again by activity ID, because the
                        // scoring and total-updating calls below take that ID and not the activity
                        // ID.
                        string sql0 = @"select ID from Register_CompanyDeveloperInfo where WebResourceActivityID=@id";
                        DataTable dt0 = new DataTable();
                        ParameterList idParame = new ParameterList();
                        idParame.addParameter("@id", SqlDbType.Int, 20, id);
                        DataSource.Query(sql0, idParame, dt0);
                        var companyDevelopInfoID = PublicFuction.CNullToStr(dt0.Rows[0][0]);

                        // The JSON result depends only on this call's ReturnCode, and the calls
                        // after it do not change code.
                        code = new CompanyDeveloperInfo().FinishDeclareInfo(companyDevelopInfoID);
                        //统计房企附加信息--项目个数和总开发面积

                        ReturnCode codeUpdateProjectNumAndArea = new ReturnCode();
                        // This call writes its outcome into codeUpdateProjectNumAndArea, which is
                        // never read afterwards.
                        new CompanyDeveloperInfo().UpdateProjectNumAndArea(codeUpdateProjectNumAndArea, companyDevelopInfoID, "");

                        #endregion
                        //一旦更新则更新房地产企业信息优秀项目得分
                        new RegisterCreditInfo().CalculateExcellentInfoScores(companyDevelopInfoID, "", int.Parse(Session["WEBUserID"].ToString()), RoleID);
                        // int.Parse throws if Session["WEBUserID"] is missing or not numeric, and
                        // such an exception is not caught here.
                        new RegisterCreditInfo().GetCheckScore(companyDevelopInfoID, "0", 0, int.Parse(Session["WEBUserID"].ToString()));
                        //计算房企和房企项目基础信息得分                          
                        ParameterList parame = new ParameterList();
                        parame.addParameter("@DevelopId", SqlDbType.Int, 20, companyDevelopInfoID);
                        // The stored procedure runs last, after the excellent-project and check
                        // scores have been recalculated.
                        DataSource.RunProc("Register_Credit_GetBasicInfoScoreByDevelopId", parame);
                    }
                }
                // A Summary that contains a '-' is cut down to the text between the first and
                // second dash, so "a-b-c" becomes "b" and "ok" stays "ok".
                string finalRet = code.Summary;
                try
                {
                    if (!string.IsNullOrEmpty(finalRet) && finalRet.Split('-').Length > 1)
                    {
                        finalRet = finalRet.Split('-')[1];
                    }

                }
                catch (System.Exception e0)
                {
                    // If the split fails, the full exception text becomes the message.
                    finalRet = e0.ToString();
                }

                Response.Clear();
                // For the attachment case the project message is sent, and for every other code
                // the post-processed Summary is sent.
                Response.Write(JsonConvert.SerializeObject(new { Code = code.Code, Message = code.Code == -100 ? prjname : finalRet }));
                Response.End();

            }
            else if (action == "hasproject") // 企业是否存在项目
            {
                string strEnterpriseId = Request.QueryString["id"];
                // The string from GetSumProject is written to the response as it is, with no JSON
                // wrapping and no ownership check.
                string a = new WebResourceActivity().GetSumProject(strEnterpriseId);
                Response.Clear();
                Response.Write(a);
                Response.End();
            }
            //打印功能已取消
            if (action == "print")//打印--word
            {
                string id = Request.QueryString["id"];
                string typeId = Request.QueryString["typeId"];
            }
        }
        private bool IsOwnRecord(string id)
        {
            // With no member in the session, every ID counts as foreign.
            if (Session["WEBUserID"] == null) return false;
            DataTable dtOwn = new DataTable();
            ParameterList ownParame = new ParameterList();
            ownParame.addParameter("@id", SqlDbType.Int, 20, id);
            ownParame.addParameter("@MemberID", SqlDbType.Int, 20, Session["WEBUserID"].ToString());
            // A record is the member's own only when one activity row matches both the given ID
            // and the session member ID.
            DataSource.Query("select ID from Register_WebResourceActivity where ID=@id and MemberID=@MemberID", ownParame, dtOwn);
            return dtOwn.Rows.Count > 0;
        }

        /// <summary>
        /// 根据得分顺序获取等级
        /// </summary>
        /// <param name="list"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        protected string GetCheckStr(List<string> list, int index)
        {
            StringBuilder sb = new StringBuilder();
            if (list != null)
            {
                // Positions count from 1, so an index of 0 or beyond the list size marks no entry.
                int n = 1;
                string sp = "R";
                string space = "£";
                // With the list ["A","B","C"] and index 2, the result is "£A RB £C ".
                foreach (string s in list)
                {
                    if (n == index)
                    {
                        sb.Append(sp + s + " ");
                    }
                    else
                    {
                        sb.Append(space + s + " ");
                    }
                    n++;
                }
            }
            return sb.ToString();
        }

        /// <summary>
        ///根据本单位id查询相关信息
        /// </summary>
        /// <returns></returns>
        protected string GetList()
        {
            StringBuilder sb = new StringBuilder();
            // Returns an empty string when no member is in the session, so nothing is queried.
            if (Session["WEBUserID"] == null) return "";
            DataTable dt = new WebResourceActivity().GetWebResourceActivity(Session["WEBUserID"].ToString(), null);
            if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
            {
                int status = 0;
                foreach (DataRow row in dt.Rows)
                {
                    status = PublicFuction.CNullToInt(row["Status"]);
                    // Only statuses 0, 1 and 4 get a title link with class "look".
                    if (status == 0 || status == 1 || status == 4)
                    {
                        // Column order is title, report date, status text, last remark and
                        // operations, while type, record ID and origin are carried as row
                        // attributes.
                        sb.AppendFormat(@"<tr typeId='{4}' trId='{5}' origin='{7}'><td><a href='#'  style='font-size:13px;' class='look'>{0}</a></td><td style='font-size:13px;'>{1}</td><td style='font-size:13px;'>{2}</td> <td style='font-size:13px;'>{6}</td>   <td style='font-size:13px;'>{3}</td></tr>",
                        HttpUtility.HtmlEncode(PublicFuction.CNullToStr(row["Title"])),
                        PublicFuction.CNullToDateString(row["ReportDate"]),
                        GetStatusStr(status, PublicFuction.CNullToStr(row["AuditRemark"]), PublicFuction.CNullToStr(row["EndAuditRemark"])),
                        GetOperate(status, row),
                        row["TypeID"].ToString(),
                        row["ID"].ToString(),
                         HttpUtility.HtmlEncode(getRemark(row, row["ID"].ToString())),
                          row["developInfoOrigin"].ToString());
                    }
                    else
                    {
                        // Rows in any other status show the title as plain, HTML-encoded text,
                        // with the same column layout.
                        sb.AppendFormat(@"<tr typeId='{4}' trId='{5}' origin='{7}'><td style='font-size:13px;'>{0}</td><td style='font-size:13px;'>{1}</td><td style='font-size:13px;'>{2}</td>   <td style='font-size:13px;'>{6}</td><td style='font-size:13px;'>{3}</td></tr>",
                         HttpUtility.HtmlEncode(PublicFuction.CNullToStr(row["Title"])),
                         PublicFuction.CNullToDateString(row["ReportDate"]),
                         GetStatusStr(status, PublicFuction.CNullToStr(row["AuditRemark"]), PublicFuction.CNullToStr(row["EndAuditRemark"])),
                         GetOperate(status, row),
                        row["TypeID"].ToString(),
                        row["ID"].ToString(),
                        HttpUtility.HtmlEncode(getRemark(row, row["ID"].ToString())),
                         row["developInfoOrigin"].ToString());
                    }
                }

            }

            return sb.ToString();
        }

        /// <summary>
        /// 获取最后一个原因
        /// </summary>
        /// <param name="dr"></param>
        /// <param name="id"></param>
        private string getRemark(DataRow dr,string id)
        {
            string remark = "";
            DataTable dt = new DataTable();
            // BeforeStatus is read with one more query per row, and the code indexes Rows[0], so
            // it expects the ID to exist.
            string sql = "select BeforeStatus from Register_WebResourceActivity where id="+id;
            DataSource.Query(sql, null, dt);

            // When BeforeStatus is set, the remark comes from the stage named there, and the row's
            // current status is ignored.
            if(!PublicFuction.CNullToStr(dt.Rows[0][0].ToString()).Equals(""))
            {
                //上次市级审核原因
                if ( PublicFuction.CNullToStr( dt.Rows[0][0].ToString()) == "3")
                {
                   
                    // BeforeStatus 3 takes the city-level remark.
                    remark = dr["SecCheckRemark"].ToString();//市级审核时的审核原因  
                }//国家级审核
                else if (PublicFuction.CNullToStr( dt.Rows[0][0].ToString()) == "5")
                {
                    // BeforeStatus 5 takes the final remark, and any other non-empty value leaves
                    // the remark empty.
                    remark = dr["FinalRemark"].ToString();

                }
            }
            else {
                //市级退回
                if (dr["status"].ToString() == "4")
                {
                    // For a row in status 4 whose project was sent back (ProjectStatus -1), the
                    // project remark is shown instead of the company check remark.
                    if (dr["ProjectStatus"].ToString() == "-1")
                    {
                        //项目退回原因
                        remark = dr["ProjectRemark"].ToString();
                    }
                    else {
                        //企业审核原因
                        remark = dr["CheckRemark"].ToString();

                    }
                }//国家级退回
                else if (dr["status"].ToString() == "6")
                {
                   
                        // Status 6 with no BeforeStatus takes the city-level remark, and statuses
                        // other than 4 and 6 give an empty remark.
                        remark = dr["SecCheckRemark"].ToString();//市级意见退回无打分
                     

                }

            }
           

            return remark;
        }

        /// <summary>
        /// 返回状态编号
        /// </summary>
        /// <param name="status"></param>
        /// <returns></returns>
        private string GetStatusStr(int status, string remark, string endremark)
        {
            string str = "";
            // Statuses with no case, such as 8, give an empty status cell.
            switch (status)
            {
                case 2:
                    {
                        str = "已上报待审";
                        break;
                    }
                case 3:
                    {
                        str = "区县级审核通过";
                        break;
                    }
                case 4:
                    {
                        str ="区县级审核未通过";
                        break;
                    }
                case 5:
                    {
                        str ="市级审核通过";
                        break;
                    }
                case 6:
                    {
                        str = "市级审核未通过";
                        break;
                    }
                case 7:
                    {
                        str = "省级审核未通过";
                        break;
                    }
                // Only the not-submitted statuses return markup (a red span), and GetList inserts
                // this text without HTML-encoding it.
                case 0:
                case 1:
                    {
                        str = "<span class='cor_red'>未上报</span>";
                        break;
                    }
                  
                   
            }
            return str;
        }
        /// <summary>
        /// 操作
        /// </summary>
        /// <param name="status"></param>
        /// <returns></returns>
        private string GetOperate(int status, DataRow row)
        {
            string htm = string.Empty;
            // Every row starts with the score and view links, whatever its status.
            htm+=@"<a href=""#javascript:void(0);""  style=""color:#27a2f8;font-size: 13px;"" class=""score"">评分</a>&nbsp;<a href=""#javascript:void(0);""  style=""color:#27a2f8;font-size: 13px;"" class=""view"">查看</a>&nbsp;";
            // Statuses 2, 3, 5, 6 and 7 add no edit, delete or submit links, because those records
            // are already submitted or reviewed.
            switch (status)
            {
                case 2:
                    {
                        break;
                    }
                case 3:
                    {
                        break;
                    }
                case 5:
                    {
                        break;
                    }
                case 6:
                    {
                        break;
                    }
                case 7:
                    {
                        break;
                    }
                case 4:
                    {
                        // Status 4 can be edited and submitted again but not deleted.
                        htm += @"<a href=""#"" class=""update""  style=""color:#27a2f8;font-size: 13px;"">修改</a>&nbsp;<a href=""javascript:void(0);"" style=""color:#27a2f8;font-size: 13px;"" class=""upload cor_red"" >上报</a><br />";
                        break;
                    }
                // The default branch covers statuses 0 and 1 and any value not listed above, and
                // it offers edit, delete and submit.
                default:
                    {
                        htm += @"<a href=""#javascript:void(0);""  style=""color:#27a2f8;font-size: 13px;"" class=""update"">修改</a>&nbsp;<a href=""#""  style=""color:#27a2f8;font-size: 13px;"" class=""del"">删除</a>&nbsp;<a href=""#"" style=""color:#27a2f8;font-size: 13px;"" class=""upload cor_red"">上报</a><br />";
                        break;
                    }
            }
            
            string typeID = PublicFuction.CNullToStr(row["TypeID"]);
            // When RegType is 8, neither the ranking link nor the Word export link is added.
            if (RegType != 8) //写字楼就都不显示------这个控制操作按钮
            {
                if (typeID == "1")
                {
                    // The ranking link, with ReviewID set to the row ID, appears only when
                    // ViewStateRank is exactly "100", and otherwise a placeholder link with an
                    // empty href is shown.
                    if (row["ViewStateRank"] != null && (row["ViewStateRank"].ToString() == "100"))
                    {
                        htm += @"&nbsp;<a href=""RankList.aspx?ReviewID=" + row["ID"] + "\" >查看排名</a>";
                    }
                    else
                    {
                        htm += @"&nbsp;<a href="""" >暂未公布</a>";
                    }
                }
                // Every type except "7" gets the Word export link.
                if (typeID != "7")
                {
                    htm+=@"&nbsp;<a href=""javascript:void(0);"" class=""Pdownload"">导出Word版</a>";
                }
            }
            return htm;
        }
    }
}
