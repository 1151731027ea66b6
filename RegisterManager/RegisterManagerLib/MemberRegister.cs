/*
 * Serves the training-registration pages. It checks member discounts and annual fee payment, finds
 * a member's question user, and reads a registration with its first class and its students. It
 * also deletes a registration with its dependent rows and builds the HTML check-in notice.
 * IsMyTrainingClass and IsPay read the logged-in member from Session["WEBUserID"] through
 * HttpContext.Current, so they return false outside a request or session. GetPrintContent2
 * combines GetMemberRigister and QueryByMemberRegisterID, and queries that take a raw where
 * fragment append it after "Where 1=1", so the fragment must begin with And.
 */
using System.Data;
using System.Text;
using System.Web;
using COSystemLib;
using COSystemLib.Base;

namespace RegisterManagerLib
{
    /// <summary>
    /// 培训报名（Register_MemberRegister），报名的班次（Register_MemberRegisterTrainingClass）、学员（Register_TrainingClassStudent）与发票（Register_Invoice，Kind 1）。
    /// 报名状态：1 已报名，2 已取消，3 已确认，4 退回修改，5 已删除。
    /// </summary>
    public class MemberRegister
    {
        /// <summary>
        /// 是否享受会员优惠价：该身份证号的人员属于已入会（Status 6）的单位会员
        /// </summary>
        public bool HasDiscountPrice(string cardID)
        {
            // Null, empty or whitespace-only numbers return false without a query; the trimmed
            // value is what gets matched.
            if (string.IsNullOrEmpty(cardID) || cardID.Trim().Length == 0) return false;
            ParameterList pl = new ParameterList();
            pl.addParameter("@CardID", cardID.Trim());
            DataTable dt = new DataTable();
            // The join goes through MainMemberID, so the status checked is that of the company the
            // person belongs to, not the person's own row; a Count query returns one row, whose
            // value decides the result.
            DataSource.Query(@"Select Count(1) From Register_Member A Inner Join Register_CompanyMember_Status S On S.MemberID=A.MainMemberID
                Where A.CardID=@CardID And S.Status=6", pl, dt);
            return dt.Rows.Count > 0 && PublicFuction.CNullToInt(dt.Rows[0][0]) > 0;
        }

        /// <summary>
        /// 会员登录名（Register_Member.RegisterID）对应的在线客服（Register_QuestionUser，CodeId 为客服代码），没有为 null
        /// </summary>
        public DataRow GetQuestionUser(string registerID)
        {
            ParameterList pl = new ParameterList();
            // Null becomes an empty string; when several rows share the login, the one with the
            // highest ID wins.
            pl.addParameter("@RegisterID", registerID ?? string.Empty);
            DataTable dt = new DataTable();
            DataSource.Query("Select Top 1 * From Register_QuestionUser Where RegisterID=@RegisterID Order By ID Desc", pl, dt);
            return dt.Rows.Count > 0 ? dt.Rows[0] : null;
        }

        /// <summary>删除报名及其班次、学员与发票</summary>
        public ReturnCode Delete(long memberRegisterId)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", memberRegisterId);
            // The one batch removes students, class links and Kind 1 invoices before the
            // registration row itself.
            return DataSource.Execute(@"Delete From Register_TrainingClassStudent Where MemberRegisterID=@ID
Delete From Register_MemberRegisterTrainingClass Where MemberRegisterID=@ID
Delete From Register_Invoice Where RegisterID=@ID And Kind=1
Delete From Register_MemberRegister Where ID=@ID", pl);
        }

        /// <summary>
        /// 一条报名，带所报培训的住宿设置（IsShowHotel、HotelDateModify、IsHotelFeeUnion）、标题与显示设置，
        /// 以及所报班次（tid）与其培训起止日期
        /// </summary>
        public DataTable GetMemberRigister(long memberRegisterId)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", memberRegisterId);
            DataTable dt = new DataTable();
            // The subquery picks the class link with the smallest ID, so a registration with
            // several classes still yields one row, whose tid and training dates come from its
            // first class; left joins keep the registration when no resource or class is found.
            DataSource.Query(@"Select A.*,W.Title,W.IsShowHotel,W.HotelDateModify,W.IsHotelFeeUnion,W.IsShowInvoice,W.IsShowFileAttach,W.IsShowCerMailAddr,W.CooperateList,
 C.TrainingClassID As tid,B.TrainingBeginDate,B.TrainingEndDate
From Register_MemberRegister A Left Join WEB_Resource W On A.ResourceID=W.ID
Left Join Register_MemberRegisterTrainingClass C On C.ID=(Select Min(T.ID) From Register_MemberRegisterTrainingClass T Where T.MemberRegisterID=A.ID)
Left Join Register_TrainingClass B On B.ID=C.TrainingClassID Where A.ID=@ID", pl, dt);
            return dt;
        }

        /// <summary>会员最近一次的报名（联系人、证书与发票寄送信息），条件以别名 a 引用 Register_MemberRegister</summary>
        public DataTable GetOldRigister(string where)
        {
            DataTable dt = new DataTable();
            // where is appended as-is after "Where 1=1", must start with And and use alias a;
            // RegisterDate then ID ordering picks the latest, with ID breaking ties.
            DataSource.Query("Select Top 1 a.* From Register_MemberRegister a Where 1=1 " + where + " Order By a.RegisterDate Desc,a.ID Desc", dt);
            return dt;
        }

        /// <summary>报名是否属于当前登录会员</summary>
        public bool IsMyTrainingClass(long memberRegisterId)
        {
            HttpContext ctx = HttpContext.Current;
            // A missing context or session gives null, which fails the check that follows.
            string member = ctx == null || ctx.Session == null ? null : PublicFuction.CNullToStr(ctx.Session["WEBUserID"]);
            // IDs below 1 are rejected without a query.
            if (string.IsNullOrEmpty(member) || memberRegisterId < 1) return false;
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", memberRegisterId);
            // Both the registration ID and the session member must agree for a row to come back.
            pl.addParameter("@MemberID", PublicFuction.CNullToInt64(member));
            DataTable dt = new DataTable();
            DataSource.Query("Select ID From Register_MemberRegister Where ID=@ID And MemberID=@MemberID", pl, dt);
            return dt.Rows.Count > 0;
        }

        /// <summary>报名的学员：TrainingStuID、StudentNo（考号）、QRCodeImageName 与人员资料（姓名、单位、身份证、手机）</summary>
        public DataTable QueryByMemberRegisterID(string memberRegisterId)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", PublicFuction.CNullToInt64(memberRegisterId));
            DataTable dt = new DataTable();
            // JobTitleName prefers the free-text OtherJobTitle and otherwise looks up JobTitle
            // under parameter type 10400501. Price is Balance divided by Amount of the class link
            // (Balance 900, Amount 3 gives 300), falling back to the class's own Price when Amount
            // is NULL or 0, which also avoids dividing by zero.
            DataSource.Query(@"Select T.ID As TrainingStuID,T.StudentNo,T.QRCodeImageName,T.Is_Hotel,P.MemberName,P.WorkCompany,P.CardID,P.Mobile,B.TrainingClassName,
 P.Sex,Case When IsNull(P.OtherJobTitle,'')<>'' Then P.OtherJobTitle Else (Select Top 1 J.ParamValueName From System_ParamValue J Where J.ParamTypeID=10400501 And J.ParamValueID=P.JobTitle Order By J.ID) End As JobTitleName,P.Phone,P.Email,P.District,P.OfficeProjectName,P.OfficeProjectAddress,
 P.TaxRegistNo,P.TaxRegistBankAccount,P.TaxRegistBank,P.EntPhone,P.EntAddress,M.InDate,M.OutDate,M.IsHotel,M.IsMeal,
 Case When IsNull(C.Amount,0)>0 Then C.Balance/C.Amount Else B.Price End As Price
From Register_TrainingClassStudent T Left Join Register_Member P On T.MemberID=P.ID Left Join Register_MemberRegister M On T.MemberRegisterID=M.ID
Left Join Register_MemberRegisterTrainingClass C On T.MemberRegisterTrainingClassID=C.ID Left Join Register_TrainingClass B On C.TrainingClassID=B.ID
Where T.MemberRegisterID=@ID Order By T.ID", pl, dt);
            return dt;
        }

        /// <summary>报到通知的内容（HTML）：报名号、所报班次与每位学员的二维码（QCodeImg/图片名）</summary>
        public string GetPrintContent2(string memberRegisterId)
        {
            // An unknown or unconvertible ID gives an empty table and so an empty string rather
            // than a partial notice.
            DataTable reg = GetMemberRigister(PublicFuction.CNullToInt64(memberRegisterId));
            if (reg.Rows.Count == 0) return string.Empty;
            DataRow r = reg.Rows[0];
            StringBuilder sb = new StringBuilder();
            // Stored text is HTML-encoded before it goes into the markup.
            sb.Append("<h2>" + HttpUtility.HtmlEncode(PublicFuction.CNullToStr(r["Title"])) + "</h2>");
            sb.Append("<p>报名号：" + HttpUtility.HtmlEncode(PublicFuction.CNullToStr(r["RegisterID"])) + "　报名时间：" + PublicFuction.CNullToDate(r["RegisterDate"], "yyyy-MM-dd HH:mm") + "</p>");
            sb.Append("<table class=\"gridlist\"><tr><th>班次</th><th>姓名</th><th>单位</th><th>手机</th><th>考号</th><th>二维码</th></tr>");
            // The student query takes the same string ID, and each student becomes one table row
            // in Register_TrainingClassStudent.ID order.
            foreach (DataRow s in QueryByMemberRegisterID(memberRegisterId).Rows)
            {
                // An empty image name leaves the QR cell blank; otherwise the name is
                // attribute-encoded under the relative QCodeImg folder.
                string img = PublicFuction.CNullToStr(s["QRCodeImageName"]);
                sb.Append("<tr><td>" + HttpUtility.HtmlEncode(PublicFuction.CNullToStr(s["TrainingClassName"])) + "</td><td>" + HttpUtility.HtmlEncode(PublicFuction.CNullToStr(s["MemberName"])) +
                    "</td><td>" + HttpUtility.HtmlEncode(PublicFuction.CNullToStr(s["WorkCompany"])) + "</td><td>" + HttpUtility.HtmlEncode(PublicFuction.CNullToStr(s["Mobile"])) +
                    "</td><td>" + HttpUtility.HtmlEncode(PublicFuction.CNullToStr(s["StudentNo"])) + "</td><td>" +
                    (img.Length > 0 ? "<img src=\"QCodeImg/" + HttpUtility.HtmlAttributeEncode(img) + "\" />" : string.Empty) + "</td></tr>");
            }
            sb.Append("</table>");
            return sb.ToString();
        }
        /// <summary>当前登录会员（Session["WEBUserID"]）是否已缴纳本年度会费（Register_CompanyMemberFee.Status 1）</summary>
        public bool IsPay()
        {
            HttpContext ctx = HttpContext.Current;
            // A missing context or session, or a non-positive member ID, returns false without a
            // query.
            long memberID = ctx == null || ctx.Session == null ? 0 : PublicFuction.CNullToInt64(ctx.Session["WEBUserID"]);
            if (memberID <= 0) return false;
            ParameterList pl = new ParameterList();
            pl.addParameter("@MemberID", memberID);
            // The fee year is the server's current calendar year, so a fee recorded only for the
            // previous year no longer counts once the year changes.
            pl.addParameter("@FeeYear", System.DateTime.Now.Year);
            DataTable dt = new DataTable();
            DataSource.Query("Select Count(1) From Register_CompanyMemberFee Where MemberID=@MemberID And FeeYear=@FeeYear And Status=1", pl, dt);
            return dt.Rows.Count > 0 && PublicFuction.CNullToInt(dt.Rows[0][0]) > 0;
        }

        /// <summary>
        /// 信息的报名设置：B 为 WEB_Resource（条件以 B 引用），WarmTips 温馨提示（Register_ReportPrintMap 中有的优先），
        /// PayModeShow 各缴费方式是否显示（每位一个方式，1 显示）
        /// </summary>
        public DataTable GetReportPrintMap(string where)
        {
            DataTable dt = new DataTable();
            // The map joins on B.ResourceID, not B.ID; without a map row WarmTips falls back to
            // the resource's own, IsAddTax to 0 and PayModeShow to '11110000', which shows the
            // first four pay modes and hides the last four.
            DataSource.Query(@"Select B.ID As ResourceID,IsNull(A.WarmTips,B.WarmTips) As WarmTips,IsNull(A.PayModeShow,'11110000') As PayModeShow,IsNull(A.IsAddTax,0) As IsAddTax
From WEB_Resource B Left Join Register_ReportPrintMap A On A.ResourceId=B.ResourceID Where 1=1 " + where, dt);
            return dt;
        }
    }
}
