using System.Data;
using COSystemLib.Base;

namespace COSystemLib.Ado
{
    /// <summary>
    /// 附件（System_File：FileID 为一组附件的编号）
    /// </summary>
    public class SystemFile
    {
        /// <summary>取一个新的附件组编号</summary>
        public long getFileId()
        {
            DataTable dt = new DataTable();
            DataSource.Query("Select IsNull(Max(FileID),0)+1 From System_File", null, dt);
            return dt.Rows.Count > 0 ? PublicFuction.CNullToInt64(dt.Rows[0][0]) : 1;
        }
    }
}
