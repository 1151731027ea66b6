/*
 * Displays one project manager archive record selected by the id query value, copying each column
 * into a label. When no record is found it answers with status 404 and a short message. CardId and
 * PhoneNumber are partly masked before display.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using COSystemLib.Ado;
using COSystemLib.Base;
using RegisterManager.CompanyMember;

namespace RalleDex
{
public partial class ProjectManagerArchiveInfo : System.Web.UI.Page
{
    CompanyCertificate cc = new CompanyCertificate();
    protected void Page_Load(object sender, EventArgs e)
    {
        string id = Request["id"];
        DataTable dt = cc.GetProjectManagerArchive(id);
        // Null and empty results are both treated as not found; the early return leaves every
        // label at its markup default.
        if (dt == null || dt.Rows.Count == 0)
        {
            Response.StatusCode = 404;
            Response.Write("记录不存在。");
            return;
        }
        propertyManagementCompany.Text = PublicFuction.CNullToStr(dt.Rows[0]["PropertyManagementCompany"]);
        areaForDevelopment.Text = PublicFuction.CNullToStr(dt.Rows[0]["AreaForDevelopment"]);
        projectName.Text = PublicFuction.CNullToStr(dt.Rows[0]["ProjectName"]);
        locationArea.Text = PublicFuction.CNullToStr(dt.Rows[0]["LocationArea"]);
        builtArea.Text = PublicFuction.CNullToStr(dt.Rows[0]["BuiltArea"]);
        communityType.Text = PublicFuction.CNullToStr(dt.Rows[0]["CommunityName"]);
        projectManagerName.Text = PublicFuction.CNullToStr(dt.Rows[0]["ProjectManagerName"]);
        gender.Text = PublicFuction.CNullToStr(dt.Rows[0]["GenderType"]);
        // An explicit format pattern keeps the shown date independent of the server culture.
        txtbirthDate.Text = PublicFuction.CNullToDate(dt.Rows[0]["BirthDate"]).ToString("yyyy-MM-dd");
        
        education.Text = PublicFuction.CNullToStr(dt.Rows[0]["EducationType"]);
        politicalOutlook.Text = PublicFuction.CNullToStr(dt.Rows[0]["PoliticalType"]);
        titleOrSkillLevel.Text = PublicFuction.CNullToStr(dt.Rows[0]["TitleOrSkillLevel"]);
        holdCertificate.Text = PublicFuction.CNullToStr(dt.Rows[0]["HoldCertificate"]);

        string p = PublicFuction.CNullToStr(dt.Rows[0]["CardId"]);
        string q = PublicFuction.CNullToStr(dt.Rows[0]["PhoneNumber"]);
        // An 18-character value keeps its first six and last four characters around eight
        // asterisks, so its length stays 18. Any other length leaves cardId blank rather than
        // showing the raw value.
        if (p.Length == 18)
        {
            cardId.Text = p.Substring(0, 6) + "********" + p.Substring(14);
        }
        // An 11-character value keeps its first three and last four characters, e.g. "12345678901"
        // becomes "123****8901"; other lengths leave the label empty.
        if (q.Length == 11)
        {
            phoneNumber.Text = q.Substring(0, 3) + "****" + q.Substring(7);
        }
    }
}
}
