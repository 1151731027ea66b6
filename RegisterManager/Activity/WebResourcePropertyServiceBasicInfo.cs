using System;
using System.Collections.Generic;
using System.Data;
using COSystemLib;
using COSystemLib.Base;

namespace RegisterManager.Activity
{
    /// <summary>
    /// 物业服务信息填报（kind 0：基本信息 Register_WebResource_PropertyServiceBasicInfo，活动类别 12；
    /// kind 1：服务信息 Register_WebResource_PropertyServiceInfo，活动类别 13）。
    /// ContinuityNumber 为会员到该次填报为止连续上报的年数
    /// </summary>
    public class WebResourcePropertyServiceBasicInfo
    {
        private readonly string tableName;

        public WebResourcePropertyServiceBasicInfo(string tableName)
        {
            this.tableName = tableName;
        }

        private static string KindTable(int kind)
        {
            return kind == 1 ? "Register_WebResource_PropertyServiceInfo" : "Register_WebResource_PropertyServiceBasicInfo";
        }

        private static int KindType(int kind)
        {
            return kind == 1 ? 13 : 12;
        }

        /// <summary>重算会员某次填报（活动申报 ID）的连续上报年数</summary>
        public ReturnCode SetContinuityNumber(long memberID, long webResourceActivityID, int kind)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@MemberID", memberID);
            pl.addParameter("@TypeID", KindType(kind));
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.Query(@"Select A.ID,Year(A.CreateDate) Y,IsNull(A.Status,0) Status From Register_WebResourceActivity A
                Left Join WEB_Resource B On A.ResourceID=B.ID Where A.MemberID=@MemberID And IsNull(B.TypeID,A.TypeID)=@TypeID", pl, dt);
            if (rc.Code < 0) return rc;
            HashSet<int> years = new HashSet<int>();
            int year = 0;
            foreach (DataRow dr in dt.Rows)
            {
                if (PublicFuction.CNullToInt64(dr["ID"]) == webResourceActivityID) year = PublicFuction.CNullToInt(dr["Y"]);
                if (PublicFuction.CNullToInt(dr["Status"]) >= 2) years.Add(PublicFuction.CNullToInt(dr["Y"]));
            }
            if (year == 0) return new ReturnCode(-1, "填报不存在");
            int number = 1;
            while (years.Contains(year - number)) number++;
            pl.addParameter("@ContinuityNumber", number);
            pl.addParameter("@WebResourceActivityID", webResourceActivityID);
            return DataSource.Execute("Update " + KindTable(kind) + " Set ContinuityNumber=@ContinuityNumber Where WebResourceActivityID=@WebResourceActivityID And MemberID=@MemberID", pl);
        }

        /// <summary>删除会员未上报的一次填报（活动申报 ID），再重算其后各次填报的连续上报年数</summary>
        public ReturnCode DeleteAndUpdateContinuityNumber(string id, long memberID, int kind)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", PublicFuction.CNullToInt64(id));
            pl.addParameter("@MemberID", memberID);
            DataTable dt = new DataTable();
            DataSource.Query("Select IsNull(Status,0) From Register_WebResourceActivity Where ID=@ID And MemberID=@MemberID", pl, dt);
            if (dt.Rows.Count == 0) return new ReturnCode(-1, "填报不存在");
            int status = PublicFuction.CNullToInt(dt.Rows[0][0]);
            if (status == 2 || status == 3 || status == 5) return new ReturnCode(-1, "填报已上报，不能删除");
            ReturnCode rc = DataSource.Execute("Delete From " + KindTable(kind) + " Where WebResourceActivityID=@ID And MemberID=@MemberID;"
                + " Delete From Register_WebResourceActivity Where ID=@ID And MemberID=@MemberID", pl);
            if (rc.Code < 0) return rc;
            DataTable rest = new DataTable();
            DataSource.Query("Select WebResourceActivityID From " + KindTable(kind) + " Where MemberID=@MemberID", pl, rest);
            foreach (DataRow dr in rest.Rows)
                SetContinuityNumber(memberID, PublicFuction.CNullToInt64(dr[0]), kind);
            return new ReturnCode(ReturnCode.Success, "删除成功");
        }
    }
}
