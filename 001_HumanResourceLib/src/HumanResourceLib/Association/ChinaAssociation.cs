namespace HumanResourceLib.Association
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using COSystemLib;
    using COSystemLib.Ado;
    using COSystemLib.Base;
    using Newtonsoft.Json;

    /// <summary>
    /// 协会资讯（WEB_Resource 信息，WEB_ResourceKind 栏目）：按栏目取已发布的信息列表，以 JSON 返回给页面脚本
    /// </summary>
    public class ChinaAssociation
    {
        private const string NewsColumns = "A.ResourceID as ID, A.KindID, A.Title, A.URL, A.ImageUrl, A.Summary, Convert(varchar(10), A.PublicDate, 120) as PublicDate";

        /// <summary>
        /// 取一个栏目（KindID）下已发布的信息：置顶、排序号在前，再按发布日期倒序。
        /// 返回 JSON 数组：[{ID, KindID, Title, URL, ImageUrl, Summary, PublicDate}]
        /// </summary>
        public string GetNewsListByKindId(string kindId)
        {
            return JsonConvert.SerializeObject(QueryNews(kindId));
        }

        /// <summary>
        /// 取一个栏目编号（KindID）的下级栏目（按 OrderID），各带其已发布的信息。
        /// 返回 JSON 数组：[{KindID, KindName, NewsList:[...]}]
        /// </summary>
        public string GetNewsListByKindCode(string kindCode)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@Parent", PublicFuction.CNullToStr(kindCode));
            DataTable kinds = new DataTable();
            DataSource.Query("Select KindID, KindName From WEB_ResourceKind Where Parent=@Parent And Status=1 Order By OrderID, KindID", pl, kinds);
            List<Dictionary<string, object>> result = new List<Dictionary<string, object>>();
            foreach (DataRow dr in kinds.Rows)
            {
                Dictionary<string, object> kind = new Dictionary<string, object>();
                kind["KindID"] = PublicFuction.CNullToStr(dr["KindID"]);
                kind["KindName"] = PublicFuction.CNullToStr(dr["KindName"]);
                kind["NewsList"] = QueryNews(PublicFuction.CNullToStr(dr["KindID"]));
                result.Add(kind);
            }
            return JsonConvert.SerializeObject(result);
        }

        private DataTable QueryNews(string kindId)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@KindID", PublicFuction.CNullToStr(kindId));
            DataTable dt = new DataTable();
            DataSource.Query("Select " + NewsColumns + " From WEB_Resource A Where A.KindID=@KindID And A.Status=1 Order By A.TopPoint, A.OrderID, A.PublicDate desc", pl, dt);
            return dt;
        }
    }
}
