/*
 * Reads and updates member activity applications in Register_WebResourceActivity, together with a
 * small text-message queue. Each method builds a ParameterList, runs one statement through
 * DataSource, and returns either a DataTable or a ReturnCode. AddToSendMessageNew only inserts a
 * row into System_SendMessage. VerifyCode checks a code by looking for a matching queued message
 * from the last 30 minutes, so a code must be queued through AddToSendMessageNew with the same
 * mobile, content and type before it can be verified. The Gd methods take a
 * Register_CompanyDeveloperInfo ID and either resolve it to its activity or count its projects
 * directly.
 */
using System.Data;
using COSystemLib;
using COSystemLib.Base;

namespace RegisterManager.Activity
{
    /// <summary>
    /// 服务平台活动与短信（短信写入待发队列 System_SendMessage，由发送程序发出）
    /// </summary>
    public class WebResourceActivity
    {
        /// <summary>短信模板（System_ParamValue：ParamValue 模板内容，ParamValueName 模板名称）</summary>
        public DataTable GetMessageModal(string paramTypeId, string paramValueId)
        {
            // Both keys are bound as parameters, and the query returns every System_ParamValue
            // column; when nothing matches, the table is empty rather than null.
            ParameterList pl = new ParameterList();
            pl.addParameter("@ParamTypeID", paramTypeId);
            pl.addParameter("@ParamValueID", paramValueId);
            DataTable dt = new DataTable();
            DataSource.Query("Select * From System_ParamValue with(nolock) Where ParamTypeID=@ParamTypeID And ParamValueID=@ParamValueID", pl, dt);
            return dt;
        }

        /// <summary>把一条短信加入待发队列</summary>
        /// <param name="mobile">手机号</param>
        /// <param name="content">内容</param>
        /// <param name="sendType">发送方式（0 立即）</param>
        /// <param name="messageType">短信类别（模板名称）</param>
        public ReturnCode AddToSendMessageNew(string mobile, string content, string sendType, string messageType)
        {
            // Rejects the call with code -1 before any database work, so an empty mobile or empty
            // content never reaches the queue.
            if (string.IsNullOrEmpty(mobile) || string.IsNullOrEmpty(content))
                return new ReturnCode(-1, "手机号或短信内容为空");
            ParameterList pl = new ParameterList();
            pl.addParameter("@Mobile", SqlDbType.VarChar, 50, mobile);
            pl.addParameter("@Content", SqlDbType.NVarChar, 1000, content);
            // sendType arrives as text and is converted to an int before binding; the summary
            // gives 0 as the code for immediate sending.
            pl.addParameter("@SendType", PublicFuction.CNullToInt(sendType));
            pl.addParameter("@MessageType", SqlDbType.NVarChar, 100, messageType ?? string.Empty);
            // The row is queued with SendStatus 0 and the database server's GETDATE(). VerifyCode
            // measures its 30-minute window against the same server clock.
            ReturnCode rc = DataSource.Execute("Insert Into System_SendMessage(Mobile,Content,SendType,MessageType,CreateDate,SendStatus) Values(@Mobile,@Content,@SendType,@MessageType,GETDATE(),0)", pl);
            // The friendly summary replaces DataSource's message only on success; a failed insert
            // returns DataSource's own ReturnCode unchanged.
            if (rc.Code == ReturnCode.Success) rc.Summary = "短信已发送";
            return rc;
        }


        /// <summary>某会员的活动申报，resourceID 为空时取全部；developId 为其数据采集/评审申报主表 ID（有时）</summary>
        public DataTable GetWebResourceActivity(string memberID, string resourceID = null)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@MemberID", PublicFuction.CNullToInt64(memberID));
            // Title and TypeID fall back to the activity row's own values when there is no linked
            // WEB_Resource. The left join to Register_CompanyDeveloperInfo returns one row for
            // each linked developer record. ProjectStatus is -1 when that record has any project
            // with status 2, and ProjectRemark holds the remark of the highest-ID such project.
            // The three remark aliases all read D.AuditRemark.
            string sql = @"Select A.ID,A.ResourceID,A.MemberID,A.Status,A.CreateDate,A.AuditRemark,A.EndAuditRemark,A.FinalTotal,IsNull(B.Title,A.Title) As Title,IsNull(B.TypeID,A.TypeID) As TypeID,B.KindID,B.ViewStateRank,D.ID As developId,
                D.SubmitDate As ReportDate,D.Origin As developInfoOrigin,D.AuditRemark As CheckRemark,D.AuditRemark As SecCheckRemark,D.AuditRemark As FinalRemark,
                Case When Exists(Select 1 From Register_CompanyProject P Where P.developId=D.ID And P.status=2) Then -1 Else 0 End As ProjectStatus,
                (Select Top 1 P.AuditRemark From Register_CompanyProject P Where P.developId=D.ID And P.status=2 Order By P.ID Desc) As ProjectRemark
                From Register_WebResourceActivity A Left Join WEB_Resource B On A.ResourceID=B.ID Left Join Register_CompanyDeveloperInfo D On D.WebResourceActivityID=A.ID Where A.MemberID=@MemberID";
            // The resource filter and its parameter are added only when resourceID is given;
            // otherwise the query returns every activity of the member.
            if (!string.IsNullOrEmpty(resourceID))
            {
                pl.addParameter("@ResourceID", PublicFuction.CNullToInt64(resourceID));
                sql += " And A.ResourceID=@ResourceID";
            }
            DataTable dt = new DataTable();
            // Order By is appended after the optional filter so it always ends the statement, with
            // the newest applications first.
            DataSource.Query(sql + " Order By A.CreateDate Desc", pl, dt);
            return dt;
        }

