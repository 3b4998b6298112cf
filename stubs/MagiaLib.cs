// Stand-in for MagiaLib, the Magia assembly picker (a COM component that cannot be had here):
// a WinForms window that lists the assemblies of catalog.txt, which is copied beside this assembly.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace MagiaLib
{
    public delegate void __Magia_DoubleClickEventHandler(string sData, int lIndex, int lCurSel);
    public delegate void __Magia_WindowStateEventHandler(int lState);

    public class Magia
    {
        private readonly List<string[]> m_Catalog = Catalog.Read();
        private readonly Form m_Form = new Form();
        private readonly ListView m_List = new ListView();

        public event __Magia_DoubleClickEventHandler DoubleClick;
        public event __Magia_WindowStateEventHandler WindowState;

        public Magia()
        {
            m_Form.Text = "Magia";
            m_Form.Width = 640;
            m_List.Dock = DockStyle.Fill;
            m_List.View = View.Details;
            m_List.FullRowSelect = true;
            m_List.MultiSelect = false;
            foreach (string s in new[] { "Assembly", "Description", "Unit", "Mat Unit", "Lab Unit" })
                m_List.Columns.Add(s, s == "Description" ? 300 : 70);
            foreach (string[] asItem in m_Catalog)
                m_List.Items.Add(new ListViewItem(asItem.Take(5).ToArray()));
            m_List.DoubleClick += List_DoubleClick;
            m_Form.Controls.Add(m_List);
            m_Form.FormClosing += Form_FormClosing;
        }

        // 1 shows the window, 0 hides it; WindowState tells 5 (shown) or 0 (hidden).
        public void SetWndState(int nState)
        {
            m_Form.Visible = nState != 0;
            if (WindowState != null)
                WindowState(nState != 0 ? 5 : 0);
        }

        // "code\tdescription\tassembly\tunit\tmat unit\tlab unit", 1, the row picked.
        private void List_DoubleClick(object sender, EventArgs e)
        {
            if (m_List.SelectedIndices.Count == 0 || DoubleClick == null)
                return;
            int n = m_List.SelectedIndices[0];
            string[] a = m_Catalog[n];
            DoubleClick(string.Join("\t", a[0], a[1], a[0], a[2], a[3], a[4]), 1, n);
        }

        // The user's close only hides the window.
        private void Form_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                SetWndState(0);
            }
        }
    }

    // catalog.txt: code, description, unit, mat unit, lab unit, mat UPC, lab id; tab-separated, # starts a comment.
    internal static class Catalog
    {
        internal static List<string[]> Read()
        {
            string sFile = Path.Combine(Path.GetDirectoryName(new Uri(typeof(Catalog).Assembly.CodeBase).LocalPath), "catalog.txt");
            return File.ReadAllLines(sFile).Where(s => s.Length > 0 && s[0] != '#').Select(s => s.Split('\t')).ToList();
        }
    }
}
