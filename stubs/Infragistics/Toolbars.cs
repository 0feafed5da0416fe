// Stand-in for Infragistics' toolbars manager (Infragistics.Win.UltraWinToolbars): the manager
// component, its toolbars, button tools with shared and per-toolbar properties, and dock areas;
// only the members CalriTia uses. The toolbars show as one WinForms ToolStrip.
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
        ToolStrip _strip;
        bool _visible = true;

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

        public bool Visible
        {
            get => _visible;
            set
            {
                _visible = value;
                if (_strip != null) _strip.Visible = value;
            }
        }

        public void BeginInit() { }

        // Puts a tool strip into DockWithinContainer with each toolbar's tools in order; a tool that
        // starts a group gets a separator before it, and its shared properties show at once.
        public void EndInit()
        {
            if (DockWithinContainer == null || _strip != null) return;
            _strip = new ToolStrip { Visible = _visible, Dock = DockStyle.Top };
            if (!ImageSizeSmall.IsEmpty) _strip.ImageScalingSize = ImageSizeSmall;
            foreach (UltraToolbar toolbar in Toolbars)
                foreach (ToolBase tool in toolbar.Tools)
                {
                    SharedProps props = tool.SharedProps;
                    if (tool.InstanceProps.IsFirstInGroup && _strip.Items.Count > 0) _strip.Items.Add(new ToolStripSeparator());
                    ToolStripButton button = new ToolStripButton(props.Caption, props.AppearancesSmall.Appearance?.Image);
                    if (toolbar.Settings.CaptionPlacement == TextPlacement.BelowImage) button.TextImageRelation = TextImageRelation.ImageAboveText;
                    button.Click += (s, e) =>
                    {
                        if (tool is StateButtonTool state) state.Checked = !state.Checked;
                        ToolClick?.Invoke(this, new ToolClickEventArgs(tool));
                    };
                    Action show = () =>
                    {
                        button.Enabled = props.Enabled;
                        button.Visible = props.Visible;
                        button.Checked = props.Checked;
                    };
                    props.Changed += show;
                    show();
                    _strip.Items.Add(button);
                }
            DockWithinContainer.Controls.Add(_strip);
        }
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

    // A change of Visible, Enabled or a state button's Checked shows on the strip at once.
    public class SharedProps
    {
        bool _visible = true, _enabled = true, _checked;
        internal event Action Changed;

        public ToolAppearances AppearancesSmall { get; } = new ToolAppearances();
        public string Caption { get; set; }
        public ToolDisplayStyle DisplayStyle { get; set; }
        public string ToolTipTitle { get; set; }
        public string ToolTipText { get; set; }
        public bool Visible { get => _visible; set => Set(ref _visible, value); }
        public bool Enabled { get => _enabled; set => Set(ref _enabled, value); }
        internal bool Checked { get => _checked; set => Set(ref _checked, value); }

        void Set(ref bool field, bool value)
        {
            field = value;
            Changed?.Invoke();
        }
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

        public bool Checked
        {
            get => SharedProps.Checked;
            set => SharedProps.Checked = value;
        }
    }

    // The manager's tool strip stands for the docked toolbars, so the area itself takes no room.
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

        protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified) => base.SetBoundsCore(x, y, 0, 0, specified);
    }
}
