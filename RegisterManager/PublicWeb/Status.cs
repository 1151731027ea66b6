/*
 * Groups the enums used by the member centre. Their numeric values are what gets stored and
 * compared, so renumbering them changes meaning.
 */
namespace PublicWeb
{
    /// <summary>
    /// 会员中心用到的状态与类型
    /// </summary>
    public class Status
    {
        /// <summary>会员开启的业务（Register_Member.MemberServices 中的位，从 1 起；2 数据填报、3 资料订购）</summary>
        public enum ServiceType
        {
            /// <summary>
            /// These values are bit positions counted from 1, not flag masks; for example, Material
            /// is position 3.
            /// </summary>
            Meeting = 1,
            Reporting = 2,
            Material = 3,
            TrainReg = 4,
            Activity = 5
        }

        /// <summary>付费方式</summary>
        public enum PayMode
        {
            Free = 0,
            Pay = 1
        }

        /// <summary>是否购买资料</summary>
        public enum BuyBook
        {
            NotBuy = 0,
            Buy = 1
        }

        /// <summary>资料领取方式</summary>
        public enum ReceiveBookWay
        {
            SelfExtract = 0,
            Post = 1
        }

        /// <summary>发票领取方式</summary>
        public enum ReceiveReceiptWay
        {
            SelfExtract = 0,
            Post = 1
        }
    }
}
