namespace COSystemLib
{
    /// <summary>
    /// 会员相关的公共枚举
    /// </summary>
    public static class EnumDefine
    {
        /// <summary>会员状态（Register_CompanyMember_Status.Status）</summary>
        public enum CompanyStatus
        {
            /// <summary>填写中</summary>
            Edit = 0,
            /// <summary>已提交待审核</summary>
            Submit = 1,
            /// <summary>退回修改</summary>
            Back = 2,
            /// <summary>审核通过待缴费</summary>
            Shwyssuccess = 3,
            /// <summary>审核中</summary>
            Check = 5,
            /// <summary>已入会</summary>
            Member = 6,
            /// <summary>已退会/作废</summary>
            Deleted = 7
        }

        /// <summary>状态操作类型</summary>
        public enum StatusOperType
        {
            /// <summary>提交</summary>
            Submit = 1
        }

        /// <summary>提交来源（Register_CompanyMember_Status.SubmitSource）</summary>
        public enum ReSubmitSource
        {
            /// <summary>会员中心提交</summary>
            MemberSubmit = 1,
            /// <summary>会员状态页提交</summary>
            ShanweiShowSubmit = 2
        }

        /// <summary>系统参数</summary>
        public enum SystemParam : long
        {
            /// <summary>会员有效期（月）</summary>
            MemberMonth = 10552501
        }

        /// <summary>协会类型（System_ParamValue 10403015）</summary>
        public enum RegType
        {
            /// <summary>服务类协会</summary>
            Service = 5,
            /// <summary>联谊会（会员类型取 105513）</summary>
            Organize = 3
        }
    }
}
