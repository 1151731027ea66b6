using System;

namespace COSystemLib.Base
{
    /// <summary>
    /// 实体类基类
    /// </summary>
    [Serializable]
    public abstract class NSEntityBase
    {
    }
}
