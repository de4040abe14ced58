// Stand-in for the commercial grid control suite (DevExpress) on plain Windows Forms: not the
// suite itself. The bar manager's items and its popup menu.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.XtraBars
{
    public enum BarItemVisibility { Always, Never, OnlyInCustomizing, OnlyInRuntime }

    public class BarItem : Component
    {
        public BarItem() { Enabled = true; ImageIndex = -1; }
        public string Caption { get; set; }
        public int Id { get; set; }
        public string Name { get; set; }
        public bool Enabled { get; set; }
        public BarItemVisibility Visibility { get; set; }
        public int ImageIndex { get; set; }
    }

    public class BarButtonItem : BarItem { }

    /// <summary>Where bars dock; no bar is shown here, so it takes no room.</summary>
    public class BarDockControl : Control
    {
        public BarDockControl() { Size = Size.Empty; }
    }

    public class ItemClickEventArgs : EventArgs
    {
        public ItemClickEventArgs(BarItem item) { Item = item; }
        public BarItem Item { get; private set; }
    }

    public delegate void ItemClickEventHandler(object sender, ItemClickEventArgs e);

    public class BarManager : Component, ISupportInitialize
    {
        private readonly List<BarDockControl> m_dockControls = new List<BarDockControl>();
        private readonly List<BarItem> m_items = new List<BarItem>();

        public BarManager(IContainer container) { container.Add(this); }

        public List<BarDockControl> DockControls { get { return m_dockControls; } }
        public Control Form { get; set; }
        public List<BarItem> Items { get { return m_items; } }
        public int MaxItemId { get; set; }
        public ImageList Images { get; set; }
        public event ItemClickEventHandler ItemClick;

        internal void RaiseItemClick(BarItem item)
        {
            if (ItemClick != null)
                ItemClick(this, new ItemClickEventArgs(item));
        }

        /// <summary>
        /// Empty in this stub, so nothing waits for EndInit; in the suite the bar manager holds
        /// back its updates until EndInit.
        /// </summary>
        public void BeginInit() { }
        public void EndInit() { }
    }

    public class LinkPersistInfo
    {
        public LinkPersistInfo(BarItem item) : this(item, false) { }
        public LinkPersistInfo(BarItem item, bool beginGroup) { Item = item; BeginGroup = beginGroup; }
        internal BarItem Item { get; private set; }
        internal bool BeginGroup { get; private set; }
    }

    /// <summary>A context menu of the manager's items.</summary>
    public class PopupMenu : Component, ISupportInitialize
    {
        private readonly List<LinkPersistInfo> m_links = new List<LinkPersistInfo>();

        public PopupMenu(IContainer container) { container.Add(this); }

        public BarManager Manager { get; set; }
        public List<LinkPersistInfo> LinksPersistInfo { get { return m_links; } }
        public string Name { get; set; }

        /// <summary>Opens the menu at a screen point: the visible items with their captions, images
        /// and enabled state; a click raises the manager's ItemClick.</summary>
        public void ShowPopup(Point screenPoint)
        {
            ContextMenuStrip menu = new ContextMenuStrip { Name = Name };
            foreach (LinkPersistInfo link in m_links)
            {
                BarItem item = link.Item;
                // Only Never hides an item in this stub, so an OnlyInCustomizing item still shows;
                // the suite shows such an item only while the bars are being customized.
                if (item.Visibility == BarItemVisibility.Never)
                    continue;
                if (link.BeginGroup && menu.Items.Count > 0)
                    menu.Items.Add(new ToolStripSeparator());
                Image image = Manager.Images != null && item.ImageIndex >= 0 && item.ImageIndex < Manager.Images.Images.Count
                    ? Manager.Images.Images[item.ImageIndex] : null;
                ToolStripMenuItem menuItem = new ToolStripMenuItem(item.Caption, image) { Enabled = item.Enabled, Name = item.Name };
                menuItem.Click += delegate { Manager.RaiseItemClick(item); };
                menu.Items.Add(menuItem);
            }
            menu.Closed += delegate { menu.BeginInvoke(new MethodInvoker(menu.Dispose)); };
            menu.Show(screenPoint);
        }

        public void BeginInit() { }
        public void EndInit() { }
    }

    public class BarPropertiesBar
    {
        public bool AllowLinkLighting { get; set; }
    }

    public class BarAndDockingController
    {
        private static readonly BarAndDockingController s_default = new BarAndDockingController();
        private readonly BarPropertiesBar m_propertiesBar = new BarPropertiesBar();
        public static BarAndDockingController Default { get { return s_default; } }
        /// <summary>
        /// Only stored: the stub paints nothing differently for any style name, unlike the suite,
        /// which switches the paint style of its bars.
        /// </summary>
        public string PaintStyleName { get; set; }
        public BarPropertiesBar PropertiesBar { get { return m_propertiesBar; } }
    }
}
