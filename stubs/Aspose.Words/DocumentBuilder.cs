// Stand-in for Aspose.Words.DocumentBuilder (paid word-processing library, not served by any
// registry): a cursor over the document's WordprocessingML body that moves to bookmarks,
// sections and table cells, writes text, builds tables cell by cell, and inserts images and
// simple HTML.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Aspose.Words
{
    public partial class DocumentBuilder
    {
        private static readonly XNamespace W = Document.W;

        private readonly Document document;
        private XElement paragraph;        // w:p the cursor is in
        private XNode insertAfter;         // node of the paragraph after which text goes; null: at its start
        private XElement runTemplate;      // w:rPr that written text takes from its surroundings

        private XElement table;            // table being built by InsertCell/EndRow
        private XElement row;              // row being built
        private bool rowEnded;
        private XElement anchorParagraph;  // paragraph the table is built in front of
        private XNode anchorInsertAfter;

        public DocumentBuilder(Document doc)
        {
            if (doc == null) throw new ArgumentNullException("doc");
            document = doc;
            Font = new Font(this);
            ParagraphFormat = new ParagraphFormat(this);
            CellFormat = new CellFormat(this);
            RowFormat = new RowFormat(this);
            XElement first = doc.Body.Descendants(W + "p").FirstOrDefault();
            if (first == null)
            {
                first = new XElement(W + "p");
                XElement sect = doc.Body.Element(W + "sectPr");
                if (sect != null) sect.AddBeforeSelf(first); else doc.Body.Add(first);
            }
            SetCursor(first, null);
        }

        public Document Document
        {
            get { return document; }
        }

        public Font Font { get; private set; }
        public ParagraphFormat ParagraphFormat { get; private set; }
        public CellFormat CellFormat { get; private set; }
        public RowFormat RowFormat { get; private set; }

        /// <summary>Same as setting Font.Bold.</summary>
        public bool Bold
        {
            get { return Font.Bold; }
            set { Font.Bold = value; }
        }

        internal XElement CurrentParagraph
        {
            get { return paragraph; }
        }

        internal XElement CurrentCell
        {
            get { return paragraph == null ? null : paragraph.Ancestors(W + "tc").FirstOrDefault(); }
        }

        internal XElement CurrentRow
        {
            get { return paragraph == null ? null : paragraph.Ancestors(W + "tr").FirstOrDefault(); }
        }

        // ---------------------------------------------------------------- moving

        /// <summary>Moves the cursor just after the start of the bookmark; false when there is no such bookmark.</summary>
        public bool MoveToBookmark(string bookmarkName)
        {
            XElement start = FindBookmarkStart(bookmarkName);
            if (start == null) return false;
            EndTableBuilding();
            if (start.Parent != null && start.Parent.Name == W + "p")
            {
                SetCursor(start.Parent, start);
            }
            else
            {
                // a bookmark between block elements: the start of the next paragraph
                XElement next = start.ElementsAfterSelf().SelectMany(e => e.DescendantsAndSelf(W + "p")).FirstOrDefault();
                if (next == null) return false;
                SetCursor(next, null);
            }
            return true;
        }

        /// <summary>Moves the cursor to the beginning of the body of the section (zero-based).</summary>
        public void MoveToSection(int sectionIndex)
        {
            List<List<XElement>> sections = Sections();
            if (sectionIndex < 0 || sectionIndex >= sections.Count)
                throw new ArgumentOutOfRangeException("sectionIndex", "The document has " + sections.Count + " section(s).");
            EndTableBuilding();
            XElement first = sections[sectionIndex].SelectMany(e => e.DescendantsAndSelf(W + "p")).FirstOrDefault();
            if (first == null) throw new InvalidOperationException("The section has no paragraph.");
            SetCursor(first, null);
        }

        /// <summary>Moves the cursor into a cell of a table of the current section (all indexes zero-based).</summary>
        public void MoveToCell(int tableIndex, int rowIndex, int columnIndex, int characterIndex)
        {
            List<XElement> tables = CurrentSectionBlocks().Where(e => e.Name == W + "tbl").ToList();
            if (tableIndex < 0 || tableIndex >= tables.Count)
                throw new ArgumentOutOfRangeException("tableIndex", "The section has " + tables.Count + " table(s).");
            List<XElement> rows = tables[tableIndex].Elements(W + "tr").ToList();
            if (rowIndex < 0 || rowIndex >= rows.Count)
                throw new ArgumentOutOfRangeException("rowIndex", "The table has " + rows.Count + " row(s).");
            List<XElement> cells = rows[rowIndex].Elements(W + "tc").ToList();
            if (columnIndex < 0 || columnIndex >= cells.Count)
                throw new ArgumentOutOfRangeException("columnIndex", "The row has " + cells.Count + " cell(s).");
            EndTableBuilding();
            XElement cell = cells[columnIndex];
            XElement p = cell.Elements(W + "p").FirstOrDefault();
            if (p == null)
            {
                p = new XElement(W + "p");
                cell.Add(p);
            }
            SetCursor(p, CharacterPosition(p, characterIndex));
        }

        private static XNode CharacterPosition(XElement p, int characterIndex)
        {
            List<XElement> runs = p.Elements(W + "r").ToList();
            if (characterIndex == 0 || runs.Count == 0) return p.Element(W + "pPr");
            if (characterIndex < 0) return runs.Last();
            int count = 0;
            foreach (XElement r in runs)
            {
                count += r.Elements(W + "t").Sum(t => t.Value.Length);
                if (count >= characterIndex) return r;
            }
            return runs.Last();
        }

        private void SetCursor(XElement p, XNode after)
        {
            paragraph = p;
            insertAfter = after;
            Font.Reset();
            CellFormat.Reset();
            runTemplate = TemplateAt(p, after);
        }

        // run properties of the text around the cursor, else of the paragraph mark
        private static XElement TemplateAt(XElement p, XNode after)
        {
            XElement run = null;
            for (XNode n = after; n != null && run == null; n = n.PreviousNode)
                if (n is XElement e && e.Name == W + "r") run = e;
            if (run == null)
            {
                XNode n = after == null ? p.FirstNode : after.NextNode;
                for (; n != null && run == null; n = n.NextNode)
                    if (n is XElement e && e.Name == W + "r") run = e;
            }
            XElement rPr = run != null ? run.Element(W + "rPr") : null;
            if (rPr == null)
            {
                XElement pPr = p.Element(W + "pPr");
                rPr = pPr == null ? null : pPr.Element(W + "rPr");
            }
            if (rPr == null) return null;
            XElement copy = new XElement(rPr);
            copy.Elements().Where(e => e.Name.LocalName.EndsWith("Change") || e.Name.LocalName == "ins" || e.Name.LocalName == "del").Remove();
            return copy;
        }

        internal double InheritedFontSize()
        {
            XElement sz = runTemplate == null ? null : runTemplate.Element(W + "sz");
            double half;
            if (sz != null && double.TryParse((string)sz.Attribute(W + "val"), NumberStyles.Float, CultureInfo.InvariantCulture, out half))
                return half / 2;
            return 10;
        }

        // ---------------------------------------------------------------- text

        /// <summary>Writes text at the cursor; line ends in the text start new paragraphs.</summary>
        public void Write(string text)
        {
            if (string.IsNullOrEmpty(text)) return;
            string[] lines = text.Replace("\r\n", "\r").Replace('\n', '\r').Split('\r');
            for (int i = 0; i < lines.Length; i++)
            {
                if (i > 0) BreakParagraph();
                InsertRun(lines[i]);
            }
        }

        /// <summary>Writes text and ends the paragraph.</summary>
        public void Writeln(string text)
        {
            Write(text);
            BreakParagraph();
        }

        public void Writeln()
        {
            BreakParagraph();
        }

        private void InsertRun(string text)
        {
            if (text.Length == 0) return;
            XElement r = NewRun();
            int start = 0;
            for (int i = 0; i <= text.Length; i++)
            {
                if (i < text.Length && text[i] != '\t' && text[i] != '\v') continue;
                if (i > start)
                    r.Add(new XElement(W + "t", new XAttribute(XNamespace.Xml + "space", "preserve"), text.Substring(start, i - start)));
                if (i < text.Length)
                    r.Add(text[i] == '\t' ? new XElement(W + "tab") : new XElement(W + "br"));
                start = i + 1;
            }
            InsertAtCursor(r);
        }

        private XElement NewRun()
        {
            XElement r = new XElement(W + "r");
            XElement rPr = runTemplate == null ? new XElement(W + "rPr") : new XElement(runTemplate);
            Font.Apply(rPr);
            if (rPr.HasElements) r.Add(rPr);
            return r;
        }

        private void InsertAtCursor(XElement node)
        {
            if (insertAfter != null)
                insertAfter.AddAfterSelf(node);
            else
            {
                XElement pPr = paragraph.Element(W + "pPr");
                if (pPr != null) pPr.AddAfterSelf(node); else paragraph.AddFirst(node);
            }
            insertAfter = node;
        }

        // Splits the paragraph at the cursor; the cursor goes to the start of the second part.
        private void BreakParagraph()
        {
            XElement pPr = paragraph.Element(W + "pPr");
            XElement next = new XElement(W + "p");
            if (pPr != null)
            {
                next.Add(new XElement(pPr));
                pPr.Elements(W + "sectPr").Remove(); // the section now ends with the second part
            }
            XNode n = insertAfter == null ? (pPr != null ? pPr.NextNode : paragraph.FirstNode) : insertAfter.NextNode;
            List<XNode> moved = new List<XNode>();
            for (; n != null; n = n.NextNode) moved.Add(n);
            foreach (XNode m in moved)
            {
                m.Remove();
                next.Add(m);
            }
            paragraph.AddAfterSelf(next);
            paragraph = next;
            insertAfter = next.Element(W + "pPr");
        }

        // ---------------------------------------------------------------- tables

        /// <summary>Adds a cell to the row being built; the first call starts a table in front of the cursor's paragraph.</summary>
        public void InsertCell()
        {
            // In this stub InsertCell returns nothing, whereas Aspose.Words' InsertCell returns
            // the Cell it inserted.
            if (table == null)
            {
                anchorParagraph = paragraph;
                anchorInsertAfter = insertAfter;
                table = new XElement(W + "tbl",
                    new XElement(W + "tblPr",
                        new XElement(W + "tblW", new XAttribute(W + "w", "0"), new XAttribute(W + "type", "auto")),
                        new XElement(W + "tblLayout", new XAttribute(W + "type", "fixed")),
                        new XElement(W + "tblLook", new XAttribute(W + "val", "0000"))),
                    new XElement(W + "tblGrid"));
                anchorParagraph.AddBeforeSelf(table);
                row = null;
            }
            if (row == null || rowEnded)
            {
                row = new XElement(W + "tr");
                table.Add(row);
                rowEnded = false;
            }
            XElement p = new XElement(W + "p");
            XElement cell = new XElement(W + "tc", new XElement(W + "tcPr"), p);
            row.Add(cell);
            paragraph = p;
            insertAfter = null;
            CellFormat.Apply(cell);
            RowFormat.Apply(row);
            ParagraphFormat.Apply(p);
        }

        /// <summary>Ends the row being built; the next InsertCell starts a new row of the same table.</summary>
        public void EndRow()
        {
            // Aspose.Words' EndRow returns the finished Row; this stub returns nothing.
            if (table == null || row == null || rowEnded)
                throw new InvalidOperationException("EndRow needs a row started by InsertCell.");
            rowEnded = true;
            UpdateGrid();
            paragraph = anchorParagraph;
            insertAfter = anchorInsertAfter;
        }

        /// <summary>Ends the table being built.</summary>
        public void EndTable()
        {
            // Aspose.Words' EndTable returns the finished Table; this stub returns nothing.
            if (table == null) throw new InvalidOperationException("EndTable needs a table started by InsertCell.");
            EndTableBuilding();
        }

        /// <summary>Makes the bookmark end at the cursor (after the rows just built).</summary>
        public void EndBookmark(string bookmarkName)
        {
            // Aspose.Words' EndBookmark returns the BookmarkEnd node; this stub returns nothing.
            EndTableBuilding();
            XElement start = FindBookmarkStart(bookmarkName);
            if (start == null) throw new ArgumentException("There is no bookmark named " + bookmarkName + ".", "bookmarkName");
            string id = (string)start.Attribute(W + "id");
            XElement end = document.Body.Descendants(W + "bookmarkEnd").FirstOrDefault(e => (string)e.Attribute(W + "id") == id);
            if (end != null) end.Remove();
            else end = new XElement(W + "bookmarkEnd", new XAttribute(W + "id", id));
            InsertAtCursor(end);
        }

        private void EndTableBuilding()
        {
            if (table == null) return;
            if (row != null && !row.Elements(W + "tc").Any()) row.Remove();
            UpdateGrid();
            if (!table.Elements(W + "tr").Any()) table.Remove();
            paragraph = anchorParagraph;
            insertAfter = anchorInsertAfter;
            table = null;
            row = null;
            rowEnded = false;
        }

        // tblGrid: one gridCol per column, from the widest row built so far
        private void UpdateGrid()
        {
            XElement grid = table.Element(W + "tblGrid");
            foreach (XElement tr in table.Elements(W + "tr"))
            {
                List<XElement> cells = tr.Elements(W + "tc").ToList();
                for (int i = grid.Elements(W + "gridCol").Count(); i < cells.Count; i++)
                {
                    XElement tcW = cells[i].Element(W + "tcPr") == null ? null : cells[i].Element(W + "tcPr").Element(W + "tcW");
                    string w = tcW != null && (string)tcW.Attribute(W + "type") == "dxa" ? (string)tcW.Attribute(W + "w") : "1440";
                    grid.Add(new XElement(W + "gridCol", new XAttribute(W + "w", w)));
                }
            }
        }

        /// <summary>Width in points of the cell the cursor is in: its own width, else its grid columns'.</summary>
        internal double CurrentCellWidth()
        {
            XElement cell = CurrentCell;
            if (cell == null) return 0;
            XElement tcPr = cell.Element(W + "tcPr");
            XElement tcW = tcPr == null ? null : tcPr.Element(W + "tcW");
            double twips;
            if (tcW != null && (string)tcW.Attribute(W + "type") == "dxa"
                && double.TryParse((string)tcW.Attribute(W + "w"), NumberStyles.Float, CultureInfo.InvariantCulture, out twips))
                return twips / 20;
            XElement tbl = cell.Ancestors(W + "tbl").First();
            List<double> cols = tbl.Element(W + "tblGrid") == null ? new List<double>()
                : tbl.Element(W + "tblGrid").Elements(W + "gridCol").Select(g => ParseDouble((string)g.Attribute(W + "w"))).ToList();
            int col = 0;
            XElement tr = cell.Parent;
            XElement before = tr.Element(W + "trPr") == null ? null : tr.Element(W + "trPr").Element(W + "gridBefore");
            if (before != null) col += (int)ParseDouble((string)before.Attribute(W + "val"));
            foreach (XElement tc in tr.Elements(W + "tc"))
            {
                int span = Span(tc);
                if (tc == cell)
                    return cols.Skip(col).Take(span).Sum() / 20;
                col += span;
            }
            return 0;
        }

        private static int Span(XElement tc)
        {
            XElement tcPr = tc.Element(W + "tcPr");
            XElement gs = tcPr == null ? null : tcPr.Element(W + "gridSpan");
            return gs == null ? 1 : Math.Max(1, (int)ParseDouble((string)gs.Attribute(W + "val")));
        }

        private static double ParseDouble(string s)
        {
            double d;
            return double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : 0;
        }

        // ---------------------------------------------------------------- images

        /// <summary>Inserts the image file at the cursor, at its natural size.</summary>
        public void InsertImage(string fileName)
        {
            // Aspose.Words' InsertImage returns the Shape it inserted; this stub returns nothing.
            byte[] data = File.ReadAllBytes(fileName);
            long cx, cy;
            using (MemoryStream ms = new MemoryStream(data))
            using (Image img = Image.FromStream(ms))
            {
                float dpiX = img.HorizontalResolution > 0 ? img.HorizontalResolution : 96;
                float dpiY = img.VerticalResolution > 0 ? img.VerticalResolution : 96;
                cx = (long)(img.Width / dpiX * 914400);
                cy = (long)(img.Height / dpiY * 914400);
            }
            string relId = document.AddImage(data, Path.GetExtension(fileName));
            int id = document.Xml.Descendants(Wp + "docPr").Select(e => (int)ParseDouble((string)e.Attribute("id"))).DefaultIfEmpty(0).Max() + 1;
            string name = "Picture " + id;
            XElement drawing = new XElement(W + "drawing",
                new XElement(Wp + "inline",
                    new XAttribute("distT", "0"), new XAttribute("distB", "0"), new XAttribute("distL", "0"), new XAttribute("distR", "0"),
                    new XElement(Wp + "extent", new XAttribute("cx", cx), new XAttribute("cy", cy)),
                    new XElement(Wp + "docPr", new XAttribute("id", id), new XAttribute("name", name)),
                    new XElement(A + "graphic", new XAttribute(XNamespace.Xmlns + "a", A.NamespaceName),
                        new XElement(A + "graphicData", new XAttribute("uri", Pic.NamespaceName),
                            new XElement(Pic + "pic", new XAttribute(XNamespace.Xmlns + "pic", Pic.NamespaceName),
                                new XElement(Pic + "nvPicPr",
                                    new XElement(Pic + "cNvPr", new XAttribute("id", 0), new XAttribute("name", Path.GetFileName(fileName))),
                                    new XElement(Pic + "cNvPicPr")),
                                new XElement(Pic + "blipFill",
                                    new XElement(A + "blip", new XAttribute(Document.R + "embed", relId)),
                                    new XElement(A + "stretch", new XElement(A + "fillRect"))),
                                new XElement(Pic + "spPr",
                                    new XElement(A + "xfrm",
                                        new XElement(A + "off", new XAttribute("x", 0), new XAttribute("y", 0)),
                                        new XElement(A + "ext", new XAttribute("cx", cx), new XAttribute("cy", cy))),
                                    new XElement(A + "prstGeom", new XAttribute("prst", "rect"), new XElement(A + "avLst"))))))));
            XElement r = new XElement(W + "r", drawing);
            InsertAtCursor(r);
        }

        private static readonly XNamespace Wp = "http://schemas.openxmlformats.org/drawingml/2006/wordprocessingDrawing";
        private static readonly XNamespace A = "http://schemas.openxmlformats.org/drawingml/2006/main";
        private static readonly XNamespace Pic = "http://schemas.openxmlformats.org/drawingml/2006/picture";

        // ---------------------------------------------------------------- helpers

        internal XElement FindBookmarkStart(string name)
        {
            return document.Body.Descendants(W + "bookmarkStart").FirstOrDefault(e => (string)e.Attribute(W + "name") == name);
        }

        // Top-level body elements of each section; a paragraph whose pPr holds a sectPr ends a section.
        private List<List<XElement>> Sections()
        {
            List<List<XElement>> sections = new List<List<XElement>>();
            List<XElement> current = new List<XElement>();
            foreach (XElement e in document.Body.Elements())
            {
                if (e.Name == W + "sectPr") continue;
                current.Add(e);
                XElement pPr = e.Name == W + "p" ? e.Element(W + "pPr") : null;
                if (pPr != null && pPr.Element(W + "sectPr") != null)
                {
                    sections.Add(current);
                    current = new List<XElement>();
                }
            }
            if (current.Count > 0 || sections.Count == 0) sections.Add(current);
            return sections;
        }

        private List<XElement> CurrentSectionBlocks()
        {
            XElement top = paragraph.AncestorsAndSelf().FirstOrDefault(e => e.Parent == document.Body);
            foreach (List<XElement> s in Sections())
                if (s.Contains(top)) return s;
            return Sections()[0];
        }

        internal static XElement GetOrAddFirst(XElement parent, string localName)
        {
            XElement e = parent.Element(W + localName);
            if (e == null)
            {
                e = new XElement(W + localName);
                parent.AddFirst(e);
            }
            return e;
        }

        internal static string Twips(double points)
        {
            return ((int)Math.Round(points * 20)).ToString(CultureInfo.InvariantCulture);
        }
    }
}
