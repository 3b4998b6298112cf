namespace DralaTix
{
    partial class frmOptions
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblTemplatePath = new System.Windows.Forms.Label();
            this.txtTemplatePath = new System.Windows.Forms.TextBox();
            this.lblTemplate = new System.Windows.Forms.Label();
            this.txtTemplate = new System.Windows.Forms.TextBox();
            this.lblSheetTitle = new System.Windows.Forms.Label();
            this.txtSheetTitle = new System.Windows.Forms.TextBox();
            this.lblColumns = new System.Windows.Forms.Label();
            this.txtCol0 = new System.Windows.Forms.TextBox();
            this.txtCol1 = new System.Windows.Forms.TextBox();
            this.txtCol2 = new System.Windows.Forms.TextBox();
            this.txtCol3 = new System.Windows.Forms.TextBox();
            this.txtCol4 = new System.Windows.Forms.TextBox();
            this.txtCol5 = new System.Windows.Forms.TextBox();
            this.txtCol6 = new System.Windows.Forms.TextBox();
            this.txtCol7 = new System.Windows.Forms.TextBox();
            this.txtCol8 = new System.Windows.Forms.TextBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblTemplatePath
            // 
            this.lblTemplatePath.AutoSize = true;
            this.lblTemplatePath.Location = new System.Drawing.Point(12, 15);
            this.lblTemplatePath.Name = "lblTemplatePath";
            this.lblTemplatePath.TabIndex = 0;
            this.lblTemplatePath.Text = "Template path:";
            // 
            // txtTemplatePath
            // 
            this.txtTemplatePath.Location = new System.Drawing.Point(100, 12);
            this.txtTemplatePath.Name = "txtTemplatePath";
            this.txtTemplatePath.Size = new System.Drawing.Size(308, 20);
            this.txtTemplatePath.TabIndex = 1;
            // 
            // lblTemplate
            // 
            this.lblTemplate.AutoSize = true;
            this.lblTemplate.Location = new System.Drawing.Point(12, 45);
            this.lblTemplate.Name = "lblTemplate";
            this.lblTemplate.TabIndex = 2;
            this.lblTemplate.Text = "Template:";
            // 
            // txtTemplate
            // 
            this.txtTemplate.Location = new System.Drawing.Point(100, 42);
            this.txtTemplate.Name = "txtTemplate";
            this.txtTemplate.Size = new System.Drawing.Size(308, 20);
            this.txtTemplate.TabIndex = 3;
            // 
            // lblSheetTitle
            // 
            this.lblSheetTitle.AutoSize = true;
            this.lblSheetTitle.Location = new System.Drawing.Point(12, 75);
            this.lblSheetTitle.Name = "lblSheetTitle";
            this.lblSheetTitle.TabIndex = 4;
            this.lblSheetTitle.Text = "Sheet title:";
            // 
            // txtSheetTitle
            // 
            this.txtSheetTitle.Location = new System.Drawing.Point(100, 72);
            this.txtSheetTitle.Name = "txtSheetTitle";
            this.txtSheetTitle.Size = new System.Drawing.Size(308, 20);
            this.txtSheetTitle.TabIndex = 5;
            // 
            // lblColumns
            // 
            this.lblColumns.AutoSize = true;
            this.lblColumns.Location = new System.Drawing.Point(12, 112);
            this.lblColumns.Name = "lblColumns";
            this.lblColumns.TabIndex = 6;
            this.lblColumns.Text = "Column widths, A to I (0 hides the column):";
            // 
            // txtCol0
            // 
            this.txtCol0.Location = new System.Drawing.Point(12, 136);
            this.txtCol0.Name = "txtCol0";
            this.txtCol0.Size = new System.Drawing.Size(39, 20);
            this.txtCol0.TabIndex = 7;
            // 
            // txtCol1
            // 
            this.txtCol1.Location = new System.Drawing.Point(57, 136);
            this.txtCol1.Name = "txtCol1";
            this.txtCol1.Size = new System.Drawing.Size(39, 20);
            this.txtCol1.TabIndex = 8;
            // 
            // txtCol2
            // 
            this.txtCol2.Location = new System.Drawing.Point(102, 136);
            this.txtCol2.Name = "txtCol2";
            this.txtCol2.Size = new System.Drawing.Size(39, 20);
            this.txtCol2.TabIndex = 9;
            // 
            // txtCol3
            // 
            this.txtCol3.Location = new System.Drawing.Point(147, 136);
            this.txtCol3.Name = "txtCol3";
            this.txtCol3.Size = new System.Drawing.Size(39, 20);
            this.txtCol3.TabIndex = 10;
            // 
            // txtCol4
            // 
            this.txtCol4.Location = new System.Drawing.Point(192, 136);
            this.txtCol4.Name = "txtCol4";
            this.txtCol4.Size = new System.Drawing.Size(39, 20);
            this.txtCol4.TabIndex = 11;
            // 
            // txtCol5
            // 
            this.txtCol5.Location = new System.Drawing.Point(237, 136);
            this.txtCol5.Name = "txtCol5";
            this.txtCol5.Size = new System.Drawing.Size(39, 20);
            this.txtCol5.TabIndex = 12;
            // 
            // txtCol6
            // 
            this.txtCol6.Location = new System.Drawing.Point(282, 136);
            this.txtCol6.Name = "txtCol6";
            this.txtCol6.Size = new System.Drawing.Size(39, 20);
            this.txtCol6.TabIndex = 13;
            // 
            // txtCol7
            // 
            this.txtCol7.Location = new System.Drawing.Point(327, 136);
            this.txtCol7.Name = "txtCol7";
            this.txtCol7.Size = new System.Drawing.Size(39, 20);
            this.txtCol7.TabIndex = 14;
            // 
            // txtCol8
            // 
            this.txtCol8.Location = new System.Drawing.Point(372, 136);
            this.txtCol8.Name = "txtCol8";
            this.txtCol8.Size = new System.Drawing.Size(39, 20);
            this.txtCol8.TabIndex = 15;
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(252, 170);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 16;
            this.btnOK.Text = "OK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(333, 170);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 17;
            this.btnCancel.Text = "Cancel";
            // 
            // frmOptions
            // 
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(420, 204);
            this.Controls.Add(this.lblTemplatePath);
            this.Controls.Add(this.txtTemplatePath);
            this.Controls.Add(this.lblTemplate);
            this.Controls.Add(this.txtTemplate);
            this.Controls.Add(this.lblSheetTitle);
            this.Controls.Add(this.txtSheetTitle);
            this.Controls.Add(this.lblColumns);
            this.Controls.Add(this.txtCol0);
            this.Controls.Add(this.txtCol1);
            this.Controls.Add(this.txtCol2);
            this.Controls.Add(this.txtCol3);
            this.Controls.Add(this.txtCol4);
            this.Controls.Add(this.txtCol5);
            this.Controls.Add(this.txtCol6);
            this.Controls.Add(this.txtCol7);
            this.Controls.Add(this.txtCol8);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmOptions";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Options";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label lblTemplatePath;
        private System.Windows.Forms.TextBox txtTemplatePath;
        private System.Windows.Forms.Label lblTemplate;
        private System.Windows.Forms.TextBox txtTemplate;
        private System.Windows.Forms.Label lblSheetTitle;
        private System.Windows.Forms.TextBox txtSheetTitle;
        private System.Windows.Forms.Label lblColumns;
        private System.Windows.Forms.TextBox txtCol0;
        private System.Windows.Forms.TextBox txtCol1;
        private System.Windows.Forms.TextBox txtCol2;
        private System.Windows.Forms.TextBox txtCol3;
        private System.Windows.Forms.TextBox txtCol4;
        private System.Windows.Forms.TextBox txtCol5;
        private System.Windows.Forms.TextBox txtCol6;
        private System.Windows.Forms.TextBox txtCol7;
        private System.Windows.Forms.TextBox txtCol8;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
    }
}
