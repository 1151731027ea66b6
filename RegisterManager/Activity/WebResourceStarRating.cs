using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Text.RegularExpressions;
using COSystemLib;
using COSystemLib.Base;

namespace RegisterManager.Activity
{
    /// <summary>
    /// 物业服务星级评定申报（住宅 Register_WebResourceActivity_StarRating_Residential、非住宅 …_NonResidential、等级评定 Register_WebResourceActivity_LevelAssessment），
    /// 挂在会员活动申报上；页面以会员活动申报 ID 作为申报的 ID。申报所附荣誉在 Register_WebResourceActivity_StarRating_Honor
    /// （RatingType 1 住宅、2 非住宅、3 等级评定；HonorType 为页面上荣誉表格的序号：住宅 1 为 _R_、2 为 _NR_ 字段）
    /// </summary>
    public class WebResourceStarRating : ActivityBase
    {
        public WebResourceStarRating(string tableName) : base(tableName) { }

        /// <summary>ID 为会员活动申报 ID，InfoID 为申报表 ID</summary>
        protected override string SelectSql
        {
            get
            {
                return "Select B.ID,A.ID As InfoID,A.*,B.ResourceID,B.Status,B.AuditRemark,B.EndAuditRemark,B.CreateDate As ActivityCreateDate,C.Title,C.TypeID From " + TableName +
                    " A Inner Join Register_WebResourceActivity B On A.WebResourceActivityID=B.ID Left Join WEB_Resource C On B.ResourceID=C.ID Where 1=1 ";
            }
        }

        /// <summary>
        /// 保存申报及荣誉：id 为会员活动申报 ID（"0" 或空为新建，返回新建的 ID）；status 为 1 时上报（状态 2），否则暂存（1）。
        /// ratingType 1 住宅、2 非住宅；荣誉取表单中 “序号_R_Honor*”（HonorType 1）与 “序号_NR_Honor*”（HonorType 2）
        /// </summary>
        public ReturnCode SRRSave(Hashtable ht, ref string id, string memberId, int status, int ratingType)
        {
            long member = PublicFuction.CNullToInt64(memberId);
            long infoId = 0;
            if (PublicFuction.CNullToInt64(id) > 0)
            {
                DataTable cur = GetInfoByResourceActivityID(id);
                if (cur.Rows.Count == 0) return new ReturnCode(-1, "申报不存在");
                infoId = PublicFuction.CNullToInt64(cur.Rows[0]["InfoID"]);
            }
            if (!ht.ContainsKey("ResourceID") && ht.ContainsKey("resourceid")) ht["ResourceID"] = ht["resourceid"];
            ht["Status"] = status == 1 ? "2" : "1";
            ReturnCode rc = Save(ht, ref infoId, member);
            if (rc.Code < 0) return rc;
            DataTable dt = GetInfoByID(infoId.ToString());
            if (dt.Rows.Count == 0) return new ReturnCode(-1, "申报不存在");
            id = PublicFuction.CNullToStr(dt.Rows[0]["ID"]);
            rc = SaveHonors(ht, PublicFuction.CNullToInt64(dt.Rows[0]["ResourceID"]), member, ratingType);
            if (rc.Code >= 0) rc = new ReturnCode(ReturnCode.Success, "保存成功");
            return rc;
        }

        private static ReturnCode SaveHonors(Hashtable ht, long resourceId, long memberId, int ratingType)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ResourceID", resourceId);
            pl.addParameter("@MemberID", memberId);
            pl.addParameter("@RatingType", ratingType);
            ReturnCode rc = DataSource.Execute("Delete From Register_WebResourceActivity_StarRating_Honor Where ResourceID=@ResourceID And MemberID=@MemberID And RatingType=@RatingType", pl);
            if (rc.Code < 0) return rc;
            Regex name = new Regex(@"^(\d+)_(R|NR)_HonorName$");
            foreach (DictionaryEntry de in ht)
            {
                Match m = name.Match(PublicFuction.CNullToStr(de.Key));
                if (!m.Success || PublicFuction.CNullToStr(de.Value).Trim().Length == 0) continue;
                string prefix = m.Groups[1].Value + "_" + m.Groups[2].Value + "_";
                ParameterList p = new ParameterList();
                p.addParameter("@ResourceID", resourceId);
                p.addParameter("@MemberID", memberId);
                p.addParameter("@RatingType", ratingType);
                p.addParameter("@HonorType", m.Groups[2].Value == "R" ? 1 : 2);
                p.addParameter("@HonorName", PublicFuction.CNullToStr(de.Value).Trim());
                p.addParameter("@HonorLevel", PublicFuction.CNullToStr(ht[prefix + "HonorLevel"]));
                string date = PublicFuction.CNullToStr(ht[prefix + "HonorDate"]);
                p.addParameter("@HonorDate", date.Length == 0 ? null : date);
                rc = DataSource.Execute("Insert Into Register_WebResourceActivity_StarRating_Honor(ResourceID,MemberID,RatingType,HonorType,HonorName,HonorLevel,HonorDate) Values(@ResourceID,@MemberID,@RatingType,@HonorType,@HonorName,@HonorLevel,@HonorDate)", p);
                if (rc.Code < 0) return rc;
            }
            return new ReturnCode(ReturnCode.Success, "");
        }

        private static DataTable GetHonors(string resourceId, string memberId, int ratingType, int honorType)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ResourceID", PublicFuction.CNullToInt64(resourceId));
            pl.addParameter("@MemberID", PublicFuction.CNullToInt64(memberId));
            pl.addParameter("@RatingType", ratingType);
            pl.addParameter("@HonorType", honorType);
            DataTable dt = new DataTable();
            DataSource.Query("Select * From Register_WebResourceActivity_StarRating_Honor Where ResourceID=@ResourceID And MemberID=@MemberID And RatingType=@RatingType And HonorType=@HonorType Order By ID", pl, dt);
            return dt;
        }

        /// <summary>住宅星级申报的荣誉（honorType 1、2）</summary>
        public DataTable GetStarRating_ResidentialHonor(string resourceId, string memberId, int honorType)
        {
            return GetHonors(resourceId, memberId, 1, honorType);
        }

        /// <summary>非住宅星级申报的荣誉（honorType 1、2）</summary>
        public DataTable GetStarRating_NonResidentialHonor(string resourceId, string memberId, int honorType)
        {
            return GetHonors(resourceId, memberId, 2, honorType);
        }
    }
}
