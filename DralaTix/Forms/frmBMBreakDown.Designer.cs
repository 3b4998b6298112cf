namespace DralaTix
{
    partial class frmBMBreakDown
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
            this.chkBreakDown = new System.Windows.Forms.CheckBox();
            this.chkProjectTotal = new System.Windows.Forms.CheckBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // chkBreakDown
            // 
            this.chkBreakDown.Checked = true;
            this.chkBreakDown.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkBreakDown.Location = new System.Drawing.Point(12, 12);
            this.chkBreakDown.Name = "chkBreakDown";
            this.chkBreakDown.Size = new System.Drawing.Size(276, 17);
            this.chkBreakDown.TabIndex = 0;
            this.chkBreakDown.Text = "Break down by sheet and subtitle";
            // 
            // chkProjectTotal
            // 
            this.chkProjectTotal.Checked = true;
            this.chkProjectTotal.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkProjectTotal.Location = new System.Drawing.Point(12, 38);
            this.chkProjectTotal.Name = "chkProjectTotal";
            this.chkProjectTotal.Size = new System.Drawing.Size(276, 17);
            this.chkProjectTotal.TabIndex = 1;
            this.chkProjectTotal.Text = "Project total";
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(132, 66);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 2;
            this.btnOK.Text = "OK";
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(213, 66);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "Cancel";
            // 
            // frmBMBreakDown
            // 
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(300, 100);
            this.Controls.Add(this.chkBreakDown);
            this.Controls.Add(this.chkProjectTotal);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmBMBreakDown";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Bill of Material";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.CheckBox chkBreakDown;
        private System.Windows.Forms.CheckBox chkProjectTotal;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
    }
}
