/*
 * An HTTP handler that sends a company or meeting attachment from the upload folder under a
 * generated file name. The first non-empty parameter among developId, CompanyMemberID and
 * RegisterID picks the source. The two company branches prefix the company name and use num (1 to
 * 4) to pick one attachment and its label. The meeting branch names the file from the registration
 * and member name. The result is then checked to lie inside the upload folder and written with a
 * content type taken from its extension.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Services;
using System.IO;
using System.Text;
using COSystemLib.Base;

namespace SelraTra.Common
{
    [WebService(Namespace = "http://tempuri.org/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    public class downloadfile : IHttpHandler
    {

        public void ProcessRequest(HttpContext context)
        {
            // Only one branch runs; when several parameters are given, the later ones are ignored.
            string developid = context.Request.QueryString["developId"];
            string fileName = null;//文件名称
            string file = null;//文件路径
            string CompanyMemberID = context.Request.QueryString["CompanyMemberID"];
            string RegisterID = context.Request.QueryString["RegisterID"];
            if (!string.IsNullOrEmpty(developid))
            {
                string num = context.Request.QueryString["num"];
                RegisterManager.Activity.CompanyDeveloperInfo developer = new RegisterManager.Activity.CompanyDeveloperInfo();
                DataTable dtDevelop = developer.GetCompanyDeveloperInfoById(developid);
                if (dtDevelop != null && dtDevelop.Rows != null && dtDevelop.Rows.Count > 0)
                {
                    DataRow row = dtDevelop.Rows[0];
                    // The name is the company name, an underscore and a label. The developer
                    // branch reads the stored path from the record column; an unknown num leaves
                    // file null.
                    fileName = PublicFuction.CNullToStr(row["CompanyName"]) + "_";
                    switch (num)
                    {
                        case "1":
                            fileName += "企业介绍材料";
                            file = PublicFuction.CNullToStr(row["CompanyInfoFile"]);
                            break;
                        case "2":
                            fileName += "企业服务满意度（率）调查测评报告";
                            file = PublicFuction.CNullToStr(row["SatisfiedFile"]);
                            break;
                        case "3":
                            fileName += "空白测评问卷";
                            file = PublicFuction.CNullToStr(row["BankFile"]);
                            break;
                        case "4":
                            fileName += "企业logo";
                            file = PublicFuction.CNullToStr(row["LogoFile"]);
                            break;
                        default:
                            break;
                    }
                }

            }
            else if (!string.IsNullOrEmpty(CompanyMemberID))
            {   //申请书中的下载
                string num = context.Request.QueryString["num"];
                RegisterManager.CompanyMember.CompanyMember company = new RegisterManager.CompanyMember.CompanyMember();
                DataTable dtDevelop = company.GetCompanyMemberByID(CompanyMemberID);
                if (dtDevelop != null && dtDevelop.Rows != null && dtDevelop.Rows.Count > 0)
                {
                    DataRow row = dtDevelop.Rows[0];
                    fileName = PublicFuction.CNullToStr(row["CompanyName"]) + "_";

                    switch (num)
                    {
                        case "1":
                            fileName += "企业介绍材料";
                            // The HttpRequest indexer searches query string, form, cookies and
                            // server variables, so here the path comes from the request itself,
                            // while the CompanyMember row only supplies the company name.
                            file = context.Request["CompanyInfoFile"];
                            break;
                        case "2":
                            fileName += "企业服务满意度（率）调查测评报告";
                            file = context.Request["SatisfiedFile"];
                            break;
                        case "3":
                            fileName += "空白测评问卷";
                            file = context.Request["BankFile"];
                            break;
                        case "4":
                            fileName += "企业logo";
                            file = context.Request["LogoFile"];
                            break;
                        default:
                            break;
                    }
                }
            }
            else if (!string.IsNullOrEmpty(RegisterID))
            {//会议中的下载
                RegisterManagerLib.Meeting_MemberRegister mmr = new RegisterManagerLib.Meeting_MemberRegister();
                DataTable dtMemberReg = mmr.GetMemberRigister(PublicFuction.CNullToInt64(RegisterID));
                if (dtMemberReg != null && dtMemberReg.Rows != null && dtMemberReg.Rows.Count > 0)
                {
                    // The name takes the form "(RegisterID)MemberName", and the path comes from
                    // the fileAttach column.
                    fileName = "(" + PublicFuction.CNullToStr(dtMemberReg.Rows[0]["RegisterID"]) + ")" + PublicFuction.CNullToStr(dtMemberReg.Rows[0]["MemberName"]);
                    file = PublicFuction.CNullToStr(dtMemberReg.Rows[0]["fileAttach"]);
                }
            }
            // The extension is lowercased so the content type switch below matches regardless of
            // case, and it is appended to the generated download name.
            string suffix = Path.GetExtension(file).ToLower();
            // GetFullPath resolves ".." segments, so the check compares the real target. For
            // example, "../web.config" resolves outside upload and gets a 404.
            string filePath = Path.GetFullPath(context.Server.MapPath("../upload/" + file));
            if (!IsInFolder(context.Server.MapPath("../upload/"), filePath))
            {
                // Nothing is written for paths outside the upload folder; only the status code is
                // set.
                context.Response.StatusCode = 404;
                return;
            }

            // UrlPathEncode encodes the generated name, which holds the company name and Chinese
            // labels, for the header.
            context.Response.AppendHeader("Content-Disposition", "attachment;filename=" + HttpUtility.UrlPathEncode(fileName + suffix));
            context.Response.ContentEncoding = Encoding.GetEncoding("GB2312");
            string contenttype = null;
            // Only Word, Excel, jpg, jpeg and gif are mapped; any other extension leaves
            // contenttype null.
            switch (suffix)
            {
                case ".doc":
                case ".docx":
                    contenttype = "application/ms-word";
                    break;
                case ".xls":
                case ".xlsx":
                    contenttype = "application/ms-excel";
                    break;
                case ".jpg":
                    contenttype = "image/jpg";
                    break;
                case ".jpeg":
                    contenttype = "image/jpeg";
                    break;
                case ".gif":
                    contenttype = "image/gif";
                    break;
            }
            context.Response.ContentType = contenttype;
            context.Response.WriteFile(filePath);
        }

        private static bool IsInFolder(string folder, string path)
        {
            string root = Path.GetFullPath(folder);
            if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
                root += Path.DirectorySeparatorChar;
            return path.StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Returning false makes ASP.NET create a new handler instance for each request.
        /// </summary>
        public bool IsReusable
        {
            get
            {
                return false;
            }
        }
    }
}
