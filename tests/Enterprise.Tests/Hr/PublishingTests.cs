/*
 * Tests the Resource and Kind classes behind info publishing. They cover listing the items of a
 * kind, building and renaming the kind tree, adding items with reading rights, intranet scrolling
 * until read, publish rights per role, and statistics per kind. Each test seeds rows with raw SQL
 * through the shared helpers and checks the library's results against them.
 */
using System.Collections;
using System.Data;
using System.Web.UI.WebControls;
using HumanResourceLib.Recruitting;
using Xunit;
using static Enterprise.Tests.Hr.HrTest;

namespace Enterprise.Tests.Hr
{
    /// <summary>Info publishing (news and notices) as the site lists it.</summary>
    [Collection("HrDatabase")]
    public class PublishingTests
    {
        public PublishingTests(HrDatabase db)
        {
            HrDatabase.Login(1);
        }

        [Fact]
        public void ListingCurrentItemsOfAKindAndTheKindTree()
        {
            Exec("Insert Into WEB_ResourceKind(KindID,KindName,Parent,Layer) Values('1060011501',N'评价采集','10600115',2)");
            // Each insert copies ID into ResourceID where it is missing, since reading rights and
            // the portal key on ResourceID.
            Exec("Insert Into WEB_Resource(KindID,Title,TypeID,TopPoint,LimitDay,StartDate,PublicDate) Values('10600115',N'会员满意度评价',1,0,0,'2024-01-01','2024-01-01') UPDATE WEB_Resource SET ResourceID=ID WHERE ResourceID IS NULL");
            Exec("Insert Into WEB_Resource(KindID,Title,TypeID,TopPoint,LimitDay,StartDate,PublicDate) Values('10600115',N'置顶评价',1,1,0,'2023-01-01','2023-01-01') UPDATE WEB_Resource SET ResourceID=ID WHERE ResourceID IS NULL");
            // This item's 5-day limit from a 2020 start has lapsed, and the next item has TypeID
            // 6, so the listing below leaves out both.
            Exec("Insert Into WEB_Resource(KindID,Title,TypeID,TopPoint,LimitDay,StartDate,PublicDate) Values('10600115',N'过期评价',1,0,5,'2020-01-01','2020-01-01') UPDATE WEB_Resource SET ResourceID=ID WHERE ResourceID IS NULL");
            Exec("Insert Into WEB_Resource(KindID,Title,TypeID,TopPoint,LimitDay,StartDate,PublicDate) Values('10600115',N'问卷',6,0,0,'2024-01-01','2024-01-01') UPDATE WEB_Resource SET ResourceID=ID WHERE ResourceID IS NULL");

            // the condition the member centre's appraisal list passes
            Resource res = new Resource();
            // Keeps items with LimitDay 0 and those whose StartDate plus LimitDay is today or
            // later, comparing yyyy-mm-dd text. The pinned item (TopPoint 1) comes first despite
            // its older date.
            DataTable list = res.QueryList(" and  A.KindId = '10600115' and A.TypeId<>6 and (A.LimitDay=0 or Convert(VARCHAR(10),DATEADD(day,A.LimitDay,A.StartDate),120)>=Convert(VARCHAR(10),getDate(),120))");
            Assert.Equal(2, list.Rows.Count);
            Assert.Equal("置顶评价", list.Rows[0]["Title"]);
            Assert.Equal("信息采集", list.Rows[0]["KindName"]);

            Kind kind = new Kind();
            Assert.Equal("评价采集", kind.GetNameByKind("1060011501"));
            DropDownList ddl = new DropDownList();
            // The layer-2 child is listed under its value with two leading dashes and is selected.
            kind.KdSelect(ddl, "1060011501");
            ListItem child = ddl.Items.FindByValue("1060011501");
            Assert.Equal("--评价采集", child.Text);
            Assert.True(child.Selected);
        }

        [Fact]
        public void SavingRenamingAndDisablingKinds()
        {
            Kind kind = new Kind();
            Success(kind.Save(new Hashtable { { "@KindName", "栏目甲" }, { "@Parent", "1010" }, { "@OrderID", 2 } }));
            // A child's KindID is the parent's ID plus two digits, so 栏目甲 becomes 101001 under
            // 1010 and 栏目乙 becomes 10100101. Saving the same name again under the same parent
            // returns -1.
            Success(kind.Save(new Hashtable { { "@KindName", "栏目乙" }, { "@Parent", "101001" } }));
            Assert.Equal(-1, kind.Save(new Hashtable { { "@KindName", "栏目乙" }, { "@Parent", "101001" } }).Code);
            DataRow child = kind.Query(" And A.Parent='101001'").Rows[0];
            Assert.Equal("10100101", child["KindID"]);
            Assert.Equal("栏目甲", child["ParentName"]);
            // AncestorID lists the chain of ancestors between pipes and Layer counts its depth,
            // and the parent 101001 is no longer a leaf.
            Assert.Equal("|1010|101001|", child["AncestorID"]);
            Assert.Equal(3, System.Convert.ToInt32(child["Layer"]));
            Assert.Equal(0, System.Convert.ToInt32(kind.Query(" And A.KindID='101001'").Rows[0]["IsLeaf"]));

            // Renaming the middle kind shows up in the child's AncestorName path.
            Success(kind.Save(new Hashtable { { "@KindID", "101001" }, { "@KindName", "栏目丙" } }));
            Assert.Equal("通知公告/栏目丙/栏目乙", kind.Query(" And A.KindID='10100101'").Rows[0]["AncestorName"]);

            // Disabling 101001 also disables its descendant 10100101, so two rows reach Status 0.
            // An unknown KindID returns -2.
            Success(kind.SetStatus(new Hashtable { { "@KindID", "101001" }, { "@Status", 0 } }));
            Assert.Equal(2, Rows("Select * From WEB_ResourceKind Where Status=0 And KindID Like '101001%'").Rows.Count);
            Assert.Equal(-2, kind.SetStatus(new Hashtable { { "@KindID", "999999" }, { "@Status", 0 } }).Code);
        }

