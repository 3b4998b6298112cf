// The host example, a stand-in for Excel's part and no more: `ExcelHost ribbon|menu` creates the
// stand-in Excel Application, loads the Magia add-in the VSTO way (ribbon) or the COM add-in way
// (menu), runs a WinForms message loop and takes commands from standard input, one a line:
// new | open FILE | activate BOOK | save FILE | select [SHEET!]CELL | set [SHEET!]CELL VALUE |
// click NAME | print [SHEET] | state | quit
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Extensibility;
using Microsoft.Office.Core;
using Microsoft.Office.Tools;
using Microsoft.Office.Tools.Ribbon;
using Excel = Microsoft.Office.Interop.Excel;

namespace ExcelHost
{
    /// <summary>
    /// Drives an add-in from standard input in place of Excel. The constructor loads the assembly
    /// DralaTix and does one of two things. For "ribbon" it starts the AddInBase type and collects
    /// the buttons of every ribbon it returns. For any other mode it connects the IDTExtensibility2
    /// type to App. Main reads lines on a background thread and hands each one to Run on the UI
    /// thread through Invoke, so the add-in's code runs on the message-loop thread. Run sends each
    /// command to the workbooks, Click, Print or State and returns the text to write. Quit
    /// disconnects a menu add-in before the loop ends.
    /// </summary>
    public class Host : IServiceProvider
    {
        public readonly Excel.Application App = new Excel.Application();
        private readonly List<RibbonButton> m_Buttons = new List<RibbonButton>();
        private readonly IDTExtensibility2 m_Menu;

        public Host(string sMode)
        {
            Type[] types = Assembly.Load("DralaTix").GetTypes();
            if (sMode == "ribbon")
            {
                Type addin = types.First(t => typeof(AddInBase).IsAssignableFrom(t));
                AddInBase a = (AddInBase)Activator.CreateInstance(addin, new Microsoft.Office.Tools.Excel.ApplicationFactory(), this);
                foreach (RibbonBase ribbon in a.Start())
                {
                    m_Buttons.AddRange(ribbon.Tabs.SelectMany(t => t.Groups).SelectMany(g => g.Items).OfType<RibbonButton>());
                    ribbon.PerformLoad();
                }
            }
            else
            {
                m_Menu = (IDTExtensibility2)Activator.CreateInstance(types.First(t => typeof(IDTExtensibility2).IsAssignableFrom(t)));
                Array custom = new object[0];
                m_Menu.OnConnection(App, ext_ConnectMode.ext_cm_AfterStartup, null, ref custom);
            }
        }

        public object GetService(Type type)
        {
            return type.IsInstanceOfType(App) ? App : null;
        }

        // Runs one command and gives back what it prints; an exception out of the add-in is printed too.
        public string Run(string sLine)
        {
            string[] a = sLine.Trim().Split(new[] { ' ' }, 2);
            string sArg = a.Length > 1 ? a[1].Trim() : "";
            try
            {
                switch (a[0])
                {
                    case "new": App.Workbooks.Add(); break;
                    case "open": App.Workbooks.Open(Path.GetFullPath(sArg)); break;
                    case "activate": App.Workbooks[sArg].Activate(); break;
                    case "save": App.ActiveWorkbook.SaveAs(Path.GetFullPath(sArg)); break;
                    case "select": Cell(sArg).Select(); break;
                    case "set":
                        string[] b = sArg.Split(new[] { ' ' }, 2);
                        Cell(b[0]).Value = b.Length > 1 ? b[1] : "";
                        break;
                    case "click": return Click(sArg);
                    case "print": return Print(sArg);
                    case "state": return State();
                    case "": break;
                    default: return "unknown command: " + a[0] + "\n";
                }
            }
            catch (Exception ex)
            {
                Exception e = ex is TargetInvocationException ? ex.InnerException : ex;
                return e.GetType().Name + ": " + e.Message + "\n";
            }
            return "";
        }

        public void Quit()
        {
            Array custom = new object[0];
            if (m_Menu != null)
                m_Menu.OnDisconnection(ext_DisconnectMode.ext_dm_HostShutdown, ref custom);
        }

