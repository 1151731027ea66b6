/*
 * Keeps the attachment count of official documents in step with their attachment file group.
 */
using System.Data;
using COSystemLib;
using COSystemLib.Base;

namespace AdministrationLib.Document
{
    /// <summary>
    /// 公文（Administration_Document）：FileID 为其附件组，FileNum 为附件数
    /// </summary>
    public class Document
    {
        /// <summary>附件增删后重算用附件组 fileID 的公文的附件数</summary>
        public ReturnCode SetFileNum(long fileID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@FileID", SqlDbType.BigInt, 8, fileID);
            // Every document that shares this FileID gets the current number of files in the
            // group, which is 0 once all files are deleted.
            return DataSource.Execute("Update Administration_Document Set FileNum=(Select Count(1) From System_File Where FileID=@FileID) Where FileID=@FileID", pl);
        }
    }
}
