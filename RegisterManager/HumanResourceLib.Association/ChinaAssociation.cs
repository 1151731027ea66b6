/*
 * Serves published news from WEB_Resource as JSON strings. QueryNews is the shared reader: it
 * returns the rows of one kind and of its direct child kinds whose StartDate has passed, with
 * columns renamed to the News* names the JSON carries. GetNewsListByKindId serialises that table
 * directly. GetNewsListByKindCode lists the child kinds of a parent and nests each kind's
 * QueryNews result.
 */
using System.Collections.Generic;
using System.Data;
using COSystemLib;
using COSystemLib.Base;
using Newtonsoft.Json;

namespace HumanResourceLib.Association
{
    /// <summary>
    /// 协会信息对外提供的新闻（JSON）：按栏目取已发布的信息
    /// </summary>
    public class ChinaAssociation
    {
        /// <summary>某栏目（含其下级栏目）已发布的信息，最新的在前：[{NewsID,NewsTitle,NewsDate,NewsClassID,NewsOutLink}]</summary>
        public string GetNewsListByKindId(string kindId)
        {
            return JsonConvert.SerializeObject(QueryNews(kindId));
        }

        /// <summary>某栏目代码下的各下级栏目及其信息：[{KindID,KindName,NewsList:[...]}]</summary>
        public string GetNewsListByKindCode(string kindCode)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@Parent", PublicFuction.CNullToStr(kindCode));
            DataTable kinds = new DataTable();
            // One QueryNews round trip runs per child kind, in OrderID then KindID order.
            DataSource.Query("Select KindID,KindName From WEB_ResourceKind Where Parent=@Parent Order By OrderID,KindID", pl, kinds);
            List<object> list = new List<object>();
            foreach (DataRow k in kinds.Rows)
                list.Add(new { KindID = PublicFuction.CNullToStr(k["KindID"]), KindName = PublicFuction.CNullToStr(k["KindName"]), NewsList = QueryNews(PublicFuction.CNullToStr(k["KindID"])) });
            return JsonConvert.SerializeObject(list);
        }

        private static DataTable QueryNews(string kindId)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@KindID", PublicFuction.CNullToStr(kindId));
            DataTable dt = new DataTable();
            // B.Parent=@KindID reaches direct children only, not deeper levels. A null StartDate
            // means published immediately. NewsOutLink is empty unless IsUseURL>0, and style 120
            // makes NewsDate yyyy-mm-dd.
            DataSource.Query(@"Select A.ResourceID NewsID,A.Title NewsTitle,Convert(varchar(10),A.PublicDate,120) NewsDate,A.KindID NewsClassID,
                Case When A.IsUseURL>0 Then A.URL Else '' End NewsOutLink
                From WEB_Resource A Left Join WEB_ResourceKind B On A.KindID=B.KindID
                Where (A.KindID=@KindID Or B.Parent=@KindID) And (A.StartDate Is Null Or A.StartDate<=GetDate())
                Order By A.PublicDate Desc,A.ResourceID Desc", pl, dt);
            return dt;
        }
    }
}
