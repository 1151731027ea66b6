/*
 * Sends one stored file as an attachment, chosen by the ID query string. Page_Load passes only
 * positive IDs to GetFile. GetFile needs exactly one row from Resource.Down and, when IsPay is
 * false, refuses files whose resource record has one particular KindId. GoDown then finds the
 * physical file. If the plain file is missing, it decrypts an .enf/.key pair into a temporary
 * copy, streams that copy and deletes it.
 */
using System;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Data;
using System.Web;
using System.Text;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.IO;

namespace SelraTra.Common {
    public partial class down :System.Web.UI.Page {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected void Page_Load(object sender, EventArgs e) {

            // A missing ID becomes -1, and IDs of 0 or below skip GetFile, so the page renders
            // normally.
            Int64 ID = Request.QueryString["ID"] != null ? COSystemLib.Base.PublicFuction.CNullToInt64(Request.QueryString["ID"]) : -1;
            if (ID > 0)
                GetFile(ID);
        }
        private void GetFile(Int64 ID) {
            RegisterManagerLib.Resource res = new RegisterManagerLib.Resource();
            DataTable dt = res.Down(ID);
            // Both zero rows and several rows end in the not-found message.
            if (dt.Rows.Count == 1) {
                //检查是否已缴纳续费
                if (new RegisterManagerLib.MemberRegister().IsPay() == false) {
                    // Looks up the resource record by this download row's FileID only to read its
                    // KindId; the payment block applies to that single kind.
                    DataTable dtResource = new RegisterManagerLib.Resource().Query(" And A.FileID=" + dt.Rows[0]["FileID"].ToString() + " ");
                    if (dtResource.Rows.Count > 0 && dtResource.Rows[0]["KindId"].ToString().Equals("106030")) {
                        COSystemLib.Base.PublicFuction.PopMsg("您还没有权限下载该附件,需经付款确认后才可下载!");
                        return;
                    }
                }
                GoDown(dt.Rows[0]);
            } else
                COSystemLib.Base.PublicFuction.PopMsg("找不到要下载的文件");
        }

        private void GoDown(DataRow dr) {

            //分文件路径处理
            String toDown = Server.MapPath((dr["SavePath"].ToString().Equals(string.Empty) ? "~\\" : dr["SavePath"].ToString()) + dr["URL"].ToString());
            String FileName = dr["FileName"].ToString();
            bool isDown = false, isDelete = false;
            if (File.Exists(toDown))
                isDown = true;

            if (!isDown)
                if (File.Exists(toDown + ".enf") && File.Exists(toDown + ".key")) {
                    new COSystemLib.Tools.FileUoload().DecryptFile(toDown + ".enf", toDown + ".key", toDown);
                    isDown = true;
                    isDelete = true;
                }
            if (!isDown) {
                COSystemLib.Base.PublicFuction.PopMsg("您要打开的文件遭破坏或不存在！");
                return;
            } else {
                FileStream fs = new FileStream(toDown, FileMode.Open);
                long FileSize = fs.Length;
                this.Context.Response.AddHeader("Connection", "Keep-Alive");
                this.Context.Response.ContentType = "application/octet-stream";
                this.Context.Response.AddHeader("Content-Disposition", "attachment;filename=" + System.Web.HttpUtility.UrlEncode(FileName, System.Text.Encoding.UTF8));
                this.Context.Response.AddHeader("Content-Length", FileSize.ToString());
                byte[] buffer = new byte[FileSize];
                fs.Read(buffer, 0, (int)FileSize);
                this.Context.Response.BinaryWrite(buffer);
                fs.Close();
                // The delete must come before Response.End, which aborts the request thread, so
                // code placed after it would not run.
                if (isDelete) File.Delete(toDown);
                this.Context.Response.End();
            }
        }
    }
}
