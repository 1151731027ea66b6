/*
 * Manages attachment records in System_File, where one FileID groups several files, and their
 * copies on disk under the folder held in parameter type 2010. getFileId issues new group numbers.
 * Files are registered by Add or moved into a group from the session by SetFileID. Readers fetch a
 * group through QueryFile or the Query/QueryDesc/getFile family, and the latter also fills
 * SavePath for local files. HTML builders turn a group into download or editable lists whose links
 * carry the encrypted row ID to downFile.aspx. Deletions either remove records only or records
 * plus disk files.
 */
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
        /// <summary>各数据库已发出的最大附件组编号</summary>
        private static readonly System.Collections.Generic.Dictionary<string, long> lastFileIds = new System.Collections.Generic.Dictionary<string, long>();

        /// <summary>取一个新的附件组编号；已发出的编号不再发出（一次保存里几个附件组各取一个，登记文件前也不重复）</summary>
        public long getFileId()
        {
            DataTable dt = new DataTable();
            // Max+1 alone would give the same number to two callers who ask before either
            // registers a file. The value is therefore raised past the last number this process
            // handed out.
            DataSource.Query("Select IsNull(Max(FileID),0)+1 From System_File", null, dt);
            long id = dt.Rows.Count > 0 ? PublicFuction.CNullToInt64(dt.Rows[0][0]) : 1;
            string db = SysConfig.ConnectionString ?? string.Empty;
            lock (lastFileIds)
            {
                long last;
                // Example: the table's maximum is 7, so the query gives 8. If 8 was already
                // issued, id becomes 9 and 9 is stored. Only numbers issued by this process are
                // remembered here.
                if (lastFileIds.TryGetValue(db, out last) && id <= last) id = last + 1;
                lastFileIds[db] = id;
            }
            return id;
        }

        /// <summary>登记一个文件（字段：CreateUserID, FileID, FileName, URL, DateTime, FileSize，可有 OrderNo：组内位置，登记时替换该位置原有的记录）</summary>
        public ReturnCode Add(Hashtable fields)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@CreateUserID", PublicFuction.CNullToInt64(fields["CreateUserID"]));
            pl.addParameter("@FileID", PublicFuction.CNullToInt64(fields["FileID"]));
            pl.addParameter("@FileName", PublicFuction.CNullToStr(fields["FileName"]));
            pl.addParameter("@URL", PublicFuction.CNullToStr(fields["URL"]));
            pl.addParameter("@DateTime", SqlDbType.DateTime, 8, PublicFuction.CNullToDate(fields["DateTime"]));
            pl.addParameter("@FileSize", PublicFuction.CNullToInt64(fields["FileSize"]));
            pl.addParameter("@OrderNo", PublicFuction.CNullToInt(fields["OrderNo"]));
            // With a positive OrderNo the delete and insert run as one batch, replacing whatever
            // file held that slot in the group. Zero or less only inserts.
            return DataSource.Execute(@"If @OrderNo>0 Delete From System_File Where FileID=@FileID And OrderNo=@OrderNo;
                Insert Into System_File (CreateUserID,FileID,FileName,URL,DateTime,FileSize,OrderNo) Values (@CreateUserID,@FileID,@FileName,@URL,@DateTime,@FileSize,@OrderNo)", pl);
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
            // Returns all columns, so callers can read ID, FileName, URL, FileSize and any other
            // stored fields.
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
            // The rows are read before the delete because their URLs are needed afterwards to
            // locate the disk files.
            DataTable files = QueryFile(fileID);
            ParameterList pl = new ParameterList();
            pl.addParameter("@FileID", SqlDbType.BigInt, 8, fileID);
            ReturnCode rc = DataSource.Execute("Delete From System_File Where FileID=@FileID", pl);
            // Disk files are touched only after the record delete succeeds. An empty group returns
            // straight away.
            if (rc.Code != ReturnCode.Success || files.Rows.Count == 0) return rc;
            DataTable root = new SystemParamValue().SelectFilePath(2010);
            // Without a path parameter the records are gone but the files stay on disk.
            if (root.Rows.Count == 0) return rc;
            foreach (DataRow dr in files.Rows)
            {
                // SelectFilePath ends the root with a separator and leading slashes are trimmed
                // from URL, so the two join cleanly: root "D:\Up\" with URL "/docs/a.doc" gives
                // "D:\Up\docs/a.doc".
                string path = PublicFuction.CNullToStr(root.Rows[0][0]) + PublicFuction.CNullToStr(dr["URL"]).TrimStart('/', '\\');
                // Files already missing are skipped, so the result is always the record delete's
                // ReturnCode.
                if (File.Exists(path)) File.Delete(path);
            }
            return rc;
        }

        /// <summary>一组文件的下载列表（HTML），链接到下载页，文件号加密</summary>
        public string GetDownFileList(long fileID)
        {
            DataTable dt = QueryFile(fileID);
            // Outside a request, or when the site runs at "/", links start at the root. Under a
            // virtual directory such as "/app", that prefix is added.
            string appPath = HttpContext.Current == null || HttpContext.Current.Request.ApplicationPath == "/" ? "" : HttpContext.Current.Request.ApplicationPath;
            StringBuilder sb = new StringBuilder();
            foreach (DataRow dr in dt.Rows)
            {
                string fileName = PublicFuction.CNullToStr(dr["FileName"]);
                sb.Append("<div><a class=\"File\" target=\"_blank\" href=\"" + appPath + "/SystemManager/system/downFile.aspx?ID="
                    + HttpUtility.UrlEncode(PublicFuction.Encrypt(PublicFuction.CNullToStr(dr["ID"]))) + "\">");
                // The icon name comes from GetFileType, so unknown extensions show file.gif.
                sb.Append("<span style=\"background-image:url(" + appPath + "/images/file/" + GetFileType(fileName) + ");\"></span>");
                // The name is HTML-encoded so characters like < or & in a file name cannot break
                // the markup.
                sb.Append(HttpUtility.HtmlEncode(fileName) + "(" + GetFileSize(PublicFuction.CNullToInt64(dr["FileSize"])) + ")</a></div>");
            }
            return sb.ToString();
        }

        /// <summary>按扩展名取文件类型图标名，如 doc.gif；未知类型为 file.gif</summary>
        public string GetFileType(string fileName)
        {
            // GetExtension gives "" for a name without a dot, which falls to file.gif. Lowercasing
            // lets "Report.DOCX" map to doc.gif.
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
            // Thresholds use 1024. Examples: 500 → "500B", 1536 → "1.5KB", 3145728 → "3MB", each
            // rounded to two decimals.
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
            return FileList(QueryFile(fileId), canDelete);
        }

        /// <summary>
        /// Each row becomes an li with id file_{ID} and a download link carrying the encrypted ID.
        /// When canDelete is set, a delFile anchor is added whose data-id holds the plain ID for
        /// page script. Links here start at the site root without the application path.
        /// </summary>
        private string FileList(DataTable files, bool canDelete)
        {
            StringBuilder sb = new StringBuilder();
            foreach (DataRow dr in files.Rows)
            {
                sb.AppendFormat("<li id='file_{0}'><a href='/SystemManager/system/downFile.aspx?ID={2}' target='_blank'>{1}</a>",
                    dr["ID"], HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["FileName"])), HttpUtility.UrlEncode(PublicFuction.Encrypt(PublicFuction.CNullToStr(dr["ID"]))));
                if (canDelete)
                    sb.AppendFormat("&nbsp;<a href='javascript:void(0);' class='delFile' data-id='{0}'>删除</a>", dr["ID"]);
                sb.Append("</li>");
            }
            // An empty group gives an empty string rather than an empty ul.
            return sb.Length == 0 ? string.Empty : "<ul>" + sb + "</ul>";
        }
            #region 下载
        /// <summary>附件信息（OSS 为真时文件在 OSS 文件存储的 BucketName 中，对象名为 URL）</summary>
        public class FileInfo
        {
            public long ID { get; set; }
            public long FileID { get; set; }
            public string FileName { get; set; } = string.Empty;
            public string URL { get; set; } = string.Empty;
            public string SavePath { get; set; } = string.Empty;
            public long FileSize { get; set; }
            public bool OSS { get; set; }
            public string BucketName { get; set; } = string.Empty;
        }

        /// <summary>
        /// ID, FileID, FileName, URL and FileSize are read directly, so the row must have those
        /// columns. SavePath, OSS and BucketName are optional and default to empty or false. OSS is
        /// true only when its column holds 1.
        /// </summary>
        public static FileInfo GetFileInfo(DataRow row)
        {
            DataColumnCollection c = row.Table.Columns;
            return new FileInfo
            {
                ID = PublicFuction.CNullToInt64(row["ID"]),
                FileID = PublicFuction.CNullToInt64(row["FileID"]),
                FileName = PublicFuction.CNullToStr(row["FileName"]),
                URL = PublicFuction.CNullToStr(row["URL"]),
                SavePath = c.Contains("SavePath") ? PublicFuction.CNullToStr(row["SavePath"]) : string.Empty,
                FileSize = PublicFuction.CNullToInt64(row["FileSize"]),
                OSS = c.Contains("OSS") && PublicFuction.CNullToInt(row["OSS"]) == 1,
                BucketName = c.Contains("BucketName") ? PublicFuction.CNullToStr(row["BucketName"]) : string.Empty,
            };
        }

        /// <summary>按文件号（ID）取一个文件；存放目录为空的本地文件，SavePath 为附件存放路径（参数 2010）</summary>
        public DataTable getFile(long id)
        {
            // The condition is built from a long, so only a number enters the SQL text.
            return Query(" And ID=" + id);
        }

        /// <summary>按条件（以 " And " 开头）取文件，按上传先后排序</summary>
        public DataTable Query(string condition)
        {
            return Select(condition, "ID");
        }

        /// <summary>按条件取文件，最新的在前</summary>
        public DataTable QueryDesc(string condition)
        {
            return Select(condition, "ID Desc");
        }

        private DataTable Select(string condition, string order)
        {
            DataTable dt = new DataTable();
            // The condition is placed into the SQL as given, so it must start with " And " and use
            // System_File column names.
            DataSource.Query("Select * From System_File Where 1=1 " + condition + " Order By " + order, dt);
            DataTable root = null;
            foreach (DataRow dr in dt.Rows)
            {
                // Rows that carry their own SavePath, or whose URL starts with "http", are left
                // alone. Every other row gets the type-2010 folder.
                if (PublicFuction.CNullToStr(dr["SavePath"]).Length > 0 || PublicFuction.CNullToStr(dr["URL"]).StartsWith("http", StringComparison.OrdinalIgnoreCase)) continue;
                // The folder parameter is read once per call, and only if some row needs it. If
                // the parameter is missing, SavePath stays as stored.
                if (root == null) root = new SystemParamValue().SelectFilePath(2010);
                if (root.Rows.Count > 0) dr["SavePath"] = PublicFuction.CNullToStr(root.Rows[0][0]);
            }
            return dt;
        }

        /// <summary>下载时的文件名（UTF-8 编码）</summary>
        public static string GetDownloadFileName(string fileName)
        {
            // UrlEncode writes spaces as "+", which browsers keep in a saved file name, so "+" is
            // turned into "%20": "a b.pdf" becomes "a%20b.pdf".
            return HttpUtility.UrlEncode(fileName ?? string.Empty, Encoding.UTF8).Replace("+", "%20");
        }

        /// <summary>按扩展名取 ContentType</summary>
        public static string GetResponseContentType(string fileName)
        {
            // MimeMapping returns application/octet-stream for extensions it does not know.
            return MimeMapping.GetMimeMapping(fileName ?? string.Empty);
        }

        /// <summary>允许上传的最大请求长度（KB，httpRuntime maxRequestLength）</summary>
        public static int GetMaxRequestLength
        {
            get
            {
                System.Web.Configuration.HttpRuntimeSection section = System.Configuration.ConfigurationManager.GetSection("system.web/httpRuntime") as System.Web.Configuration.HttpRuntimeSection;
                // Falls back to 4096 KB when the section cannot be read.
                return section != null ? section.MaxRequestLength : 4096;
            }
        }

        /// <summary>删除一组文件的全部记录（文件留在磁盘上）</summary>
        public ReturnCode DelAll(long fileID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@FileID", SqlDbType.BigInt, 8, fileID);
            return DataSource.Execute("Delete From System_File Where FileID=@FileID", pl);
        }

        /// <summary>删除一个文件（按文件号 ID）的记录</summary>
        public ReturnCode del(long id)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.BigInt, 8, id);
            // Only the record goes. The disk file stays, as with DelAll.
            return DataSource.Execute("Delete From System_File Where ID=@ID", pl);
        }

        /// <summary>删除一组文件中名为 fileName 的文件记录</summary>
        public ReturnCode Del(string fileName, long fileID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@FileID", SqlDbType.BigInt, 8, fileID);
            pl.addParameter("@FileName", fileName ?? string.Empty);
            return DataSource.Execute("Delete From System_File Where FileID=@FileID And FileName=@FileName", pl);
        }

        /// <summary>把本次会话上传的文件（Session["UploadFileID"]，文件号列表）归入附件组 fileID</summary>
        public ReturnCode SetFileID(long fileID)
        {
            // The session holds the comma-separated row IDs saved at upload time. Without a
            // context or session this is treated as no uploads.
            string ids = HttpContext.Current == null || HttpContext.Current.Session == null ? null : PublicFuction.CNullToStr(HttpContext.Current.Session["UploadFileID"]);
            if (string.IsNullOrEmpty(ids)) return new ReturnCode(-1, "没有上传的文件");
            ParameterList pl = new ParameterList();
            pl.addParameter("@FileID", SqlDbType.BigInt, 8, fileID);
            string inList = "";
            foreach (string id in ids.Split(','))
                inList += (inList.Length > 0 ? "," : "") + PublicFuction.CNullToInt64(id);
            ReturnCode rc = DataSource.Execute("Update System_File Set FileID=@FileID Where ID In (" + inList + ")", pl);
            // The session list is cleared only on success, so after a failed update the same
            // uploads can be grouped again.
            if (rc.Code == ReturnCode.Success) HttpContext.Current.Session["UploadFileID"] = null;
            return rc;
        }

        /// <summary>一组文件的下载列表（HTML）</summary>
        public string GetDowloadList(long fileID)
        {
            return GetDownFileList(fileID);
        }

        /// <summary>按条件（以 " And " 开头）取文件的编辑列表（HTML，带删除链接）</summary>
        public string GetUploadList(string condition)
        {
            // Rows come through Query, so SavePath is filled, and the list includes delete links.
            return FileList(Query(condition), true);
        }
        #endregion
    }
}
