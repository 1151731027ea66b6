// Stand-in for Aspose.Words' formatting objects used by DocumentBuilder (paid word-processing
// library, not served by any registry). Each keeps the builder's current setting and writes it
// through to the cell, row, paragraph or run the builder is at.
using System;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Aspose.Words.Tables;

namespace Aspose.Words
{
    /// <summary>
    /// Only Size and Bold are kept in this stub, while Aspose.Words' Font also carries the font
    /// name, italic, colour and many other run settings.
    /// </summary>
    public class Font
    {
        private readonly DocumentBuilder builder;
        private double? size;
        private bool? bold;

        internal Font(DocumentBuilder builder)
        {
            this.builder = builder;
        }

        /// <summary>Font size in points for the text written next.</summary>
        public double Size
        {
            get { return size ?? builder.InheritedFontSize(); }
            set { size = value; }
        }

        public bool Bold
        {
            get { return bold ?? false; }
            set { bold = value; }
        }

        internal void Reset()
        {
            size = null;
            bold = null;
        }

        internal void Apply(XElement rPr)
        {
            XNamespace w = Document.W;
            if (bold.HasValue)
            {
                rPr.Elements(w + "b").Remove();
                if (bold.Value) rPr.AddFirst(new XElement(w + "b"));
            }
            if (size.HasValue)
            {
                string half = ((int)Math.Round(size.Value * 2)).ToString(CultureInfo.InvariantCulture);
                rPr.Elements(w + "sz").Remove();
                rPr.Elements(w + "szCs").Remove();
                rPr.Add(new XElement(w + "sz", new XAttribute(w + "val", half)));
                rPr.Add(new XElement(w + "szCs", new XAttribute(w + "val", half)));
            }
        }
    }

    /// <summary>
    /// Only Alignment is kept in this stub, while Aspose.Words' ParagraphFormat also carries
    /// spacing, indents, style and more.
    /// </summary>
    public class ParagraphFormat
    {
        private readonly DocumentBuilder builder;
        private ParagraphAlignment? alignment;

        internal ParagraphFormat(DocumentBuilder builder)
        {
            this.builder = builder;
        }

        public ParagraphAlignment Alignment
        {
            get { return alignment ?? ParagraphAlignment.Left; }
            set
            {
                alignment = value;
                Apply(builder.CurrentParagraph);
            }
        }

        internal void Apply(XElement paragraph)
        {
            if (paragraph == null || !alignment.HasValue) return;
            XNamespace w = Document.W;
            XElement pPr = DocumentBuilder.GetOrAddFirst(paragraph, "pPr");
            pPr.Elements(w + "jc").Remove();
            string val = alignment.Value == ParagraphAlignment.Center ? "center"
                : alignment.Value == ParagraphAlignment.Right ? "right"
                : alignment.Value == ParagraphAlignment.Justify ? "both" : "left";
            pPr.Add(new XElement(w + "jc", new XAttribute(w + "val", val)));
        }
    }

    public class RowFormat
    {
        private readonly DocumentBuilder builder;
        private double? height;

        internal RowFormat(DocumentBuilder builder)
        {
            this.builder = builder;
        }

        /// <summary>Least height of the row in points.</summary>
        public double Height
        {
            get { return height ?? 0; }
            set
            {
                height = value;
                Apply(builder.CurrentRow);
            }
        }

        internal void Apply(XElement row)
        {
            if (row == null || !height.HasValue) return;
            XNamespace w = Document.W;
            XElement trPr = row.Element(w + "trPr");
            if (trPr == null)
            {
                trPr = new XElement(w + "trPr");
                XElement tblPrEx = row.Element(w + "tblPrEx");
                if (tblPrEx != null) tblPrEx.AddAfterSelf(trPr); else row.AddFirst(trPr);
            }
            trPr.Elements(w + "trHeight").Remove();
            // The height is always written as a least height, because this stub has no HeightRule,
            // which Aspose.Words' RowFormat has for choosing an exact or automatic height.
            trPr.Add(new XElement(w + "trHeight",
                new XAttribute(w + "val", DocumentBuilder.Twips(height.Value)),
                new XAttribute(w + "hRule", "atLeast")));
        }
    }