        private Excel.Range Cell(string sRef)
        {
            int n = sRef.LastIndexOf('!');
            Excel.Worksheet ws = n < 0 ? App.ActiveSheet : App.ActiveWorkbook.Sheets[sRef.Substring(0, n)];
            return ws.Range[sRef.Substring(n + 1)];
        }

        private IEnumerable<CommandBarControl> Controls(IEnumerable<CommandBarControl> list)
        {
            return list.SelectMany(c => new[] { c }.Concat(c is CommandBarPopup ? Controls(((CommandBarPopup)c).Controls.Cast<CommandBarControl>()) : new CommandBarControl[0]));
        }

        private IEnumerable<CommandBarControl> BarControls
        {
            get { return Controls(App.CommandBars.Cast<CommandBar>().SelectMany(cb => cb.Controls.Cast<CommandBarControl>())); }
        }

        private string Click(string sName)
        {
            RibbonButton rb = m_Buttons.FirstOrDefault(b => b.Name == sName);
            CommandBarControl cb = BarControls.FirstOrDefault(c => c.Caption.Replace("&", "") == sName);
            if (rb == null && cb == null)
                return "no button " + sName + "\n";
            if (!(rb != null ? rb.Enabled : cb.Enabled))
                return sName + " is disabled\n";
            if (rb != null)
                rb.PerformClick();
            else
                cb.Execute();
            return "";
        }

        private string State()
        {
            StringBuilder sb = new StringBuilder();
            foreach (RibbonButton b in m_Buttons)
                sb.AppendLine(b.Name + " (" + b.Label + "): " + (b.Enabled ? "enabled" : "disabled"));
            foreach (CommandBar bar in App.CommandBars)
                foreach (CommandBarControl c in Controls(bar.Controls.Cast<CommandBarControl>()))
                    sb.AppendLine(bar.Name + ": " + c.Caption + ": " + (c.Enabled ? "enabled" : "disabled"));
            return sb.ToString();
        }

        private string Print(string sSheet)
        {
            Excel.Workbook wb = App.ActiveWorkbook;
            Excel.Worksheet ws = sSheet.Length > 0 ? wb.Sheets[sSheet] : wb.ActiveSheet;
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(wb.Name + "!" + ws.Name + (ws.Visible == Excel.XlSheetVisibility.xlSheetVisible ? "" : " (hidden)"));
            Excel.Range used = ws.UsedRange;
            for (int r = 1; r <= used.Rows.Count; r++)
                for (int c = 1; c <= used.Columns.Count; c++)
                {
                    Excel.Range cell = used.Cells[r, c];
                    object v = cell.Value;
                    if (v != null)
                        sb.AppendLine("  " + cell.get_AddressLocal().Replace("$", "") + " = " + Convert.ToString(v));
                }
            sb.AppendLine("sheets: " + string.Join(", ", wb.Sheets.Cast<Excel.Worksheet>().Select(s =>
                s.Name + (s.Visible == Excel.XlSheetVisibility.xlSheetVisible ? "" : " (hidden)"))));
            return sb.ToString();
        }

        [STAThread]
        public static int Main(string[] args)
        {
            if (args.Length != 1 || (args[0] != "ribbon" && args[0] != "menu"))
            {
                Console.Error.WriteLine("usage: ExcelHost ribbon|menu");
                return 2;
            }
            Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
            Application.ThreadException += (s, e) => Console.WriteLine(e.Exception.GetType().Name + ": " + e.Exception.Message);
            Host host = new Host(args[0]);
            Control ui = new Control();
            ui.CreateControl();
            IntPtr hWnd = ui.Handle;
            Thread reader = new Thread(() =>
            {
                string sLine;
                while ((sLine = Console.ReadLine()) != null && sLine.Trim() != "quit")
                    ui.Invoke((Action)(() => Console.Write(host.Run(sLine))));
                ui.Invoke((Action)(() => { host.Quit(); Application.ExitThread(); }));
            });
            reader.IsBackground = true;
            reader.Start();
            Application.Run();
            return 0;
        }
    }
}
