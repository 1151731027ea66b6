using System.Data;
using System.IO;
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

        /// <summary>某附件组（FileID）下的文件</summary>
        public DataTable QueryFile(long fileID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@FileID", fileID);
            DataTable dt = new DataTable();
            DataSource.Query("Select * From System_File Where FileID=@FileID Order By ID", pl, dt);
            return dt;
        }

        /// <summary>按扩展名取文件图标名（/images/file/ 下）</summary>
        public string GetFileType(string fileName)
        {
            string ext = Path.GetExtension(fileName ?? "").TrimStart('.').ToLower();
            switch (ext)
            {
                case "doc": case "docx": return "doc.gif";
                case "xls": case "xlsx": return "xls.gif";
                case "ppt": case "pptx": return "ppt.gif";
                case "pdf": return "pdf.gif";
                case "rar": case "zip": case "7z": return "rar.gif";
                case "jpg": case "jpeg": case "png": case "gif": case "bmp": return "img.gif";
                case "txt": return "txt.gif";
                default: return "file.gif";
            }
        }

        /// <summary>文件大小（字节）转为 B/KB/MB 文字</summary>
        public string GetFileSize(long size)
        {
            if (size < 1024) return size + "B";
            if (size < 1024 * 1024) return (size / 1024.0).ToString("0.##") + "KB";
            return (size / 1024.0 / 1024.0).ToString("0.##") + "MB";
        }
    }
}