    public class Border
    {
        private readonly BorderCollection owner;
        private readonly string side;

        internal Border(BorderCollection owner, string side)
        {
            this.owner = owner;
            this.side = side;
        }

        internal LineStyle? Style { get; set; }
        internal Color? BorderColor { get; set; }
        internal double? Width { get; set; }

        internal string Side
        {
            get { return side; }
        }

        /// <summary>Line width in points; 0 leaves the side without a line.</summary>
        public double LineWidth
        {
            get { return Width ?? 0.5; }
            set
            {
                Width = value;
                owner.Changed();
            }
        }
    }

    public class BorderCollection
    {
        private readonly CellFormat owner;
        private readonly Border[] sides;

        internal BorderCollection(CellFormat owner)
        {
            this.owner = owner;
            Left = new Border(this, "left");
            Top = new Border(this, "top");
            Right = new Border(this, "right");
            Bottom = new Border(this, "bottom");
            sides = new[] { Top, Left, Bottom, Right };
        }

        public Border Left { get; private set; }
        public Border Top { get; private set; }
        public Border Right { get; private set; }
        public Border Bottom { get; private set; }

        /// <summary>Line style of all four sides.</summary>
        public LineStyle LineStyle
        {
            get { return Top.Style ?? LineStyle.None; }
            set
            {
                foreach (Border b in sides) b.Style = value;
                Changed();
            }
        }

        /// <summary>Line colour of all four sides.</summary>
        public Color Color
        {
            get { return Top.BorderColor ?? Color.Empty; }
            set
            {
                foreach (Border b in sides) b.BorderColor = value;
                Changed();
            }
        }

        internal void Changed()
        {
            owner.Apply(owner.Builder.CurrentCell);
        }

        internal bool IsSet
        {
            get { return sides.Any(b => b.Style.HasValue || b.BorderColor.HasValue || b.Width.HasValue); }
        }

        internal XElement ToXml()
        {
            XNamespace w = Document.W;
            XElement borders = new XElement(w + "tcBorders");
            foreach (Border b in sides)
            {
                bool none = (b.Style ?? LineStyle.Single) == LineStyle.None || (b.Width.HasValue && b.Width.Value <= 0);
                XElement e = new XElement(w + b.Side, new XAttribute(w + "val", none ? "nil" : "single"));
                if (!none)
                {
                    e.Add(new XAttribute(w + "sz", Math.Max(2, (int)Math.Round((b.Width ?? 0.5) * 8)).ToString(CultureInfo.InvariantCulture)));
                    e.Add(new XAttribute(w + "space", "0"));
                    Color c = b.BorderColor ?? Color.Black;
                    e.Add(new XAttribute(w + "color", c.IsEmpty ? "auto" : string.Format("{0:X2}{1:X2}{2:X2}", c.R, c.G, c.B)));
                }
                borders.Add(e);
            }
            return borders;
        }
    }

    public class CellFormat
    {
        private double? width;
        private CellVerticalAlignment? verticalAlignment;
        private CellMerge? verticalMerge;
        private double? topPadding, bottomPadding, leftPadding, rightPadding;

        internal CellFormat(DocumentBuilder builder)
        {
            Builder = builder;
            Borders = new BorderCollection(this);
        }

        internal DocumentBuilder Builder { get; private set; }

        public BorderCollection Borders { get; private set; }

        /// <summary>Width of the cell in points; read from the cell the builder is in.</summary>
        public double Width
        {
            get
            {
                if (width.HasValue) return width.Value;
                return Builder.CurrentCellWidth();
            }
            set
            {
                width = value;
                Apply(Builder.CurrentCell);
            }
        }

