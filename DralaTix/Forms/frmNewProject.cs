using System.Windows.Forms;

namespace DralaTix
{
    /// <summary>Asks for the name of a new project.</summary>
    public partial class frmNewProject : Form
    {
        public frmNewProject()
        {
            InitializeComponent();
        }

        /// <summary>The project name typed, empty when cancelled.</summary>
        public string NewFileName
        {
            // Trimmed, so a name of only spaces comes back empty, like a cancel.
            get { return DialogResult == DialogResult.OK ? txtProjectName.Text.Trim() : ""; }
        }
    }
}
