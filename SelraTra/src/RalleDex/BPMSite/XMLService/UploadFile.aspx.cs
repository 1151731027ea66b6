/*
 * Handles a posted file upload. It takes the target file ID from the FileID request value, or asks
 * SystemFile for a new one when that value is absent. It passes that ID, plus OrderNo when one is
 * given, to FileUoload. It answers with status 200 and the file ID in the body, or with status
 * 500. Every path ends in Response.End, so nothing else is written to the response after this
 * handler.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using COSystemLib.Ado;
using COSystemLib.Base;
using COSystemLib.Log;
using COSystemLib.Tools;

namespace RalleDex.BPMSite.XMLService
{
    public partial class UploadFile :global::SelraTra.Common.BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                long FileID = Request["FileID"] != null ? PublicFuction.CNullToInt64(Request["FileID"]) : new SystemFile().getFileId();
                int OrderNo =PublicFuction.CNullToInt(Request["OrderNo"]);
                COSystemLib.Tools.FileUoload fu = new COSystemLib.Tools.FileUoload();
                long nFile = 0;
                // A positive OrderNo selects the two-argument upload. Zero or a negative value
                // uses the one-argument upload.
                if (OrderNo > 0)
                    nFile = fu.Uoload(FileID, OrderNo);
                else
                    nFile = fu.Uoload(FileID);
                if (nFile >= 0 || FileID == nFile)
                {

                    Response.StatusCode = 200;
                    // The body holds the file ID that was used, so a caller that sent no FileID
                    // learns the ID that SystemFile allocated.
                    Response.Write(FileID.ToString());
                    new ServiceLogger().LogMessage("上传成功");
                }
                else
                {
                    Response.StatusCode = 500;
                    new ServiceLogger().LogMessage("上传失败");
                }
            }
            catch (Exception ex)
            {
                Response.StatusCode = 500;
                // The failure is recorded both in the operation log and in the service logger, and
                // the client only receives a generic text.
                new SystemOperationLog().add(string.Format("上传失败！{0}", ex.Message));
                new ServiceLogger().LogException("UploadFile.aspx上传失败", ex);
                Response.Write("An error occured");
            }
            finally
            {
                // Response.End runs after both the success branch and the error branch, so the
                // page markup is never rendered.
                Response.End();
            }
        }
    }
}
