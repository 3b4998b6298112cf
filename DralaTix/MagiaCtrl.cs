/*
 * Connects a MagiaLib component to Excel so that its double-click data fills the row of the active
 * cell. StartObject creates the component, subscribes to its DoubleClick and WindowState events,
 * adds a "Pick Assembly" button to the cell context menu, raises Active and shows the window. A
 * double-click splits the tab-separated text and writes the fields into columns of the current
 * row, then selects the next row. ReleaseObjects removes the button, hides the window, drops the
 * component and raises Inactive.
 */
using System;
using System.Windows.Forms;
using Excel = Microsoft.Office.Interop.Excel;
using Office = Microsoft.Office.Core;
using Magia = MagiaLib;

namespace DralaTix
{
    class MagiaCtrl
    {
        /// <summary>
        /// Host Excel application; it supplies the active cell, sheet and command bars.
        /// </summary>
        private Excel._Application m_App;
        private Magia.Magia m_Magia;
        /// <summary>
        /// Context-menu button added by StartObject; it is null until then and again after
        /// RemovePickAssembly.
        /// </summary>
        private Office.CommandBarButton m_cBtn = null;
        /// <summary>
        /// Private backing delegates for the four public events declared at the end of the class.
        /// </summary>
        private MagiaActive m_Active;
        private MagiaInactive m_Inactive;
        private MagiaShow m_Visible;
        private MagiaHide m_Hidden;

        public MagiaCtrl(Excel._Application App)
        {
            m_App = App;
            m_cBtn = null;
        }

        public bool StartObject()
        {
            // If the component cannot be created, the method returns false before any handler or
            // button exists.
            try
            {
                m_Magia = new Magia.Magia();
            }
            catch (Exception)
            {
                m_Magia = null;
                return false;
            }

            m_Magia.DoubleClick += new Magia.__Magia_DoubleClickEventHandler(Magia_DoubleClickEventHandler);
            m_Magia.WindowState += new Magia.__Magia_WindowStateEventHandler(Magia_WindowStateEventHandler);

            // The button goes on the "Cell" command bar (the cell right-click menu), and the final
            // true argument adds it as a temporary control.
            Office.CommandBar cbCell = m_App.CommandBars["Cell"];
            m_cBtn = (Office.CommandBarButton)cbCell.Controls.Add(Office.MsoControlType.msoControlButton, Type.Missing, Type.Missing, Type.Missing, true);
            m_cBtn.Caption = "Pick Assembly";
            m_cBtn.Click += new Office._CommandBarButtonEvents_ClickEventHandler(PickAssembly_Click);

            // Subscribers to Active are notified only after the handlers and the button are in
            // place.
            m_Active();
            WindowShow();
            return true;
        }

        public void WindowShow()
        {
            if (m_Magia != null)
                m_Magia.SetWndState(1);
        }

        public void WindowHide()
        {
            if (m_Magia != null)
                m_Magia.SetWndState(0);
        }

        /// <summary>
        /// The button is deleted first, and the window is hidden while m_Magia is still set,
        /// because WindowHide does nothing once the reference is null.
        /// </summary>
        public void ReleaseObjects()
        {
            RemovePickAssembly();
            WindowHide();
            m_Magia = null;
            m_Inactive();
        }

        private void EnablePickAssembly()
        {
            if (m_cBtn != null)
                m_cBtn.Enabled = true;
        }

        private void DisablePickAssembly()
        {
            if (m_cBtn != null)
                m_cBtn.Enabled = false;
        }

        private void RemovePickAssembly()
        {
            if (m_cBtn != null)
            {
                m_cBtn.Delete(Type.Missing);
                m_cBtn = null;
            }
        }

        /// <summary>
        /// Returns the text after the second '$' in an absolute A1 address; for example, "$A$5" has
        /// '$' at 0 and 2, so the result is "5".
        /// </summary>
        private string GetRowNumber(string sAddress)
        {
            int lPos = 0;
            string sRow = "";

            lPos = sAddress.IndexOf('$', 0);
            ++lPos;
            lPos = sAddress.IndexOf('$', lPos);

            sRow = sAddress.Substring(lPos + 1);

            return sRow;
        }

        private string GetCurrentRow()
        {
            string sAddress;

            sAddress = m_App.ActiveCell.get_AddressLocal(Type.Missing, Type.Missing, Excel.XlReferenceStyle.xlA1, Type.Missing, Type.Missing);
            sAddress = GetRowNumber(sAddress);

            return sAddress;
        }

        /// <summary>
        /// Returns one entry per tab, each holding the text after that tab up to the next one; text
        /// before the first tab is dropped. For example, "\tA\tB\tC" gives tab positions [0,2,4,0]
        /// and the entries "A","B","C". The trailing zero in the position array ends the loop.
        /// </summary>
        private bool CreateStringArray(string sData, out string[] StrArray)
        {
            int i = 0, lCount = 0;
            bool bRet = false;
            int[] lIndexArray;

            StrArray = null;
            // The array is sized from Split, so it always has one more slot than there are tabs,
            // and that last slot stays 0.
            lIndexArray = new int[sData.Split('\t').Length];

            lCount = CountOccurrences(sData, "\t", lIndexArray);

            if (lCount != 0)
            {
                StrArray = new string[lCount];
                i = 0;
                do
                {
                    StrArray[i] = sData.Substring(lIndexArray[i] + 1, lIndexArray[i + 1] - lIndexArray[i] - 1);
                    i++;
                } while (lIndexArray[i + 1] != 0);

                StrArray[i] = sData.Substring(lIndexArray[i] + 1);
                bRet = true;
            }

            return bRet;
        }

