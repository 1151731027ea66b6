namespace NewSee.Sales
{
    /// <summary>
    /// 对外接口的处理结果
    /// </summary>
    public class SalesProcess
    {
        /// <summary>接口返回：Code 1 成功，Msg 为出错信息，Result 为数据</summary>
        public class ReturnMsg
        {
            public int Code { get; set; }
            public string Msg { get; set; }
            public object Result { get; set; }
        }
    }
}
