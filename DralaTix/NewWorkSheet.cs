/*
 * Adds a new worksheet to the active Excel workbook through the interop API, in one of three
 * layouts chosen by CreateNewSheet. The standard layout goes directly after the active sheet and
 * gets column widths from the XML settings or built-in defaults, a title, project and date labels,
 * column headings, a shaded header block, number formats, two row-7 cost formulas and frozen
 * panes. The bill-of-material layout is appended after the last sheet, with fixed widths and its
 * own headings. The hidden layout is appended, gets a marker value in one cell, is renamed from
 * resources and is hidden. Shared helpers write the title, labels, shading and name cell, and the
 * Select calls must come before FreezePanes because freezing splits the active window at the
 * current selection.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

using Excel = Microsoft.Office.Interop.Excel;

using DralaTix.Properties;

namespace DralaTix
{
    /// <summary>
    /// Holds the Excel application and the XML settings handler passed to the constructor; every
    /// builder works on the application's active workbook and active window.
    /// </summary>
    class NewWorkSheet
    {
        private Excel._Application m_App;
        /// <summary>
        /// Read for sSheetTitle and arSheetColSize only; nothing here writes to it.
        /// </summary>
        private XmlHandler m_XmlHand;

        public NewWorkSheet(Excel._Application App, XmlHandler xmlhand)
        {
            m_App = App;
            m_XmlHand = xmlhand;
        }
        /// <summary>
        /// Returns true when a sheet was built. wsExcelStandard, and any other value without a
        /// case, adds nothing and returns false. An empty sNewName or sNewTab leaves the name cell
        /// or tab name as they were.
        /// </summary>
        public bool CreateNewSheet(string sNewName, string sNewTab, WorkSheetType wsType = WorkSheetType.wsMagiaStandard)
        {
            bool bRet = false;

            object missing = System.Reflection.Missing.Value;
            Excel.Workbook wb = m_App.ActiveWorkbook;

            switch (wsType)
            {
                case WorkSheetType.wsMagiaStandard:
                    string tsht = wb.ActiveSheet.Name;
                    // With After set to the active sheet and Count 1, exactly one worksheet is
                    // inserted right after it and becomes the active sheet, which the later Select
                    // and FreezePanes calls act on.
                    Excel.Worksheet sht = wb.Sheets.Add(missing, wb.Sheets[tsht], 1, Excel.XlSheetType.xlWorksheet);
                    bRet = CreateMagiaSheet(sht, sNewName, sNewTab);
                    break;

                case WorkSheetType.wsMagiaHidden:
                    // The hidden sheet goes after the last sheet, whichever sheet is active.
                    int icnt = wb.Sheets.Count;
                    Excel.Worksheet ws = wb.Sheets[icnt];
                    ws = wb.Sheets.Add(missing, ws, 1, Excel.XlSheetType.xlWorksheet);
                    bRet = CreateHiddenSheet(ws, sNewTab);
                    if (!bRet)
                    {
                        ws.Delete();
                    }
                    else
                    {
                        // xlSheetHidden, not very hidden, so the sheet can still be unhidden from
                        // Excel's user interface.
                        ws.Visible = Excel.XlSheetVisibility.xlSheetHidden;
                    }

                    break;

                case WorkSheetType.wsMagiaBillMaterial:
                    int j = wb.Sheets.Count;
                    Excel.Worksheet wsx = wb.Sheets[j];
                    wsx = wb.Sheets.Add(missing, wsx, 1, Excel.XlSheetType.xlWorksheet);
                    bRet = CreateBillMaterialSheet(wsx, sNewName, sNewTab);
                    break;
            }

            return bRet;
        }

        private bool CreateMagiaSheet(Excel.Worksheet sht, string sNewName, string sNewTab)
        {
            Excel.Range range;
            string str;

            bool bRet = false;

            // Screen redraw is switched off while the cells are written and switched back on
            // before the final selection.
            m_App.ScreenUpdating = false;

            SetNewMagiaSheetColumnWidth(sht);
            SetNewSheetTitle(sht);
            SetNewSheetLabels(sht);
            SetNewMagiaSheetColumnTitle(sht);
            SetNewSheetHeaderBackground(sht);

            // Format number cells

            range = sht.Columns["E:I"];
            range.NumberFormat = "0.00";

            str = sNewName;
            if (str.Length > 0)
            {
                SetNewSheetName(sht, str);
            }

            str = sNewTab;
            if (str.Length > 0)
            {
                sht.Name = str;
            }

            range = sht.Range["A6", System.Reflection.Missing.Value];
            
            // Row 6 carries a marker string from resources and is then hidden, so it sits between
            // the headings and the first data row without being seen.
            range.set_Value(System.Reflection.Missing.Value, DralaTix.Properties.Resources.IDS_SPC_NAME);
            
            range = sht.Rows["6", System.Reflection.Missing.Value]; //As Range
            range.Hidden = true;

            // Add formula for extended cost
            str = "=A7*E7";
            range = sht.Range["G7", System.Reflection.Missing.Value];
            range.Formula = str;
            str = "=A7*H7";
            range = sht.Range["I7", System.Reflection.Missing.Value];
            range.Formula = str;

            // Freezing with A7 selected keeps rows 1 to 6 fixed and no columns. Selecting A8
            // afterwards only moves the cursor.
            sht.Range["A7", System.Reflection.Missing.Value].Select();
         

            m_App.ActiveWindow.FreezePanes = true;

            m_App.ScreenUpdating = true;

            sht.Range["A8", System.Reflection.Missing.Value].Select();

            bRet = true;

            return bRet;
        }

        private void SetNewMagiaSheetColumnWidth(Excel.Worksheet sht)
        {
            int i, c;
            int[] ar_col_width = null;
            
            // The XML widths are used only when at least nine are present; otherwise the defaults
            // apply. Entries beyond the ninth are ignored, and a width of zero or less hides that
            // column instead of sizing it.
            ar_col_width = m_XmlHand.arSheetColSize;
            Excel.Range range = sht.Range["A1", System.Reflection.Missing.Value];
            if (ar_col_width == null || ar_col_width.Length < 9)
            {
                ar_col_width = LoadDefaultColWidths();
            }

            for ( i = 0; i < 9; i++)
            {
                c = ar_col_width[i];
                if (c > 0)
                {
                    range.Offset[0, i].ColumnWidth = c;
                }
                else {
                    range.Offset[0, i].EntireColumn.Hidden = true;
                }
            }
        }

        private void SetNewBMatSheetColumnWidth(Excel.Worksheet sht)
        {
            // Fixed widths for columns A to F, with B widest for descriptions.
            Excel.Range range = sht.Range["A1", System.Reflection.Missing.Value];

            range.Offset[0, 0].ColumnWidth = 12;
            range.Offset[0, 1].ColumnWidth = 50;
            range.Offset[0, 2].ColumnWidth = 12;
            range.Offset[0, 3].ColumnWidth = 12;
            range.Offset[0, 4].ColumnWidth = 12;
            range.Offset[0, 5].ColumnWidth = 12;
        }

        private void SetNewSheetTitle(Excel.Worksheet sht)
        {
            string str = "";
            
            str = m_XmlHand.sSheetTitle;
            // Both the literal "Empty" and an empty string fall back to "Pricing Sheet".
            if (str == "Empty" || str == "")
            {
                str = "Pricing Sheet";
            }

            Excel.Range range = sht.Range["A1", System.Reflection.Missing.Value];
            range.Font.Name = "Times New Roman";
            range.Font.Size = 20;
            range.Font.Strikethrough = false;
            range.Font.Superscript = false;
            range.Font.Subscript = false;
            range.Font.OutlineFont = false;
            range.Font.Shadow = false;
            range.Font.Underline = Excel.XlUnderlineStyle.xlUnderlineStyleNone;
            range.Font.ColorIndex = Excel.Constants.xlAutomatic;

            range.set_Value(System.Reflection.Missing.Value, str); 
        }

        private void SetNewSheetLabels(Excel.Worksheet sht)
        {
            Excel.Range cell;

            string str = "";
            cell = sht.Range["A3", System.Reflection.Missing.Value];
            cell.set_Value(System.Reflection.Missing.Value, "PROJECT:");
            cell = cell.Offset[1, 0];
            cell.set_Value(System.Reflection.Missing.Value, "DATE:");

            // displaying the previous saved project name at saving
            foreach (Excel.Worksheet ws in m_App.Worksheets)
            {
                // Walks the active workbook's worksheets in tab order and copies B3 from the first
                // one where it is non-empty. The new sheet's own B3 is still empty at this point,
                // so it is skipped. If no sheet has a value, B3 is left blank.
                if (ws.Range["B3", System.Reflection.Missing.Value].get_Value(System.Reflection.Missing.Value) != null
                    && Convert.ToString(ws.Range["B3", System.Reflection.Missing.Value].get_Value(System.Reflection.Missing.Value)) != "")
                {
                    str = Convert.ToString(ws.Range["B3", System.Reflection.Missing.Value].get_Value(System.Reflection.Missing.Value));
                    break;
                }
            }

            cell = sht.Range["B3", System.Reflection.Missing.Value];
            if (str != "")
            {
                cell.set_Value(System.Reflection.Missing.Value, str);
            }
            DateTime s = DateTime.Now;

            // Today's date is written as an MM/dd/yyyy text into B4 (one row below B3); Excel
            // parses it as it would typed input.
            cell.Offset[1, 0].FormulaR1C1 = s.Date.ToString("MM/dd/yyyy");
        }

        private void SetNewMagiaSheetColumnTitle(Excel.Worksheet sht)
        {
            Excel.Range cell;
            cell = sht.Range["A5", System.Reflection.Missing.Value];
            // Headings fill A5 to I5, one per column. Under the default widths, columns C and F
            // are hidden.
            cell.set_Value(System.Reflection.Missing.Value, DralaTix.Properties.Resources.IDS_QUANTITY);
            
            cell.Offset[0, 1].set_Value(System.Reflection.Missing.Value, DralaTix.Properties.Resources.IDS_DSCRP);
            
            cell.Offset[0, 2].set_Value(System.Reflection.Missing.Value, DralaTix.Properties.Resources.IDS_ASMBY);

            cell.Offset[0, 3].set_Value(System.Reflection.Missing.Value, DralaTix.Properties.Resources.IDS_UNIT);
            
            cell.Offset[0, 4].set_Value(System.Reflection.Missing.Value, DralaTix.Properties.Resources.IDS_MATUNT);

            cell.Offset[0, 5].set_Value(System.Reflection.Missing.Value, DralaTix.Properties.Resources.IDS_MATUNT);

            cell.Offset[0, 6].set_Value(System.Reflection.Missing.Value, DralaTix.Properties.Resources.IDS_MATEXT);

            cell.Offset[0, 7].set_Value(System.Reflection.Missing.Value, DralaTix.Properties.Resources.IDS_LABUNT);

            cell.Offset[0, 8].set_Value(System.Reflection.Missing.Value, DralaTix.Properties.Resources.IDS_LABEXT);
        }

        private void SetNewBMatSheetColumnTitle(Excel.Worksheet sht)
        {
            Excel.Range cell;
            
            cell = sht.Range["A5", System.Reflection.Missing.Value];
     
            // The bill-of-material headings fill A5 to F5.
            cell.set_Value(System.Reflection.Missing.Value, DralaTix.Properties.Resources.IDS_QUANTITY);

            cell.Offset[0, 1].set_Value(System.Reflection.Missing.Value, DralaTix.Properties.Resources.IDS_DSCRP);
            
            cell.Offset[0, 2].set_Value(System.Reflection.Missing.Value, DralaTix.Properties.Resources.IDS_MATUPC);
            
            cell.Offset[0, 3].set_Value(System.Reflection.Missing.Value, DralaTix.Properties.Resources.IDS_LABID);

            cell.Offset[0, 4].set_Value(System.Reflection.Missing.Value, DralaTix.Properties.Resources.IDS_MATCST);

            cell.Offset[0, 5].set_Value(System.Reflection.Missing.Value, DralaTix.Properties.Resources.IDS_LABUNT);
        }

        private void SetNewSheetHeaderBackground(Excel.Worksheet sht)
        {
            Excel.Range range;
            // A1:I5 covers the title, name, labels and headings, and is shaded the same way for
            // both layouts.
            range = sht.Range["A1:I5", System.Reflection.Missing.Value];
            range.Interior.ColorIndex = 35;
            range.Interior.Pattern = Excel.Constants.xlBoth;
            range.Interior.PatternColorIndex = Excel.Constants.xlAutomatic;
        }

        private void SetNewSheetName(Excel.Worksheet sht, string sNewName)
        {
            Excel.Range cell;

            // B2 holds the sheet's display name in 12-point Arial; it is separate from the tab
            // name.
            cell = sht.Range["B2", System.Reflection.Missing.Value];
            
            cell.Font.Name = "Arial";
            cell.Font.Size = 12;
            cell.Font.Strikethrough = false;
            cell.Font.Superscript = false;
            cell.Font.Subscript = false;
            cell.Font.OutlineFont = false;
            cell.Font.Shadow = false;
            cell.Font.Underline = Excel.XlUnderlineStyle.xlUnderlineStyleNone;
            cell.Font.ColorIndex = Excel.Constants.xlAutomatic;

            cell.set_Value(System.Reflection.Missing.Value, sNewName);
        }

        private bool CreateHiddenSheet(Excel.Worksheet ws, string sNewTab)
        {
            bool bRet = false;
            // The tab is first named sNewTab, but after the marker is written to the cell given by
            // IDS_FST_CELL it is renamed to IDS_SHT_NAME. The final tab name therefore comes from
            // resources, not from the argument.
            ws.Name = sNewTab;
            string str = DralaTix.Properties.Resources.IDS_SPC_NAME;

            Excel.Range c = ws.Range[DralaTix.Properties.Resources.IDS_FST_CELL, System.Reflection.Missing.Value];
            c.set_Value(System.Reflection.Missing.Value, str);


            ws.Name = DralaTix.Properties.Resources.IDS_SHT_NAME;
            bRet = true;
            return bRet;
        }

        private bool CreateBillMaterialSheet(Excel.Worksheet ws, string sNewName, string sNewTab)
        {
            bool bRet = false;

            // Modify sheet
            SetNewBMatSheetColumnWidth(ws);
            SetNewSheetTitle(ws);
            SetNewSheetLabels(ws);
            SetNewBMatSheetColumnTitle(ws);
            SetNewSheetHeaderBackground(ws);

            // Format number cells
            Excel.Range r = ws.Columns["A", System.Reflection.Missing.Value];
            
            // Column A, the quantities, shows one decimal. The cost columns E:F show two decimals.
            r.NumberFormat = "0.0";

            r = ws.Columns["E:F", System.Reflection.Missing.Value];
            
            r.NumberFormat = "0.00";

            // Overwrite sheet name and sheet tab contents
            if (sNewName != "")
            {
                SetNewSheetName(ws, sNewName);
            }

            if (sNewTab != "")
            {
                ws.Name = sNewTab;
            }


            // Position cursor at first cell and freeze panes        

            ws.Range["A6", System.Reflection.Missing.Value].Select();
            // Selecting A6 before freezing keeps rows 1 to 5 fixed. This layout has no hidden
            // marker row, so data begins at row 6, one row higher than in the standard layout.
            m_App.ActiveWindow.FreezePanes = true;
            
            ws.Range["A7", System.Reflection.Missing.Value].Select();

            bRet = true;

            return bRet;
        }

        private int[] LoadDefaultColWidths()
        {
            // Nine widths for columns A to I. Indices 2 and 5 are zero, so columns C and F are
            // hidden unless the XML settings give them a width.
            int[] ar = new int[9];
            ar[0] = 14;
            ar[1] = 55;
            ar[2] = 0;
            ar[3] = 8;
            ar[4] = 14;
            ar[5] = 0;
            ar[6] = 14;
            ar[7] = 14;
            ar[8] = 14;

            return ar;
        }

        /// <summary>
        /// Explicit values 1 to 4. CreateNewSheet defaults to wsMagiaStandard and has no case for
        /// wsExcelStandard.
        /// </summary>
        public enum WorkSheetType
        {
            wsExcelStandard = 1,
            wsMagiaStandard = 2,
            wsMagiaBillMaterial = 3,
            wsMagiaHidden = 4
        }

    }

}
