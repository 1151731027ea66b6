// Stand-in for Aspose.Words.DocumentBuilder.InsertHtml (paid word-processing library, not served
// by any registry): reads simple HTML (tables, rows, cells with width and border styles,
// paragraphs, line breaks, bold and font-size spans) into WordprocessingML.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using System.Xml.Linq;

namespace Aspose.Words
{
    public partial class DocumentBuilder
    {
        private static readonly Regex Token = new Regex(@"<(/?)([a-zA-Z][a-zA-Z0-9]*)([^>]*)>|<!--.*?-->|([^<]+)", RegexOptions.Singleline);
        private static readonly Regex Attr = new Regex(@"([a-zA-Z-]+)\s*=\s*(?:""([^""]*)""|'([^']*)'|([^\s>]+))");

        /// <summary>
        /// Inserts the HTML: text without block elements goes in at the cursor; tables and
        /// paragraphs go in front of the cursor's paragraph.
        /// </summary>
        public void InsertHtml(string html)
        {
            if (string.IsNullOrEmpty(html)) return;
            EndTableBuilding();
            XElement container = new XElement(W + "body");   // blocks read from the HTML
            Stack<XElement> containers = new Stack<XElement>();
            containers.Push(container);
            XElement currentTable = null, currentRow = null;
            Stack<XElement> tables = new Stack<XElement>();
            XElement p = null;
            Stack<RunStyle> styles = new Stack<RunStyle>();
            styles.Push(new RunStyle());
            bool block = false;

            foreach (Match m in Token.Matches(html))
            {
                if (m.Groups[4].Success)
                {
                    string text = Regex.Replace(HttpUtility.HtmlDecode(m.Groups[4].Value), @"\s+", " ");
                    if (text.Trim().Length == 0 && (p == null || !p.Elements(W + "r").Any())) continue;
                    if (p == null)
                    {
                        p = new XElement(W + "p");
                        containers.Peek().Add(p);
                    }
                    p.Add(HtmlRun(text, styles.Peek()));
                    continue;
                }
                if (!m.Groups[2].Success) continue;
                string tag = m.Groups[2].Value.ToLowerInvariant();
                bool closing = m.Groups[1].Value == "/";
                Dictionary<string, string> attrs = ReadAttributes(m.Groups[3].Value);
                // Only the tags in these cases have any effect. Any other tag, such as i, em, u,
                // a, img, ul or li, is dropped while its text is kept, whereas Aspose.Words
                // imports italics, underline, links, images and lists.
                switch (tag)
                {
                    case "table":
                        block = true;
                        if (!closing)
                        {
                            tables.Push(currentTable);
                            currentTable = new XElement(W + "tbl",
                                new XElement(W + "tblPr",
                                    new XElement(W + "tblW", new XAttribute(W + "w", "0"), new XAttribute(W + "type", "auto")),
                                    new XElement(W + "tblLayout", new XAttribute(W + "type", "fixed"))),
                                new XElement(W + "tblGrid"));
                            containers.Peek().Add(currentTable);
                            p = null;
                        }
                        else if (currentTable != null)
                        {
                            FillGrid(currentTable);
                            currentTable = tables.Pop();
                            currentRow = null;
                            p = null;
                        }
                        break;
                    case "tr":
                        if (!closing && currentTable != null)
                        {
                            currentRow = new XElement(W + "tr");
                            currentTable.Add(currentRow);
                        }
                        break;
                    case "td":
                    case "th":
                        if (!closing && currentRow != null)
                        {
                            // Only the width attribute and the border styles of a cell are read,
                            // so colspan and rowspan are ignored in this stub; Aspose.Words merges
                            // the spanned cells.
                            XElement tc = new XElement(W + "tc", HtmlCellProperties(attrs));
                            currentRow.Add(tc);
                            containers.Push(tc);
                            p = null;
                            if (tag == "th") styles.Push(styles.Peek().With(true, null));
                        }
                        else if (closing && containers.Count > 1)
                        {
                            XElement tc = containers.Pop();
                            if (tc.Elements().LastOrDefault() == null || tc.Elements().Last().Name != W + "p") tc.Add(new XElement(W + "p"));
                            p = null;
                            if (tag == "th" && styles.Count > 1) styles.Pop();
                        }
                        break;
                    case "p":
                    case "div":
                    case "h1": case "h2": case "h3": case "h4": case "h5": case "h6":
                        block = true;
                        if (!closing)
                        {
                            p = new XElement(W + "p");
                            string align;
                            // Any alignment other than center or right, justify included, becomes
                            // left in this stub, while Aspose.Words keeps justified text.
                            if (attrs.TryGetValue("align", out align) || TryStyle(attrs, "text-align", out align))
                                p.Add(new XElement(W + "pPr", new XElement(W + "jc", new XAttribute(W + "val", align == "center" ? "center" : align == "right" ? "right" : "left"))));
                            containers.Peek().Add(p);
                            styles.Push(styles.Peek().With(tag.StartsWith("h") ? true : (bool?)null, FontSize(attrs)));
                        }
                        else
                        {
                            p = null;
                            if (styles.Count > 1) styles.Pop();
                        }
                        break;
                    case "br":
                        if (p == null)
                        {
                            p = new XElement(W + "p");
                            containers.Peek().Add(p);
                        }
                        p.Add(new XElement(W + "r", new XElement(W + "br")));
                        break;
                    case "b":
                    case "strong":
                    case "span":
                    case "font":
                        if (!closing) styles.Push(styles.Peek().With(tag == "b" || tag == "strong" ? true : (bool?)null, FontSize(attrs)));
                        else if (styles.Count > 1) styles.Pop();
                        break;
                }
            }

            List<XElement> blocks = container.Elements().ToList();
            if (!block && blocks.All(b => b.Name == W + "p") && blocks.Count <= 1)
            {
                if (blocks.Count == 1)
                    foreach (XElement r in blocks[0].Elements().ToList())
                    {
                        r.Remove();
                        InsertAtCursor(r);
                    }
                return;
            }
            foreach (XElement b in blocks)
            {
                b.Remove();
                paragraph.AddBeforeSelf(b);
            }
        }

