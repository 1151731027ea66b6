using System.Data;
using COSystemLib;
using COSystemLib.Base;

namespace RegisterManagerLib
{
    /// <summary>
    /// 网站信息（WEB_Resource）与信息分类（WEB_ResourceKind）
    /// </summary>
    public class Resource
    {
        /// <summary>按条件（以 " and ..." 开头，A 为分类表）取信息分类</summary>
        public DataTable QueryKindList(string condition)
        {
            DataTable dt = new DataTable();
            DataSource.Query("Select A.* From WEB_ResourceKind A Where 1=1 " + condition + " Order By A.KindID", null, dt);
            return dt;
        }

        /// <summary>取一条信息</summary>
        public DataTable GetResourceById(string id)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", PublicFuction.CNullToInt64(id));
            DataTable dt = new DataTable();
            DataSource.Query("Select * From WEB_Resource Where ID=@ID", pl, dt);
            return dt;
        }

        /// <summary>某分类最新的若干条信息</summary>
        public DataTable QueryKindResource(string kindId, int top)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@KindID", kindId);
            pl.addParameter("@Top", top);
            DataTable dt = new DataTable();
            DataSource.Query("Select Top (@Top) * From WEB_Resource Where KindID=@KindID Order By CreateDate Desc,ID Desc", pl, dt);
            return dt;
        }
    }
}
