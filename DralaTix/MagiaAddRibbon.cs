/*
 * Runs the Magia ribbon group inside Excel and routes each button to the add-in's helpers. On load
 * it creates the settings holder (XmlHandler) and calls Init, which stores the Excel application,
 * creates the controller and workbook-event objects, and subscribes to their events. The
 * controller's active, inactive, visible and hidden events switch which buttons are enabled. The
 * buttons open new workbooks from the configured template, add Magia sheets through NewWorkSheet,
 * or build a bill-of-material sheet under a unique tab name, deleting that sheet again if building
 * fails. m_App, m_MagiaCtrl and m_XmlHand are shared by every handler, so Init must run before any
 * click arrives.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Microsoft.Office.Tools.Ribbon;
using Excel = Microsoft.Office.Interop.Excel;
using System.ComponentModel;
using DralaTix.Properties;


namespace DralaTix
{ 
    public partial class MagiaAddRibbon : RibbonBase
    {
        private MagiaCtrl m_MagiaCtrl;
        private XmlHandler m_XmlHand;
        private WorkBookEvents m_WbEvents;
        /// <summary>
        /// Set only by OnMagiaActive and OnMagiaInactive; RemoveMagia_Click acts only while it is
        /// true.
        /// </summary>
        private bool m_bMagiaActive;
        private Excel.Application m_App;
        private IContainer components;
        internal RibbonGroup Magia;
        internal RibbonButton StartMagia;
        internal RibbonButton NewProject;
        internal RibbonButton RemoveMagia;
        internal RibbonButton ShowMagia;
        internal RibbonButton HideMagia;
        internal RibbonButton BillMaterial;
        internal RibbonButton NewSheet;
        internal RibbonButton MagiaOptions;

        public MagiaAddRibbon()
            : base(Globals.Factory.GetRibbonFactory())
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void MagiaAddRibbon_Load(object sender, RibbonUIEventArgs e)
        {
            m_XmlHand = new XmlHandler();
            m_bMagiaActive = false;
            // Init must run here because every click handler dereferences m_App or m_MagiaCtrl.
            this.Init(Globals.ThisAddIn.Application);
        }
        /// <summary>
        /// Fills the caller's array: element 0 gets the sheet name and element 1 the tab name, so
        /// the array needs at least two slots. Returns true only when the dialog closes with OK and
        /// the sheet name is not empty.
        /// </summary>
        protected bool GetNewSheetName(String[] sArray)
        {
            //  Pop Up the New Sheet Dialog Box
            frmSheetName frmSheet = new frmSheetName();
            frmSheet.m_App = m_App;
            bool bRet = false;
            DialogResult dlgResult = frmSheet.ShowDialog();
            if (dlgResult == DialogResult.OK) {
                sArray[0] = frmSheet.sSheetName;
                sArray[1] = frmSheet.sTabName;
                if (!sArray[0].Equals("")) {
                    bRet = true;
                }
            }

            frmSheet.Dispose();

            return bRet;
        }

        /// <summary>
        /// Uses String.Compare, which is culture-aware and case-sensitive, against every sheet of
        /// the active workbook; returns false when nothing matches.
        /// </summary>
        private bool WorkSheetExist(String SheetName)
        {
            bool exist = false;
            Excel.Workbook MyBook = m_App.ActiveWorkbook;
            	
            foreach(Excel.Worksheet MySheet in MyBook.Worksheets) {
                if (String.Compare(SheetName,MySheet.Name) == 0) { 
                    exist = true; 
                    break;
                }
            }
            return exist;
        }

        private void StartMagia_Click(object sender, RibbonControlEventArgs e)
        {
            if (!(m_MagiaCtrl.StartObject())) {
                MessageBox.Show(Resources.IDS_OBJECT_FAILED, Resources.IDS_MAIN_NAME, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        private void NewProject_Click(object sender, RibbonControlEventArgs e)
        {
            String sPath, sTemp;
            String sFilePath = "";
            String sFileExt;
            bool bTemplate = false;
            // Check Template.
            sPath = m_XmlHand.sTemplatePath;
            sTemp = m_XmlHand.sTemplate;
            // The literal "Empty" in either setting means it is not configured, and that skips the
            // template.
            if (sPath != "Empty" && sTemp != "Empty") {
                sFilePath = sPath + "\\";
                sFilePath += sTemp;
                if (File.Exists(sFilePath)) {
                    sFileExt = Path.GetExtension(sFilePath);
                    // The extension check is exact, so any other extension, or the same one in
                    // another letter case, goes to the prompt branch.
                    if (sFileExt == ".xltx" || sFileExt == ".xlt") {
                        bTemplate = true;
                    }
                }
            }

            if (bTemplate) {
                // then use it to start.
                m_App.Workbooks.Add(sFilePath);
            }
            else {
                // sFilePath is reused here to hold the message text, since the template path is no
                // longer needed.
                sFilePath = "Either the path or template file name is incorrect.\n";
                sFilePath += "Would you like to open the 'Option' Dialog Box?";
                if (DialogResult.Yes == MessageBox.Show(sFilePath, "Magia",MessageBoxButtons.YesNo,MessageBoxIcon.Exclamation)) {
                    // Open Option Form;
                    OpenOptionForm();
                }
            }
        }

        private void RemoveMagia_Click(object sender, RibbonControlEventArgs e)
        {
            // Release is only requested while the controller has reported itself active.
            if (m_bMagiaActive) {
                m_MagiaCtrl.ReleaseObjects();
            }
        }

        private void ShowMagia_Click(object sender, RibbonControlEventArgs e)
        {
            if (m_MagiaCtrl != null) {
                m_MagiaCtrl.WindowShow();
            }
        }

        private void HideMagia_Click(object sender, RibbonControlEventArgs e)
        {
            if (m_MagiaCtrl != null) {
                m_MagiaCtrl.WindowHide();
            }
        }

        private void NewSheet_Click(object sender, RibbonControlEventArgs e)
        {
            // With no workbook open there is nowhere to add a sheet, so the click does nothing.
            if (m_App.ActiveWorkbook == null) {
                return;
            }
            // Create dialog for new sheet name
            String[] sArray = new String[2];
            bool bRet = GetNewSheetName(sArray);

            // Now create a new sheet and/or Hidden worksheet.
            if (bRet) {
                NewWorkSheet object2add = new NewWorkSheet(m_App,m_XmlHand);
                // After the standard sheet is created, a hidden sheet named by IDS_SHT_NAME is
                // added, but only when the workbook does not have one yet. Its name serves as both
                // title and tab.
                object2add.CreateNewSheet(sArray[0],sArray[1],NewWorkSheet.WorkSheetType.wsMagiaStandard);
                // Check if sheet ws exists
                if (!WorkSheetExist(Resources.IDS_SHT_NAME)){
                    sArray[0] = Resources.IDS_SHT_NAME;
                    sArray[1] = sArray[0];
                    object2add.CreateNewSheet(sArray[0],sArray[1],NewWorkSheet.WorkSheetType.wsMagiaHidden);
                }
            }
        }

        private void BillMaterial_Click(object sender, RibbonControlEventArgs e)
        {
            if (m_App.ActiveWorkbook == null) {
                return;
            }
            // Make calls to library to create bill of material
            Excel.Worksheet BillMatSheet;
            String BMName = Resources.IDS_BILLMATNAME;
            String strTabName;
            strTabName = BMName;
            int n = 0;
            // Tab names have every space removed, and a counter is appended until the name is
            // unused. Example: for a base name "A B", the names tried are "AB", then "AB1", then
            // "AB2".
            strTabName = RemoveAll(BMName,' ');
            // repeat while sheet exists
            while (WorkSheetExist(strTabName)) {
                n += 1;
                strTabName = BMName + Convert.ToString(n);
                strTabName = RemoveAll(strTabName,' ');
            }

            NewWorkSheet NewSheet = new NewWorkSheet(m_App,m_XmlHand);
            if (NewSheet.CreateNewSheet(BMName,strTabName,NewWorkSheet.WorkSheetType.wsMagiaBillMaterial)) {
                   BillMatSheet = m_App.Sheets[strTabName];
                   // The row cursor starts at 7, so the first label lands in row 8.
                   BMWorkSheet BmSheet = new BMWorkSheet(BillMatSheet,7);
                   // Call the bill of material 
                   BillMaterial BillMat = new BillMaterial(m_App,BmSheet);
                   // Initialize the object
                   if (!BillMat.Init()) {
                       MessageBox.Show(Resources.IDS_OBJECT_FAILED, Resources.IDS_MAIN_NAME, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                       // DisplayAlerts is turned off so Excel deletes the sheet without asking for
                       // confirmation, then turned back on.
                       m_App.DisplayAlerts = false;
                       BillMatSheet.Delete();
                       m_App.DisplayAlerts = true;
                       return;
                   }
                   // If initilization isn't bad then make bill of materials.
                   if (!BillMat.CreateBillMaterial()) {
                       MessageBox.Show("Workbook " + m_App.ActiveWorkbook.Name + 
                           " does not contain any valid Magia Worksheets." + 
                           Resources.IDS_BM_NOLABELS,
                           "Magia Bill Of Material",MessageBoxButtons.OK);
                       m_App.DisplayAlerts = false;
                       BillMatSheet.Delete();
                       m_App.DisplayAlerts = true;
                   }
            }
        }

        private void MagiaOptions_Click(object sender, RibbonControlEventArgs e)
        {
            OpenOptionForm();
        }

        private void OpenOptionForm()
        {
            frmOptions frmOpt = new frmOptions(m_XmlHand);
            frmOpt.ShowDialog();
        }

        public void Init(object sender)
        {
            m_App = (Excel.Application)sender;
            m_MagiaCtrl = new MagiaCtrl(m_App);
            m_WbEvents = new WorkBookEvents(m_App, m_MagiaCtrl);
            // The workbook-event object reports through this event whether the bill-of-material
            // button should be enabled.
            m_WbEvents.SetBillMaterialEvent += new EventHandler<SetBillMatArg>(Events_SetBillMaterial);
            m_MagiaCtrl.Active += new MagiaCtrl.MagiaActive(this.OnMagiaActive);
            m_MagiaCtrl.Inactive += new MagiaCtrl.MagiaInactive(this.OnMagiaInactive);
            m_MagiaCtrl.Visible += new MagiaCtrl.MagiaShow(this.OnMagiaVisible);
            m_MagiaCtrl.Hidden += new MagiaCtrl.MagiaHide(this.OnMagiaHidden);
        }

        private void Events_SetBillMaterial(object sender, SetBillMatArg e)
        {
            // BillMaterial here is the ribbon button field, not the class of the same name; its
            // enabled state follows e.BOwn.
            BillMaterial.Enabled = e.BOwn;
        }

        /// <summary>
        /// While active, Start is disabled and Remove and Hide are enabled; OnMagiaInactive sets
        /// each of these states the other way.
        /// </summary>
        private void OnMagiaActive()
        {
            this.StartMagia.Enabled = false;
            this.m_bMagiaActive = true;
            this.RemoveMagia.Enabled = true;
            this.HideMagia.Enabled = true;
            this.ShowMagia.Enabled = false;
        }
        private void OnMagiaInactive()
        {
            this.StartMagia.Enabled = true;
            this.m_bMagiaActive = false;
            this.RemoveMagia.Enabled = false;
            this.HideMagia.Enabled = false;
            this.ShowMagia.Enabled = true;
        }
        /// <summary>
        /// Visibility changes only swap Show and Hide and leave Start and Remove as they are.
        /// </summary>
        private void OnMagiaVisible()
        {
            this.ShowMagia.Enabled = false;
            this.HideMagia.Enabled = true;
        }
        private void OnMagiaHidden()
        {
            this.ShowMagia.Enabled = true;
            this.HideMagia.Enabled = false;
        }

        /// <summary>
        /// Removes every occurrence of c. After each removal, i steps back so the character that
        /// shifted into that slot is checked too. Example: "a  b" becomes "a b" at i=1, then i
        /// returns to 1 and finds the second space, giving "ab".
        /// </summary>
        private String RemoveAll(String str, char c)
        {
            String strout = str;
            for (int i = 0; i < strout.Length; i++) {
                if (strout[i] == c) { 
                    // Remove 
                    strout = strout.Remove(i,1); 
                    i--; //back up to check character again
                }
            }
            return strout;
        }
    }
}
