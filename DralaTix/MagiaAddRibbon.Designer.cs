namespace DralaTix
{
    partial class MagiaAddRibbon
    {
        internal Microsoft.Office.Tools.Ribbon.RibbonTab tab1;

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.tab1 = this.Factory.CreateRibbonTab();
            this.Magia = this.Factory.CreateRibbonGroup();
            this.StartMagia = this.Factory.CreateRibbonButton();
            this.NewProject = this.Factory.CreateRibbonButton();
            this.RemoveMagia = this.Factory.CreateRibbonButton();
            this.ShowMagia = this.Factory.CreateRibbonButton();
            this.HideMagia = this.Factory.CreateRibbonButton();
            this.BillMaterial = this.Factory.CreateRibbonButton();
            this.NewSheet = this.Factory.CreateRibbonButton();
            this.MagiaOptions = this.Factory.CreateRibbonButton();
            // 
            // tab1
            // 
            this.tab1.Groups.Add(this.Magia);
            this.tab1.Label = "TabAddIns";
            this.tab1.Name = "tab1";
            // 
            // Magia
            // 
            this.Magia.Items.Add(this.StartMagia);
            this.Magia.Items.Add(this.NewProject);
            this.Magia.Items.Add(this.RemoveMagia);
            this.Magia.Items.Add(this.ShowMagia);
            this.Magia.Items.Add(this.HideMagia);
            this.Magia.Items.Add(this.BillMaterial);
            this.Magia.Items.Add(this.NewSheet);
            this.Magia.Items.Add(this.MagiaOptions);
            this.Magia.Label = "Magia";
            this.Magia.Name = "Magia";
            // 
            // StartMagia
            // 
            this.StartMagia.Label = "Start Magia";
            this.StartMagia.Name = "StartMagia";
            this.StartMagia.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.StartMagia_Click);
            // 
            // NewProject
            // 
            this.NewProject.Label = "New Project";
            this.NewProject.Name = "NewProject";
            this.NewProject.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.NewProject_Click);
            // 
            // RemoveMagia
            // 
            this.RemoveMagia.Enabled = false;
            this.RemoveMagia.Label = "Remove Magia";
            this.RemoveMagia.Name = "RemoveMagia";
            this.RemoveMagia.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.RemoveMagia_Click);
            // 
            // ShowMagia
            // 
            this.ShowMagia.Enabled = false;
            this.ShowMagia.Label = "Show Magia";
            this.ShowMagia.Name = "ShowMagia";
            this.ShowMagia.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.ShowMagia_Click);
            // 
            // HideMagia
            // 
            this.HideMagia.Enabled = false;
            this.HideMagia.Label = "Hide Magia";
            this.HideMagia.Name = "HideMagia";
            this.HideMagia.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.HideMagia_Click);
            // 
            // BillMaterial
            // 
            this.BillMaterial.Enabled = false;
            this.BillMaterial.Label = "Bill of Material";
            this.BillMaterial.Name = "BillMaterial";
            this.BillMaterial.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.BillMaterial_Click);
            // 
            // NewSheet
            // 
            this.NewSheet.Label = "New Sheet";
            this.NewSheet.Name = "NewSheet";
            this.NewSheet.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.NewSheet_Click);
            // 
            // MagiaOptions
            // 
            this.MagiaOptions.Label = "Options";
            this.MagiaOptions.Name = "MagiaOptions";
            this.MagiaOptions.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.MagiaOptions_Click);
            // 
            // MagiaAddRibbon
            // 
            this.Tabs.Add(this.tab1);
            this.Load += new Microsoft.Office.Tools.Ribbon.RibbonUIEventHandler(this.MagiaAddRibbon_Load);
        }

        #endregion
    }
}