        /// <summary>活动信息（WEB_Resource），含允许参加的会员类型 MemberType</summary>
        public DataTable GetResourceInfo(string resourceID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", PublicFuction.CNullToInt64(resourceID));
            DataTable dt = new DataTable();
            DataSource.Query("Select * From WEB_Resource Where ID=@ID", pl, dt);
            return dt;
        }

        /// <summary>按条件取会员活动申报，条件以 A 引用 Register_WebResourceActivity、B 引用 WEB_Resource（可带 order by）</summary>
        public DataTable GetResourceActivity(string where)
        {
            DataTable dt = new DataTable();
            // Where 1=1 lets the caller's fragment begin with And. The fragment is appended
            // verbatim, so it must use the aliases A and B and may end with an Order By.
            DataSource.Query("Select A.ID,A.ResourceID,A.MemberID,A.Status,A.CreateDate,A.AuditRemark,A.EndAuditRemark,A.FinalTotal,IsNull(B.Title,A.Title) As Title,IsNull(B.TypeID,A.TypeID) As TypeID,B.KindID From Register_WebResourceActivity A Left Join WEB_Resource B On A.ResourceID=B.ID Where 1=1 " + where, dt);
            return dt;
        }

        /// <summary>按 ID 取会员活动申报</summary>
        public DataTable Get(long id)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", id);
            DataTable dt = new DataTable();
            DataSource.Query("Select * From Register_WebResourceActivity Where ID=@ID", pl, dt);
            return dt;
        }


        /// <summary>改会员活动申报的状态（如 2 上报）</summary>
        public ReturnCode UpdateWebResourceActivityStatus(string status, string id)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@Status", PublicFuction.CNullToInt(status));
            pl.addParameter("@ID", PublicFuction.CNullToInt64(id));
            // Status is converted to an int, and the update targets a single activity ID.
            ReturnCode rc = DataSource.Execute("Update Register_WebResourceActivity Set Status=@Status Where ID=@ID", pl);
            // The success summary is the same whatever status value was written.
            if (rc.Code == ReturnCode.Success) rc.Summary = "上报成功";
            return rc;
        }

        /// <summary>活动申报（Register_WebResourceActivity.ID）下申报信息的项目数</summary>
        public string GetSumProject(string id)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", PublicFuction.CNullToInt64(id));
            DataTable dt = new DataTable();
            // Counts projects across every developer record linked to the activity, not just one
            // record.
            DataSource.Query("Select Count(1) From Register_CompanyProject Where developId In (Select ID From Register_CompanyDeveloperInfo Where WebResourceActivityID=@ID)", pl, dt);
            // The count is returned as a string, with "0" when the query yields no row.
            return dt.Rows.Count > 0 ? PublicFuction.CNullToInt(dt.Rows[0][0]).ToString() : "0";
        }

        /// <summary>验证码是否有效：30 分钟内向该手机加入过同类别、同内容的短信</summary>
        public bool VerifyCode(string mobile, string content, string messageType)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@Mobile", SqlDbType.VarChar, 50, mobile ?? string.Empty);
            pl.addParameter("@Content", SqlDbType.NVarChar, 1000, content ?? string.Empty);
            pl.addParameter("@MessageType", SqlDbType.NVarChar, 100, messageType ?? string.Empty);
            DataTable dt = new DataTable();
            // DateDiff(mi) counts minute boundaries crossed, so a row created at 10:00:59 still
            // matches at 10:30:01 because the difference is 30, which passes the <=30 test.
            DataSource.Query(@"Select Count(*) From System_SendMessage with(nolock)
                Where Mobile=@Mobile And Content=@Content And MessageType=@MessageType And DateDiff(mi,CreateDate,GETDATE())<=30", pl, dt);
            // The result is true only when at least one matching queued message exists.
            return dt.Rows.Count > 0 && PublicFuction.CNullToInt(dt.Rows[0][0]) > 0;
        }

        /// <summary>按申报主表 ID（Register_CompanyDeveloperInfo.ID）改其会员活动申报的上报状态（同 UpdateWebResourceActivityStatus）</summary>
        public ReturnCode GdUpdateWebResourceActivityStatus(string status, string developId)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", PublicFuction.CNullToInt64(developId));
            DataTable dt = new DataTable();
            // Resolves the developer record to its activity. A missing record gives -1 before any
            // update is attempted.
            DataSource.Query("Select WebResourceActivityID From Register_CompanyDeveloperInfo Where ID=@ID", pl, dt);
            if (dt.Rows.Count == 0) return new ReturnCode(-1, "申报不存在");
            // Delegates to UpdateWebResourceActivityStatus, so the status conversion and the
            // success summary are identical to that method's.
            return UpdateWebResourceActivityStatus(status, PublicFuction.CNullToStr(dt.Rows[0][0]));
        }

        /// <summary>申报主表（ID）下的项目数</summary>
        public string GdGetSumProject(string developId)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", PublicFuction.CNullToInt64(developId));
            DataTable dt = new DataTable();
            // Unlike GetSumProject, this counts only the projects of this one developer record.
            DataSource.Query("Select Count(1) From Register_CompanyProject Where developId=@ID", pl, dt);
            return dt.Rows.Count > 0 ? PublicFuction.CNullToInt(dt.Rows[0][0]).ToString() : "0";
        }
    }
}
