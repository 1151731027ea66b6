using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using COSystemLib;
using COSystemLib.Base;

namespace RegisterManager.Activity
{
    /// <summary>
    /// 物业服务企业备案：基本情况登记（Register_WebResource_PropertyServiceBasicInfo，活动类别 12）与
    /// 企业情况登记（Register_WebResource_PropertyServiceInfo，活动类别 13），情况登记的项目在 Register_CompanyProjectGy（developId 为情况登记 ID）
    /// </summary>
    public class WebResourcePropertyServiceInfo : ActivityBase
    {
        public WebResourcePropertyServiceInfo(string tableName) : base(tableName) { }

        /// <summary>
        /// 保存登记：saveType 为 2 时上报（状态 2），否则按 ht["Status"]（默认 1 未上报）；id 返回登记表 ID。
        /// 新建时 Summary 返回会员活动申报 ID。
        /// </summary>
        public ReturnCode NewSave1(Hashtable ht, ref long id, long memberId, int saveType)
        {
            if (saveType == 2) ht["Status"] = "2";
            bool isNew = id < 1;
            ReturnCode rc = Save(ht, ref id, memberId);
            if (rc.Code < 0) return rc;
            DataTable dt = GetInfoByID(id.ToString());
            return new ReturnCode(ReturnCode.Success, isNew && dt.Rows.Count > 0 ? PublicFuction.CNullToStr(dt.Rows[0]["WebResourceActivityID"]) : "保存成功");
        }

        /// <summary>
        /// 连续备案年数：会员在同类活动（type 0 基本情况登记，1 企业情况登记）中已上报的登记，
        /// 从本次（webResourceActivityId）所在年份往前逐年连续的年数，写到本次登记的 ContinuityNumber
        /// </summary>
        public ReturnCode SetContinuityNumber(long memberId, long webResourceActivityId, int type)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@MemberID", memberId);
            pl.addParameter("@ID", webResourceActivityId);
            pl.addParameter("@TypeID", type == 1 ? 13 : 12);
            DataTable years = new DataTable();
            DataSource.Query("Select Distinct Year(B.CreateDate) Y From " + TableName + " A Inner Join Register_WebResourceActivity B On A.WebResourceActivityID=B.ID Left Join WEB_Resource C On B.ResourceID=C.ID" +
                " Where B.MemberID=@MemberID And (B.Status In (2,3,5) Or B.ID=@ID) And IsNull(C.TypeID,B.TypeID)=@TypeID", pl, years);
            DataTable cur = new DataTable();
            DataSource.Query("Select Year(CreateDate) From Register_WebResourceActivity Where ID=@ID And MemberID=@MemberID", pl, cur);
            if (cur.Rows.Count == 0) return new ReturnCode(-1, "申报不存在");
            HashSet<int> set = new HashSet<int>();
            foreach (DataRow dr in years.Rows) set.Add(PublicFuction.CNullToInt(dr[0]));
            int year = PublicFuction.CNullToInt(cur.Rows[0][0]), number = 0;
            while (set.Contains(year - number)) number++;
            pl.addParameter("@ContinuityNumber", number);
            return DataSource.Execute("Update " + TableName + " Set ContinuityNumber=@ContinuityNumber Where WebResourceActivityID=@ID", pl);
        }

        /// <summary>删除会员的登记（会员活动申报 ID），并按剩下的登记重算会员最近一次登记的连续备案年数</summary>
        public ReturnCode DeleteAndUpdateContinuityNumber(string webResourceActivityId, long memberId, int type)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", PublicFuction.CNullToInt64(webResourceActivityId));
            pl.addParameter("@MemberID", memberId);
            DataTable own = new DataTable();
            DataSource.Query("Select ID From Register_WebResourceActivity Where ID=@ID And MemberID=@MemberID", pl, own);
            if (own.Rows.Count == 0) return new ReturnCode(-1, "申报不存在");
            ReturnCode rc = Delete(webResourceActivityId);
            if (rc.Code < 0) return rc;
            DataTable last = new DataTable();
            DataSource.Query("Select Top 1 B.ID From " + TableName + " A Inner Join Register_WebResourceActivity B On A.WebResourceActivityID=B.ID Where B.MemberID=@MemberID Order By B.CreateDate Desc", pl, last);
            if (last.Rows.Count > 0) SetContinuityNumber(memberId, PublicFuction.CNullToInt64(last.Rows[0][0]), type);
            return new ReturnCode(ReturnCode.Success, "删除成功");
        }

        /// <summary>情况登记（ID）的项目</summary>
        public DataTable GetProjectsByDevelopId(string developId)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@developId", PublicFuction.CNullToInt64(developId));
            DataTable dt = new DataTable();
            DataSource.Query("Select * From Register_CompanyProjectGy Where developId=@developId Order By ID", pl, dt);
            return dt;
        }

        /// <summary>会员活动申报（ID）对应情况登记的项目</summary>
        public DataTable GetProjectsByActivityId(string webResourceActivityId)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", PublicFuction.CNullToInt64(webResourceActivityId));
            DataTable dt = new DataTable();
            DataSource.Query("Select P.* From Register_CompanyProjectGy P Inner Join " + TableName + " A On P.developId=A.ID Where A.WebResourceActivityID=@ID Order By P.ID", pl, dt);
            return dt;
        }

        /// <summary>删除项目</summary>
        public ReturnCode DelProject(string id)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", PublicFuction.CNullToInt64(id));
            ReturnCode rc = DataSource.Execute("Delete From Register_CompanyProjectGy Where ID=@ID", pl);
            if (rc.Code >= 0) rc = new ReturnCode(ReturnCode.Success, "删除成功");
            return rc;
        }
    }

    /// <summary>物业服务企业基本情况登记（表名由调用方给出，同 WebResourcePropertyServiceInfo）</summary>
    public class WebResourcePropertyServiceBasicInfo : WebResourcePropertyServiceInfo
    {
        public WebResourcePropertyServiceBasicInfo(string tableName) : base(tableName) { }
    }
}
