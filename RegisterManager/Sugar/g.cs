namespace Sugar
{
    /// <summary>
    /// 两个值的组合，用于返回结果（如 返回码 与 提示）
    /// </summary>
    public class g<T1, T2>
    {
        public T1 Item1 { get; set; }
        public T2 Item2 { get; set; }

        public g(T1 item1, T2 item2)
        {
            Item1 = item1;
            Item2 = item2;
        }
    }
}
