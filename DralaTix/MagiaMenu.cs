/*
 * Builds and drives a "Magia" popup menu on Excel's Worksheet Menu Bar through Office command bar
 * interop. Init casts the host object to the Excel Application, creates the controller and the
 * workbook event handler, and subscribes to their events. It then adds the popup and hands it to
 * DoButtons. The click handlers either forward to MagiaCtrl or create workbooks and sheets.
 * Controller and workbook events flow back into the On* handlers and Events_SetBillMaterial, which
 * rewrite button captions and Enabled states. Init must run before any handler, because every
 * handler dereferences m_App, the controller or the button fields.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using System.Drawing;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Excel;
using DralaTix.Properties;

namespace DralaTix
{
    partial class MagiaMenu
    {
        private const int FID_NEWPRJ = 18;
        private const int FID_EXIST = 23;

        // Control texts for main menu
        private const string CBR_NAME = "Worksheet Menu Bar";
        /// <summary>
        /// An ampersand in a caption marks the next letter as the menu's keyboard accelerator.
        /// </summary>
        private const string CMB_MAIN = "&Magia";
        /// <summary>
        /// CMB_START and CMB_REMOVE are swapped onto ehObjToggle by OnMagiaInactive and
        /// OnMagiaActive, so the toggle's caption tells which action the next click performs.
        /// </summary>
        private const string CMB_START = "&Start Magia";
        private const string CMB_SHOW = "S&how Magia";
        private const string CMB_HIDE = "H&ide Magia";
        private const string CMB_REMOVE = "&Remove Magia";
        private const string CMB_NEWPRJ = "New &Project";
        private const string CMB_OPEN = "&Open...";
        private const string CMB_NEWSHT = "New &Sheet";
        private const string CMB_BILLMAT = "&Bill of Material...";
        private const string CMB_OPTION = "Op&tions...";

        // Main text for warning messages
        private const string CMB_KEY = "Magia";

        // Names for the SpreadSheets
        private const string SHT_NAME = "Hidden";
        private const string SPC_NAME = "Magia02";

        private const string FST_CELL = "A1";

        /// <summary>
        /// Stays null until Init runs, which is the case the null checks in the show and hide
        /// handlers guard against.
        /// </summary>
        private MagiaCtrl m_MagiaCtrl;
        private XmlHandler m_XmlHand;
         
        private WorkBookEvents m_WbEvents;

        /// <summary>
        /// Mirrors the controller's last Active or Inactive event and decides whether the toggle
        /// button starts or releases Magia objects.
        /// </summary>
        private bool m_bMagiaActive;

        private Microsoft.Office.Interop.Excel.Application m_App;

        // Command bar controls for the main 'Magia' menu entry.
        private CommandBarButton ehObjToggle;
        /// <summary>
        /// The On* handlers and Events_SetBillMaterial write to these buttons, so the buttons must
        /// be assigned before the controller or the workbook events fire.
        /// </summary>
        private CommandBarButton ehObjShow;
        private CommandBarButton ehObjHide;
        private CommandBarButton ehFileNew;
        private CommandBarButton ehFileOpen;
        private CommandBarButton ehSheetNew;
        private CommandBarButton ehBillMat;
        private CommandBarButton ehOption;
  
        public MagiaMenu()
        {
            // Created here rather than in Init, so template and option settings are available as
            // soon as the object exists.
            m_XmlHand = new XmlHandler();

            m_bMagiaActive = false;
        }

        public void Init(object App)
        {
            CommandBarControl cbMain = null;
            // The cast throws InvalidCastException if the host passes anything other than an Excel
            // Application.
            m_App = (Microsoft.Office.Interop.Excel.Application)App;
            m_MagiaCtrl = new MagiaCtrl(m_App);

            m_WbEvents = new WorkBookEvents(m_App, m_MagiaCtrl);
            m_WbEvents.SetBillMaterialEvent += new EventHandler<SetBillMatArg>(Events_SetBillMaterial);

            m_MagiaCtrl.Active += new MagiaCtrl.MagiaActive(OnMagiaActive);
            m_MagiaCtrl.Inactive += new MagiaCtrl.MagiaInactive(OnMagiaInactive);
            m_MagiaCtrl.Visible += new MagiaCtrl.MagiaShow(OnMagiaVisible);
            m_MagiaCtrl.Hidden += new MagiaCtrl.MagiaHide(OnMagiaHidden);

            // CreateAddinCommandMenu already reports errors and returns null itself. This catch
            // only keeps an unexpected exception from aborting Init, which leaves cbMain null so
            // no buttons are built.
            try
            {
                cbMain = CreateAddinCommandMenu(CMB_MAIN);
            }
            catch (System.Exception)
            {
            }

            if (cbMain != null)
            {
                DoButtons(cbMain, true);
            }

        }

        /// <summary>Creates the add-in command menu.</summary>
        /// <param name="sCaption">Caption for the command menu; for example, "&Add-In".</param>
        protected CommandBarControl CreateAddinCommandMenu(string sCaption)
        {
            CommandBarControl cbAddinMenu = null;
            CommandBar cbWorkSheet = null;
            object missing = Missing.Value;
            
            try
            {
                // Add new command menu at position 10 in Worksheet Menu Bar.
                cbWorkSheet = m_App.CommandBars[CBR_NAME];
                // The Controls.Add arguments are type, Id, Parameter, Before and Temporary. Before
                // = 10 places the popup at position 10, and Temporary = true keeps the control
                // from being saved with Excel's toolbar settings.
                cbAddinMenu = cbWorkSheet.Controls.Add(MsoControlType.msoControlPopup, missing, missing, 10, true);
                cbAddinMenu.Caption = sCaption;

            }
            catch (System.Exception ex)
            {
                // The failure is shown to the user and turned into a null return instead of an
                // exception.
                MessageBox.Show(ex.Message, ex.Source, MessageBoxButtons.OK, MessageBoxIcon.Error);
                cbAddinMenu = null;
            }
            return cbAddinMenu;
        }

        /// <summary>Adds a command to the add-in command menu.</summary>
        /// <param name="cbMenu">Popup command bar control that represents add-in menu.</param>
        /// <param name="sCaption">String caption that appears on menu item.</param>
        /// <returns>CommandBarButton</returns>
        protected CommandBarButton AddToAddInCommandMenu(CommandBarPopup cbMenu, string sCaption, bool bEnable, bool bGroup = false  )
        {
            CommandBarButton cbButton = null;
            if (cbMenu != null)
            {
                // Before is left missing, so each button is appended at the end and the order of
                // calls sets the order of the menu items.
                cbButton = (CommandBarButton)cbMenu.Controls.Add(MsoControlType.msoControlButton,
                    Missing.Value, Missing.Value, Missing.Value, Missing.Value);
                if (cbButton != null)
                {
                    // BeginGroup draws a separator line above this item.
                    cbButton.BeginGroup = bGroup;
                    cbButton.Caption = sCaption;
                    cbButton.Enabled = bEnable;
                }
            }

            return cbButton;
        }

        /// <summary>Removes custom "Magia" main menu from Worksheet Menu Bar.</summary>
        private void RemoveAddinMenu()
        {
            CommandBarControl menuControl;

            // FindControl's third argument is a Tag. The search therefore matches controls whose
            // Tag equals this resource string, not the caption.
            string cmdMenu = Resources.IDS_MAIN_NAME;
            bool InMenu = true;
            // FindControl returns only the first match, so the loop deletes matches one at a time
            // until none are left.
            while (InMenu)
            {
                menuControl = m_App.CommandBars.FindControl(null,
                    null, cmdMenu, Missing.Value);

                if (menuControl != null)
                    menuControl.Delete(Missing.Value);
                else
                    InMenu = false;
            }
        }

        /// <summary>
        /// sArray needs at least two slots: [0] receives the sheet name and [1] the tab name. The
        /// method returns true only when the dialog ends with OK and the sheet name is non-empty.
        /// On Cancel the array is left untouched.
        /// </summary>
        protected bool GetNewSheetName(string[] sArray)
        {
            frmSheetName frm = new frmSheetName();
            frm.m_App = m_App;
            bool bFlag = false;
   
            
            if (frm.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                sArray[0] = frm.sSheetName;
                sArray[1] = frm.sTabName;

                if (!sArray[0].Equals(""))
                    bFlag = true;
            }
            
            // A form shown with ShowDialog is not disposed on close, so it is disposed explicitly
            // here.
            frm.Dispose();
            return bFlag;
            
        }

        /// <summary>
        /// Scans the active workbook, so the caller must make sure one exists. The match uses
        /// String.Compare's default rules, which are culture-sensitive and case-sensitive.
        /// </summary>
        private bool WorkSheetExist(string SheetName) 
        {
            bool bFlag = false;
            Workbook workbook;
            workbook = m_App.ActiveWorkbook;
 
            foreach (Worksheet worksheet in workbook.Worksheets)
			{
			   if (0 != String.Compare(SheetName, worksheet.Name))
			   {
					continue;
				}
				bFlag = true;
				break;
			}
			return bFlag;
		}

        // ========= Click events for the "Magia" main menu entries. =========

        
        public void ehBillMat_Click(CommandBarButton Ctrl, ref bool CancelDefault)
        {
            // With no open workbook there is nothing to build a bill of material from.
            if (m_App.ActiveWorkbook == null)
                return;
            string sTabName = Properties.Resources.IDS_BILLMATNAME;
            string sSheetName = sTabName;
            int ii = 0;

            // The sheet name drops spaces while the tab name keeps them. For a tab name such as
            // "Bill Mat", the tries run "BillMat", "BillMat1", "BillMat2" and so on until an
            // unused name is found.
            sSheetName = RemoveAll(sTabName, ' ');
            while (WorkSheetExist(sSheetName))
            {
                ii++;
                sSheetName = sTabName + System.Convert.ToString(ii);
                sSheetName = RemoveAll(sSheetName, ' ');
            }

            NewWorkSheet BMSheet = new NewWorkSheet(m_App, m_XmlHand);
            if (BMSheet.CreateNewSheet(sTabName, sSheetName,
                NewWorkSheet.WorkSheetType.wsMagiaBillMaterial))
            {
                // The new sheet is looked up by the space-free name that was just checked to be
                // unique.
                Worksheet worksheet = m_App.Sheets[sSheetName];

                BMWorkSheet magiaworksheet = new BMWorkSheet(worksheet, 7);
                BillMaterial bm = new BillMaterial(m_App, magiaworksheet);

                // Avoid of creating empty Bill Of Material sheet:
                if (!bm.CreateBillMaterial())
                {
                    MessageBox.Show("Workbook " + m_App.ActiveWorkbook.Name + " does not contain any valid Magia Worksheets."
                                       + Properties.Resources.IDS_BM_NOLABELS,
                                       "Magia Bill Of Material", MessageBoxButtons.OK);
                    // Turning alerts off suppresses Excel's delete confirmation; alerts are
                    // switched back on right after.
                    m_App.DisplayAlerts = false;
                    worksheet.Delete();
                    m_App.DisplayAlerts = true;
                }
            }
        }

        public void ehObjToggle_Click(CommandBarButton Ctrl, ref bool CancelDefault)
        {
            // The direction depends on m_bMagiaActive, which changes only when the controller
            // raises Active or Inactive.
            if (m_bMagiaActive)
                m_MagiaCtrl.ReleaseObjects();
            else
                m_MagiaCtrl.StartObject();
        }

        public void ehObjHide_Click(CommandBarButton Ctrl, ref bool CancelDefault)
        {
            if (m_MagiaCtrl != null)
            {
                m_MagiaCtrl.WindowHide();
            }
        }

        public void ehObjShow_Click(CommandBarButton Ctrl, ref bool CancelDefault)
        {
            if (m_MagiaCtrl != null)
            {
                m_MagiaCtrl.WindowShow();
            }
        }

       public void ehFileNew_Click(CommandBarButton Ctrl, ref bool CancelDefault)
        {
            // XmlHandler uses the literal "Empty" for an unset value, so both settings must differ
            // from it and the combined file must exist.
            string TemplatePath = m_XmlHand.sTemplatePath;
            string TemplateFile = m_XmlHand.sTemplate;
            
            if ((TemplatePath != "Empty") && (TemplateFile != "Empty") && System.IO.File.Exists(TemplatePath + "\\" + TemplateFile))
            {
                // Passing a file path to Workbooks.Add creates a new workbook based on that
                // template.
                m_App.Workbooks.Add(TemplatePath + "\\" + TemplateFile);
                return;
            }
            string szMessage = "The path or template file name is incorrect.\n" +
                               "Would you like to open the 'Option' Dialog Box?";
            if (DialogResult.Yes == MessageBox.Show(szMessage, CMB_KEY,
                              MessageBoxButtons.YesNo, MessageBoxIcon.Warning))
            {
                OpenOptionForm();
            }
        }
        
        private void ehFileOpen_Click(CommandBarButton Ctrl, ref bool CancelDefault)
        {
            Object file;

            if (m_App != null)
            {
                // GetOpenFilename returns the chosen path as a string, or the boolean False when
                // the user cancels. The filter text pairs a description with a pattern, and 1
                // selects that first filter.
                file = m_App.GetOpenFilename("Microsoft Excel Workbook (*.xls), *.xls",
                    1, Missing.Value, Missing.Value, Missing.Value);

                if (!(file is string))
                    return;

                // UpdateLinks = 0 opens the workbook without updating external links.
                m_App.Workbooks.Open((string)file, 0, Missing.Value, Missing.Value, Missing.Value, Missing.Value,
                    Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value,
                    Missing.Value, Missing.Value, Missing.Value);
            }
        }

        private void ehSheetNew_Click(CommandBarButton Ctrl, ref bool CancelDefault)
        {
            string[] aSheets = new string[2];
            if (m_App.ActiveWorkbook == null)
                return;
            // GetNewSheetName fills aSheets with the sheet name and tab name that CreateNewSheet
            // uses.
            if (GetNewSheetName(aSheets))
            {
                NewWorkSheet NWSheet = new NewWorkSheet(m_App, m_XmlHand);
  
                NWSheet.CreateNewSheet(aSheets[0], aSheets[1], NewWorkSheet.WorkSheetType.wsMagiaStandard);
                // The hidden companion sheet is created once per workbook, only when it does not
                // already exist.
                if (!WorkSheetExist(Properties.Resources.IDS_SHT_NAME))
                {
                    aSheets = new string[] { Properties.Resources.IDS_SHT_NAME, Properties.Resources.IDS_SHT_NAME };
                    NWSheet.CreateNewSheet(aSheets[0], aSheets[1], NewWorkSheet.WorkSheetType.wsMagiaHidden);
                }
            }
        }



        private void ehOption_Click(CommandBarButton Ctrl, ref bool CancelDefault)
        {
            OpenOptionForm();
        }

        private void OpenOptionForm()
        {
            frmOptions frm = new frmOptions(m_XmlHand);
            frm.ShowDialog();
        }

        private void Events_SetBillMaterial(object sender, SetBillMatArg e)
        {
            // The workbook handler decides through BOwn whether a bill of material can be made,
            // and the menu item follows that decision.
            ehBillMat.Enabled = e.BOwn;
        }

        private void OnMagiaActive() 
        {
            // After a start, the window counts as visible: Hide is enabled and Show is disabled,
            // until OnMagiaHidden or OnMagiaVisible flips them.
            ehObjToggle.Caption = CMB_REMOVE;
            m_bMagiaActive = true;
            ehObjHide.Enabled = true;
            ehObjShow.Enabled = false;
        }

        private void OnMagiaInactive()
        {
            ehObjToggle.Caption = CMB_START;
            m_bMagiaActive = false;
            // Once released, neither Show nor Hide applies, so both are disabled.
            ehObjHide.Enabled = false;
            ehObjShow.Enabled = false;
        }

        private void OnMagiaVisible()
        {
            ehObjShow.Enabled = false;
            ehObjHide.Enabled = true;
        }
        private void OnMagiaHidden()
        {
            ehObjShow.Enabled = true;
            ehObjHide.Enabled = false;
        }

        /// <summary>
        /// Removes every occurrence of c. The i-- re-checks the same index after each removal, so
        /// adjacent matches are caught: "A  B" becomes "AB".
        /// </summary>
        private string RemoveAll(string str, char c)
        {
            int i;
            string s;

            s = str;
            for (i = 0; i < s.Length; i++)
                {                               
                    if (s[i] == c)
                    {
                         s = s.Remove(i, 1);
                         i--;
                    }
                }
                return s;
            }
        
        private void CopyImageToClipboard(Bitmap bmImage)
        {  
            // SetDataObject with one argument places the bitmap on the clipboard without keeping
            // it after the application exits.
            Clipboard.Clear();
            Clipboard.SetDataObject(bmImage);
        } 
    }
}