        /// <summary>
        /// Records each match position into lArray in order and counts them, stepping past each
        /// match so the search moves forward.
        /// </summary>
        private int CountOccurrences(string sText, string sFind, int[] lArray)
        {
            int i = 0;
            int lCount = 0;
            i = 0;
            int lCurrent = 0;
            do
            {
                i = sText.IndexOf(sFind, i);
                if (i > -1)
                {
                    lArray[lCurrent] = i;
                    lCurrent++;
                    lCount++;
                    i += sFind.Length;
                }
            } while (i > -1);

            return lCount;
        }

        /// <summary>
        /// Checks only columns B, C, D, E and H relative to rng, which are the same columns the
        /// lIndex == 1 layout writes.
        /// </summary>
        private bool IsRangeEmpty(Excel.Range rng)
        {
            bool bEmpty = true;

            if (rng.get_Offset(0, 1).get_Value(Type.Missing) != null) bEmpty = false;
            if (rng.get_Offset(0, 2).get_Value(Type.Missing) != null) bEmpty = false;
            if (rng.get_Offset(0, 3).get_Value(Type.Missing) != null) bEmpty = false;
            if (rng.get_Offset(0, 4).get_Value(Type.Missing) != null) bEmpty = false;
            if (rng.get_Offset(0, 7).get_Value(Type.Missing) != null) bEmpty = false;

            return bEmpty;
        }

        public void Magia_DoubleClickEventHandler(string sData, int lIndex, int lCurSel)
        {
            string[] StrArray = null;
            string sRow;
            int i, lCount;
            Excel._Worksheet ws;
            Excel.Range rng;

            if (sData == "") return;
            if (m_App.ActiveWorkbook == null) return;
            if (!CreateStringArray(sData, out StrArray)) return;

            // The array is indexed from zero, so the check below returns unless there are at least
            // three fields.
            lCount = StrArray.GetUpperBound(0);
            i = StrArray.GetLowerBound(0);
            if ((lCount - (i + 1)) < 1) return;

            ws = m_App.ActiveSheet;
            sRow = GetCurrentRow();
            ws.Activate();
            // Writing always starts from column A of the active cell's row, whichever column is
            // selected.
            rng = ws.get_Range("A" + sRow, Type.Missing);
            rng.Select();

            if (!IsRangeEmpty(rng))
            {
                if (DialogResult.Cancel == MessageBox.Show("The currently selected Excel row does not appear to be empty. \nOverwrite existing data??", "Magia", MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1))
                    return;
            }

            // Fixed layout: the first three fields go to B, C and D as text, and the next two are
            // converted to numbers and written to E and H.
            if (lIndex == 1)
            {
                rng.get_Offset(0, 1).set_Value(Type.Missing, StrArray[i++]);
                rng.get_Offset(0, 2).set_Value(Type.Missing, StrArray[i++]);
                rng.get_Offset(0, 3).set_Value(Type.Missing, StrArray[i++]);
                rng.get_Offset(0, 4).set_Value(Type.Missing, Convert.ToDouble(StrArray[i++]));
                rng.get_Offset(0, 7).set_Value(Type.Missing, Convert.ToDouble(StrArray[i++]));
                rng.get_Offset(1, 0).Select();
                return;
            }

            // Otherwise each field i goes to offset i+1, so field 0 lands in B. The offset is
            // evaluated before the increment.
            while(i <= lCount)
            {
                rng.get_Offset(0, i+1).set_Value(Type.Missing, StrArray[i++]);
            }

            rng.get_Offset(1, 0).Select();
            return;
        }

        public void Magia_WindowStateEventHandler(int lState)
        {
            // A state of 5 raises Visible; every other value raises Hidden.
            if(lState == 5)
            {
                m_Visible();
            }
            else
            {
                m_Hidden();
            }
        }

        /// <summary>
        /// Shows the window and selects column A of the current row so that the next double-click
        /// fills that row.
        /// </summary>
        public void PickAssembly_Click(Office.CommandBarButton Ctrl, ref bool CancelDefault)
        {
            Excel._Worksheet ws;
            string sRow;

            WindowShow();
            ws = m_App.ActiveSheet;
            ws.Activate();
            sRow = GetCurrentRow();
            sRow = "A" + sRow;

            ws.get_Range(sRow, Type.Missing).Select();
        }

        #region Delegates and events

        public delegate void MagiaActive();
        /// <summary>
        /// The add and remove accessors combine handlers into the private fields, which the class
        /// invokes directly.
        /// </summary>
        public event MagiaActive Active
        {
            add { m_Active += value; }
            remove { m_Active -= value; }
        }

        public delegate void MagiaInactive();
        public event MagiaInactive Inactive
        {
            add { m_Inactive += value; }
            remove { m_Inactive -= value; }
        }

        public delegate void MagiaShow();
        public event MagiaShow Visible
        {
            add { m_Visible += value; }
            remove { m_Visible -= value; }
        }

        public delegate void MagiaHide();
        public event MagiaHide Hidden
        {
            add { m_Hidden += value; }
            remove { m_Hidden -= value; }
        }

        #endregion
    }
}
