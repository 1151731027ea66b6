// Stand-in for QRCodeLib.QRCodeEncoder (QR code library, not served by any registry): the QR
// symbol is computed by QRCoder, drawn into a bitmap and saved in the format the file name asks for.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using QRCoder;
using QRCoder.Exceptions;

namespace QRCodeLib
{
    /// <summary>QR symbol version (size); 0 picks the smallest version that holds the data.</summary>
    public enum QRCodeVersion
    {
        Auto = 0,
        Version1 = 1,
        Version2 = 2,
        Version3 = 3,
        Version4 = 4,
        Version5 = 5,
        Version6 = 6,
        Version7 = 7,
        Version8 = 8,
        Version9 = 9,
        Version10 = 10,
        Version11 = 11,
        Version12 = 12,
        Version13 = 13,
        Version14 = 14,
        Version15 = 15,
        Version16 = 16,
        Version17 = 17,
        Version18 = 18,
        Version19 = 19,
        Version20 = 20,
        Version21 = 21,
        Version22 = 22,
        Version23 = 23,
        Version24 = 24,
        Version25 = 25,
        Version26 = 26,
        Version27 = 27,
        Version28 = 28,
        Version29 = 29,
        Version30 = 30,
        Version31 = 31,
        Version32 = 32,
        Version33 = 33,
        Version34 = 34,
        Version35 = 35,
        Version36 = 36,
        Version37 = 37,
        Version38 = 38,
        Version39 = 39,
        Version40 = 40
    }

    /// <summary>Error correction level: L (7%), M (15%), Q (25%), H (30%).</summary>
    public enum QRCodeErrorCorrect
    {
        Error_L = 0,
        Error_M = 1,
        Error_Q = 2,
        Error_H = 3
    }

    public class QRCodeEncoder
    {
        private readonly int version;
        private readonly QRCodeErrorCorrect errorCorrect;

        /// <summary>Smallest version that holds the data, error correction M.</summary>
        public QRCodeEncoder()
            : this(QRCodeVersion.Auto, QRCodeErrorCorrect.Error_M)
        {
        }

        /// <param name="version">1-40 (0: automatic)</param>
        /// <param name="errorCorrect">0 = L, 1 = M, 2 = Q, 3 = H</param>
        public QRCodeEncoder(int version, int errorCorrect)
            : this((QRCodeVersion)version, (QRCodeErrorCorrect)errorCorrect)
        {
        }

        public QRCodeEncoder(QRCodeVersion version, QRCodeErrorCorrect errorCorrect)
        {
            if (version < QRCodeVersion.Auto || version > QRCodeVersion.Version40) throw new ArgumentOutOfRangeException("version");
            if (errorCorrect < QRCodeErrorCorrect.Error_L || errorCorrect > QRCodeErrorCorrect.Error_H) throw new ArgumentOutOfRangeException("errorCorrect");
            this.version = (int)version;
            this.errorCorrect = errorCorrect;
            Scale = 4;
        }

        /// <summary>Pixels per module.</summary>
        public int Scale { get; set; }

        /// <summary>
        /// Encodes the content as UTF-8 and draws the symbol. When the content does not fit the
        /// chosen version, the smallest version that holds it is used.
        /// </summary>
        public Bitmap Encode(string content)
        {
            if (content == null) throw new ArgumentNullException("content");
            QRCodeGenerator.ECCLevel ecc = ToEcc(errorCorrect);
            QRCodeData data = null;
            using (QRCodeGenerator generator = new QRCodeGenerator())
            {
                if (version > 0)
                {
                    try
                    {
                        data = generator.CreateQrCode(content, ecc, true, false, QRCodeGenerator.EciMode.Default, version);
                    }
                    catch (DataTooLongException)
                    {
                        data = null;
                    }
                }
                if (data == null)
                    data = generator.CreateQrCode(content, ecc, true, false, QRCodeGenerator.EciMode.Default, -1);
            }
            return Draw(data.ModuleMatrix, Math.Max(1, Scale));
        }

        /// <summary>Encodes the content and saves the image to the path (format from its extension: jpg, png, gif, bmp).</summary>
        public void EncodeAndSave(string content, string path)
        {
            if (string.IsNullOrEmpty(path)) throw new ArgumentNullException("path");
            using (Bitmap bitmap = Encode(content))
            {
                bitmap.Save(path, FormatOf(path));
            }
        }

        private static QRCodeGenerator.ECCLevel ToEcc(QRCodeErrorCorrect level)
        {
            switch (level)
            {
                case QRCodeErrorCorrect.Error_L: return QRCodeGenerator.ECCLevel.L;
                case QRCodeErrorCorrect.Error_Q: return QRCodeGenerator.ECCLevel.Q;
                case QRCodeErrorCorrect.Error_H: return QRCodeGenerator.ECCLevel.H;
                default: return QRCodeGenerator.ECCLevel.M;
            }
        }

        private static ImageFormat FormatOf(string path)
        {
            switch (Path.GetExtension(path).ToLowerInvariant())
            {
                case ".jpg":
                case ".jpeg": return ImageFormat.Jpeg;
                case ".gif": return ImageFormat.Gif;
                case ".bmp": return ImageFormat.Bmp;
                default: return ImageFormat.Png;
            }
        }

        private static Bitmap Draw(List<BitArray> matrix, int scale)
        {
            int size = matrix.Count * scale;
            Bitmap bitmap = new Bitmap(size, size);
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                g.Clear(Color.White);
                for (int y = 0; y < matrix.Count; y++)
                    for (int x = 0; x < matrix[y].Length; x++)
                        if (matrix[y][x])
                            g.FillRectangle(Brushes.Black, x * scale, y * scale, scale, scale);
            }
            return bitmap;
        }
    }
}
