// Stand-in for Aspose.Words.Document (paid word-processing library, not served by any registry):
// a WordprocessingML (.docx content) document opened from a template through NPOI's OPC package
// layer; its body is edited as XML by DocumentBuilder and the package is written back by NPOI.
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using System.Xml.Linq;
using NPOI.OpenXml4Net.OPC;

namespace Aspose.Words
{
    public class Document
    {
        internal static readonly XNamespace W = "http://schemas.openxmlformats.org/wordprocessingml/2006/main";
        internal static readonly XNamespace R = "http://schemas.openxmlformats.org/officeDocument/2006/relationships";
        private const string OfficeDocumentRelationship = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/officeDocument";
        private const string ImageRelationship = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/image";

        private readonly OPCPackage package;
        private readonly PackagePart mainPart;
        private int imageCount;

        /// <summary>
        /// Opens a template. The file must hold WordprocessingML (OOXML) content, whatever its
        /// extension; Word 97-2003 binary content is not read.
        /// </summary>
        public Document(string fileName)
            : this(ReadAll(fileName))
        {
        }

        public Document(Stream stream)
            : this(ReadAll(stream))
        {
        }

        private Document(byte[] content)
        {
            if (content.Length >= 4 && content[0] == 0xD0 && content[1] == 0xCF && content[2] == 0x11 && content[3] == 0xE0)
                throw new NotSupportedException("The template is a Word 97-2003 binary document; save it with WordprocessingML (.docx) content.");
            if (content.Length < 2 || content[0] != (byte)'P' || content[1] != (byte)'K')
                throw new NotSupportedException("The template is not a WordprocessingML (.docx) document.");
            package = OPCPackage.Open(new MemoryStream(content));
            PackageRelationship rel = package.GetRelationshipsByType(OfficeDocumentRelationship).GetRelationship(0);
            mainPart = package.GetPart(rel);
            using (Stream s = mainPart.GetInputStream())
                Xml = XDocument.Load(s, LoadOptions.PreserveWhitespace);
            if (Body == null) throw new NotSupportedException("The document has no body.");
        }

        internal XDocument Xml { get; private set; }

        internal XElement Body
        {
            get { return Xml.Root.Element(W + "body"); }
        }

        private static byte[] ReadAll(string fileName)
        {
            if (string.IsNullOrEmpty(fileName)) throw new ArgumentNullException("fileName");
            return File.ReadAllBytes(fileName);
        }

        private static byte[] ReadAll(Stream stream)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                stream.CopyTo(ms);
                return ms.ToArray();
            }
        }

        /// <summary>Adds an image part related to the document and answers the relationship id.</summary>
        internal string AddImage(byte[] data, string extension)
        {
            string ext = extension.TrimStart('.').ToLowerInvariant();
            string contentType;
            switch (ext)
            {
                case "jpg":
                case "jpeg": contentType = "image/jpeg"; ext = "jpeg"; break;
                case "gif": contentType = "image/gif"; break;
                case "bmp": contentType = "image/bmp"; break;
                default: contentType = "image/png"; ext = "png"; break;
            }
            PackagePartName name;
            do
            {
                imageCount++;
                name = PackagingUriHelper.CreatePartName("/word/media/standin_image" + imageCount + "." + ext);
            }
            while (package.ContainPart(name));
            PackagePart part = package.CreatePart(name, contentType);
            using (Stream s = part.GetOutputStream())
                s.Write(data, 0, data.Length);
            return mainPart.AddRelationship(name, TargetMode.Internal, ImageRelationship).Id;
        }

        /// <summary>The document as WordprocessingML package bytes.</summary>
        internal byte[] ToBytes()
        {
            using (Stream s = mainPart.GetOutputStream())
            using (StreamWriter writer = new StreamWriter(s, new UTF8Encoding(false)))
                Xml.Save(writer, SaveOptions.DisableFormatting);
            using (MemoryStream ms = new MemoryStream())
            {
                package.Save(ms);
                return ms.ToArray();
            }
        }

        /// <summary>Saves the document to a file.</summary>
        public void Save(string fileName)
        {
            File.WriteAllBytes(fileName, ToBytes());
        }

        /// <summary>
        /// Sends the document in the response under the file name: as an attachment for
        /// OpenInWord/OpenInApplication, inline for OpenInBrowser. The response is flushed and
        /// closed to further content, so the page's own markup does not follow the document.
        /// </summary>
        public void Save(string fileName, SaveFormat format, SaveType saveType, HttpResponse response)
        {
            if (response == null) throw new ArgumentNullException("response");
            byte[] bytes = ToBytes();
            response.Clear();
            response.ClearHeaders();
            response.ContentType = format == SaveFormat.Docx
                ? "application/vnd.openxmlformats-officedocument.wordprocessingml.document"
                : "application/msword";
            response.AddHeader("Content-Disposition",
                (saveType == SaveType.OpenInBrowser ? "inline" : "attachment") + "; filename=" + fileName);
            response.BinaryWrite(bytes);
            response.Flush();
            response.SuppressContent = true;
        }
    }
}
