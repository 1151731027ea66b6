// Stand-in for Aspose.Cells (paid spreadsheet library, not served by any registry): opens .xls and
// .xlsx workbooks through NPOI and exports cell ranges as DataTables.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using NPOI.SS.UserModel;

namespace Aspose.Cells
{
    public class Workbook
    {
        private IWorkbook book;
        /// <summary>
        /// The collection is empty until Open is called, unlike Aspose.Cells, whose new Workbook()
        /// already holds one blank worksheet.
        /// </summary>
        private WorksheetCollection worksheets = new WorksheetCollection();

        /// <summary>An empty workbook; Open loads a file into it.</summary>
        public Workbook()
        {
        }

        public Workbook(string fileName)
        {
            Open(fileName);
        }

        /// <summary>Loads an Excel 97-2003 (.xls) or OOXML (.xlsx) workbook; the format is read from the file's content.</summary>
        public void Open(string fileName)
        {
            if (string.IsNullOrEmpty(fileName)) throw new ArgumentNullException("fileName");
            using (FileStream stream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
                Open(stream);
        }

        public void Open(Stream stream)
        {
            book = WorkbookFactory.Create(stream);
            IFormulaEvaluator evaluator = book.GetCreationHelper().CreateFormulaEvaluator();
            WorksheetCollection sheets = new WorksheetCollection();
            for (int i = 0; i < book.NumberOfSheets; i++)
                sheets.Add(new Worksheet(book.GetSheetAt(i), evaluator));
            worksheets = sheets;
        }

        public WorksheetCollection Worksheets
        {
            get { return worksheets; }
        }
    }

    public class WorksheetCollection : IEnumerable<Worksheet>
    {
        private readonly List<Worksheet> items = new List<Worksheet>();

        internal void Add(Worksheet sheet)
        {
            items.Add(sheet);
        }

        public int Count
        {
            get { return items.Count; }
        }

        public Worksheet this[int index]
        {
            get { return items[index]; }
        }

        public Worksheet this[string name]
        {
            get { return items.Find(s => string.Equals(s.Name, name, StringComparison.OrdinalIgnoreCase)); }
        }

        public IEnumerator<Worksheet> GetEnumerator()
        {
            return items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return items.GetEnumerator();
        }
    }

    public class Worksheet
    {
        private readonly ISheet sheet;

        internal Worksheet(ISheet sheet, IFormulaEvaluator evaluator)
        {
            this.sheet = sheet;
            Cells = new Cells(sheet, evaluator);
        }

        public string Name
        {
            get { return sheet.SheetName; }
        }

        public Cells Cells { get; private set; }
    }

    public class Cells
    {
        private readonly ISheet sheet;
        private readonly IFormulaEvaluator evaluator;
        private readonly DataFormatter formatter = new DataFormatter();
        private int maxRow = -2;
        private int maxColumn = -2;

        internal Cells(ISheet sheet, IFormulaEvaluator evaluator)
        {
            this.sheet = sheet;
            this.evaluator = evaluator;
        }

        /// <summary>Zero-based index of the last row holding a value; -1 when the sheet is empty.</summary>
        public int MaxRow
        {
            get
            {
                Measure();
                return maxRow;
            }
        }

        /// <summary>Zero-based index of the last column holding a value; -1 when the sheet is empty.</summary>
        public int MaxColumn
        {
            get
            {
                Measure();
                return maxColumn;
            }
        }

        /// <summary>
        /// Only cells holding a value are counted, so a cell that carries only formatting is
        /// ignored here. In Aspose.Cells, MaxRow and MaxColumn also count styled cells.
        /// </summary>
        private void Measure()
        {
            if (maxRow != -2) return;
            maxRow = -1;
            maxColumn = -1;
            for (int r = sheet.FirstRowNum; r <= sheet.LastRowNum; r++)
            {
                IRow row = sheet.GetRow(r);
                if (row == null || row.LastCellNum <= 0) continue;
                for (int c = row.LastCellNum - 1; c >= Math.Max(0, (int)row.FirstCellNum); c--)
                {
                    ICell cell = row.GetCell(c);
                    if (cell == null || cell.CellType == CellType.Blank) continue;
                    if (cell.CellType == CellType.String && string.IsNullOrEmpty(cell.StringCellValue)) continue;
                    maxRow = r;
                    if (c > maxColumn) maxColumn = c;
                    break;
                }
            }
        }

