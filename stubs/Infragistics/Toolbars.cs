// Stand-in for Infragistics' toolbars manager (Infragistics.Win.UltraWinToolbars): the manager
// component, its toolbars, button tools with shared and per-toolbar properties, and dock areas;
// only the members CalriTia uses.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinToolbars
{
    public enum ToolbarStyle { Default, Office2007 }
    public enum DockedPosition { Top, Bottom, Left, Right }
    public enum ToolDisplayStyle { Default, ImageAndText }

    public delegate void ToolClickEventHandler(object sender, ToolClickEventArgs e);

    public class ToolClickEventArgs : EventArgs
    {
        public ToolClickEventArgs(ToolBase tool) { Tool = tool; }
        public ToolBase Tool { get; }
    }

    public class UltraToolbarsManager : Component, ISupportInitialize
    {
        public UltraToolbarsManager() { Toolbars = new ToolbarsCollection(this); }
        public UltraToolbarsManager(IContainer container) : this() { container.Add(this); }

        public event ToolClickEventHandler ToolClick;

        public ToolbarsCollection Toolbars { get; }
        public ToolsCollection Tools { get; } = new ToolsCollection(null);
        public Control DockWithinContainer { get; set; }
        public int DesignerFlags { get; set; }
        public Size ImageSizeSmall { get; set; }
        public int ShowFullMenusDelay { get; set; }
        public ToolbarStyle Style { get; set; }
        public bool Visible { get; set; } = true;

        public void BeginInit() { }
        public void EndInit() { }
    }

    public class ToolbarsCollection : Collection<UltraToolbar>
    {
        readonly UltraToolbarsManager _manager;
        internal ToolbarsCollection(UltraToolbarsManager manager) { _manager = manager; }

        protected override void InsertItem(int index, UltraToolbar toolbar)
        {
            toolbar.Manager = _manager;
            base.InsertItem(index, toolbar);
        }

        public void AddRange(UltraToolbar[] toolbars)
        {
            foreach (UltraToolbar toolbar in toolbars) Add(toolbar);
        }
    }

    public class ToolsCollection : KeyedCollection<string, ToolBase>
    {
        readonly UltraToolbar _toolbar;
        internal ToolsCollection(UltraToolbar toolbar) { _toolbar = toolbar; }

        protected override string GetKeyForItem(ToolBase tool) => tool.Key;

        protected override void InsertItem(int index, ToolBase tool)
        {
            tool.Toolbar = _toolbar;
            base.InsertItem(index, tool);
        }

        public void AddRange(ToolBase[] tools)
        {
            foreach (ToolBase tool in tools) Add(tool);
        }
    }

    public class UltraToolbar
    {
        public UltraToolbar(string key)
        {
            Key = key;
            NonInheritedTools = new ToolsCollection(this);
        }

        public string Key { get; }
        public string Text { get; set; }
        public int DockedColumn { get; set; }
        public int DockedRow { get; set; }
        public ToolbarSettings Settings { get; } = new ToolbarSettings();
        public ToolsCollection NonInheritedTools { get; }
        public ToolsCollection Tools => NonInheritedTools;
        internal UltraToolbarsManager Manager { get; set; }
    }

    public class ToolbarSettings
    {
        public TextPlacement CaptionPlacement { get; set; }
    }

    public class ToolAppearances
    {
        public Appearance Appearance { get; set; }
    }

    public class SharedProps
    {
        public ToolAppearances AppearancesSmall { get; } = new ToolAppearances();
        public string Caption { get; set; }
        public ToolDisplayStyle DisplayStyle { get; set; }
        public string ToolTipTitle { get; set; }
        public string ToolTipText { get; set; }
        public bool Visible { get; set; } = true;
        public bool Enabled { get; set; } = true;
    }

    public class InstanceProps
    {
        public bool IsFirstInGroup { get; set; }
    }

    // A tool on a toolbar shares its SharedProps with the manager's tool of the same key.
    public abstract class ToolBase
    {
        protected ToolBase(string key) { Key = key; }

        public string Key { get; }
        public SharedProps SharedPropsInternal { get; } = new SharedProps();
        public InstanceProps InstanceProps { get; } = new InstanceProps();
        internal UltraToolbar Toolbar { get; set; }

        public SharedProps SharedProps
        {
            get
            {
                ToolsCollection shared = Toolbar?.Manager?.Tools;
                return shared != null && shared.Contains(Key) ? shared[Key].SharedPropsInternal : SharedPropsInternal;
            }
        }
    }

    public class ButtonTool : ToolBase
    {
        public ButtonTool(string key) : base(key) { }
    }

    public class StateButtonTool : ToolBase
    {
        public StateButtonTool(string key, string groupKey) : base(key) { }
        public bool Checked { get; set; }
    }

    public class UltraToolbarsDockArea : Control
    {
        DockedPosition _position;

        public UltraToolbarsManager ToolbarsManager { get; set; }

        public DockedPosition DockedPosition
        {
            get => _position;
            set
            {
                _position = value;
                Dock = value == DockedPosition.Top ? DockStyle.Top : value == DockedPosition.Bottom ? DockStyle.Bottom : value == DockedPosition.Left ? DockStyle.Left : DockStyle.Right;
            }
        }
    }
}
