using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Text;
using System.Web;
using COSystemLib.Base;

namespace COSystemLib.Ado
{
    /// <summary>
    /// 系统文件（System_File：ID 文件号，FileID 一组文件的编号，FileName 文件名，URL 地址，FileSize 大小）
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

        /// <summary>登记一个文件（字段：CreateUserID, FileID, FileName, URL, DateTime, FileSize）</summary>
        public ReturnCode Add(Hashtable fields)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@CreateUserID", PublicFuction.CNullToInt64(fields["CreateUserID"]));
            pl.addParameter("@FileID", PublicFuction.CNullToInt64(fields["FileID"]));
            pl.addParameter("@FileName", PublicFuction.CNullToStr(fields["FileName"]));
            pl.addParameter("@URL", PublicFuction.CNullToStr(fields["URL"]));
            pl.addParameter("@DateTime", SqlDbType.DateTime, 8, PublicFuction.CNullToDate(fields["DateTime"]));
            pl.addParameter("@FileSize", PublicFuction.CNullToInt64(fields["FileSize"]));
            return DataSource.Execute("Insert Into System_File (CreateUserID,FileID,FileName,URL,DateTime,FileSize) Values (@CreateUserID,@FileID,@FileName,@URL,@DateTime,@FileSize)", pl);
        }

        /// <summary>文件组（FileID）中是否已有文件</summary>
        public bool IfExistFile(string fileID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@FileID", PublicFuction.CNullToInt64(fileID));
            DataTable dt = new DataTable();
            DataSource.Query("Select Count(1) From System_File Where FileID=@FileID", pl, dt);
            return dt.Rows.Count > 0 && PublicFuction.CNullToInt(dt.Rows[0][0]) > 0;
        }

        /// <summary>取一组文件（FileID），按上传先后排序</summary>
        public DataTable QueryFile(long fileID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@FileID", SqlDbType.BigInt, 8, fileID);
            DataTable dt = new DataTable();
            DataSource.Query("Select * From System_File with(nolock) Where FileID=@FileID Order By ID", pl, dt);
            return dt;
        }

        /// <summary>取一组文件（FileID）的记录（URL 为相对附件存放路径的地址）</summary>
        public DataTable QueryFileByFileID(long fileID)
        {
            return QueryFile(fileID);
        }

        /// <summary>删除一组文件（FileID）：记录与附件存放路径（参数 2010）下的文件</summary>
        public ReturnCode Del(long fileID)
        {
            DataTable files = QueryFile(fileID);
            ParameterList pl = new ParameterList();
            pl.addParameter("@FileID", SqlDbType.BigInt, 8, fileID);
            ReturnCode rc = DataSource.Execute("Delete From System_File Where FileID=@FileID", pl);
            if (rc.Code != ReturnCode.Success || files.Rows.Count == 0) return rc;
            DataTable root = new SystemParamValue().SelectFilePath(2010);
            if (root.Rows.Count == 0) return rc;
            foreach (DataRow dr in files.Rows)
            {
                string path = PublicFuction.CNullToStr(root.Rows[0][0]) + PublicFuction.CNullToStr(dr["URL"]).TrimStart('/', '\\');
                if (File.Exists(path)) File.Delete(path);
            }
            return rc;
        }

        /// <summary>一组文件的下载列表（HTML），链接到下载页，文件号加密</summary>
        public string GetDownFileList(long fileID)
        {
            DataTable dt = QueryFile(fileID);
            string appPath = HttpContext.Current == null || HttpContext.Current.Request.ApplicationPath == "/" ? "" : HttpContext.Current.Request.ApplicationPath;
            StringBuilder sb = new StringBuilder();
            foreach (DataRow dr in dt.Rows)
            {
                string fileName = PublicFuction.CNullToStr(dr["FileName"]);
                sb.Append("<div><a class=\"File\" target=\"_blank\" href=\"" + appPath + "/SystemManager/system/downFile.aspx?ID="
                    + HttpUtility.UrlEncode(PublicFuction.Encrypt(PublicFuction.CNullToStr(dr["ID"]))) + "\">");
                sb.Append("<span style=\"background-image:url(" + appPath + "/images/file/" + GetFileType(fileName) + ");\"></span>");
                sb.Append(HttpUtility.HtmlEncode(fileName) + "(" + GetFileSize(PublicFuction.CNullToInt64(dr["FileSize"])) + ")</a></div>");
            }
            return sb.ToString();
        }

        /// <summary>按扩展名取文件类型图标名，如 doc.gif；未知类型为 file.gif</summary>
        public string GetFileType(string fileName)
        {
            string ext = Path.GetExtension(fileName ?? string.Empty).TrimStart('.').ToLower();
            switch (ext)
            {
                case "doc": case "docx": return "doc.gif";
                case "xls": case "xlsx": return "xls.gif";
                case "ppt": case "pptx": return "ppt.gif";
                case "pdf": return "pdf.gif";
                case "txt": return "txt.gif";
                case "rar": case "zip": case "7z": return "rar.gif";
                case "jpg": case "jpeg": case "gif": case "png": case "bmp": return "img.gif";
                default: return "file.gif";
            }
        }

        /// <summary>文件大小的显示文字：B、KB、MB</summary>
        public string GetFileSize(long size)
        {
            if (size < 1024) return size + "B";
            if (size < 1024 * 1024) return Math.Round(size / 1024.0, 2) + "KB";
            return Math.Round(size / 1024.0 / 1024.0, 2) + "MB";
        }

        /// <summary>附件列表（只看）：每个文件一个下载链接</summary>
        public string GetEditListNewView(long fileId)
        {
            return FileList(fileId, false);
        }

        /// <summary>附件列表（可编辑），旧页面所用的名字</summary>
        public string GetEditList(long fileId)
        {
            return FileList(fileId, true);
        }

        /// <summary>附件列表（可编辑）：每个文件一个下载链接和一个删除链接</summary>
        public string GetEditListNew(long fileId)
        {
            return FileList(fileId, true);
        }

        private string FileList(long fileId, bool canDelete)
        {
            StringBuilder sb = new StringBuilder();
            foreach (DataRow dr in QueryFile(fileId).Rows)
            {
                sb.AppendFormat("<li id='file_{0}'><a href='/OfficeManagement/SystemManager/system/download.aspx?ID={0}' target='_blank'>{1}</a>",
                    dr["ID"], HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["FileName"])));
                if (canDelete)
                    sb.AppendFormat("&nbsp;<a href='javascript:void(0);' class='delFile' data-id='{0}'>删除</a>", dr["ID"]);
                sb.Append("</li>");
            }
            return sb.Length == 0 ? string.Empty : "<ul>" + sb + "</ul>";
        }

        /// <summary>一个文件（System_File.ID）</summary>
        public DataTable getFile(long id)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.BigInt, 8, id);
            DataTable dt = new DataTable();
            DataSource.Query("Select * From System_File with(nolock) Where ID=@ID", pl, dt);
            return dt;
        }

        /// <summary>按条件（以 And 开头）取文件，新登记的在前</summary>
        public DataTable QueryDesc(string where)
        {
            DataTable dt = new DataTable();
            DataSource.Query("Select * From System_File with(nolock) Where 1=1 " + where + " Order By ID Desc", dt);
            return dt;
        }

        /// <summary>
        /// 文件信息：URL 为相对保存目录的地址，SavePath 为保存目录（记录的 FilePath，没有时为附件存放路径，参数 2010），
        /// OSS 为存在对象存储（BucketName 桶）中
        /// </summary>
        public class FileInfo
        {
            public long ID;
            public long FileID;
            public string FileName = string.Empty;
            public string URL = string.Empty;
            public string SavePath = string.Empty;
            public long FileSize;
            public bool OSS;
            public string BucketName = string.Empty;
        }

        /// <summary>由 System_File 的一行取文件信息</summary>
        public static FileInfo GetFileInfo(DataRow dr)
        {
            FileInfo fi = new FileInfo();
            fi.ID = PublicFuction.CNullToInt64(dr["ID"]);
            fi.FileID = PublicFuction.CNullToInt64(dr["FileID"]);
            fi.FileName = PublicFuction.CNullToStr(dr["FileName"]);
            fi.URL = PublicFuction.CNullToStr(dr["URL"]).TrimStart('/', '\\');
            fi.FileSize = PublicFuction.CNullToInt64(dr["FileSize"]);
            fi.SavePath = dr.Table.Columns.Contains("FilePath") ? PublicFuction.CNullToStr(dr["FilePath"]) : string.Empty;
            if (fi.SavePath.Length == 0)
            {
                DataTable root = new SystemParamValue().SelectFilePath(2010);
                if (root.Rows.Count > 0) fi.SavePath = PublicFuction.CNullToStr(root.Rows[0][0]);
            }
            fi.BucketName = dr.Table.Columns.Contains("BucketName") ? PublicFuction.CNullToStr(dr["BucketName"]) : string.Empty;
            fi.OSS = fi.BucketName.Length > 0;
            return fi;
        }
    }
}
