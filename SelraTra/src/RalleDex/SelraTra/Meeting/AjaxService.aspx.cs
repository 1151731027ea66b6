/*
 * Serves AJAX requests from the registration pages. Page_Load picks one of the public
 * parameterless methods below by the request's method parameter. Each method queries the database
 * through DataSource and writes a plain number or a small JSON object straight into the response,
 * then ends it. The two limit methods report how many more people the signed-in member may
 * register under a resource. GetSurplusRegisterNum reports the places left in a class, and
 * CheckCompanyInfo reports whether the member's company profile still has blank fields. All four
 * read the member from Session["WEBUserID"], so a signed-in session must exist before any call.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using COSystemLib.Base;
using COSystemLib;
using System.Reflection;


using SelraTra.Common;
using Newtonsoft.Json;

namespace RalleDex.SelraTra.Meeting
{
    public partial class AjaxService : BasePage
    {
        /// <summary>
        /// Dispatches by reflection. For example, ?method=GetSurplusRegisterNum runs
        /// GetSurplusRegisterNum on this page instance, and that method writes and ends the
        /// response itself.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // When the method parameter is absent this is null, and GetMethod then throws
            // ArgumentNullException before the not-found check is reached.
            string method = Request["method"];
            System.Type theType = typeof(AjaxService);
            // DeclaredOnly limits the lookup to methods declared on AjaxService itself, so public
            // methods inherited from BasePage or Page cannot be reached through the query string.
            MethodInfo theMethod = theType.GetMethod(method, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
            // Methods that take arguments are rejected as well, because Invoke is called with no
            // arguments.
            if (theMethod == null || theMethod.GetParameters().Length != 0)
                throw new Exception("The method \"" + method + "\" is not found.");
            else
                theMethod.Invoke(this, null);
        }

        /// <summary>
        /// Turns request text into a number literal for SQL: "42" gives "42", while "abc", an empty
        /// or null value, or a number outside the long range gives "0".
        /// </summary>
        private static string SqlNumber(string value)
        {
            long number;
            return long.TryParse(value, out number) ? number.ToString() : "0";
        }

        /// <summary>
        /// Doubles single quotes so the value can sit inside a quoted SQL literal, for example
        /// O'Neil becomes O''Neil; null becomes an empty string.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? string.Empty : value.Replace("'", "''");
        }


        /// <summary>
        /// 获取企业会员证限报人数
        /// </summary>
        public void GetMeetingLimitNum()
        {
            DataTable dt = new DataTable();
            string sql = "";
            string resourceId = Request["resourceId"];
            string classId = Request["classId"];
            string memberId = Session["WEBUserID"].ToString();
            string registerId = Request["registerId"];

            // A registerId of "0" means no existing registration, so the resource comes from
            // resourceId. Any other value finds the resource through that registration's first
            // training class. A missing registerId throws here.
            if (registerId.Equals("0"))
            {
                // The left join with ISNULL gives the full CompanyLimitedNum when the member has
                // not registered yet. For example, a limit of 10 with earlier amounts of 3 and 2
                // across the resource's classes gives 5.
                sql = "select t1.CompanyLimitedNum-ISNULL(t2.RegisterNum,0) " +
                        "from WEB_Resource t1 left join (select d.id,SUM(b.Amount)as RegisterNum from Register_Meeting_MemberRegister a INNER JOIN Register_Meeting_MemberRegisterTrainingClass b ON a.ID = b.MemberRegisterID " +
                        "LEFT JOIN Register_Meeting_TrainingClass c ON b.TrainingClassID = c.ID LEFT JOIN WEB_Resource d ON c.ResourceID = d.id where d.id = " + SqlNumber(resourceId) + " and a.MemberID = " + memberId + " group by d.id)t2 on t1.id=t2.id where t1.id=" + SqlNumber(resourceId);
            }
            else
            {
                // Here the inner join drops the row when the member has no matching registrations,
                // and the method then writes "0" instead of the full limit.
                sql = "select t1.CompanyLimitedNum-t2.RegisterNum from WEB_Resource t1 inner join (select d.id,SUM(b.Amount) as RegisterNum from Register_Meeting_MemberRegister a INNER JOIN Register_Meeting_MemberRegisterTrainingClass b ON a.ID = b.MemberRegisterID " +
                    "LEFT JOIN Register_Meeting_TrainingClass c ON b.TrainingClassID = c.ID LEFT JOIN WEB_Resource d ON c.ResourceID = d.id where d.id =(select ResourceID from Register_Meeting_TrainingClass where ID=" +
                   "(select top 1 TrainingClassID from Register_Meeting_MemberRegisterTrainingClass where MemberRegisterID = " + SqlNumber(registerId) + "))  and a.MemberID = " + memberId + " group by d.id)t2 on t1.id = t2.id";
            }
            // The result is a single scalar, so only row 0, column 0 is read below.
            DataSource.Query(sql, null, dt);
            Response.Clear();
            // Both branches write the same cell. The registerId split only matters for how the SQL
            // was built.
            if (dt.Rows.Count > 0)
            {
                if (registerId.Equals("0"))
                {
                    Response.Write(dt.Rows[0][0].ToString());
                }
                else
                {
                    Response.Write(dt.Rows[0][0].ToString());
                }
            }
            else
            {
                // "0" also covers a resource id that matches no WEB_Resource row.
                Response.Write("0");
            }
            // Response.End stops the page here, so nothing else is appended after the number.
            Response.End();
        }




        /// <summary>
        /// 获取个人会员证限报人数
        /// </summary>
        public void GetTrainingLimitNum()
        {
            DataTable dt = new DataTable();
            string sql = "";
            string resourceId = Request["resourceId"];
            string classId = Request["classId"];
            string memberId = Session["WEBUserID"].ToString();
            string registerId = Request["registerId"];

            // Same rules and output as GetMeetingLimitNum, but the counts come from the Register_
            // tables rather than the Register_Meeting_ ones. The inner lookup here has no top 1.
            if (registerId.Equals("0"))
            {
                sql = "select t1.CompanyLimitedNum-ISNULL(t2.RegisterNum,0) " +
                        "from WEB_Resource t1 left join (select d.id,SUM(b.Amount)as RegisterNum from Register_MemberRegister a INNER JOIN Register_MemberRegisterTrainingClass b ON a.ID = b.MemberRegisterID " +
                        "LEFT JOIN Register_TrainingClass c ON b.TrainingClassID = c.ID LEFT JOIN WEB_Resource d ON c.ResourceID = d.id where d.id = " + SqlNumber(resourceId) + " and a.MemberID = " + memberId + " group by d.id)t2 on t1.id=t2.id where t1.id=" + SqlNumber(resourceId);
            }
            else
            {
                sql = "select t1.CompanyLimitedNum-t2.RegisterNum from WEB_Resource t1 inner join (select d.id,SUM(b.Amount) as RegisterNum from Register_MemberRegister a INNER JOIN Register_MemberRegisterTrainingClass b ON a.ID = b.MemberRegisterID " +
                    "LEFT JOIN Register_TrainingClass c ON b.TrainingClassID = c.ID LEFT JOIN WEB_Resource d ON c.ResourceID = d.id where d.id =(select ResourceID from Register_TrainingClass where ID=" +
                   "(select TrainingClassID from Register_MemberRegisterTrainingClass where MemberRegisterID = " + SqlNumber(registerId) + "))  and a.MemberID = " + memberId + " group by d.id)t2 on t1.id = t2.id";
            }
            DataSource.Query(sql, null, dt);
            Response.Clear();
            if (dt.Rows.Count > 0)
            {
                if (registerId.Equals("0"))
                {
                    Response.Write(dt.Rows[0][0].ToString());
                }
                else
                {
                    Response.Write(dt.Rows[0][0].ToString());
                }
            }
            else
            {
                Response.Write("0");
            }
            Response.End();
        }

        /// <summary>
        /// 检查企业信息填写情况
        /// </summary>
        public void CheckCompanyInfo()
        {
            bool flag = false;
            string strColumn = string.Empty;
            //此值标记是否有当前未填项
            string memberId = Session["WEBUserID"].ToString();
            // Members whose StatusType is below 2 always get flag false, without the profile being
            // read.
            if (StatusType < 2)
            {
                Response.Write(JsonConvert.SerializeObject(new { flag = false}));
                Response.End();
                return;
            }
            DataTable tabCompany = new DataTable();
            // The register type decides which Register_CompanyMember columns count as required. An
            // empty type reports flag false. An unmatched type leaves strColumn empty before the
            // query runs.
            switch (RegisterType)
            {
                case "": Response.Write(JsonConvert.SerializeObject(new { flag = flag})); Response.End(); return;
                case "物业企业":
                    strColumn = "select CompanyName,ContactAddress,PostCode,CompanyProvince,CompanyCity,FoundDate,Corporation,CorporationCode,Relation,CompanyRange,WebSite,GeneralManager,ManagerPoliticalOutlook,ManagerPhone,ManagerMobile,ManagerMail,ContactName,ContactMobile,ContactTelephone,ContactMail,EmployeeNum,RunManagerNum,OperatorNum,OutNum,HasBuiltParty,PartyName,PartyContactName,PartyContactPhone,PartyMemberNum,PartyMemberFloatingNum,ParentPartyName,RegisteredCapital,TotalCapital,RunCost,YearCapital,TotalProfit,YearProfit,YearTaxation,CompanyInfoFile,LogoFile from Register_CompanyMember where MemberID=" + memberId;
                    break;
                case "地方物业管理协会":
                    strColumn = "select CompanyName,ContactAddress,PostCode,CompanyProvince,CompanyCity,FoundDate,EmployeeNum,Corporation,Telephone,GeneralManager,ManagerMobile,ManagerPhone,ManagerMobile,ManagerMail,ContactName,ContactMobile,ContactTelephone,ContactMail,Honor,SecondBusiness from Register_CompanyMember where MemberID=" + memberId;
                    break;
                case "物业管理供应商":
                    strColumn = "select CompanyName,ContactAddress,SatisfiedContent,PostCode,CompanyProvince,CompanyCity,RegAddress,RegisteredCapital,FoundDate,EmployeeNum,Corporation,CorporationMobile,GeneralManager,ManagerMobile,ContactMail,Telephone,ManagerMobile,ManagerMail,ContactName,ContactMobile,ContactTelephone,ContactMail,ManagerProjectNum,YearCapital,CompanyInfo,PartyCompanyName,PartyCompanyNature,HasBuiltParty,PartyName,PartyMemberNum,PartyMemberFloatingNum,PartyContactPhone,ParentPartyName from Register_CompanyMember where MemberID=" + memberId;
                    break;
                case "专委会会员单位":
                    strColumn =
                        "select CompanyName,ZwhName,ContactAddress,PostCode,CompanyProvince,CompanyCity,FoundDate,CompanyCategory,RegisteredCapital,ApprovalAuthority,Corporation,CorporationCode,WebSite,CompanyEmail,GeneralManager,ManagerPhone,ManagerMobile,ManagerMail,ContactName,ContactTelephone,ContactMobile,ContactMail from Register_CompanyMember where MemberID=" + memberId;
                    break;
                default:
                    break;
            }
            string columnName = "";
            DataSource.Query(strColumn, null, tabCompany);
            for (int i = 0; i < tabCompany.Columns.Count; i++)
            {
                // When HasBuiltParty is stored as false (its text is "False"), the
                // party-organisation columns are skipped. For example, an empty PartyName then
                // does not set the flag.
                if (tabCompany.Columns.Contains("HasBuiltParty") && tabCompany.Rows[0]["HasBuiltParty"].ToString().Equals("False") && (tabCompany.Columns[i].ColumnName.Equals("PartyName") || tabCompany.Columns[i].ColumnName.Equals("PartyContactName") || tabCompany.Columns[i].ColumnName.Equals("PartyContactPhone") || tabCompany.Columns[i].ColumnName.Equals("PartyMemberNum") || tabCompany.Columns[i].ColumnName.Equals("PartyMemberFloatingNum") || tabCompany.Columns[i].ColumnName.Equals("ParentPartyName")))
                {
                    continue;
                }
                // DBNull converts to an empty string, so SQL NULLs count as unfilled. Rows[0]
                // assumes the member has a company row; with none this throws.
                if (tabCompany.Rows[0][i] == null || tabCompany.Rows[0][i].ToString().Equals(""))
                {
                    columnName = tabCompany.Columns[i].ColumnName;
                    // A single blank column is enough to report flag true. The loop keeps going,
                    // so columnName ends up holding the last blank column found.
                    flag = true;
                }
            }
            // The caller receives {"flag":true} when something is still unfilled and
            // {"flag":false} otherwise.
            Response.Write(JsonConvert.SerializeObject(new { flag = flag }));
            Response.End();
        }


        /// <summary>
        /// 获取培训班确认报名人数
        /// </summary>
        public void GetSurplusRegisterNum()
        {

            string classId = Request["classId"];
            string memberId = Session["WEBUserID"].ToString();
            DataTable dtSurplusNum = new DataTable();
            // Subtracts only other members' registered amounts from StudentCount, leaving the
            // current member's own registrations out. For example, a class of 50 with 12
            // registered by others gives 38. With no other registrations, ISNULL gives the full
            // 50.
            string sql = string.Format("select t1.StudentCount- ISNULL(t2.RegisterNum,0) " +
                                       "from  Register_Meeting_TrainingClass t1 left join(select hyb.ID, sum(bmhz.Amount) as RegisterNum " +
                                       "from Register_Meeting_MemberRegisterTrainingClass bmhz left join Register_Meeting_MemberRegister hybm on hybm.ID = bmhz.MemberRegisterID " +
                                       "left join Register_Meeting_TrainingClass hyb on bmhz.TrainingClassID = hyb.ID " +
                                       "where hybm.MemberID !='{0}' group by hyb.ID)t2 on t2.ID = t1.ID where t1.ID ='{1}'", memberId, SqlText(classId));
            DataSource.Query(sql, null, dtSurplusNum);
            // Writes {"code":200,"message":{"registerCount":"38"}} for that example. The count is
            // sent as a string, and an unknown classId yields no row, so Rows[0] throws.
            Response.Write(JsonConvert.SerializeObject(new { code = 200, message = new { registerCount = dtSurplusNum.Rows[0][0].ToString() } }));
            Response.End();
        }
    }
}