        public CellVerticalAlignment VerticalAlignment
        {
            get { return verticalAlignment ?? CellVerticalAlignment.Top; }
            set
            {
                verticalAlignment = value;
                Apply(Builder.CurrentCell);
            }
        }

        public CellMerge VerticalMerge
        {
            get { return verticalMerge ?? CellMerge.None; }
            set
            {
                verticalMerge = value;
                Apply(Builder.CurrentCell);
            }
        }

        public double TopPadding
        {
            get { return topPadding ?? 0; }
            set { topPadding = value; Apply(Builder.CurrentCell); }
        }

        public double BottomPadding
        {
            get { return bottomPadding ?? 0; }
            set { bottomPadding = value; Apply(Builder.CurrentCell); }
        }

        public double LeftPadding
        {
            get { return leftPadding ?? 5.4; }
            set { leftPadding = value; Apply(Builder.CurrentCell); }
        }

        public double RightPadding
        {
            get { return rightPadding ?? 5.4; }
            set { rightPadding = value; Apply(Builder.CurrentCell); }
        }

        /// <summary>Forgets the settings when the builder moves elsewhere; width is then read from the cell.</summary>
        internal void Reset()
        {
            width = null;
        }

        /// <summary>Writes the settings into the cell's tcPr.</summary>
        internal void Apply(XElement cell)
        {
            if (cell == null) return;
            XNamespace w = Document.W;
            XElement tcPr = DocumentBuilder.GetOrAddFirst(cell, "tcPr");
            if (width.HasValue)
                Replace(tcPr, new XElement(w + "tcW", new XAttribute(w + "w", DocumentBuilder.Twips(width.Value)), new XAttribute(w + "type", "dxa")));
            if (verticalMerge.HasValue)
            {
                tcPr.Elements(w + "vMerge").Remove();
                if (verticalMerge.Value == CellMerge.First)
                    Add(tcPr, new XElement(w + "vMerge", new XAttribute(w + "val", "restart")));
                else if (verticalMerge.Value == CellMerge.Previous)
                    Add(tcPr, new XElement(w + "vMerge"));
            }
            if (Borders.IsSet)
                Replace(tcPr, Borders.ToXml());
            if (topPadding.HasValue || bottomPadding.HasValue || leftPadding.HasValue || rightPadding.HasValue)
                Replace(tcPr, new XElement(w + "tcMar",
                    Margin("top", TopPadding), Margin("left", LeftPadding), Margin("bottom", BottomPadding), Margin("right", RightPadding)));
            if (verticalAlignment.HasValue)
            {
                string val = verticalAlignment.Value == CellVerticalAlignment.Center ? "center"
                    : verticalAlignment.Value == CellVerticalAlignment.Bottom ? "bottom" : "top";
                Replace(tcPr, new XElement(w + "vAlign", new XAttribute(w + "val", val)));
            }
        }

        private static XElement Margin(string side, double points)
        {
            XNamespace w = Document.W;
            return new XElement(w + side, new XAttribute(w + "w", DocumentBuilder.Twips(points)), new XAttribute(w + "type", "dxa"));
        }

        // tcPr children in schema order
        private static readonly string[] Order = { "cnfStyle", "tcW", "gridSpan", "hMerge", "vMerge", "tcBorders", "shd", "noWrap", "tcMar", "textDirection", "tcFitText", "vAlign", "hideMark" };

        private static void Replace(XElement tcPr, XElement child)
        {
            tcPr.Elements(child.Name).Remove();
            Add(tcPr, child);
        }

        private static void Add(XElement tcPr, XElement child)
        {
            int rank = Array.IndexOf(Order, child.Name.LocalName);
            XElement after = tcPr.Elements().LastOrDefault(e => Array.IndexOf(Order, e.Name.LocalName) <= rank && Array.IndexOf(Order, e.Name.LocalName) >= 0);
            if (after != null) after.AddAfterSelf(child);
            else tcPr.AddFirst(child);
        }
    }
}
