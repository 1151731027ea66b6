using System;

namespace COSystemLib.Base
{
    /// <summary>
    /// 页面 ajax 应答的两个值（如返回码与编号），序列化为 {"Code":..,"Data":..}
    /// </summary>
    [Serializable]
    public class h<T1, T2>
    {
        public T1 Code { get; set; }
        public T2 Data { get; set; }

        public h(T1 code, T2 data)
        {
            Code = code;
            Data = data;
        }
    }
}