        private class RunStyle
        {
            public bool Bold;
            public double? Size;

            public RunStyle With(bool? bold, double? size)
            {
                return new RunStyle { Bold = bold ?? Bold, Size = size ?? Size };
            }
        }

        private XElement HtmlRun(string text, RunStyle style)
        {
            XElement rPr = runTemplate == null ? new XElement(W + "rPr") : new XElement(runTemplate);
            if (style.Bold) rPr.AddFirst(new XElement(W + "b"));
            if (style.Size.HasValue)
            {
                string half = ((int)Math.Round(style.Size.Value * 2)).ToString(CultureInfo.InvariantCulture);
                rPr.Elements(W + "sz").Remove();
                rPr.Add(new XElement(W + "sz", new XAttribute(W + "val", half)));
            }
            XElement r = new XElement(W + "r");
            if (rPr.HasElements) r.Add(rPr);
            r.Add(new XElement(W + "t", new XAttribute(XNamespace.Xml + "space", "preserve"), text));
            return r;
        }

        private static Dictionary<string, string> ReadAttributes(string s)
        {
            Dictionary<string, string> attrs = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (Match a in Attr.Matches(s))
            {
                string v = a.Groups[2].Success ? a.Groups[2].Value : a.Groups[3].Success ? a.Groups[3].Value : a.Groups[4].Value;
                attrs[a.Groups[1].Value] = HttpUtility.HtmlDecode(v);
            }
            return attrs;
        }

        private static bool TryStyle(Dictionary<string, string> attrs, string property, out string value)
        {
            value = null;
            string style;
            if (!attrs.TryGetValue("style", out style)) return false;
            foreach (string decl in style.Split(';'))
            {
                int colon = decl.IndexOf(':');
                if (colon < 0) continue;
                if (string.Equals(decl.Substring(0, colon).Trim(), property, StringComparison.OrdinalIgnoreCase))
                {
                    value = decl.Substring(colon + 1).Trim().ToLowerInvariant();
                    return true;
                }
            }
            return false;
        }

        // font-size in pt (or px, at 96 dpi)
        private static double? FontSize(Dictionary<string, string> attrs)
        {
            string v;
            if (!TryStyle(attrs, "font-size", out v)) return null;
            // Any unit other than px is read as points, so a style of 1.5em gives a 1.5 pt font
            // here, and a named size such as large gives no size at all; Aspose.Words resolves em,
            // percent and named sizes from the inherited font.
            Match m = Regex.Match(v, @"([0-9.]+)\s*(pt|px)?");
            double d;
            if (!m.Success || !double.TryParse(m.Groups[1].Value, NumberStyles.Float, CultureInfo.InvariantCulture, out d)) return null;
            return m.Groups[2].Value == "px" ? d * 0.75 : d;
        }

        private static XElement HtmlCellProperties(Dictionary<string, string> attrs)
        {
            XElement tcPr = new XElement(W + "tcPr");
            string width;
            double px;
            if (attrs.TryGetValue("width", out width) && double.TryParse(width.Replace("px", ""), NumberStyles.Float, CultureInfo.InvariantCulture, out px))
                tcPr.Add(new XElement(W + "tcW", new XAttribute(W + "w", Twips(px * 0.75)), new XAttribute(W + "type", "dxa")));
            string border;
            bool all = TryStyle(attrs, "border", out border) && border.Contains("solid");
            XElement borders = new XElement(W + "tcBorders");
            foreach (string side in new[] { "top", "left", "bottom", "right" })
            {
                string s;
                bool on = all;
                if (TryStyle(attrs, "border-" + side, out s)) on = s.Contains("solid");
                borders.Add(new XElement(W + side, new XAttribute(W + "val", on ? "single" : "nil"),
                    on ? new XAttribute(W + "sz", "8") : null, on ? new XAttribute(W + "color", "000000") : null));
            }
            tcPr.Add(borders);
            return tcPr;
        }

        private static void FillGrid(XElement tbl)
        {
            XElement grid = tbl.Element(W + "tblGrid");
            XElement first = tbl.Elements(W + "tr").FirstOrDefault();
            if (first == null)
            {
                tbl.Remove();
                return;
            }
            foreach (XElement tc in first.Elements(W + "tc"))
            {
                XElement tcW = tc.Element(W + "tcPr").Element(W + "tcW");
                grid.Add(new XElement(W + "gridCol", new XAttribute(W + "w", tcW != null ? (string)tcW.Attribute(W + "w") : "1440")));
            }
        }
    }
}
