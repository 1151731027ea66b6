// Stand-in for ThoughtWorks.QRCode.Codec.QRCodeEncoder (QR code encoder, not served by any
// registry): the QR symbol is computed by QRCoder and drawn into a System.Drawing bitmap.
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using QRCoder;
using QRCoder.Exceptions;

namespace ThoughtWorks.QRCode.Codec
{
    public class QRCodeEncoder
    {
        public enum ENCODE_MODE { ALPHA_NUMERIC, NUMERIC, BYTE }

        public enum ERROR_CORRECTION { L, M, Q, H }

        public QRCodeEncoder()
        {
            QRCodeEncodeMode = ENCODE_MODE.BYTE;
            QRCodeErrorCorrect = ERROR_CORRECTION.M;
            QRCodeVersion = 7;
            QRCodeScale = 4;
            QRCodeBackgroundColor = Color.White;
            QRCodeForegroundColor = Color.Black;
        }

        public ENCODE_MODE QRCodeEncodeMode { get; set; }

        public ERROR_CORRECTION QRCodeErrorCorrect { get; set; }

        /// <summary>Symbol version 1-40; 0 picks the smallest version that holds the data.</summary>
        public int QRCodeVersion { get; set; }

        /// <summary>Pixels per module.</summary>
        public int QRCodeScale { get; set; }

        public Color QRCodeBackgroundColor { get; set; }

        public Color QRCodeForegroundColor { get; set; }

        public Bitmap Encode(string content)
        {
            return Encode(content, Encoding.UTF8);
        }

        /// <summary>
        /// Encodes the content (in byte mode, as bytes of the given encoding) and draws the symbol.
        /// When the content does not fit the chosen version, the smallest version that holds it is used.
        /// </summary>
        public Bitmap Encode(string content, Encoding encoding)
        {
            if (content == null) throw new ArgumentNullException("content");
            QRCodeGenerator.ECCLevel ecc = ToEcc(QRCodeErrorCorrect);
            QRCodeData data;
            using (QRCodeGenerator generator = new QRCodeGenerator())
            {
                bool utf8 = encoding == null || encoding.WebName == "utf-8";
                data = CreateData(generator, content, ecc, utf8);
            }
            return Draw(data.ModuleMatrix, Math.Max(1, QRCodeScale), QRCodeForegroundColor, QRCodeBackgroundColor);
        }

        private QRCodeData CreateData(QRCodeGenerator generator, string content, QRCodeGenerator.ECCLevel ecc, bool utf8)
        {
            int version = QRCodeVersion >= 1 && QRCodeVersion <= 40 ? QRCodeVersion : -1;
            if (version > 0)
            {
                try
                {
                    return generator.CreateQrCode(content, ecc, utf8, false, QRCodeGenerator.EciMode.Default, version);
                }
                catch (DataTooLongException)
                {
                    // falls through to the automatic version
                }
            }
            return generator.CreateQrCode(content, ecc, utf8, false, QRCodeGenerator.EciMode.Default, -1);
        }

        private static QRCodeGenerator.ECCLevel ToEcc(ERROR_CORRECTION level)
        {
            switch (level)
            {
                case ERROR_CORRECTION.L: return QRCodeGenerator.ECCLevel.L;
                case ERROR_CORRECTION.Q: return QRCodeGenerator.ECCLevel.Q;
                case ERROR_CORRECTION.H: return QRCodeGenerator.ECCLevel.H;
                default: return QRCodeGenerator.ECCLevel.M;
            }
        }

        private static Bitmap Draw(System.Collections.Generic.List<BitArray> matrix, int scale, Color dark, Color light)
        {
            int size = matrix.Count * scale;
            Bitmap bitmap = new Bitmap(size, size);
            using (Graphics g = Graphics.FromImage(bitmap))
            using (SolidBrush darkBrush = new SolidBrush(dark))
            {
                g.Clear(light);
                for (int y = 0; y < matrix.Count; y++)
                    for (int x = 0; x < matrix[y].Length; x++)
                        if (matrix[y][x])
                            g.FillRectangle(darkBrush, x * scale, y * scale, scale, scale);
            }
            return bitmap;
        }
    }
}
