using System.Data;
using COSystemLib;
using COSystemLib.Base;

namespace RegisterManagerLib
{
    /// <summary>
    /// 网站信息（WEB_Resource）与信息类别（WEB_ResourceKind）
    /// </summary>
    public class Resource
    {
        /// <summary>按条件（" and A.xxx"，类别表别名 A）查信息类别</summary>
        public DataTable QueryKindList(string where)
        {
            DataTable dt = new DataTable();
            DataSource.Query("Select A.* From WEB_ResourceKind A Where 1=1 " + where, dt);
            return dt;
        }

        /// <summary>按ID取信息</summary>
        public DataTable GetResourceById(string id)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", PublicFuction.CNullToInt64(id));
            DataTable dt = new DataTable();
            DataSource.Query("Select *,ResourceID ID From WEB_Resource Where ResourceID=@ID", pl, dt);
            return dt;
        }

        /// <summary>某类别（含下级类别）最新的 top 条信息</summary>
        public DataTable QueryKindResource(string kindID, int top)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@KindID", kindID);
            pl.addParameter("@Top", top);
            DataTable dt = new DataTable();
            DataSource.Query(@"Select Top (@Top) A.*,A.ResourceID ID From WEB_Resource A Left Join WEB_ResourceKind B On A.KindID=B.KindID
                Where (A.KindID=@KindID Or B.Parent=@KindID) Order By A.PublicDate Desc,A.ResourceID Desc", pl, dt);
            return dt;
        }
    }
}
