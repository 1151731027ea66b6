using System.Data;
using COSystemLib.Base;

namespace COSystemLib.Ado
{
    /// <summary>
    /// 系统文件（System_File：FileID 文件号，FileName 文件名，URL 访问地址）
    /// </summary>
    public class SystemFile
    {
        /// <summary>取一个文件的记录</summary>
        public DataTable QueryFile(long fileId)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@FileID", fileId);
            DataTable dt = new DataTable();
            DataSource.Query("Select * From System_File Where FileID=@FileID", pl, dt);
            return dt;
        }
    }
}
