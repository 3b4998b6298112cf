using System.Windows.Forms;

namespace DralaTix
{
    /// <summary>Asks how the Bill of Material is broken down.</summary>
    public partial class frmBMBreakDown : Form
    {
        public frmBMBreakDown()
        {
            InitializeComponent();
        }

        /// <summary>1: by sheet and subtitle, plus 4: project total; 0 when cancelled.</summary>
        public int CheckState
        {
            get
            {
                if (DialogResult != DialogResult.OK)
                    return 0;
                // Bit flags: both boxes give 5 and project total alone gives 4. With both cleared
                // it gives 0, the same as a cancel.
                return (chkBreakDown.Checked ? 1 : 0) + (chkProjectTotal.Checked ? 4 : 0);
            }
        }
    }
}
