/*
 * Defines numeric codes stored in database columns: log categories for credit operation logs,
 * review states for credit projects as int constants, and the member service value passed when
 * data entry is enabled.
 */
namespace RegisterManager.Activity
{
    /// <summary>
    /// 诚信申报操作日志类别（CreditOperateLogs.LogType）
    /// </summary>
    public enum ProjectLogType
    {
        /// <summary>
        /// These numbers are stored in CreditOperateLogs.LogType, so existing members keep their
        /// values and a new category takes the next unused number.
        /// </summary>
        Add = 1,
        Forwarding = 2,
        InforIssue = 3,
        Report = 4,
        提交填报信息基本信息 = 5,
        上报信息_物业服务项目清单新增 = 6,
        上报信息_物业服务项目清单修改 = 7,
        上报信息_删除 = 8
    }

    /// <summary>
    /// 诚信申报项目状态（CreditProject.ReportingStatus、CreditReportingMain.ReportingStatus）
    /// </summary>
    public static class ProjectStatus
    {
        /// <summary>已上报待审核</summary>
        public const int Sending = 1;
        /// <summary>审核通过</summary>
        public const int Passed = 2;
        /// <summary>审核不通过</summary>
        public const int NoPass = 3;
        /// <summary>填报中，未上报</summary>
        public const int UnSending = 4;
    }

    /// <summary>
    /// 填报时为会员开通的业务（Register_Member.MemberServices 中的位，传给 Util.SetService）。
    /// 物业服务企业情况登记提交时开通的是 2 数据填报，与同一步骤的 PropertyServiceInfo、PropertyServiceBasicInfo 页相同
    /// </summary>
    public enum BFDEmumType
    {
        /// <summary>
        /// The single member carries the value 2, which is handed on as the service code.
        /// </summary>
        TrainIsSubmit = 2
    }
}
