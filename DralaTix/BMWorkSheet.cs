/*
 * Writes a bill-of-materials layout into one Excel worksheet, using a row cursor that starts at
 * the row given to the constructor. AddLabel puts a formatted heading in column A and leaves a
 * blank row after it. AddLine spreads six values of a RowType across columns A to F and moves down
 * one row. Both methods advance the same cursor, so the order of calls decides where each entry
 * lands.
 */
using System;
using System.Windows.Forms;
using Excel = Microsoft.Office.Interop.Excel;

namespace DralaTix
{
    class BMWorkSheet
    {
        public enum LabelTypes
        {
            ltSheetLabel = 1,
            ltInterLabel = 2,
            /// <summary>
            /// ltMAXVALUE has the same value as ltInterLabel, so passing it is accepted and formats
            /// the cell as an inter label.
            /// </summary>
            ltMAXVALUE = 2
        };

        public BMWorkSheet(Excel.Worksheet ws, Int32 nRow) 
        {
            m_ws = ws;
            m_nRow = nRow;
        }

        public bool AddLabel(String sLabelName, LabelTypes LabelType)
        {
            Boolean ret = false;
            Boolean bBold = false;
            Int32 nFontSize = 0;            

            if (sLabelName.Length == 0) {
                return ret;
            }
            // Rejects values outside 1..2, which an enum can still hold when cast from an integer;
            // the method then returns false and the cursor does not move.
            if ((LabelType < LabelTypes.ltSheetLabel) 
                || (LabelType > LabelTypes.ltInterLabel)) {

                return ret;
            }
            switch (LabelType) { 
                case LabelTypes.ltSheetLabel:
                    bBold = true;
                    nFontSize = 12;
                    break;
                case LabelTypes.ltInterLabel:
                    bBold = false;
                    nFontSize = 10;
                    break;
            }

            // The cursor moves before and after writing, leaving a blank row after the label.
            // Example: cursor 7 puts the label in A8 and leaves the cursor at 9.
            m_nRow++;
            String XlString = "A" + Convert.ToString(m_nRow);
            Excel.Range XlCell;
            XlCell = m_ws.Range[XlString];
            XlCell.Font.Name = "Arial";
            XlCell.Font.Bold = bBold;
            XlCell.Font.Size = nFontSize;
            XlCell.Font.Strikethrough = false;
            XlCell.Font.Superscript = false;
            XlCell.Font.Subscript = false;
            XlCell.Font.OutlineFont = false;
            XlCell.Font.Shadow = false;
            XlCell.Font.Underline = Excel.XlUnderlineStyle.xlUnderlineStyleNone;
            XlCell.Font.ColorIndex = Excel.Constants.xlAutomatic;
            XlCell.Value2 = sLabelName;

            m_nRow++;
            return true;
        }

        public bool AddLine(RowType CurRow)
        {
            // Add data
            String XlString = "A"+Convert.ToString(m_nRow);
            Excel.Range XlCell;
            // Get the next column and set the value
            XlCell = m_ws.Range[XlString];
            // Offsets 0 to 5 from column A on the current row fill columns A through F.
            XlCell.get_Offset(0,0).Value2 = CurRow.dQuant;
            XlCell.get_Offset(0,1).Value2 = CurRow.sDescp;
            // The leading apostrophe makes Excel store the code as text, so leading zeros are not
            // dropped by numeric conversion.
            XlCell.get_Offset(0,2).Value2 = "'" + CurRow.sUPC;
            XlCell.get_Offset(0,3).Value2 = "'" + CurRow.sLabId;
            XlCell.get_Offset(0,4).Value2 = CurRow.dMatE;
            XlCell.get_Offset(0,5).Value2 = CurRow.dLabE;
            m_nRow++;

            return true;
        }

        private Excel.Worksheet m_ws;
        private int m_nRow;
    }
}
