/*
 * Checks the ordering path for association type 6. With the shared System_ParamValue setting
 * switched to 6, the materials list must link to MaterialBookNews_BJ.aspx, whose inline script
 * supplies the save address and the names of the fields to post. The test rebuilds that post by
 * hand from the page's own script and checks the saved Register_MaterialOrderBook row. It then
 * reopens the order to see the saved address, company and quoted subscription period come back.
 * The original setting is read first and written back in a finally block, so later tests in the
 * Site collection see the value they expect.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using Enterprise.Tests.Credit;
using Enterprise.Tests.Site;
using Xunit;

namespace Enterprise.Tests.Material
{
    /// <summary>For the association type 6 (北京) the materials list leads to MaterialBookNews_BJ, whose script sends the order form.</summary>
    [Collection("Site")]
    public class MaterialBookNewsBjTests
    {
        private readonly SiteFixture _site;

        public MaterialBookNewsBjTests(SiteFixture site)
        {
            _site = site;
        }

        [Fact]
        public void BeijingMember_OrdersFreeCopy_FromTheOrderForm()
        {
            CreditSite member = new CreditSite(_site, "materialbj1");
            string mid = MaterialSite.AddMaterial(_site, "北京物业管理通讯", 60).ToString();
            object regType = member.Scalar("Select ParamValue From System_ParamValue Where ParamTypeID=10403015 And ParamValueID='1'");
            member.Scalar("Update System_ParamValue Set ParamValue='6' Where ParamTypeID=10403015 And ParamValueID='1'");
            try
            {
                Assert.Contains("MaterialBookNews_BJ.aspx?mid=" + mid, member.Get("SelraTra/Material/Default.aspx"));
                PageForm form = PageForm.Get(member.Client, "SelraTra/Material/MaterialBookNews_BJ.aspx?mid=" + mid);
                Assert.Contains("北京物业管理通讯", form.Html);
                // The result is unused; the pattern accepts the save button's id and onclick
                // attributes in either order.
                PageForm.Script(form.Html, @"id=""btnSave""[^>]*onclick=""save\(\)""|onclick=""save\(\)""[^>]*id=""btnSave""");
                // Takes the save address from the script's fetch call, so the post goes where the
                // page itself would send it.
                string url = PageForm.Script(form.Html, @"fetch\('([^']*method=save)'").Groups[1].Value;
                // Field names come from the script's array that starts with 'ID' and is walked by
                // forEach; each quoted word in it becomes one name, in the script's order.
                string[] names = Regex.Matches(PageForm.Script(form.Html, @"\[('ID'[^\]]*)\]\s*\.forEach").Groups[1].Value, "'(\\w+)'").Cast<Match>().Select(m => m.Groups[1].Value).ToArray();
                form.Set("rdoMaterialType", "1").Set("txtCompanyName", "京城物业").Set("txtContactName", "王五").Set("txtMobile", "13800000006");

                // Inside the XML attribute &quot; stands for a double quote, so the start period
                // sent is 2026年"一月"; the last assertion expects exactly that back.
                string books = "<Root><Items><MailType>2</MailType><MailPrice>10</MailPrice><ContactName>王五</ContactName><MailAddress>北京市朝阳区</MailAddress>"
                    + "<Item><Book SMoth=\"2026年&quot;一月&quot;\" EMoth=\"2026-12\" BookNum=\"1\" BookSum=\"0.00\" /></Item></Items></Root>";
                // A name the form has no value for is posted as an empty string rather than left
                // out.
                List<KeyValuePair<string, string>> post = names.Select(n => new KeyValuePair<string, string>(n, form[n] ?? "")).ToList();
                post.Add(new KeyValuePair<string, string>("BookNum", "1"));
                post.Add(new KeyValuePair<string, string>("PayPrice", "10.00"));
                post.Add(new KeyValuePair<string, string>("BookList", MaterialSite.Escape(MaterialSite.Escape(books))));
                post.Add(new KeyValuePair<string, string>("BillList", MaterialSite.Escape(MaterialSite.Escape("<Root/>"))));
                // The fetch address is resolved against the form's page URL, so a relative path
                // from the script lands beside the page.
                using (HttpResponseMessage r = member.Client.PostAsync(new Uri(form.PageUrl, url), new FormUrlEncodedContent(post)).Result)
                    Assert.Contains("\"code\":100", r.Content.ReadAsStringAsync().Result);

                System.Data.DataRow order = member.Row("SELECT ID, MaterialType, CompanyName, ContactName, PayPrice FROM Register_MaterialOrderBook WHERE MemberID=@p0", member.MemberID);
                Assert.Equal("1", order["MaterialType"].ToString());
                // PayPrice is formatted with f2, so a stored decimal such as 10 or 10.0000
                // compares as 10.00.
                Assert.Equal("京城物业|王五|10.00", order["CompanyName"] + "|" + order["ContactName"] + "|" + Convert.ToDecimal(order["PayPrice"]).ToString("f2"));
                // Reopening with the new order's ID as bid must show its saved mail address and
                // company name.
                string again = member.Get("SelraTra/Material/MaterialBookNews_BJ.aspx?mid=" + mid + "&bid=" + order["ID"]);
                Assert.Contains("北京市朝阳区", again);
                Assert.Contains("value=\"京城物业\"", again);
                // 征订期中带引号，页面脚本里的书单照样是所填的
                Assert.Equal("2026年\"一月\"", (string)Newtonsoft.Json.Linq.JArray.Parse(PageForm.Script(again, @"BookList = (\[.*?\]), BillList").Groups[1].Value)[0]["Item"][0]["SMoth"]);
            }
            finally
            {
                member.Scalar("Update System_ParamValue Set ParamValue=@p0 Where ParamTypeID=10403015 And ParamValueID='1'", regType);
            }
        }
    }
}
