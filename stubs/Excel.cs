// Stand-in for Microsoft.Office.Interop.Excel, Excel's object model (Excel cannot be had here):
// only the members that the Magia add-in calls. The workbooks are held by ClosedXML.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using ClosedXML.Excel;
using Core = Microsoft.Office.Core;

namespace Microsoft.Office.Interop.Excel
{
    public delegate void AppEvents_WorkbookActivateEventHandler(Workbook Wb);
    public delegate void AppEvents_WorkbookOpenEventHandler(Workbook Wb);

    public enum XlSheetType { xlWorksheet = -4167 }
    public enum XlSheetVisibility { xlSheetHidden = 0, xlSheetVisible = -1 }
    public enum XlSaveAsAccessMode { xlNoChange = 1 }
    public enum XlReferenceStyle { xlA1 = 1 }
    public enum XlSearchDirection { xlNext = 1 }
    public enum XlUnderlineStyle { xlUnderlineStyleNone = -4142 }
    public enum Constants { xlAutomatic = -4105, xlBoth = 1 }

    public class _Application
    {
        private Workbook m_ActiveBook;

        public _Application()
        {
            Workbooks = new Workbooks(this);
        }

        public Workbooks Workbooks { get; }
        public Core.CommandBars CommandBars { get; } = new Core.CommandBars("Worksheet Menu Bar", "Cell");
        public bool DisplayAlerts { get; set; } = true;
        public bool ScreenUpdating { get; set; } = true;
        public bool DisplayStatusBar { get; set; }
        public object StatusBar { get; set; }
        public Workbook ActiveWorkbook { get { return m_ActiveBook; } }
        public Worksheet ActiveSheet { get { return m_ActiveBook == null ? null : m_ActiveBook.ActiveSheet; } }
        public Range ActiveCell { get { return ActiveSheet == null ? null : ActiveSheet.m_ActiveCell; } }
        public Window ActiveWindow { get { return new Window(ActiveSheet); } }
        public Sheets Sheets { get { return m_ActiveBook.Sheets; } }
        public Sheets Worksheets { get { return m_ActiveBook.Sheets; } }

        public event AppEvents_WorkbookActivateEventHandler WorkbookActivate;
        public event AppEvents_WorkbookOpenEventHandler WorkbookOpen;

        internal Workbook Activate(Workbook wb, bool bOpened)
        {
            m_ActiveBook = wb;
            if (bOpened && WorkbookOpen != null)
                WorkbookOpen(wb);
            if (WorkbookActivate != null)
                WorkbookActivate(wb);
            return wb;
        }

        public object GetSaveAsFilename(object InitialFilename, object FileFilter, params object[] Options)
        {
            // Options, which in Excel carry the filter index, title and button text of the dialog,
            // are ignored in this stub.
            return AskFileName(new SaveFileDialog { FileName = InitialFilename as string }, FileFilter);
        }

        public object GetOpenFilename(object FileFilter, params object[] Options)
        {
            // Options are ignored here as well, so Excel's filter index, title, button text and
            // multi-select settings have no effect.
            return AskFileName(new OpenFileDialog(), FileFilter);
        }

        // Excel's filter "Text (*.x), *.x" is the dialog's "Text (*.x)|*.x"; Excel answers false when cancelled.
        private static object AskFileName(FileDialog dlg, object FileFilter)
        {
            using (dlg)
            {
                string[] asFilter = Convert.ToString(FileFilter).Split(',').Select(s => s.Trim()).ToArray();
                dlg.Filter = string.Join("|", asFilter);
                dlg.DefaultExt = Path.GetExtension(asFilter.Last()).TrimStart('.');
                if (dlg.ShowDialog() == DialogResult.OK)
                    return dlg.FileName;
                return false;
            }
        }
    }

    public class Application : _Application
    {
    }

    public class Window
    {
        private readonly Worksheet m_ws;

        internal Window(Worksheet ws)
        {
            m_ws = ws;
        }

        // Freezes the rows above and the columns left of the active cell.
        public bool FreezePanes
        {
            set
            {
                m_ws.m_Xl.SheetView.SplitRow = value ? m_ws.m_ActiveCell.Row - 1 : 0;
                m_ws.m_Xl.SheetView.SplitColumn = value ? m_ws.m_ActiveCell.Column - 1 : 0;
            }
        }
    }

    public class Workbooks : IEnumerable
    {
        private readonly _Application m_App;
        private readonly List<Workbook> m_List = new List<Workbook>();
        private int m_nNew;

        internal Workbooks(_Application App)
        {
            m_App = App;
        }

