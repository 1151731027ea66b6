using System;
using Enterprise.Tests.Site;
using Xunit;

namespace Enterprise.Tests.Credit
{
    /// <summary>Zhejiang credit declarations (SelraTra/CreditManage): the member's list, the report with its completeness checks, the score and notice pages.</summary>
    [Collection("Site")]
    public class CreditManageReportTests
    {
        private readonly SiteFixture _site;

        public CreditManageReportTests(SiteFixture site)
        {
            _site = site;
        }

        [Fact]
        public void Member_ReportsOnlyCompleteDeclaration_ThenCannotDeleteIt()
        {
            CreditSite member = new CreditSite(_site, "zjreport1");
            string resourceId = member.Scalar(@"INSERT INTO WEB_Resource (KindID,TypeID,Title,Content,PublicDate,MemberType,Status) VALUES ('10600115',1,N'2025年度信用信息申报',N'<p>申报须知</p>',GETDATE(),'0',1)
                UPDATE WEB_Resource SET ResourceID=ID WHERE ResourceID IS NULL SELECT CAST(SCOPE_IDENTITY() AS bigint)").ToString();
            string activityId = member.Scalar(@"INSERT INTO Register_WebResourceActivity (ResourceID,MemberID,TypeID,Status,CreateDate) VALUES (@p0,@p1,1,0,GETDATE())
                SELECT CAST(SCOPE_IDENTITY() AS bigint)", resourceId, member.MemberID).ToString();
            string developId = member.Scalar(@"INSERT INTO Register_CompanyDeveloperInfo (MemberID,WebResourceActivityID,CompanyName,Status,Province,City,Area,YearCapital)
                VALUES (@p0,@p1,N'钱塘物业',0,'330000','330100','330106',300) SELECT CAST(SCOPE_IDENTITY() AS bigint)", member.MemberID, activityId).ToString();
            member.Scalar("INSERT INTO Register_CompanyProject (developId,ProjectName,ContractFile,IsSecurity,IsOld) VALUES (@p0,N'钱塘花园','c.pdf',1,1)", developId);

            const string list = "SelraTra/CreditManage/Default.aspx";
            string page = member.Get(list);
            Assert.Contains("2025年度信用信息申报", page);
            Assert.Contains("未上报", page);
            // 行的 typeId、trId 与脚本的请求
            Assert.Contains("<tr typeId='1' trId='" + activityId + "'", page);
            string q = "typeId=1&id=" + activityId;
            Assert.Equal("1", member.Get(list + PageForm.Script(page, "get\\(\"(\\?method=hasproject&id=)\"").Groups[1].Value + activityId));
            string upload = list + PageForm.Script(page, "get\\(\"(\\?method=upload&)\"").Groups[1].Value + q;
            string del = list + PageForm.Script(page, "get\\(\"(\\?method=del&)\"").Groups[1].Value + q;
            Assert.Contains("企业基本信息未填写完整", member.Get(upload));

            member.Scalar(@"UPDATE Register_CompanyDeveloperInfo SET CompanyProvince='330000',CompanyCity='330100',Address=N'文三路1号',PostCode='310000',
                CompanyRange=1,CreateDate='2010-01-01',WebSite='qt.example',CorporationCode='91330100X',RegisterType=N'有限责任公司',Corporation=N'张三',
                CorporationBusiness=N'董事长',Telephone='0571-1',CorporationMail='a@qt',GeneralManager=N'李四',ManagerBusiness=N'总经理',MobilePhone='13900000000',
                ManagerMail='b@qt',ContactName=N'王五',ContactBusiness=N'主管',ContactMobile='13900000001',ContactMail='c@qt',MainBusiness=N'住宅物业',
                FileBusinesslicense='l.pdf',FileTaxproof='t.pdf',Filesocialsecurity='s.pdf' WHERE ID=@p0", developId);
            Assert.Contains("\"Code\":100", member.Get(upload));
            Assert.Equal(2, Convert.ToInt32(member.Scalar("SELECT Status FROM Register_CompanyDeveloperInfo WHERE ID=@p0", developId)));
            Assert.Equal(2, Convert.ToInt32(member.Scalar("SELECT Status FROM Register_WebResourceActivity WHERE ID=@p0", activityId)));
            string reported = member.Get(list);
            Assert.Contains("已上报待审", reported);

            Assert.Contains("不能删除", member.Get(del));
            string draft = member.Scalar("INSERT INTO Register_WebResourceActivity (ResourceID,MemberID,TypeID,Status) VALUES (@p0,@p1,1,0) SELECT CAST(SCOPE_IDENTITY() AS bigint)", resourceId, member.MemberID).ToString();
            Assert.Contains("删除成功", member.Get(del.Replace("id=" + activityId, "id=" + draft)));
            Assert.Equal(0, Convert.ToInt32(member.Scalar("SELECT COUNT(1) FROM Register_WebResourceActivity WHERE ID=@p0", draft)));

            member.Scalar("UPDATE Register_WebResourceActivity SET CreRank='AA' WHERE ID=@p0", activityId);
            Assert.Contains("class=\"score\">评分", reported); // the row's 评分 opens the declaration's score
            Assert.Contains("AA", member.Get("SelraTra/CreditManage/" + PageForm.Script(reported, @"contains\(""score""\)\) \{ e\.preventDefault\(\); location\.href = ""(Score\.aspx\?id=)"" \+ id").Groups[1].Value + activityId));
            string show = member.Get("SelraTra/CreditManage/Show.aspx?ID=" + resourceId);
            Assert.Contains("申报须知", show);
            Assert.Contains("我要修改", show);
            Assert.Contains("来自：2", member.Get("SelraTra/CreditManage/ProjectAudit.aspx?origin=Mg%3D%3D"));
        }
    }
}
