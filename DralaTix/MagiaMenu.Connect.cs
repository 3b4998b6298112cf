/*
 * Connects the Magia add-in to Excel through IDTExtensibility2. Excel calls OnConnection when it
 * loads the add-in, which passes the application object to Init, and calls OnDisconnection when it
 * unloads, which removes the menu. DoButtons fills the "Magia" popup with its command items and
 * attaches a Click handler to each one. The show, hide and bill-of-material items always start
 * disabled, while the other items follow bEnable.
 */
using System;
using Microsoft.Office.Core;
using Extensibility;
using DralaTix.Properties;

namespace DralaTix
{
    /// <summary>The COM add-in connection: Excel loads the "Magia" menu through it.</summary>
    public partial class MagiaMenu : IDTExtensibility2
    {
        public void OnConnection(object application, ext_ConnectMode connectMode, object addInInst, ref Array custom)
        {
            Init(application);
        }

        public void OnDisconnection(ext_DisconnectMode disconnectMode, ref Array custom)
        {
            RemoveAddinMenu();
        }

        /// <summary>Adds the items of the "Magia" menu and hooks their click events.</summary>
        /// <param name="cbMain">Popup command bar control of the "Magia" menu.</param>
        /// <param name="bEnable">Whether the items that need no active picker or Magia workbook are enabled.</param>
        private void DoButtons(CommandBarControl cbMain, bool bEnable)
        {
            // The cast throws InvalidCastException unless cbMain is a popup control.
            CommandBarPopup cbMenu = (CommandBarPopup)cbMain;
            cbMenu.Tag = Resources.IDS_MAIN_NAME;

            // Each button goes into a field rather than a local, so the COM object whose Click
            // event is hooked stays referenced while the add-in is loaded.
            ehObjToggle = AddToAddInCommandMenu(cbMenu, CMB_START, bEnable);
            ehObjToggle.Click += new _CommandBarButtonEvents_ClickEventHandler(ehObjToggle_Click);
            ehObjShow = AddToAddInCommandMenu(cbMenu, CMB_SHOW, false);
            ehObjShow.Click += new _CommandBarButtonEvents_ClickEventHandler(ehObjShow_Click);
            ehObjHide = AddToAddInCommandMenu(cbMenu, CMB_HIDE, false);
            ehObjHide.Click += new _CommandBarButtonEvents_ClickEventHandler(ehObjHide_Click);

            ehFileNew = AddToAddInCommandMenu(cbMenu, CMB_NEWPRJ, bEnable, true);
            // FaceId picks the built-in Office icon shown next to the item.
            ehFileNew.FaceId = FID_NEWPRJ;
            ehFileNew.Click += new _CommandBarButtonEvents_ClickEventHandler(ehFileNew_Click);
            ehFileOpen = AddToAddInCommandMenu(cbMenu, CMB_OPEN, bEnable);
            ehFileOpen.FaceId = FID_EXIST;
            ehFileOpen.Click += new _CommandBarButtonEvents_ClickEventHandler(ehFileOpen_Click);
            ehSheetNew = AddToAddInCommandMenu(cbMenu, CMB_NEWSHT, bEnable);
            ehSheetNew.Click += new _CommandBarButtonEvents_ClickEventHandler(ehSheetNew_Click);
            ehBillMat = AddToAddInCommandMenu(cbMenu, CMB_BILLMAT, false);
            ehBillMat.Click += new _CommandBarButtonEvents_ClickEventHandler(ehBillMat_Click);

            ehOption = AddToAddInCommandMenu(cbMenu, CMB_OPTION, bEnable, true);
            ehOption.Click += new _CommandBarButtonEvents_ClickEventHandler(ehOption_Click);
        }
    }
}
