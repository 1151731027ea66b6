/*
 * Saves the files posted in the current request under a per-month folder of the configured storage
 * root. Each file is registered as a row of an attachment group through SystemFile. It is stored
 * under a new GUID name with its original extension, either as plain bytes or AES-encrypted with
 * its key and IV written beside it. DecryptFile reverses the encryption from those two files,
 * while existence checks and ranged reads go to FileStorage.FileService.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Security.Cryptography;
using System.Web;
using COSystemLib.Ado;
using COSystemLib.Base;

namespace COSystemLib.Tools
{
    /// <summary>
    /// 附件上传：把当前请求的文件存到文件存放路径（参数 2010）下的 SetSavePath 目录，登记到 System_File 的一个附件组（FileID）。
    /// EncryptFlag 为 true 时文件加密保存为“文件名.enf”，密钥另存为“文件名.key”，下载时用 DecryptFile 还原。
    /// </summary>
    public class FileUoload
    {
        /// <summary>是否加密保存</summary>
        public bool EncryptFlag { get; set; }

        private string _savePath = "upload/file/public/";
        /// <summary>保存目录（相对文件存放路径，如 \upload\file\public\）</summary>
        public string SetSavePath
        {
            get { return _savePath; }
            set { _savePath = (value ?? string.Empty).Replace('\\', '/').TrimStart('/'); if (_savePath.Length > 0 && !_savePath.EndsWith("/")) _savePath += "/"; }
        }

        /// <summary>保存请求中的全部文件到附件组 fileID，返回保存的文件数</summary>
        public int Uoload(long fileID)
        {
            return Uoload(fileID, 0);
        }

        /// <summary>保存请求中的文件到附件组 fileID 的第 orderNo 个位置（替换该位置原有的文件记录），orderNo 为 0 时不排位</summary>
        public int Uoload(long fileID, int orderNo)
        {
            HttpFileCollection files = HttpContext.Current.Request.Files;
            DataTable dt = new SystemParamValue().SelectFilePath(2010);
            // The first cell of the query result is the storage root. With no rows, files go under
            // the application's own folder.
            string root = dt.Rows.Count > 0 ? PublicFuction.CNullToStr(dt.Rows[0][0]) : HttpRuntime.AppDomainAppPath;
            // The current yyyyMM becomes a subfolder. It is created up front, even when no file is
            // posted.
            string url = SetSavePath + DateTime.Now.ToString("yyyyMM") + "/";
            Directory.CreateDirectory(Path.Combine(root, url));
            int count = 0;
            for (int i = 0; i < files.Count; i++)
            {
                HttpPostedFile file = files[i];
                // Empty file inputs are skipped and are not counted.
                if (file == null || string.IsNullOrEmpty(file.FileName)) continue;
                string name = Path.GetFileName(file.FileName);
                // The client's name survives only as FileName in the record. The disk name is a
                // GUID, so two uploads with the same name never collide.
                string saved = Guid.NewGuid().ToString("N") + Path.GetExtension(name);
                string full = Path.Combine(root, url + saved);
                if (EncryptFlag)
                {
                    using (Aes aes = Aes.Create())
                    {
                        // The key file holds the key followed by the 16-byte IV, in the order
                        // DecryptFile expects when it splits them.
                        File.WriteAllBytes(full + ".key", Combine(aes.Key, aes.IV));
                        using (FileStream fs = File.Create(full + ".enf"))
                        using (CryptoStream cs = new CryptoStream(fs, aes.CreateEncryptor(), CryptoStreamMode.Write))
                            file.InputStream.CopyTo(cs);
                    }
                }
                else
                    file.SaveAs(full);
                Hashtable ht = new Hashtable();
                ht.Add("CreateUserID", PublicFuction.CNullToInt64(HttpContext.Current.Session == null ? null : HttpContext.Current.Session["UserID"]));
                ht.Add("FileID", fileID);
                ht.Add("FileName", name);
                ht.Add("URL", url + saved);
                ht.Add("DateTime", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                ht.Add("FileSize", file.ContentLength);
                ht.Add("OrderNo", orderNo);
                // Writes one record per saved file, and all records share the given fileID as
                // their group.
                new SystemFile().Add(ht);
                count++;
            }
            return count;
        }

        /// <summary>同 Uoload：保存请求中的全部文件到附件组 fileID</summary>
        public int Upload(long fileID)
        {
            return Uoload(fileID);
        }

        /// <summary>文件服务中是否有该文件，有时 fileSize 为其大小</summary>
        public bool IsExists(string url, out long fileSize)
        {
            return new FileStorage.FileService().Exists(url, out fileSize);
        }

        /// <summary>从文件服务读取文件自 start 起的 length 个字节，fileSize 为文件大小</summary>
        public byte[] FileDownload(string url, long start, int length, out long fileSize)
        {
            return new FileStorage.FileService().Read(url, start, length, out fileSize);
        }

        /// <summary>释放输出文件占用的内存（大文件输出之后调用）</summary>
        public static void InitMoney()
        {
            // Forces a full garbage collection and does nothing else.
            GC.Collect();
        }

        /// <summary>用密钥文件把加密文件还原到 outFile</summary>
        public void DecryptFile(string encFile, string keyFile, string outFile)
        {
            byte[] keyIv = File.ReadAllBytes(keyFile);
            using (Aes aes = Aes.Create())
            {
                // Everything before the last 16 bytes is the key, so the key length follows the
                // key file. For example, a 48-byte file gives a 32-byte key.
                byte[] key = new byte[keyIv.Length - 16], iv = new byte[16];
                Buffer.BlockCopy(keyIv, 0, key, 0, key.Length);
                Buffer.BlockCopy(keyIv, key.Length, iv, 0, 16);
                using (FileStream input = File.OpenRead(encFile))
                using (CryptoStream cs = new CryptoStream(input, aes.CreateDecryptor(key, iv), CryptoStreamMode.Read))
                using (FileStream output = File.Create(outFile))
                    cs.CopyTo(output);
            }
        }

        private static byte[] Combine(byte[] a, byte[] b)
        {
            byte[] r = new byte[a.Length + b.Length];
            Buffer.BlockCopy(a, 0, r, 0, a.Length);
            Buffer.BlockCopy(b, 0, r, a.Length, b.Length);
            return r;
        }


        public FileUoload()
        {
            // Goes through the setter, so the default path is normalised in the same way as a
            // caller's value.
            SetSavePath = "/upload/file/public/";
        }
    }
}
