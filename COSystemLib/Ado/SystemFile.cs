using System;
using System.Collections;
using System.Data;
using System.Text;
using System.Web;
using COSystemLib.Base;

namespace COSystemLib.Ado
{
    /// <summary>
    /// 系统附件（System_File：FileID 附件组号，一组可有多个文件；FileName 文件名，URL 相对文件存放路径的地址）
    /// </summary>
    public class SystemFile
    {
        /// <summary>新的附件组号</summary>
        public long getFileId()
        {
            DataTable dt = new DataTable();
            DataSource.Query("Select IsNull(Max(FileID),0)+1 From System_File", dt);
            long id = dt.Rows.Count > 0 ? PublicFuction.CNullToInt64(dt.Rows[0][0]) : 1;
            return Math.Max(id, 1);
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

        /// <summary>一组附件的全部文件</summary>
        public DataTable QueryFile(long fileId)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@FileID", fileId);
            DataTable dt = new DataTable();
            DataSource.Query("Select * From System_File Where FileID=@FileID And FileID>0 Order By ID", pl, dt);
            return dt;
        }

        /// <summary>附件列表（只看）：每个文件一个下载链接</summary>
        public string GetEditListNewView(long fileId)
        {
            return FileList(fileId, false);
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
    }
}