        public Workbook this[object Index]
        {
            get { return Sheets.ByIndex(m_List, Index, wb => wb.Name); }
        }

        // A new workbook with one sheet, or a new one from a template; it becomes the active workbook.
        public Workbook Add(object Template = null)
        {
            string sTemplate = Template as string;
            m_nNew++;
            if (sTemplate == null)
            {
                XLWorkbook xl = new XLWorkbook();
                xl.AddWorksheet("Sheet1");
                return Hold(xl, "Book" + m_nNew, false);
            }
            return Hold((XLWorkbook)XLWorkbook.OpenFromTemplate(sTemplate), Path.GetFileNameWithoutExtension(sTemplate) + m_nNew, false);
        }

        public Workbook Open(string Filename, params object[] Options)
        {
            // Options such as ReadOnly and Password are ignored in this stub, whereas Excel
            // applies them when it opens the file.
            return Hold(new XLWorkbook(Filename), Path.GetFileName(Filename), true);
        }

        private Workbook Hold(XLWorkbook xl, string sName, bool bOpened)
        {
            Workbook wb = new Workbook(m_App, xl, sName);
            m_List.Add(wb);
            return m_App.Activate(wb, bOpened);
        }

        public IEnumerator GetEnumerator()
        {
            return m_List.GetEnumerator();
        }
    }

    public class Workbook
    {
        internal readonly _Application m_App;
        internal readonly XLWorkbook m_Xl;
        internal Worksheet m_Active;

        internal Workbook(_Application App, XLWorkbook xl, string sName)
        {
            m_App = App;
            m_Xl = xl;
            Name = sName;
            Sheets = new Sheets(this);
            m_Active = Sheets.m_List.First(ws => ws.m_Xl.Visibility == XLWorksheetVisibility.Visible);
        }

        public string Name { get; private set; }
        public Sheets Sheets { get; }
        public Sheets Worksheets { get { return Sheets; } }
        public Worksheet ActiveSheet { get { return m_Active; } }

        public void Activate()
        {
            m_App.Activate(this, false);
        }

        public void SaveAs(object Filename, params object[] Options)
        {
            // Options such as FileFormat and Password are ignored in this stub; Excel applies them
            // when saving.
            m_Xl.SaveAs((string)Filename);
            Name = Path.GetFileName((string)Filename);
        }
    }

    public class Sheets : IEnumerable
    {
        private readonly Workbook m_Book;
        internal readonly List<Worksheet> m_List;

        internal Sheets(Workbook wb)
        {
            m_Book = wb;
            m_List = wb.m_Xl.Worksheets.Select(xl => new Worksheet(wb, xl)).ToList();
        }

        public int Count { get { return m_List.Count; } }

        public Worksheet this[object Index]
        {
            get { return ByIndex(m_List, Index, ws => ws.Name); }
        }

        // By name, in any case, or by number from 1.
        internal static T ByIndex<T>(List<T> list, object Index, Func<T, string> Name) where T : class
        {
            if (Index is string)
                return list.FirstOrDefault(x => string.Equals(Name(x), (string)Index, StringComparison.OrdinalIgnoreCase))
                    ?? throw new COMException("Invalid index.");
            // A number out of range gives an ArgumentOutOfRangeException from the list here, where
            // Excel raises a COMException for a bad index.
            return list[Convert.ToInt32(Index) - 1];
        }

        // A new sheet after the one given (else before the one given, else before the active one); it becomes active.
        public Worksheet Add(object Before, object After, object Count, object Type)
        {
            // Count and Type are ignored, so exactly one worksheet is added, whereas Excel adds as
            // many sheets as Count asks for.
            int nPos = m_List.IndexOf(After as Worksheet) + 1;
            if (nPos == 0)
                nPos = Math.Max(m_List.IndexOf((Before as Worksheet) ?? m_Book.m_Active), 0);
            int n = m_List.Count + 1;
            while (m_List.Any(w => string.Equals(w.Name, "Sheet" + n, StringComparison.OrdinalIgnoreCase)))
                n++;
            Worksheet ws = new Worksheet(m_Book, m_Book.m_Xl.AddWorksheet("Sheet" + n, nPos + 1));
            m_List.Insert(nPos, ws);
            ws.Activate();
            return ws;
        }

        public IEnumerator GetEnumerator()
        {
            return m_List.ToList().GetEnumerator();
        }
    }

    public class _Worksheet
    {
        internal readonly Workbook m_Book;
        internal readonly IXLWorksheet m_Xl;
        internal Range m_ActiveCell;

