namespace NewSee.Sales
{
    /// <summary>
    /// 销售流程接口的返回格式
    /// </summary>
    public class SalesProcess
    {
        /// <summary>
        /// 一条返回消息：Code 为 1 表示成功，Result 为返回的数据，Msg 为出错信息
        /// </summary>
        public class ReturnMsg
        {
            public int Code;
            public object Result;
            public string Msg;
        }
    }
}
