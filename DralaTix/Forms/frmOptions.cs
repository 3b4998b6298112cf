/*
 * Shows the template path, template, sheet title and nine column widths held by an XmlHandler, and
 * writes the edited values back to it when OK is clicked. The constructor fills the fields,
 * btnOK_Click copies them back before the dialog closes, and Cancel writes nothing.
 */
using System;
using System.Windows.Forms;

namespace DralaTix
{
    /// <summary>Edits the settings of Sheet.xml: the template and the look of a new Magia sheet.</summary>
    public partial class frmOptions : Form
    {
        private XmlHandler m_XmlHand;
        private TextBox[] m_txtCols;

        public frmOptions(XmlHandler xmlhand)
        {
            InitializeComponent();
            m_XmlHand = xmlhand;
            // Index i here matches index i of arSheetColSize, so both loops need that array to
            // have at least nine entries.
            m_txtCols = new TextBox[] { txtCol0, txtCol1, txtCol2, txtCol3, txtCol4, txtCol5, txtCol6, txtCol7, txtCol8 };

            txtTemplatePath.Text = m_XmlHand.sTemplatePath;
            txtTemplate.Text = m_XmlHand.sTemplate;
            txtSheetTitle.Text = m_XmlHand.sSheetTitle;
            int[] arCol = m_XmlHand.arSheetColSize;
            for (int i = 0; i < 9; i++)
            {
                m_txtCols[i].Text = Convert.ToString(arCol[i]);
            }
        }

        // An empty field leaves its value as it was.
        private void btnOK_Click(object sender, EventArgs e)
        {
            m_XmlHand.sTemplatePath = txtTemplatePath.Text.Trim();
            m_XmlHand.sTemplate = txtTemplate.Text.Trim();
            m_XmlHand.sSheetTitle = txtSheetTitle.Text.Trim();
            int[] arCol = m_XmlHand.arSheetColSize;
            int nWidth;
            for (int i = 0; i < 9; i++)
            {
                // A width such as "12" is stored, while "-3" or "abc" fails this test and the old
                // width stays.
                if (int.TryParse(m_txtCols[i].Text, out nWidth) && nWidth >= 0)
                    arCol[i] = nWidth;
            }
            m_XmlHand.arSheetColSize = arCol;
        }
    }
}