        internal _Worksheet(Workbook wb, IXLWorksheet xl)
        {
            m_Book = wb;
            m_Xl = xl;
            m_ActiveCell = new Range(this, 1, 1, 1, 1);
        }

        public string Name
        {
            get { return m_Xl.Name; }
            set { m_Xl.Name = value; }
        }

        // Hiding the active sheet activates the previous visible one.
        public XlSheetVisibility Visible
        {
            get { return m_Xl.Visibility == XLWorksheetVisibility.Visible ? XlSheetVisibility.xlSheetVisible : XlSheetVisibility.xlSheetHidden; }
            set
            {
                // Hiding the last visible sheet is allowed in this stub; Excel refuses it with an
                // error.
                m_Xl.Visibility = value == XlSheetVisibility.xlSheetVisible ? XLWorksheetVisibility.Visible : XLWorksheetVisibility.Hidden;
                if (value != XlSheetVisibility.xlSheetVisible && m_Book.m_Active == this)
                    ActivatePrevious();
            }
        }

        public Range Range { get { return new Range(this, 1, 1, XLHelper.MaxRowNumber, XLHelper.MaxColumnNumber); } }
        public Range Rows { get { return Range.Rows; } }
        public Range Columns { get { return Range.Columns; } }

        // The cells that hold a value.
        public Range UsedRange
        {
            get
            {
                // Only cells with contents count here, whereas Excel's UsedRange also takes in
                // cells that hold only formatting.
                IXLRange xl = m_Xl.RangeUsed(XLCellsUsedOptions.Contents);
                if (xl == null)
                    return new Range(this, 1, 1, 1, 1);
                return new Range(this, xl.FirstRow().RowNumber(), xl.FirstColumn().ColumnNumber(),
                    xl.LastRow().RowNumber(), xl.LastColumn().ColumnNumber());
            }
        }

        public Range get_Range(object Cell1, object Cell2 = null)
        {
            return Range[Cell1, Cell2];
        }

        public void Activate()
        {
            // A hidden sheet is activated here without complaint, whereas Excel raises an error
            // for it.
            m_Book.m_Active = (Worksheet)this;
        }

        public void Delete()
        {
            // The sheet goes without the confirmation Excel shows while DisplayAlerts is on, and
            // without Excel's refusal to delete the last visible sheet.
            if (m_Book.m_Active == this)
                ActivatePrevious();
            m_Book.Sheets.m_List.Remove((Worksheet)this);
            m_Xl.Delete();
        }

        private void ActivatePrevious()
        {
            List<Worksheet> list = m_Book.Sheets.m_List;
            int n = list.IndexOf((Worksheet)this);
            m_Book.m_Active = list.Take(n).LastOrDefault(ws => ws.Visible == XlSheetVisibility.xlSheetVisible)
                ?? list.Skip(n + 1).FirstOrDefault(ws => ws.Visible == XlSheetVisibility.xlSheetVisible);
        }
    }

    public class Worksheet : _Worksheet
    {
        internal Worksheet(Workbook wb, IXLWorksheet xl)
            : base(wb, xl)
        {
        }
    }

    public class Range
    {
        private readonly _Worksheet m_ws;
        private readonly int m_nRow1, m_nCol1, m_nRow2, m_nCol2;
        private readonly char m_cKind;   // ' ' cells, 'R' rows, 'C' columns, 'O' offset

        internal Range(_Worksheet ws, int nRow1, int nCol1, int nRow2, int nCol2, char cKind = ' ')
        {
            m_ws = ws;
            m_nRow1 = Math.Min(nRow1, nRow2);
            m_nCol1 = Math.Min(nCol1, nCol2);
            m_nRow2 = Math.Max(nRow1, nRow2);
            m_nCol2 = Math.Max(nCol1, nCol2);
            m_cKind = cKind;
        }

        public Worksheet Worksheet { get { return (Worksheet)m_ws; } }
        public int Row { get { return m_nRow1; } }
        public int Column { get { return m_nCol1; } }
        public Range Cells { get { return Kind(' '); } }
        public Range Rows { get { return Kind('R'); } }
        public Range Columns { get { return Kind('C'); } }
        public Range Offset { get { return Kind('O'); } }
        public Range EntireColumn { get { return new Range(m_ws, 1, m_nCol1, XLHelper.MaxRowNumber, m_nCol2); } }

        public int Count
        {
            get
            {
                int nRows = m_nRow2 - m_nRow1 + 1, nCols = m_nCol2 - m_nCol1 + 1;
                return m_cKind == 'R' ? nRows : m_cKind == 'C' ? nCols : nRows * nCols;
            }
        }