        [Fact]
        public void PublishingKeepsTheSiteKeyAndTheItemNumber()
        {
            Resource res = new Resource();
            Hashtable ht = new Hashtable { { "KindID", "1010" }, { "Title", "发布测试" }, { "TypeID", "1" }, { "FileID", "0" } };
            Hashtable power = new Hashtable { { "PowerType", "1" }, { "PowerUser", "7" } };
            long resourceId;
            // The out parameter yields the ResourceID, and the reading right for user 7 is stored
            // in Office_RelateUser under that ResourceID.
            Success(res.Add(ht, power, out resourceId));
            Assert.True(resourceId > 0);
            // the site reads A.ID; reading rights and the portal use ResourceID
            DataTable row = Rows("Select ID,ResourceID From WEB_Resource Where Title=N'发布测试'");
            Assert.Equal(resourceId, System.Convert.ToInt64(row.Rows[0]["ResourceID"]));
            long id = System.Convert.ToInt64(row.Rows[0]["ID"]);
            // geResource looks the item up by ID.
            Assert.Equal("发布测试", res.geResource(id.ToString()).Rows[0]["Title"]);
            Assert.Equal(1, Rows("Select 1 From Office_RelateUser Where TableName='WEB_Resource' And RelateID=" + resourceId + " And CID='7'").Rows.Count);
        }

        [Fact]
        public void IntranetNewsScrollsUntilReadAndPublishRightsByRole()
        {
            Resource res = new Resource();
            long rid;
            Success(res.Add(new Hashtable { { "KindID", "1010" }, { "Title", "内网滚动" }, { "TypeID", "1" }, { "FileID", "0" },
                { "State", "2" }, { "IsScroll", "1" }, { "ScrollDays", "0" }, { "StartDate", "2024-01-01" } }, new Hashtable(), out rid));
            // no reading range: everyone reads it; it scrolls until the reader has read it
            Assert.Single(res.GetScroll().Select("Title='内网滚动'"));
            // A read-log row for user 1, the logged-in user, drops the item from the scroll list
            // and counts toward ReadCount.
            Exec("Insert Into Office_ReadLog(DataTable,CID,ReadUserID) Values('WEB_Resource'," + rid + ",1)");
            Assert.Empty(res.GetScroll().Select("Title='内网滚动'"));
            DataRow row = res.query(" And A.ResourceID=" + rid).Rows[0];
            Assert.Equal("内网", row["TypeName"]);
            Assert.Equal(1, System.Convert.ToInt32(row["ReadCount"]));
            Assert.Equal(0, System.Convert.ToInt32(row["CommentCount"]));

            Exec("Insert Into System_RoleUser(RoleID,UserID) Values(31,1)");
            Success(res.AddInfoReleasePermission("1010", 31));
            // After saving 1010,1020 for the same role, the user's permission is exactly that
            // list, with 1010 not repeated.
            Success(res.AddInfoReleasePermission("1010,1020", 31));
            Assert.Equal("1010,1020", res.GetInfoReleasePermissionByUserId(1));
            Assert.Equal(1, res.del(rid.ToString()));
        }

        [Fact]
        public void ManagementStatisticsCountItemsAndHitsPerKind()
        {
            Exec("Insert Into WEB_ResourceKind(KindID,KindName,Parent,Layer) Values('1091',N'统计甲','0',1),('1092',N'统计乙','0',1)");
            Exec("Insert Into WEB_ResourceKind(KindID,KindName,Parent,Layer,PowerUsersID) Values('1093',N'他人栏目','0',1,'7')");
            Resource res = new Resource();
            long rid;
            // Hits per item: kind 1091 gets 3 and 4, 1092 gets 10, and 1093, which lists user 7 in
            // PowerUsersID, gets 1.
            foreach (string[] item in new[] { new[] { "1091", "3" }, new[] { "1091", "4" }, new[] { "1092", "10" }, new[] { "1093", "1" } })
                Success(res.Add(new Hashtable { { "KindID", item[0] }, { "Title", "统计" + item[1] }, { "TypeID", "1" }, { "FileID", "0" }, { "Hits", item[1] } }, new Hashtable(), out rid));
            // With no filter, Query groups by kind: 1091 sums to 2 items and 7 hits, and 1092 to 1
            // item and 10 hits.
            DataTable stat = res.Query(new Hashtable());
            DataRow a = stat.Select("KindID='1091'")[0], b = stat.Select("KindID='1092'")[0];
            Assert.Equal("统计甲", a["KindName"]);
            Assert.Equal(2, System.Convert.ToInt32(a["ResourceCount"]));
            Assert.Equal(7, System.Convert.ToInt32(a["Hits"]));
            Assert.Equal(1, System.Convert.ToInt32(b["ResourceCount"]));
            Assert.Equal(10, System.Convert.ToInt32(b["Hits"]));
            Assert.Empty(stat.Select("KindID='1093'"));     // a kind that user 7 alone manages
        }
    }
}
