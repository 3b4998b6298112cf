using Excel = Microsoft.Office.Interop.Excel;

namespace DralaTix
{
    public sealed partial class ThisAddIn : Microsoft.Office.Tools.AddInBase
    {
        internal Excel.Application Application;

        public ThisAddIn(Microsoft.Office.Tools.Excel.ApplicationFactory factory, System.IServiceProvider serviceProvider)
            : base(factory, serviceProvider)
        {
            Globals.Factory = factory;
        }

        protected override void Initialize()
        {
            base.Initialize();
            this.Application = this.GetHostItem<Excel.Application>(typeof(Excel.Application), "Application");
            Globals.ThisAddIn = this;
        }

        protected override Microsoft.Office.Tools.Ribbon.IRibbonExtension[] CreateRibbonObjects()
        {
            return new Microsoft.Office.Tools.Ribbon.IRibbonExtension[] { new MagiaAddRibbon() };
        }
    }

    internal sealed partial class Globals
    {
        private Globals()
        {
        }

        internal static ThisAddIn ThisAddIn { get; set; }

        internal static Microsoft.Office.Tools.Excel.ApplicationFactory Factory { get; set; }
    }
}
