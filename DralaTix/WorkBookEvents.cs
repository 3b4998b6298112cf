/*
 * Tells subscribers, through SetBillMaterialEvent, whether a workbook being opened or activated
 * carries a marker: a sheet with the resource-defined name whose first resource-defined cell holds
 * the resource-defined text. Both handlers look for that sheet with WorkSheetExist, which searches
 * the application's active workbook rather than the workbook passed in. When a marked workbook is
 * activated and its second cell is still empty, the user names and saves it, and the name and date
 * are stamped into its sheets.
 */
using System;
using System.Windows.Forms;
using Excel = Microsoft.Office.Interop.Excel;
using Office = Microsoft.Office.Core;
using Microsoft.Office.Tools;
using Microsoft.Office.Tools.Excel;
using System.Runtime;

namespace DralaTix
{
    internal class WorkBookEvents
    {
        /// <summary>
        /// Raises both events and is read again by WorkSheetExist to reach the active workbook.
        /// </summary>
        private Excel.Application m_App;
        private MagiaCtrl m_MagiaCtrl;

        public WorkBookEvents(Excel.Application App, MagiaCtrl MagiaCtrl)
        {
            m_App = App;
            m_MagiaCtrl = MagiaCtrl;
            m_App.WorkbookActivate += new Excel.AppEvents_WorkbookActivateEventHandler(m_App_WorkbookActivate);
            m_App.WorkbookOpen += new Excel.AppEvents_WorkbookOpenEventHandler(m_App_WorkbookOpen);
        }

        /// <summary>
        /// Runs two dialogs in turn: frmNewProject supplies a name, then Excel's Save As dialog
        /// suggests that name with an .xlsx filter. An empty name or a cancel in either dialog
        /// leaves the workbook unsaved and unstamped.
        /// </summary>
        private void SaveWorkBook(Excel.Workbook wb)
        {
            frmNewProject dlg = new frmNewProject();
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                string sFile = dlg.NewFileName;
                if (sFile.Length == 0)
                    return;
                object filename = sFile;
                filename = m_App.GetSaveAsFilename(filename, "Microsoft Excel WorkBook (*.xlsx), *.xlsx",
                    1, System.Reflection.Missing.Value, System.Reflection.Missing.Value);
                // GetSaveAsFilename returns the chosen path as a string, or False on cancel, so
                // only a string result reaches SaveAs.
                if (filename is string)
                {
                    wb.SaveAs(filename, System.Reflection.Missing.Value,
                        System.Reflection.Missing.Value, System.Reflection.Missing.Value,
                        System.Reflection.Missing.Value, System.Reflection.Missing.Value,
                        Excel.XlSaveAsAccessMode.xlNoChange,
                        System.Reflection.Missing.Value,
                        System.Reflection.Missing.Value, System.Reflection.Missing.Value,
                        System.Reflection.Missing.Value, System.Reflection.Missing.Value);
                    // Stamps the name typed in the first dialog, not the path chosen in Save As.
                    SetPrjNameDate(wb, sFile);
                }
            }
        }

        /// <summary>
        /// Puts the name in B3 and today's short date, in the current culture's format, in B4 of
        /// every worksheet, then the name in the marker sheet's second cell. That last write is
        /// what stops later activations from prompting again.
        /// </summary>
        private void SetPrjNameDate(Excel.Workbook wb, string sFile)
        {
            DateTime d = DateTime.Now;
            string day = d.ToShortDateString();
            foreach (Excel.Worksheet ws in wb.Worksheets)
            {
                ws.Range["B3", Type.Missing].Value = sFile;
                ws.Range["B4", Type.Missing].Value = day;
            }
            string sheetName = Properties.Resources.IDS_SHT_NAME;
            string secCell = Properties.Resources.IDS_SEC_CELL;
            dynamic worksheet = wb.Worksheets[sheetName];
            worksheet.Range[secCell].Value = sFile;
        }

        /// <summary>
        /// Raises the event only when the marker sheet is found, unlike the open handler.
        /// </summary>
        private void m_App_WorkbookActivate(Excel.Workbook wb)
        {
            SetBillMatArg arg = new SetBillMatArg();
            string sheetName = Properties.Resources.IDS_SHT_NAME;
            arg.BOwn = false;
            if (WorkSheetExist(sheetName))
            {
                Excel.Worksheet ws = wb.Sheets[sheetName];
                string sFirstCell = Properties.Resources.IDS_FST_CELL;
                string sSpecialText = Properties.Resources.IDS_SPC_NAME;
                string sFirstValue = ws.Range[sFirstCell, Type.Missing].Value;
                if (string.Compare(sFirstValue, sSpecialText) == 0)
                {
                    arg.BOwn = true;
                    string secCell = Properties.Resources.IDS_SEC_CELL;
                    // An empty second cell means the project is still unnamed, so saving and
                    // stamping happen before subscribers are told.
                    if (ws.Range[secCell, Type.Missing].Value == null)
                        SaveWorkBook(wb);
                }                
                OnRaiseSetBillMaterial(arg);
            }

        }

        /// <summary>
        /// Case-sensitive linear search by name; false when there is no application or no active
        /// workbook.
        /// </summary>
        private bool WorkSheetExist(string Sheetname)
        {
            bool b = false;
            if (m_App != null)
            {
                Excel.Workbook wb = m_App.ActiveWorkbook;
                if (wb != null)
                {
                    foreach (Excel.Worksheet ws in wb.Worksheets)
                    {
                        if (string.Compare(Sheetname, ws.Name) == 0)
                        {
                            b = true;
                            break;
                        }
                    }
                }
            }
            return b;
        }

        /// <summary>
        /// Always raises the event; BOwn is true only when the marker sheet exists and its first
        /// cell matches.
        /// </summary>
        private void m_App_WorkbookOpen(Excel.Workbook wb)
        {
            Excel.Worksheet ws;
            string sheetName;
            string sFirstValue;
            SetBillMatArg arg = new SetBillMatArg();
            sheetName = Properties.Resources.IDS_SHT_NAME;
            if  (WorkSheetExist(sheetName))
            {
                ws = wb.Sheets[sheetName];
                string sFirstCell = Properties.Resources.IDS_FST_CELL;
                sFirstValue = ws.Range[sFirstCell, Type.Missing].Value;
                string sSpecialText = Properties.Resources.IDS_SPC_NAME;
                if (string.Compare(sFirstValue, sSpecialText) == 0)
                {
                    arg.BOwn = true;
                }
            }
            else
            {
                arg.BOwn = false;
            }
            OnRaiseSetBillMaterial(arg);
        }
        #region EventSetBillMaterial
        public event EventHandler<SetBillMatArg> SetBillMaterialEvent;
        /// <summary>
        /// The local copy means a subscriber leaving between the null check and the call cannot
        /// cause a null invocation.
        /// </summary>
        protected virtual void OnRaiseSetBillMaterial(SetBillMatArg e)
        {
            EventHandler<SetBillMatArg> handler = SetBillMaterialEvent;
            if (handler != null)
            {
                handler(this, e);
            }
        }
        #endregion
    }

    public class SetBillMatArg : EventArgs
    {
        public bool BOwn { get; set; }
    }
}
