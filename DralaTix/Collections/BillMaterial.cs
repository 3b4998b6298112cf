/*
 * Builds a bill of material from the workbook's worksheets in two passes that share a plan kept on
 * the sheet named by IDS_SHT_NAME. CreateBillMaterial first checks the worksheets and gets the
 * breakdown options from frmBMBreakDown. SurveySheets then writes one plan row per project, sheet
 * and subtitled block, starting at row 20, and creates database tables as the options ask.
 * CollectInfoWithHidden reads that plan back in the same order and scans each recorded range. It
 * stores rows with a fractional code in the matching table and passes rows with code 0 straight to
 * the BMWorkSheet output. After each block, each sheet and the project, it sends table contents to
 * the output and merges tables upward through DBConn.
 */
using System;
using System.Linq;
using Excel = Microsoft.Office.Interop.Excel;
using System.Windows.Forms;
using System.Reflection;
using System.Runtime.InteropServices;
using GartalioDBConnLib;

namespace DralaTix
{
    /// <summary>
    /// Holds one Excel application, one DBConn and one output BMWorkSheet. The plan's write and
    /// read positions live in the instance, so both passes of one CreateBillMaterial call depend on
    /// running on the same object.
    /// </summary>
    class BillMaterial
    {
        /// <summary>
        /// First plan row on the main sheet for both WriteToSheet and ReadFromSheet. It is also the
        /// number of column A cells FindSpecialMark checks, A1 to A20.
        /// </summary>
        const int BILLMATSTART = 20;
        /// <summary>
        /// Main-label text that opens the plan; CollectInfoWithHidden gives up with false unless
        /// the first plan row carries it.
        /// </summary>
        const string sBILLMATSTART = "START BILL OF MATERIAL";
        /// <summary>
        /// Main-label text that closes the plan; the collection loop ends only when it reads a row
        /// with this label.
        /// </summary>
        const string sBILLMATSTOP = "STOP BILL OF MATERIAL";
        /// <summary>
        /// Plan row kinds, stored as numbers in column A of each plan row. ReadFromSheet casts that
        /// number back to this enum, so each value identifies one row layout.
        /// </summary>
        private enum BMROWINFOCONST
        {
            bmiMainLabel = 1,        // values used in columns A & E of output wksheet
            bmiProjectLabel,
            bmiSheetLabel,
            bmiSubSheetLabel,
            bmiMAXINFOCONST = bmiSubSheetLabel
        }
        /// <summary>
        /// In-memory copy of one plan row; which fields are filled depends on the row kind, as laid
        /// out in WriteToSheet and ReadFromSheet.
        /// </summary>
        struct BILLMATROWINFO
        {
            public string sLabel;         // collected Notes or worksheet tab title
            public int nRowCnt;           // count of rows in worksheet
            public string sRange;         // range string "A20:H100"
            public int lTableId;          // corresponding db table_id
        }
        private enum BMDBACTIONCONST
        {
            bmaAddRowToDatabase = 1,
            bmaReadFromDatabase,
            bmaCombineDatabase
        }
        private Excel.Application m_App;
        private DBConn m_DBConn;
        BMWorkSheet m_BMWSheet;
        /// <summary>
        /// Next plan row to write and next to read. Each starts at 0, becomes BILLMATSTART on first
        /// use and is only ever increased afterward; nothing in this class resets either one.
        /// </summary>
        private int m_WriteRow;
        private int m_nReadRow;
        /// <summary>
        /// Init's result is not checked here. If the DBConn constructor throws, m_DBConn keeps its
        /// null default, which CreateBillMaterial tests before doing anything.
        /// </summary>
        public BillMaterial(Excel.Application App, BMWorkSheet BMWSheet)
        {
            m_App = App;
            m_BMWSheet = BMWSheet;
            Init();
        }
        /// <summary>
        /// Returns true only when a DBConn was built; an exception from its constructor is
        /// swallowed and yields false.
        /// </summary>
        public bool Init()
        {
            bool bRet = false;
            try
            {
                m_DBConn = new DBConn();
                if (m_DBConn != null)
                    bRet = true;
            }
            catch (Exception)
            {
                return bRet;
            }
            return bRet;
        }
        /// <summary>
        /// Runs the whole job. It returns false when there is no connection, no usable worksheet,
        /// or the dialog is cancelled or gives no options. Otherwise the result is whether any row
        /// was stored in the database.
        /// </summary>
        public bool CreateBillMaterial()
        {
            bool bRet = false;
            int nRet;
            int nCheckBoxState = 0;
            int nValid;
            int[] anSheets = null;
            frmBMBreakDown frmBMBK;
            if (m_DBConn == null)
                return bRet;
            // anSheets receives the 1-based indexes of worksheets to survey; a zero result also
            // covers workbooks lacking a sheet with IDS_SPC_NAME in A1.
            nValid = ValidateWorkSheets(ref anSheets);
            if (nValid == 0)
                return bRet;
            frmBMBK = new frmBMBreakDown();
            nCheckBoxState = 0;
            if (frmBMBK.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                nCheckBoxState = frmBMBK.CheckState;  // obtain configuration from pseudo dialog
            frmBMBK.Dispose();
            // A cancelled dialog leaves the state at 0, so cancelling and choosing no option end
            // the same way.
            if (nCheckBoxState == 0)
                return bRet;
            m_App.ActiveSheet.Range["A8"].Select();
            // The survey must run first: it writes the plan that CollectInfoWithHidden reads, and
            // its row total is used only for progress text.
            nRet = SurveySheets(anSheets, nCheckBoxState);
            if (nRet == 0)
                return bRet;
            return CollectInfoWithHidden(nRet);
        }
        /// <summary>
        /// A row counts as coded when its code, as text, has a '.' after at least one character,
        /// the quantity is positive and either extension is positive. For example, code 12.5 gives
        /// "12.5" with the dot at index 2 and passes, while 12 gives "12" and fails.
        /// </summary>
        private bool IsGartalioValue(RowType tRow)
        {
            bool bRet = false;
            string sCode = Convert.ToString(tRow.dCode);
            int nDot = sCode.IndexOf('.');
            if (sCode.Length > 0 && nDot > 0 && tRow.dQuant > 0.0f)
            {
                if (tRow.dLabE > 0.0f || tRow.dMatE > 0.0)
                    bRet = true;
            }
            return bRet;
        }
        /// <summary>
        /// Counterpart of IsGartalioValue: the code must be exactly 0, the quantity positive and
        /// the material or labour extension positive. A row with code 12 (no fraction) matches
        /// neither test.
        /// </summary>
        private bool IsUserValue(RowType tRow)
        {
            bool bRet = false;
            if (tRow.dCode == 0 && tRow.dQuant > 0.0)
            {
                if (tRow.dLabE > 0.0f || tRow.dMatE > 0.0f)
                    bRet = true;
            }
            return bRet;
        }
        /// <summary>
        /// Scans each row of rng, stores coded rows in table nDbId, adds user rows straight to the
        /// output sheet and returns how many rows the database accepted. Column numbers come from
        /// the whole worksheet but index cells of rng; this lines up because every plan range
        /// starts in column A. nRowProg is a copy, so progress counted here does not reach the
        /// caller.
        /// </summary>
        private int CollectInfoByRange(Excel.Range rng, int nDbId, int nRowProg, int nRowCnt)
        {
            int nCtr = 0;
            int i;
            int nRows;
            int nRet;
            double dCmp = 0.0f;
            object oVal;
            // tRow is reused for every row, with each field set below assigned again on every
            // pass.
            RowType tRow = new RowType();
            Excel.Worksheet ws;
            int[] anCols = new int[5];  // 0=Quant,1=Desc,2=Code,3=Mat_ext,4=Lab_ext
            nRows = rng.Rows.Count;
            ws = rng.Worksheet;
            // A missing required title aborts the whole range with a warning and a result of 0.
            if (DetermineWorksheetColumns(ws, anCols) == false)
            {
                string sMsg;
                sMsg = "Worksheet " + ws.Name + ":" + DralaTix.Properties.Resources.IDS_BM_NOLABELS;
                MessageBox.Show(sMsg, "Gartalio Bill Of Material", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return nCtr;
            }
            for (i = 1; i <= nRows; i++)
            {
                oVal = rng.Cells[i, anCols[0]].Value; // quantity cell
                // Only numeric cells pass, since Excel returns numbers as double; text, blanks and
                // zero or negative quantities skip the row.
                if (oVal != null && oVal.GetType() == dCmp.GetType())
                {
                    tRow.dQuant = (double)oVal;
                    if (tRow.dQuant > 0)
                    { // ignore row if no quantity
                        if (anCols[1] > 0 && rng.Cells[i, anCols[1]].Value != null)
                            tRow.sDescp = rng.Cells[i, anCols[1]].Value;
                        else
                            tRow.sDescp = "";  // Description column not present
                        if (anCols[2] > 0 && rng.Cells[i, anCols[2]].Value != null)
                            tRow.dCode = (double)rng.Cells[i, anCols[2]].Value;
                        else
                            tRow.dCode = 0.0;  // Gartalio Code column not present
                        if (anCols[3] > 0 && rng.Cells[i, anCols[3]].Value != null)
                            tRow.dMatE = (double)rng.Cells[i, anCols[3]].Value;
                        else
                            tRow.dMatE = 0.0f;  // Material Extension column not present
                        if (anCols[4] > 0 && rng.Cells[i, anCols[4]].Value != null)
                            tRow.dLabE = (double)rng.Cells[i, anCols[4]].Value;
                        else
                            tRow.dLabE = 0.0f;  // Lab Ext column not present
                        tRow.sUPC = DralaTix.Properties.Resources.IDS_USER_VAL;
                        tRow.sLabId = DralaTix.Properties.Resources.IDS_USER_VAL;
                        nRet = 0;  // zero means not managed
                        if (IsGartalioValue(tRow) == true)
                        {
                            nRet = m_DBConn.AddRecordToTable(tRow.dQuant,
                                                              Convert.ToString(tRow.dCode), nDbId);
                            if (nRet > 0)
                                nCtr++;
                        }
                        // A coded row whose insert returns 0 falls through to here, but its
                        // nonzero code fails IsUserValue, so it is not written out either.
                        if (nRet == 0)  // no SP record created
                        {
                            if (IsUserValue(tRow) == true)
                            {
                                m_BMWSheet.AddLine(tRow);
                            }
                        }
                        nRowProg++;
                        if (nRowProg % 10 == 0)  // every 10 lines update status
                            m_App.StatusBar = "Processed " + Convert.ToString(nRowProg)
                                + " of "
                                + Convert.ToString(nRowCnt) + " rows.";
                    }
                }
            }
            return nCtr;
        }
        /// <summary>
        /// Fills anCols with worksheet column numbers in the order quantity, description, code,
        /// material extension, labour extension, with 0 marking a title not found. Quantity is
        /// required. At least one of description and code must exist, and at least one of the two
        /// extensions; otherwise it returns false with anCols partly filled.
        /// </summary>
        private bool DetermineWorksheetColumns(Excel.Worksheet ws, int[] anCols)
        {
            bool bRet = false;
            string sTitle;
            int nCol;
            int nCtr = 0;
            sTitle = DralaTix.Properties.Resources.IDS_QUANTITY;
            nCol = FindColumnTitle(ws, sTitle);
            if (nCol < 1)
                return bRet;
            anCols[nCtr] = nCol;
            nCtr++;
            sTitle = DralaTix.Properties.Resources.IDS_DSCRP;
            anCols[nCtr] = FindColumnTitle(ws, sTitle);
            nCtr++;
            sTitle = DralaTix.Properties.Resources.IDS_ASMBY;
            nCol = FindColumnTitle(ws, sTitle);
            if (nCol < 1 && anCols[nCtr - 1] < 1)
                return bRet;
            anCols[nCtr] = nCol;
            nCtr++;
            sTitle = DralaTix.Properties.Resources.IDS_MATEXT;
            anCols[nCtr] = FindColumnTitle(ws, sTitle);
            nCtr++;
            sTitle = DralaTix.Properties.Resources.IDS_LABEXT;
            nCol = FindColumnTitle(ws, sTitle);
            if (nCol < 1 && anCols[nCtr - 1] < 1)
                return bRet;
            anCols[nCtr] = nCol;
            return true;
        }
        /// <summary>
        /// Returns the worksheet column of the first cell in the used range that Find matches with
        /// sColTitle, or 0 when none matches.
        /// </summary>
        private int FindColumnTitle(Excel.Worksheet ws, string sColTitle)
        {
            Excel.Range rng = ws.UsedRange;
            Excel.Range fnd = rng.Cells.Find(
                 sColTitle, Missing.Value,
                 Missing.Value, Missing.Value, Missing.Value,
                 Excel.XlSearchDirection.xlNext,
                 Missing.Value, Missing.Value, Missing.Value);
            if (fnd != null)
            {
                return fnd.Cells.Column;
            }
            return 0;
        }
        /// <summary>
        /// Returns the 0-based offset from A1 of the first cell in A1 to A20 equal to IDS_SPC_NAME,
        /// or -1 when none is.
        /// </summary>
        private int FindSpecialMark(Excel.Worksheet ws)
        {
            int i;
            int idx = -1;
            i = 0;
            string sSPCK = DralaTix.Properties.Resources.IDS_SPC_NAME;
            do
            {
                if (ws.Range["A1"].Offset[i, 0].Value == sSPCK)
                {
                    idx = i;
                    break;
                }
                i++;
            } while (i < BILLMATSTART);
            return idx;
        }
        /// <summary>
        /// Picks the worksheets to survey and returns how many of them carry the quantity title. It
        /// returns 0 when the workbook has fewer than two sheets or no sheet has IDS_SPC_NAME in
        /// A1. The last worksheet is never examined: with 4 sheets the loop covers sheets 1 to 3.
        /// </summary>
        private int ValidateWorkSheets(ref int[] anSheet)
        {
            int nCtr = 0;
            int nShts;
            int nRow;
            int i;
            Excel.Worksheet ws;
            Excel.Range rng, fnd;
            bool bChkExists = false;
            string sSPCK = DralaTix.Properties.Resources.IDS_SPC_NAME;
            nShts = m_App.Worksheets.Count;
            if (nShts < 2)   // we need at least one worksheet
                return nCtr;
            // Sized to the sheet count; listed indexes fill it from the front and unused slots
            // stay 0.
            anSheet = new int[nShts];
            for (i = 0; i < nShts - 1; i++)
            {
                ws = (Excel.Worksheet)m_App.Worksheets[i + 1];
                rng = ws.UsedRange;
                nRow = rng.Rows.Count;
                // Sheets with 3 or fewer used rows are passed over entirely.
                if (nRow > 3)
                {
                    // The marker sheet itself is not listed; it only allows a nonzero result.
                    if (Convert.ToString(ws.Range["A1"].Value) == sSPCK)
                        bChkExists = true;
                    else
                    {
                        string sFnd = DralaTix.Properties.Resources.IDS_QUANTITY;

                        fnd = rng.Cells.Find(
                             sFnd, Missing.Value,
                             Missing.Value, Missing.Value, Missing.Value,
                             Excel.XlSearchDirection.xlNext,
                             Missing.Value, Missing.Value, Missing.Value);
                        if (fnd != null)
                        {
                            nRow = fnd.Row;  // this is the row number that has "Quant"
                            // A sheet is listed only if its used rows run at least two past the
                            // title row. nCtr still rises whenever the title is found, so a sheet
                            // that fails this test leaves a 0 slot that SurveySheets skips. For
                            // example, a title in row 6 with 7 used rows is not listed.
                            if (rng.Rows.Count > nRow + 1)
                                anSheet[nCtr] = i + 1;
                            nCtr++;
                        }
                    }
                }
            }
            if (bChkExists == false)
                nCtr = 0;
            return nCtr;
        }
        /// <summary>
        /// Parses a database record of seven tab-separated fields. The first is ignored, then come
        /// quantity, description, UPC, label id, material extension and labour extension, the last
        /// taking the rest of the string. Returns false only when there is no tab; for example,
        /// "x\t2\tPipe\tU1\tL1\t3.5\t1.25" gives quantity 2 and labour extension 1.25.
        /// </summary>
        private bool ConvertStringToRowType(string sInput, ref RowType Row)
        {
            char cTab = '\t';
            string sVal;
            int nStart;
            int nStop;
            nStart = sInput.IndexOf(cTab);
            if (nStart == -1)
                return false;
            nStop = sInput.IndexOf(cTab, nStart + 1);
            // Each step reads the text between one tab and the next, with nStart and nStop taking
            // turns as the two ends.
            sVal = sInput.Substring(nStart + 1, nStop - nStart - 1);
            Row.dQuant = Convert.ToDouble(sVal);
            nStart = sInput.IndexOf(cTab, nStop + 1);
            sVal = sInput.Substring(nStop + 1, nStart - nStop - 1);
            Row.sDescp = sVal;
            nStop = sInput.IndexOf(cTab, nStart + 1);
            sVal = sInput.Substring(nStart + 1, nStop - nStart - 1);
            Row.sUPC = sVal;
            nStart = sInput.IndexOf(cTab, nStop + 1);
            sVal = sInput.Substring(nStop + 1, nStart - nStop - 1);
            Row.sLabId = sVal;
            nStop = sInput.IndexOf(cTab, nStart + 1);
            sVal = sInput.Substring(nStart + 1, nStop - nStart - 1);
            Row.dMatE = Convert.ToDouble(sVal);
            sVal = sInput.Substring(nStop + 1);
            Row.dLabE = Convert.ToDouble(sVal);

            return true;
        }
        /// <summary>
        /// Second pass: reads the plan back from row 20 and drives collection from it. Each row
        /// read into tLocal is acted on. The row after a sheet or subsheet row is first peeked into
        /// tInpt without moving the read position, to tell whether a block ends there. nRowCnt only
        /// feeds status text. Returns true when at least one row went into the database.
        /// </summary>
        private bool CollectInfoWithHidden(int nRowCnt)
        {
            bool bRet = false;
            string sSheet = "";
            string sSheet2 = "";
            int nTblGlb = 0;
            int nTblAct = 0; //local table 
            Excel.Workbook wbLog;
            Excel.Worksheet wsMain, ws;
            int nRowProg = 0;
            int nCollected = 0;
            // Passed as the third argument of every CombineTables call and stays 0.
            int nTbl = 0;
            string sRange;
            Excel.Range rngSrc;

            BILLMATROWINFO tLocal = new BILLMATROWINFO();
            BILLMATROWINFO tInpt = new BILLMATROWINFO();
            BMROWINFOCONST eInpt = BMROWINFOCONST.bmiMainLabel;  // look for sBILLMATSTART
            BMROWINFOCONST eLocal = BMROWINFOCONST.bmiMainLabel;
            m_App.DisplayStatusBar = true;
            wbLog = m_App.ActiveWorkbook;
            wsMain = wbLog.Sheets[DralaTix.Properties.Resources.IDS_SHT_NAME];
            if (ReadFromSheet(wsMain, ref tInpt, ref eInpt) == false)
                return bRet;
            // The first plan row must be the start label; anything else means no plan was written.
            if (tInpt.sLabel != sBILLMATSTART)  // no entries, no data
                return bRet;
            // The second row is the project row from SurveySheets, carrying the project-wide table
            // id or 0.
            if (ReadFromSheet(wsMain, ref tLocal, ref eLocal) == false)  // read next Row (PROJECT)
                return bRet;
            m_App.StatusBar = "Collecting information by rows and writing to Bill Of Material Worksheet.";
            do
            {
                switch (eLocal)
                {
                    // Project row: remember the project-wide table and its label for the final
                    // combined block.
                    case BMROWINFOCONST.bmiProjectLabel:
                        nTblGlb = tLocal.lTableId;
                        sSheet = tLocal.sLabel;
                        nTblAct = 0;
                        break;
                    // Sheet row: a sheet whose table id differs from the project's gets a heading.
                    // The peeked next row then decides whether the whole sheet range is scanned or
                    // only the part above its first subtitle.
                    case BMROWINFOCONST.bmiSheetLabel:
                        nTblAct = tLocal.lTableId;
                        sSheet2 = tLocal.sLabel;
                        ws = wbLog.Sheets[sSheet2];
                        // Peek without advancing: the read at the end of the loop fetches this
                        // same row into tLocal.
                        if (ReadFromSheet(wsMain, ref tInpt, ref eInpt, false) == false)
                        {
                            return bRet;   // expecting more rows
                        }
                        if (nTblAct != nTblGlb)  // skip main if appropriate
                            m_BMWSheet.AddLabel(tLocal.sLabel, BMWorkSheet.LabelTypes.ltSheetLabel);
                        if (eInpt == BMROWINFOCONST.bmiSubSheetLabel)  // last row on Sheet
                        {
                            int nBegSub, nEndSub;
                            // GetRowInfo returns a range's first row. With sheet range "A7:H100"
                            // and first subsheet "A15:H40" (subtitle in row 14), nBegSub is 6 and
                            // nEndSub is 14, so rows 7 to 13 are scanned as "A7:H13". A subtitle
                            // in row 7 gives 7 - 6 = 1 and nothing is scanned.
                            nBegSub = GetRowInfo(tLocal.sRange) - 1;  // get start of range and adjust to 0
                            nEndSub = GetRowInfo(tInpt.sRange) - 1;   // adjust to last row of subsheet
                            if (nEndSub - nBegSub > 1)   // single row title is not worth it
                            {
                                string sNewRange;
                                sNewRange = AdjustRangeString(tLocal.sRange, nEndSub - 1);
                                rngSrc = ws.Range[sNewRange];
                                int nNew;
                                // These rows go into the sheet's table but are not sent or merged
                                // here; they reach the output with the sheet's combined block
                                // after its last subsheet.
                                nNew = CollectInfoByRange(rngSrc, tLocal.lTableId, nRowProg, nRowCnt);
                                nCollected = nNew + nCollected;
                            }
                        }
                        // we have the first subsheet if any
                        else if (eInpt == BMROWINFOCONST.bmiSheetLabel ||
                                 eInpt == BMROWINFOCONST.bmiMainLabel)   // last row on Main
                        {
                            // No subsheets: scan the whole recorded range. When it stored rows and
                            // the sheet has its own table, send that table to the output, then
                            // merge it into the project table if there is one.
                            rngSrc = ws.Range[tLocal.sRange];  // do this one 1st
                            int nNew;
                            nNew = CollectInfoByRange(rngSrc, tLocal.lTableId, nRowProg, nRowCnt);
                            nCollected = nNew + nCollected;
                            if (nNew > 0 && nTblAct != nTblGlb)
                            {
                                SendInfoToBMSheet(tLocal.lTableId);
                            }
                            if (nTblGlb > 0 && nTblAct != nTblGlb)
                                m_DBConn.CombineTables(nTblGlb, tLocal.lTableId, nTbl);
                        }
                        break;
                    // Subsheet row: scan its range into its own table. When rows were stored, send
                    // them out and merge them into the sheet table, or into the project table when
                    // the sheet has none.
                    case BMROWINFOCONST.bmiSubSheetLabel:
                        if (ReadFromSheet(wsMain, ref tInpt, ref eInpt, false) == false)
                        {
                            return bRet;
                        }
                        ws = wbLog.Sheets[sSheet2];
                        m_BMWSheet.AddLabel(tLocal.sLabel, BMWorkSheet.LabelTypes.ltInterLabel);
                        rngSrc = ws.Range[tLocal.sRange];
                        int nNew2;
                        nNew2 = CollectInfoByRange(rngSrc, tLocal.lTableId, nRowProg, nRowCnt);
                        nCollected = nNew2 + nCollected;
                        if (nNew2 > 0)
                        {
                            SendInfoToBMSheet(tLocal.lTableId);
                            if (nTblAct > 0)
                                m_DBConn.CombineTables(nTblAct, tLocal.lTableId, nTbl);
                            else if (nTblGlb > 0)
                                m_DBConn.CombineTables(nTblGlb, tLocal.lTableId, nTbl);
                        }
                        // When the peeked row shows this was the sheet's last subsheet, the sheet
                        // table is sent under a combined heading and merged into the project
                        // table. By then it holds its own rows and all merged subsheets.
                        if (eInpt == BMROWINFOCONST.bmiSheetLabel ||
                            eInpt == BMROWINFOCONST.bmiMainLabel)   // last row on Main or sheet
                        {   // no subsheet range for last time at sheet end
                            if (nTblAct > 0 && nTblAct != nTblGlb)
                            {
                                m_BMWSheet.AddLabel("All " + sSheet2 + " Combined", BMWorkSheet.LabelTypes.ltSheetLabel);
                                SendInfoToBMSheet(nTblAct);
                                if (nTblGlb > 0)
                                    m_DBConn.CombineTables(nTblGlb, nTblAct, nTbl);
                            }
                        }
                        break;
                }
                m_App.StatusBar = "Processed " + Convert.ToString(nRowProg)
                        + " of "
                        + Convert.ToString(nRowCnt)
                        + " rows.";
                // Advancing read: fetches the peeked row, or the next one, into tLocal. An unknown
                // kind in column A ends the run with false.
                if (ReadFromSheet(wsMain, ref tLocal, ref eLocal) == false)
                {
                    return bRet;   // expecting more rows
                }
            } while (tLocal.sLabel != sBILLMATSTOP);
            // The project table, filled by the merges above, is sent last under its own combined
            // heading.
            if (nTblGlb > 0)
            {
                m_BMWSheet.AddLabel("All " + sSheet + " Combined", BMWorkSheet.LabelTypes.ltSheetLabel);
                SendInfoToBMSheet(nTblGlb);
            }
            // User rows written straight to the output do not count; only database rows make the
            // result true.
            if (nCollected > 0)
                bRet = true;
            m_App.StatusBar = "Ready";
            m_App.DisplayStatusBar = false;
            return bRet;
        }
        /// <summary>
        /// First pass: writes the plan to the main sheet from row 20 and returns the total of data
        /// rows (used rows minus 6 per sheet). It returns 0 when the project table cannot be made.
        /// Bit 4 of nState asks for a project-wide table named after the section header. Bit 1
        /// gives each sheet and each subtitled block its own table; without it every sheet uses the
        /// project table id, which is 0 when bit 4 is also clear.
        /// </summary>
        private int SurveySheets(int[] anSheet, int nState)
        {
            int nCount = 0;
            int nFnd;
            int nBeg;
            int nMax;
            int nRow, nCol;
            int i, j;
            int nTblGlb;
            int nTblAct;
            string sTitle, sLabel;
            string sSheet;
            string sRange;
            Excel.Workbook wbLog;
            Excel.Worksheet wsMain, ws;
            Excel.Range rng;
            BILLMATROWINFO tRow = new BILLMATROWINFO();
            m_App.DisplayStatusBar = true;
            nBeg = 0;
            nMax = anSheet.Length;
            m_App.StatusBar = "Surveying each Sheet . . .";
            nTblAct = 0;
            nCount = 0;
            wbLog = m_App.ActiveWorkbook;
            wsMain = wbLog.Sheets[DralaTix.Properties.Resources.IDS_SHT_NAME];
            tRow.sLabel = sBILLMATSTART;
            if (WriteToSheet(wsMain, tRow, BMROWINFOCONST.bmiMainLabel) == false)
                return nCount;
            // The project label comes from the cell named by IDS_SEC_CELL on the main sheet.
            tRow.sLabel = Convert.ToString(wsMain.Range[DralaTix.Properties.Resources.IDS_SEC_CELL].Value);
            nFnd = nState & 4;
            if (nFnd > 0)
                nTblGlb = m_DBConn.CreateNewTable(tRow.sLabel);   // use section header as table name
            else
                nTblGlb = 0;
            if (nTblGlb == -1)
                return nCount;  // something wrong with database - table already exists
            tRow.lTableId = nTblGlb;
            if (WriteToSheet(wsMain, tRow, BMROWINFOCONST.bmiProjectLabel) == false)
                return nCount;
            for (i = nBeg; i < nMax; i++)
            {
                j = anSheet[i];
                if (j > 0)
                {
                    ws = wbLog.Worksheets[j];
                    sSheet = ws.Name;
                    rng = ws.UsedRange;  // remember cell 1,1 is "A1"
                    nRow = rng.Rows.Count;
                    nCol = rng.Columns.Count;
                    // Data is taken from row 7 to the last used row. Rows and columns are counts
                    // of the used range, so the range assumes it starts at A1. For example, 100
                    // rows by 8 columns give "A7:H100" and a row count of 94.
                    sRange = "A7:" + GetColumnLetters(nCol) + Convert.ToString(nRow);
                    nFnd = nState & 1;
                    if (nFnd > 0)
                    {
                        tRow.lTableId = m_DBConn.CreateNewTable(sSheet + "!" + sRange);   // use Sheet name and range as table name
                    }
                    else
                        tRow.lTableId = nTblGlb;
                    tRow.sLabel = sSheet;
                    tRow.nRowCnt = nRow - 6;
                    nCount = nCount + tRow.nRowCnt;
                    tRow.sRange = sRange;
                    WriteToSheet(wsMain, tRow, BMROWINFOCONST.bmiSheetLabel);   // use Sheet name
                    nFnd = nState & 1;
                    if (nFnd > 0)  // Restricted Breakdown
                    {
                        int nLbl = 7;
                        int nLblNxt, nLblCnt;
                        // Each subtitle found closes the previous block, which runs from the row
                        // after its subtitle to the row before the next one, or to the last used
                        // row. For example, subtitles at rows 14 and 41 with 100 used rows give
                        // "A15:H40" (count 40 - 15 = 25) and "A42:H100".
                        sTitle = FindLabelWithInRange(ws, ref nLbl, nRow);
                        while (sTitle.Length > 0)
                        {
                            nLblCnt = nLbl;
                            nLbl++;
                            sLabel = FindLabelWithInRange(ws, ref nLbl, nRow);
                            tRow.lTableId = m_DBConn.CreateNewTable(sSheet + "!A" + Convert.ToString(nLblCnt));   // use subtitle cell as table name
                            tRow.sLabel = sTitle;
                            // FindLabelWithInRange leaves nLbl untouched when nothing is found, so
                            // it is set past the last row to close the final block.
                            if (sLabel.Length == 0)
                                nLbl = nRow + 1;  // simulate find next quantity call
                            tRow.nRowCnt = (nLbl - 1) - (nLblCnt + 1);         // rows of data
                            sRange = "A" + Convert.ToString(nLblCnt + 1) + ":" + GetColumnLetters(nCol)
                                   + Convert.ToString(nLbl - 1);               // row # of quant - 1
                            tRow.sRange = sRange;
                            WriteToSheet(wsMain, tRow, BMROWINFOCONST.bmiSubSheetLabel);   // SubsheetLabel
                            sTitle = sLabel;
                        }
                    }
                }
                m_App.StatusBar = "Surveyed Sheet No. " + Convert.ToString(i + 1)
                        + " of "
                        + Convert.ToString(nMax)
                        + " Sheets.";
            }
            tRow.sLabel = sBILLMATSTOP;
            // The stop row is what lets CollectInfoWithHidden end its loop.
            if (WriteToSheet(wsMain, tRow, BMROWINFOCONST.bmiMainLabel) == false)
            {
                nCount = 0;
            }
            m_App.StatusBar = "Ready";
            return nCount;
        }

        /// <summary>
        /// Writes one plan row at m_WriteRow, with the kind number in column A. Project rows put
        /// label, IDS_SPC_NAME and table id in B to D; sheet and subsheet rows put label, row
        /// count, range and table id in B to E. ReadFromSheet reads the same columns, so the two
        /// layouts must change together. Always returns true.
        /// </summary>
        private bool WriteToSheet(Excel.Worksheet ws, BILLMATROWINFO bmRowInfo,
                                  BMROWINFOCONST bmType, bool bAdvanceCnt = true)
        {
            bool bRet = false;

            if (m_WriteRow == 0)
                m_WriteRow = BILLMATSTART;
            Excel.Range rng = ws.Range["A" + Convert.ToString(m_WriteRow)];
            switch (bmType)
            {
                case BMROWINFOCONST.bmiMainLabel:
                    {
                        rng.Value = BMROWINFOCONST.bmiMainLabel;
                        rng.Offset[0, 1].Value = bmRowInfo.sLabel;
                        rng.Offset[0, 2].Value = "";
                        rng.Offset[0, 3].Value = "";
                        rng.Offset[0, 4].Value = "";
                    }
                    break;
                case BMROWINFOCONST.bmiProjectLabel:
                    {
                        rng.Value = BMROWINFOCONST.bmiProjectLabel;
                        // The leading apostrophe makes Excel keep the label as text, so a
                        // numeric-looking name still comes back as a string.
                        rng.Offset[0, 1].Value = "'" + bmRowInfo.sLabel;
                        rng.Offset[0, 2].Value = DralaTix.Properties.Resources.IDS_SPC_NAME;
                        rng.Offset[0, 3].Value = bmRowInfo.lTableId;
                        rng.Offset[0, 4].Value = "";
                    }
                    break;
                case BMROWINFOCONST.bmiSheetLabel:
                    {
                        rng.Value = BMROWINFOCONST.bmiSheetLabel;
                        rng.Offset[0, 1].Value = "'" + bmRowInfo.sLabel;
                        rng.Offset[0, 2].Value = bmRowInfo.nRowCnt;
                        rng.Offset[0, 3].Value = bmRowInfo.sRange;
                        rng.Offset[0, 4].Value = bmRowInfo.lTableId;
                    }
                    break;
                case BMROWINFOCONST.bmiSubSheetLabel:
                    {
                        rng.Value = BMROWINFOCONST.bmiSubSheetLabel;
                        rng.Offset[0, 1].Value = "'" + bmRowInfo.sLabel;
                        rng.Offset[0, 2].Value = bmRowInfo.nRowCnt;
                        rng.Offset[0, 3].Value = bmRowInfo.sRange;
                        rng.Offset[0, 4].Value = bmRowInfo.lTableId;
                    }
                    break;
            }
            bRet = true;
            if (bAdvanceCnt)
                m_WriteRow++;
            return bRet;
        }
        /// <summary>
        /// Reads the plan row at m_nReadRow into bmRowInfo and its kind into bmType, filling only
        /// the fields that kind carries. Returns false when column A holds no known kind. With
        /// bAdvanceCnt false the position stays, so the next call reads the same row again.
        /// </summary>
        private bool ReadFromSheet(Excel.Worksheet ws, ref BILLMATROWINFO bmRowInfo,
                                  ref BMROWINFOCONST bmType, bool bAdvanceCnt = true)
        {
            bool bRet = false;

            if (m_nReadRow == 0)
                m_nReadRow = BILLMATSTART;
            Excel.Range rng = ws.Range["A" + Convert.ToString(m_nReadRow)];
            bmType = (BMROWINFOCONST)rng.Value;
            switch (bmType)
            {
                case BMROWINFOCONST.bmiMainLabel:
                    bmRowInfo.sLabel = rng.Offset[0, 1].Value;
                    bRet = true;
                    break;
                case BMROWINFOCONST.bmiProjectLabel:
                    bmRowInfo.sLabel = rng.Offset[0, 1].Value;
                    // For project rows this column holds IDS_SPC_NAME, so sRange carries that text
                    // rather than a range.
                    bmRowInfo.sRange = rng.Offset[0, 2].Value;
                    bmRowInfo.lTableId = (int)rng.Offset[0, 3].Value;
                    bRet = true;
                    break;
                case BMROWINFOCONST.bmiSheetLabel:
                    bmRowInfo.sLabel = rng.Offset[0, 1].Value;
                    bmRowInfo.nRowCnt = (int)rng.Offset[0, 2].Value;
                    bmRowInfo.sRange = rng.Offset[0, 3].Value;
                    bmRowInfo.lTableId = (int)rng.Offset[0, 4].Value;
                    bRet = true;
                    break;
                case BMROWINFOCONST.bmiSubSheetLabel:
                    bmRowInfo.sLabel = rng.Offset[0, 1].Value;
                    bmRowInfo.nRowCnt = (int)rng.Offset[0, 2].Value;
                    bmRowInfo.sRange = rng.Offset[0, 3].Value;
                    bmRowInfo.lTableId = (int)rng.Offset[0, 4].Value;
                    bRet = true;
                    break;
            }
            if (bAdvanceCnt)
                m_nReadRow++;
            return bRet;
        }
        private string FindLabelWithInRange(Excel.Worksheet ws, ref int nStart, int nStop)
        {  // return empty string if none
            string sRet = "";
            string sCmp = "";
            object oValue;
            Excel.Range rng;
            int i = nStart;
            do
            {
                rng = ws.Range["A" + Convert.ToString(i)];
                oValue = rng.Value;
                // Only string values qualify; a number in column A is never a subtitle.
                if (oValue != null && oValue.GetType() == sCmp.GetType())
                {
                    if (rng.Offset[0, 1].Value == null &&
                        rng.Offset[0, 2].Value == null &&
                        rng.Offset[0, 3].Value == null &&
                        rng.Offset[0, 4].Value == null &&
                        rng.Offset[0, 5].Value == null &&
                        rng.Offset[0, 6].Value == null &&
                        rng.Offset[0, 7].Value == null &&
                        rng.Offset[0, 8].Value == null)
                    {   // valid subtitle
                        sRet = (string)oValue;
                        nStart = i;
                        break;
                    }
                }
                i++;
            } while (i <= nStop);
            return sRet;
        }
        /// <summary>
        /// Returns the first row of an "A1:B2" style range by joining the digits before the colon;
        /// for example, "AB15:H40" gives 15, and no digits give 0.
        /// </summary>
        private int GetRowInfo(string sRange)
        {
            int nRow = 0;
            int i;
            int nLen;
            string sVal = "";
            nLen = sRange.Length;
            i = 0;
            string achr = sRange.Substring(i, 1);
            while (achr != ":")
            {
                i++;
                if (Char.IsDigit(achr, 0))
                    sVal = sVal + achr;
                achr = sRange.Substring(i, 1);
            }
            if (sVal.Length > 0)
                nRow = Convert.ToInt32(sVal);

            return nRow;
        }
        /// <summary>
        /// Replaces the end row of a range but keeps its end column. For "A7:H100" and 13, the scan
        /// stops at index 4, the first non-letter after the colon, giving "A7:H13". Returns an
        /// empty string when the colon sits at index 0 or 1.
        /// </summary>
        private string AdjustRangeString(string sRange, int nNewRow)
        {
            string sRet = "";
            string sChr;
            int nBeg;
            nBeg = sRange.IndexOf(":");
            if (nBeg > 1)
            {
                do
                {
                    nBeg++;
                    sChr = sRange.Substring(nBeg, 1);
                } while (Char.IsLetter(sChr[0]) == true);
                sRet = sRange.Substring(0, nBeg) + Convert.ToString(nNewRow);
            }
            return sRet;
        }
        /// <summary>
        /// For 28: 27 % 26 = 1 gives "B" and 27 / 26 = 1; then 0 % 26 gives "A", so the result is
        /// "AB". Zero or less gives an empty string.
        /// </summary>
        private string GetColumnLetters(int nCol)
        {   // 1 is "A", 27 is "AA"
            string sRet = "";
            while (nCol > 0)
            {
                nCol--;
                sRet = Convert.ToChar(65 + nCol % 26) + sRet;
                nCol = nCol / 26;
            }
            return sRet;
        }
        /// <summary>
        /// Copies records of table nTableId to the output sheet and returns how many parsed. Every
        /// GetMaterialBillRecord call gets the same arguments, and the loop ends only when one
        /// returns "Done" in any letter case. An exception is caught only on the first call, giving
        /// 0. Records without a tab are skipped and not counted.
        /// </summary>
        private int SendInfoToBMSheet(int nTableId)
        {   // send a record to output sheet work - return number of items sent
            int nSkip;
            int nRead;
            string sRow;
            RowType tRow = new RowType();
            nSkip = 0;
            nRead = 0;
            try
            {
                sRow = m_DBConn.GetMaterialBillRecord(nTableId, nSkip);
            }
            catch (TargetInvocationException)
            {
                return 0;
            }
            while (String.Compare(sRow, "Done", true) != 0)
            {
                if (ConvertStringToRowType(sRow, ref tRow))
                {
                    m_BMWSheet.AddLine(tRow);
                    nRead++;
                }
                sRow = m_DBConn.GetMaterialBillRecord(nTableId, nSkip);
            }
            return nRead;
        }
    }
}
