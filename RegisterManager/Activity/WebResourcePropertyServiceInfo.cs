/*
 * Stores and maintains property-service filings in one of two registration tables chosen by a kind
 * number, along with each filing's projects in Register_CompanyProjectGy, which link to it through
 * developId. NewSave1 passes the fields to the base class Save and then rereads the row to report
 * the activity ID of a new filing. SetContinuityNumber works out how many consecutive reported
 * years end at a filing. DeleteAndUpdateContinuityNumber removes an unreported filing and then
 * reruns that count for every remaining filing of the member in the same table. Ownership checks
 * read the current web session.
 */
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
            // Setting Status to "2" in ht before Save means a submit always overwrites whatever
            // status the form supplied; for other save types Status is left as given.
            if (saveType == 2) ht["Status"] = "2";
            // Captured before Save, because Save fills id through ref and a new record would no
            // longer look new afterwards.
            bool isNew = id < 1;
            ReturnCode rc = Save(ht, ref id, memberId);
            if (rc.Code < 0) return rc;
            DataTable dt = GetInfoByID(id.ToString());
            // Only a new save returns the activity ID read back from the saved row; an existing
            // save, or a new one whose row cannot be reread, returns the plain success text.
            return new ReturnCode(ReturnCode.Success, isNew && dt.Rows.Count > 0 ? PublicFuction.CNullToStr(dt.Rows[0]["WebResourceActivityID"]) : "保存成功");
        }

        private static string KindTable(int kind)
        {
            // Kind 1 selects the service-information table, and every other value, including 0,
            // selects the basic-information table; KindType must keep the same split so table and
            // activity type stay paired.
            return kind == 1 ? "Register_WebResource_PropertyServiceInfo" : "Register_WebResource_PropertyServiceBasicInfo";
        }

        private static int KindType(int kind)
        {
            // Activity type 13 goes with kind 1 and 12 with any other kind, matching KindTable.
            return kind == 1 ? 13 : 12;
        }

        /// <summary>重算会员某次填报（活动申报 ID）的连续上报年数</summary>
        public ReturnCode SetContinuityNumber(long memberID, long webResourceActivityID, int kind)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@MemberID", memberID);
            pl.addParameter("@TypeID", KindType(kind));
            DataTable dt = new DataTable();
            // The activity type is taken from the linked WEB_Resource when one exists and
            // otherwise from the activity row itself, so filings with or without a resource are
            // both counted.
            ReturnCode rc = DataSource.Query(@"Select A.ID,Year(A.CreateDate) Y,IsNull(A.Status,0) Status From Register_WebResourceActivity A
                Left Join WEB_Resource B On A.ResourceID=B.ID Where A.MemberID=@MemberID And IsNull(B.TypeID,A.TypeID)=@TypeID", pl, dt);
            if (rc.Code < 0) return rc;
            HashSet<int> years = new HashSet<int>();
            int year = 0;
            foreach (DataRow dr in dt.Rows)
            {
                // The loop records the creation year of the target filing and collects the years
                // of all the member's filings of this type whose status is 2 or higher, the target
                // included.
                if (PublicFuction.CNullToInt64(dr["ID"]) == webResourceActivityID) year = PublicFuction.CNullToInt(dr["Y"]);
                if (PublicFuction.CNullToInt(dr["Status"]) >= 2) years.Add(PublicFuction.CNullToInt(dr["Y"]));
            }
            // Year stays 0 when no row has the requested ID, so a filing belonging to another
            // member or type is reported as missing.
            if (year == 0) return new ReturnCode(-1, "填报不存在");
            int number = 1;
            while (years.Contains(year - number)) number++;
            pl.addParameter("@ContinuityNumber", number);
            pl.addParameter("@WebResourceActivityID", webResourceActivityID);
            // The same parameter list is extended and reused, and MemberID in the Where keeps the
            // update to this member's row.
            return DataSource.Execute("Update " + KindTable(kind) + " Set ContinuityNumber=@ContinuityNumber Where WebResourceActivityID=@WebResourceActivityID And MemberID=@MemberID", pl);
        }

        /// <summary>删除会员未上报的一次填报（活动申报 ID），再重算其后各次填报的连续上报年数</summary>
        public ReturnCode DeleteAndUpdateContinuityNumber(string id, long memberID, int kind)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", PublicFuction.CNullToInt64(id));
            pl.addParameter("@MemberID", memberID);
            DataTable dt = new DataTable();
            // The status lookup is scoped by MemberID, so another member's filing looks absent.
            DataSource.Query("Select IsNull(Status,0) From Register_WebResourceActivity Where ID=@ID And MemberID=@MemberID", pl, dt);
            if (dt.Rows.Count == 0) return new ReturnCode(-1, "填报不存在");
            int status = PublicFuction.CNullToInt(dt.Rows[0][0]);
            // Statuses 2, 3 and 5 block deletion; any other value, including a missing status read
            // as 0, lets it proceed.
            if (status == 2 || status == 3 || status == 5) return new ReturnCode(-1, "填报已上报，不能删除");
            // Both deletes run in one batch, the registration row first and then the activity row,
            // each limited to this member.
            ReturnCode rc = DataSource.Execute("Delete From " + KindTable(kind) + " Where WebResourceActivityID=@ID And MemberID=@MemberID;"
                + " Delete From Register_WebResourceActivity Where ID=@ID And MemberID=@MemberID", pl);
            if (rc.Code < 0) return rc;
            DataTable rest = new DataTable();
            // Only filings left in the same kind's table are recounted; the recount results are
            // not checked, and the method returns success after the loop.
            DataSource.Query("Select WebResourceActivityID From " + KindTable(kind) + " Where MemberID=@MemberID", pl, rest);
            foreach (DataRow dr in rest.Rows)
                SetContinuityNumber(memberID, PublicFuction.CNullToInt64(dr[0]), kind);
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
            // TableName is the table this instance was built with, so projects come only from
            // filings in that table whose ID equals developId.
            DataSource.Query("Select P.* From Register_CompanyProjectGy P Inner Join " + TableName + " A On P.developId=A.ID Where A.WebResourceActivityID=@ID Order By P.ID", pl, dt);
            return dt;
        }

        /// <summary>后台登录（Session["UserID"]），或情况登记（ID）属于当前登录会员（Session["WEBUserID"]）</summary>
        public bool IsMyInfo(string id)
        {
            // Outside an HTTP request there is no session, and the method then returns false.
            System.Web.SessionState.HttpSessionState session = System.Web.HttpContext.Current == null ? null : System.Web.HttpContext.Current.Session;
            // Any back-office login passes without a lookup.
            if (session != null && session["UserID"] != null) return true;
            DataTable info = GetInfoByID(id);
            // A member passes only when the registration exists and its MemberID, compared as
            // text, equals the session's WEBUserID.
            return info.Rows.Count > 0 && session != null && session["WEBUserID"] != null && PublicFuction.CNullToStr(info.Rows[0]["MemberID"]) == session["WEBUserID"].ToString();
        }

        /// <summary>项目（ID）所在的情况登记 ID，没有该项目时为空</summary>
        public string GetProjectInfoId(string projectId)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", PublicFuction.CNullToInt64(projectId));
            DataTable dt = new DataTable();
            DataSource.Query("Select developId From Register_CompanyProjectGy Where ID=@ID", pl, dt);
            return dt.Rows.Count > 0 ? PublicFuction.CNullToStr(dt.Rows[0]["developId"]) : "";
        }

        /// <summary>删除项目</summary>
        public ReturnCode DelProject(string id)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", PublicFuction.CNullToInt64(id));
            ReturnCode rc = DataSource.Execute("Delete From Register_CompanyProjectGy Where ID=@ID", pl);
            // Success replaces the summary with the delete message; a failing code is returned
            // unchanged.
            if (rc.Code >= 0) rc = new ReturnCode(ReturnCode.Success, "删除成功");
            return rc;
        }
    }

    /// <summary>
    /// 物业服务企业基本情况登记（表名由调用方给出，同 WebResourcePropertyServiceInfo）。
    /// 连续上报年数的 kind 0 为基本信息（活动类别 12），1 为服务信息（活动类别 13），按 kind 选表
    /// </summary>
    public class WebResourcePropertyServiceBasicInfo : WebResourcePropertyServiceInfo
    {
        /// <summary>
        /// Adds no behavior; the table comes from the constructor argument and kind is chosen per
        /// call.
        /// </summary>
        public WebResourcePropertyServiceBasicInfo(string tableName) : base(tableName) { }
    }
}
