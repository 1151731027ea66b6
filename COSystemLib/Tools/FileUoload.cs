using System;
using System.Collections;
using System.IO;
using System.Web;
using COSystemLib.Ado;
using COSystemLib.Base;

namespace COSystemLib.Tools
{
    /// <summary>
    /// 附件上传：把本次请求上传的文件存到附件存放路径（参数 2010）下的 SetSavePath/yyyyMM/，并登记到 System_File
    /// </summary>
    public class FileUoload
    {
        /// <summary>是否加密存放；本系统附件不加密存放，为 true 时不上传</summary>
        public bool EncryptFlag { get; set; }

        /// <summary>存放的子目录（相对附件存放路径），如 \upload\file\public\</summary>
        public string SetSavePath { get; set; }

        public FileUoload()
        {
            SetSavePath = "/upload/file/public/";
        }

        /// <summary>把请求中的文件登记到附件组 FileID 下，返回 FileID；没有文件或不能存放时返回 -1</summary>
        public long Uoload(long FileID)
        {
            HttpFileCollection files = HttpContext.Current.Request.Files;
            if (EncryptFlag || files.Count == 0) return -1;
            string root = PublicFuction.CNullToStr(new SystemParamValue().SelectFilePath(2010).Rows[0][0]);
            string relate = SetSavePath.Replace('\\', '/').Trim('/') + "/" + DateTime.Now.ToString("yyyyMM") + "/";
            Directory.CreateDirectory(root + relate);
            int saved = 0;
            for (int i = 0; i < files.Count; i++)
            {
                HttpPostedFile f = files[i];
                if (string.IsNullOrWhiteSpace(f.FileName)) continue;
                string name = Guid.NewGuid().ToString("N") + Path.GetFileName(f.FileName);
                f.SaveAs(root + relate + name);
                Hashtable ht = new Hashtable();
                ht["CreateUserID"] = 0;
                ht["FileID"] = FileID;
                ht["FileName"] = Path.GetFileName(f.FileName);
                ht["URL"] = relate + name;
                ht["DateTime"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                ht["FileSize"] = f.ContentLength;
                new SystemFile().Add(ht);
                saved++;
            }
            return saved > 0 ? FileID : -1;
        }
    }
}
