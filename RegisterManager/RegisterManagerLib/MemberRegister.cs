using System.Data;
using COSystemLib;
using COSystemLib.Base;

namespace RegisterManagerLib
{
    /// <summary>
    /// 培训、会议报名人员
    /// </summary>
    public class MemberRegister
    {
        /// <summary>
        /// 是否享受会员优惠价：该身份证号的人员属于已入会（Status 6）的单位会员
        /// </summary>
        public bool HasDiscountPrice(string cardID)
        {
            if (string.IsNullOrEmpty(cardID) || cardID.Trim().Length == 0) return false;
            ParameterList pl = new ParameterList();
            pl.addParameter("@CardID", cardID.Trim());
            DataTable dt = new DataTable();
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
            pl.addParameter("@RegisterID", registerID ?? string.Empty);
            DataTable dt = new DataTable();
            DataSource.Query("Select Top 1 * From Register_QuestionUser Where RegisterID=@RegisterID Order By ID Desc", pl, dt);
            return dt.Rows.Count > 0 ? dt.Rows[0] : null;
        }
    }
}
