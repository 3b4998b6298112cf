// Stand-in for Microsoft.Office.Core (Office's command bars) and for Extensibility, the COM add-in
// connection interface through which Office loads an add-in (Office cannot be had here):
// only the members that the Magia add-in and the host call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.Office.Core
{
    /// <summary>
    /// Imitates Office command bars, kept by name as lists of controls, and the COM add-in
    /// connection interface.
    /// </summary>
    public enum MsoControlType { msoControlButton = 1, msoControlPopup = 10 }

    public delegate void _CommandBarButtonEvents_ClickEventHandler(CommandBarButton Ctrl, ref bool CancelDefault);

    public class CommandBars : IEnumerable
    {
        private readonly List<CommandBar> m_Bars;

        public CommandBars(params string[] asNames)
        {
            m_Bars = asNames.Select(s => new CommandBar(s)).ToList();
        }

        /// <summary>
        /// Index is cast to string, so only a name works here, whereas Office also accepts a
        /// number.
        /// </summary>
        public CommandBar this[object Index]
        {
            get { return m_Bars.First(cb => cb.Name == (string)Index); }
        }

        // The first control of any bar that has the tag given.
        public CommandBarControl FindControl(object Type, object Id, object Tag, object Visible)
        {
            // Type, Id and Visible are ignored here and only Tag is compared, whereas Office also
            // matches by the other arguments.
            return m_Bars.SelectMany(cb => cb.Controls.m_List).FirstOrDefault(c => Equals(c.Tag, Tag));
        }

        public IEnumerator GetEnumerator()
        {
            return m_Bars.GetEnumerator();
        }
    }

    public class CommandBar
    {
        internal CommandBar(string sName)
        {
            Name = sName;
        }

        public string Name { get; }
        public CommandBarControls Controls { get; } = new CommandBarControls();
    }

    public class CommandBarControls : IEnumerable
    {
        internal readonly List<CommandBarControl> m_List = new List<CommandBarControl>();

        public CommandBarControl Add(MsoControlType Type, object Id, object Parameter, object Before, object Temporary)
        {
            CommandBarControl c = Type == MsoControlType.msoControlPopup ? (CommandBarControl)new CommandBarPopup() : new CommandBarButton();
            c.m_Parent = this;
            int nBefore = Before is int ? (int)Before : int.MaxValue;
            m_List.Insert(Math.Min(nBefore - 1, m_List.Count), c);
            return c;
        }

        public IEnumerator GetEnumerator()
        {
            return m_List.GetEnumerator();
        }
    }

    public class CommandBarControl
    {
        internal CommandBarControls m_Parent;

        public string Caption { get; set; }
        public bool Enabled { get; set; } = true;
        public bool BeginGroup { get; set; }
        public string Tag { get; set; }

        public void Delete(object Temporary)
        {
            m_Parent.m_List.Remove(this);
        }

        public virtual void Execute()
        {
        }
    }

    public class CommandBarPopup : CommandBarControl
    {
        public CommandBarControls Controls { get; } = new CommandBarControls();
    }

    public class CommandBarButton : CommandBarControl
    {
        public int FaceId { get; set; }

        public event _CommandBarButtonEvents_ClickEventHandler Click;

        public override void Execute()
        {
            bool bCancel = false;
            if (Click != null)
                Click(this, ref bCancel);
        }
    }
}

namespace Extensibility
{
    public enum ext_ConnectMode { ext_cm_AfterStartup = 0, ext_cm_Startup = 1 }
    public enum ext_DisconnectMode { ext_dm_HostShutdown = 0, ext_dm_UserClosed = 1 }

    public interface IDTExtensibility2
    {
        void OnConnection(object Application, ext_ConnectMode ConnectMode, object AddInInst, ref Array custom);
        void OnDisconnection(ext_DisconnectMode RemoveMode, ref Array custom);
    }
}