        // An address ("B3", "A1:I5", "E:I", "6") within this range; Offset[rows, columns]; Cells[row, column].
        public Range this[object Index1, object Index2 = null]
        {
            get
            {
                string sAddress = Index1 as string;
                if (sAddress != null)
                {
                    string[] asPart = sAddress.Replace("$", "").ToUpperInvariant().Split(':');
                    int[] a = CellRef(asPart[0]), z = CellRef(asPart[asPart.Length - 1]);
                    return new Range(m_ws, m_nRow1 - 1 + (a[0] > 0 ? a[0] : 1), m_nCol1 - 1 + (a[1] > 0 ? a[1] : 1),
                        m_nRow1 - 1 + (z[0] > 0 ? z[0] : XLHelper.MaxRowNumber), m_nCol1 - 1 + (z[1] > 0 ? z[1] : XLHelper.MaxColumnNumber));
                }
                if (m_cKind == 'O')
                    return get_Offset(Index1, Index2);
                int nRow = m_nRow1 + Convert.ToInt32(Index1) - 1, nCol = m_nCol1 + Convert.ToInt32(Index2) - 1;
                return new Range(m_ws, nRow, nCol, nRow, nCol);
            }
        }

        public Range get_Offset(object RowOffset, object ColumnOffset)
        {
            int nRows = Convert.ToInt32(RowOffset), nCols = Convert.ToInt32(ColumnOffset);
            return new Range(m_ws, m_nRow1 + nRows, m_nCol1 + nCols, m_nRow2 + nRows, m_nCol2 + nCols);
        }

        // Text that reads as a number is stored as a number, a leading ' makes text, a leading = a formula,
        // "" empties the cell; numbers come back as double.
        public dynamic Value
        {
            get
            {
                // Only the top-left cell is read, where Excel gives a two-dimensional array for a
                // range of several cells.
                XLCellValue v = m_ws.m_Xl.Cell(m_nRow1, m_nCol1).Value;
                switch (v.Type)
                {
                    case XLDataType.Blank: return null;
                    case XLDataType.Number: return v.GetNumber();
                    case XLDataType.Boolean: return v.GetBoolean();
                    case XLDataType.DateTime: return v.GetDateTime();
                    default: return v.ToString();
                }
            }
            set
            {
                object o = value;
                string s = o as string;
                double d;
                foreach (IXLCell cell in XlRange.Cells(false))
                {
                    if (o == null || s == "")
                        cell.Clear(XLClearOptions.Contents);
                    else if (s == null)
                        cell.Value = o is Enum ? Convert.ToDouble(o) : XLCellValue.FromObject(o);
                    else if (s.StartsWith("="))
                        cell.FormulaA1 = s.Substring(1);
                    else if (s.StartsWith("'"))
                        cell.Value = s.Substring(1);
                    else if (double.TryParse(s, NumberStyles.Float, CultureInfo.CurrentCulture, out d))
                        cell.Value = d;
                    else
                        cell.Value = s;
                }
            }
        }

        /// <summary>
        /// Value2 gives dates as DateTime here, unlike Excel, whose Value2 gives them as serial
        /// numbers of type double.
        /// </summary>
        public dynamic Value2 { get { return Value; } set { Value = value; } }
        public dynamic get_Value(object RangeValueDataType) { return Value; }
        public void set_Value(object RangeValueDataType, object v) { Value = v; }
        public string Formula { set { Value = value; } }

        public string FormulaR1C1
        {
            set
            {
                if (value.StartsWith("="))
                    XlRange.FormulaR1C1 = value.Substring(1);
                else
                    Value = value;
            }
        }

        public object NumberFormat { set { Style.NumberFormat.Format = (string)value; } }
        public double ColumnWidth { set { m_ws.m_Xl.Columns(m_nCol1, m_nCol2).Width = value; } }
        public Font Font { get { return new Font(Style.Font); } }
        public Interior Interior { get { return new Interior(Style.Fill); } }

        // Hides whole rows or whole columns.
        public bool Hidden
        {
            set
            {
                if (WholeColumns)
                    foreach (IXLColumn col in m_ws.m_Xl.Columns(m_nCol1, m_nCol2)) { if (value) col.Hide(); else col.Unhide(); }
                else
                    foreach (IXLRow row in m_ws.m_Xl.Rows(m_nRow1, m_nRow2)) { if (value) row.Hide(); else row.Unhide(); }
            }
        }

        public void Select()
        {
            m_ws.Activate();
            m_ws.m_ActiveCell = new Range(m_ws, m_nRow1, m_nCol1, m_nRow1, m_nCol1);
        }