        /// <summary>
        /// The range as a table of typed values (numbers as double, dates as DateTime, booleans,
        /// text; empty cells as DBNull). With exportColumnName the range's first row gives the
        /// column names.
        /// </summary>
        public DataTable ExportDataTable(int firstRow, int firstColumn, int totalRows, int totalColumns, bool exportColumnName)
        {
            return Export(firstRow, firstColumn, totalRows, totalColumns, exportColumnName, false);
        }

        /// <summary>The range as a table of the cells' displayed text.</summary>
        public DataTable ExportDataTableAsString(int firstRow, int firstColumn, int totalRows, int totalColumns, bool exportColumnName)
        {
            return Export(firstRow, firstColumn, totalRows, totalColumns, exportColumnName, true);
        }

        private DataTable Export(int firstRow, int firstColumn, int totalRows, int totalColumns, bool exportColumnName, bool asString)
        {
            if (firstRow < 0 || firstColumn < 0 || totalRows < 0 || totalColumns < 0)
                throw new ArgumentOutOfRangeException("firstRow", "The range must not be negative.");
            DataTable table = new DataTable(sheet.SheetName);
            int dataStart = firstRow;
            for (int c = 0; c < totalColumns; c++)
            {
                string name = null;
                if (exportColumnName && totalRows > 0)
                    name = DisplayText(GetCell(firstRow, firstColumn + c));
                if (string.IsNullOrEmpty(name) || table.Columns.Contains(name))
                    name = "Column" + (c + 1);
                table.Columns.Add(name, asString ? typeof(string) : typeof(object));
            }
            if (exportColumnName && totalRows > 0) dataStart++;
            for (int r = dataStart; r < firstRow + totalRows; r++)
            {
                DataRow row = table.NewRow();
                for (int c = 0; c < totalColumns; c++)
                {
                    ICell cell = GetCell(r, firstColumn + c);
                    if (asString)
                        row[c] = DisplayText(cell);
                    else
                        row[c] = Value(cell) ?? DBNull.Value;
                }
                table.Rows.Add(row);
            }
            return table;
        }

        private ICell GetCell(int rowIndex, int columnIndex)
        {
            IRow row = sheet.GetRow(rowIndex);
            return row == null ? null : row.GetCell(columnIndex);
        }

        private string DisplayText(ICell cell)
        {
            if (cell == null) return "";
            try
            {
                return formatter.FormatCellValue(cell, evaluator);
            }
            catch (Exception)
            {
                // a formula NPOI cannot evaluate: its cached result
                return Convert.ToString(Value(cell));
            }
        }

        private object Value(ICell cell)
        {
            if (cell == null) return null;
            if (cell.CellType == CellType.Formula)
            {
                CellValue v = null;
                try
                {
                    v = evaluator.Evaluate(cell);
                }
                catch (Exception)
                {
                    // a function NPOI does not know: the result Excel saved with the file
                }
                if (v != null)
                {
                    switch (v.CellType)
                    {
                        case CellType.Numeric:
                            if (DateUtil.IsCellDateFormatted(cell)) return DateUtil.GetJavaDate(v.NumberValue);
                            return v.NumberValue;
                        case CellType.String: return string.IsNullOrEmpty(v.StringValue) ? null : v.StringValue;
                        case CellType.Boolean: return v.BooleanValue;
                        case CellType.Error: return FormulaError.ForInt(v.ErrorValue).String;
                        default: return null;
                    }
                }
            }
            CellType type = cell.CellType == CellType.Formula ? cell.CachedFormulaResultType : cell.CellType;
            switch (type)
            {
                case CellType.Numeric:
                    if (DateUtil.IsCellDateFormatted(cell)) return cell.DateCellValue;
                    return cell.NumericCellValue;
                case CellType.String:
                    string s = cell.StringCellValue;
                    return string.IsNullOrEmpty(s) ? null : s;
                case CellType.Boolean:
                    return cell.BooleanCellValue;
                case CellType.Error:
                    return FormulaError.ForInt(cell.ErrorCellValue).String;
                default:
                    return null;
            }
        }
    }
}
