// Stand-in for the VSTO runtime (Microsoft.Office.Tools, .Excel and .Ribbon), which cannot be had here:
// only the members that the Magia add-in calls, and the ones through which the host loads it.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Microsoft.Office.Tools.Ribbon;

namespace Microsoft.Office.Tools
{
    public abstract class AddInBase
    {
        private readonly IServiceProvider m_Host;

        protected AddInBase(Excel.ApplicationFactory factory, IServiceProvider serviceProvider)
        {
            m_Host = serviceProvider;
        }

        protected T GetHostItem<T>(Type type, string sCookie)
        {
            return (T)m_Host.GetService(type);
        }

        protected virtual void Initialize()
        {
        }

        protected virtual IRibbonExtension[] CreateRibbonObjects()
        {
            return new IRibbonExtension[0];
        }

        // The host's part: starts the add-in and hands back its ribbons.
        public IRibbonExtension[] Start()
        {
            Initialize();
            return CreateRibbonObjects();
        }
    }
}

namespace Microsoft.Office.Tools.Excel
{
    public class ApplicationFactory
    {
        public RibbonFactory GetRibbonFactory()
        {
            return new RibbonFactory();
        }
    }
}

namespace Microsoft.Office.Tools.Ribbon
{
    public delegate void RibbonControlEventHandler(object sender, RibbonControlEventArgs e);
    public delegate void RibbonUIEventHandler(object sender, RibbonUIEventArgs e);

    public class RibbonControlEventArgs : EventArgs
    {
    }

    public class RibbonUIEventArgs : EventArgs
    {
    }

    public interface IRibbonExtension
    {
    }

    public class RibbonFactory
    {
        public RibbonTab CreateRibbonTab() { return new RibbonTab(); }
        public RibbonGroup CreateRibbonGroup() { return new RibbonGroup(); }
        public RibbonButton CreateRibbonButton() { return new RibbonButton(); }
    }

    public class RibbonControl
    {
        public string Name { get; set; }
        public string Label { get; set; }
        public bool Enabled { get; set; } = true;
    }

    public class RibbonTab : RibbonControl
    {
        public List<RibbonGroup> Groups { get; } = new List<RibbonGroup>();
    }

    public class RibbonGroup : RibbonControl
    {
        public List<RibbonControl> Items { get; } = new List<RibbonControl>();
    }

    public class RibbonButton : RibbonControl
    {
        public event RibbonControlEventHandler Click;

        // The host's part: a click on the button.
        public void PerformClick()
        {
            if (Click != null)
                Click(this, new RibbonControlEventArgs());
        }
    }

    public class RibbonBase : Component, IRibbonExtension
    {
        public RibbonBase(RibbonFactory factory)
        {
            Factory = factory;
        }

        public RibbonFactory Factory { get; }
        public List<RibbonTab> Tabs { get; } = new List<RibbonTab>();

        public event RibbonUIEventHandler Load;

        // The host's part: the ribbon is loaded.
        public void PerformLoad()
        {
            if (Load != null)
                Load(this, new RibbonUIEventArgs());
        }
    }
}