        public string get_AddressLocal(params object[] Options)
        {
            // Only the top-left cell's address comes back and the options are ignored, whereas
            // Excel gives the whole area, such as $A$1:$C$3, for a larger range.
            return "$" + XLHelper.GetColumnLetterFromNumber(m_nCol1) + "$" + m_nRow1;
        }

        // Excel's defaults: part of the text, by rows, any case, starting after the first cell.
        public Range Find(object What, params object[] Options)
        {
            // Options such as After, LookAt, SearchOrder and MatchCase are ignored in this stub,
            // whereas Excel honours them.
            string sWhat = Convert.ToString(What);
            List<IXLCell> cells = XlRange.CellsUsed(XLCellsUsedOptions.Contents).ToList();
            IXLCell found = cells.Skip(1).Concat(cells.Take(1)).FirstOrDefault(c =>
                (c.HasFormula ? "=" + c.FormulaA1 : c.GetString()).IndexOf(sWhat, StringComparison.OrdinalIgnoreCase) >= 0);
            if (found == null)
                return null;
            return new Range(m_ws, found.Address.RowNumber, found.Address.ColumnNumber, found.Address.RowNumber, found.Address.ColumnNumber);
        }

        private bool WholeColumns { get { return m_nRow1 == 1 && m_nRow2 == XLHelper.MaxRowNumber; } }

        private IXLRange XlRange { get { return m_ws.m_Xl.Range(m_nRow1, m_nCol1, m_nRow2, m_nCol2); } }

        private IXLStyle Style
        {
            get
            {
                if (WholeColumns)
                    return m_ws.m_Xl.Columns(m_nCol1, m_nCol2).Style;
                return XlRange.Style;
            }
        }

        private Range Kind(char cKind)
        {
            return new Range(m_ws, m_nRow1, m_nCol1, m_nRow2, m_nCol2, cKind);
        }

        // "B12" -> { 12, 2 }; a missing part is 0.
        private static int[] CellRef(string s)
        {
            int i = 0, nCol = 0;
            for (; i < s.Length && char.IsLetter(s[i]); i++)
                nCol = nCol * 26 + s[i] - 'A' + 1;
            return new[] { i < s.Length ? int.Parse(s.Substring(i)) : 0, nCol };
        }

        internal static XLColor Colour(object ColorIndex)
        {
            int n = Convert.ToInt32(ColorIndex);
            return n == (int)Constants.xlAutomatic ? XLColor.NoColor : XLColor.FromIndex(n);
        }
    }

    public class Font
    {
        private readonly IXLFont m_Xl;

        internal Font(IXLFont xl)
        {
            m_Xl = xl;
        }

        public string Name { set { m_Xl.FontName = value; } }
        public double Size { set { m_Xl.FontSize = value; } }
        public bool Bold { set { m_Xl.Bold = value; } }
        public bool Strikethrough { set { m_Xl.Strikethrough = value; } }
        public bool Superscript { set { Align(value, XLFontVerticalTextAlignmentValues.Superscript); } }
        public bool Subscript { set { Align(value, XLFontVerticalTextAlignmentValues.Subscript); } }
        public bool OutlineFont { set { } }   // ClosedXML keeps no outline font
        public bool Shadow { set { m_Xl.Shadow = value; } }
        public object ColorIndex { set { m_Xl.FontColor = Range.Colour(value); } }

        public XlUnderlineStyle Underline
        {
            set { m_Xl.Underline = value == XlUnderlineStyle.xlUnderlineStyleNone ? XLFontUnderlineValues.None : XLFontUnderlineValues.Single; }
        }

        private void Align(bool bOn, XLFontVerticalTextAlignmentValues e)
        {
            if (bOn)
                m_Xl.VerticalAlignment = e;
            else if (m_Xl.VerticalAlignment == e)
                m_Xl.VerticalAlignment = XLFontVerticalTextAlignmentValues.Baseline;
        }
    }

    public class Interior
    {
        private readonly IXLFill m_Xl;

        internal Interior(IXLFill xl)
        {
            m_Xl = xl;
        }

        public object ColorIndex { set { m_Xl.BackgroundColor = Range.Colour(value); } }
        public object PatternColorIndex { set { m_Xl.PatternColor = Range.Colour(value); } }

        // 1 is Excel's xlPatternSolid.
        public object Pattern { set { m_Xl.PatternType = Convert.ToInt32(value) == 1 ? XLFillPatternValues.Solid : XLFillPatternValues.None; } }
    }
}
