/*
 * Collects a sheet name and an optional tab name, and closes with OK only when the sheet name is
 * not empty and the tab name is not already used in the active workbook.
 */
using System;
using System.Windows.Forms;
using Excel = Microsoft.Office.Interop.Excel;

namespace DralaTix
{
    /// <summary>Asks for the name written on a new Magia sheet and the name of its tab.</summary>
    public partial class frmSheetName : Form
    {
        public Excel.Application m_App;
        public string sSheetName = "";
        public string sTabName = "";

        public frmSheetName()
        {
            InitializeComponent();
        }

        /// <summary>
        /// btnOK has no DialogResult of its own, so the dialog stays open after each failed check
        /// and closes only when DialogResult is set at the end.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            sSheetName = txtSheetName.Text.Trim();
            sTabName = txtTabName.Text.Trim();
            if (sSheetName.Length == 0)
            {
                MessageBox.Show("Please enter a sheet name.", "Magia", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }
            // An empty tab name skips this check, and m_App must be set before OK is pressed with
            // a tab name.
            if (sTabName.Length > 0 && TabExists(sTabName))
            {
                MessageBox.Show("The workbook already has a sheet named '" + sTabName + "'.\nPlease enter another tab name.",
                    "Magia", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }
            DialogResult = DialogResult.OK;
        }

        private bool TabExists(string sTab)
        {
            foreach (Excel.Worksheet ws in m_App.ActiveWorkbook.Worksheets)
            {
                // The comparison ignores case, so "Parts" matches an existing "PARTS".
                if (string.Compare(sTab, ws.Name, true) == 0)
                    return true;
            }
            return false;
        }
    }
}
