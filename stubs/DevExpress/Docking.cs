// Stand-in for DevExpress WPF 17.2 (DevExpress.Xpf.Docking), written from this project's callers.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using DevExpress.Xpf.Docking.Base;

namespace DevExpress.Xpf.Docking
{
    public enum ClosingBehavior { ImmediatelyRemove }
    public enum MDIStyle { MDI }

    /// <summary>An item of the docking layout: a panel or a group, with its caption.</summary>
    public class BaseLayoutItem : ContentControl
    {
        static readonly DependencyProperty CaptionProperty = DependencyProperty.Register("Caption", typeof(object), typeof(BaseLayoutItem));
        static readonly DependencyProperty AllowCloseProperty = DependencyProperty.Register("AllowClose", typeof(bool), typeof(BaseLayoutItem), new PropertyMetadata(true));
        static readonly DependencyProperty ShowCloseButtonProperty = DependencyProperty.Register("ShowCloseButton", typeof(bool), typeof(BaseLayoutItem), new PropertyMetadata(true));
        static readonly DependencyProperty ItemWidthProperty = DependencyProperty.Register("ItemWidth", typeof(GridLength), typeof(BaseLayoutItem));
        public object Caption { get { return GetValue(CaptionProperty); } set { SetValue(CaptionProperty, value); } }
        public bool AllowClose { get { return (bool)GetValue(AllowCloseProperty); } set { SetValue(AllowCloseProperty, value); } }
        public bool ShowCloseButton { get { return (bool)GetValue(ShowCloseButtonProperty); } set { SetValue(ShowCloseButtonProperty, value); } }
        public GridLength ItemWidth { get { return (GridLength)GetValue(ItemWidthProperty); } set { SetValue(ItemWidthProperty, value); } }
        public string ActualCaption { get { return Caption == null ? null : Caption.ToString(); } }
        public bool AllowContextMenu { get; set; }
        public ClosingBehavior ClosingBehavior { get; set; }
        public bool ShowBorder { get; set; }
        public bool ShowMaximizeButton { get; set; }
        public bool ShowMinimizeButton { get; set; }
        /// <summary>The group that holds the item.</summary>
        internal LayoutGroup Group { get; set; }
    }

    public class LayoutPanel : BaseLayoutItem { }
    public class DocumentPanel : LayoutPanel { }

    /// <summary>A group lays its items side by side, or one under the other; the last one fills the room left.</summary>
    [ContentProperty("Items")]
    public class LayoutGroup : BaseLayoutItem
    {
        static readonly DependencyProperty OrientationProperty = DependencyProperty.Register("Orientation", typeof(Orientation), typeof(LayoutGroup),
            new PropertyMetadata(Orientation.Horizontal, (d, e) => { foreach (UIElement i in ((LayoutGroup)d).panel.Children) ((LayoutGroup)d).Dock(i); }));
        public Orientation Orientation { get { return (Orientation)GetValue(OrientationProperty); } set { SetValue(OrientationProperty, value); } }

        readonly DockPanel panel = new DockPanel();
        void Dock(UIElement item) { DockPanel.SetDock(item, Orientation == Orientation.Horizontal ? System.Windows.Controls.Dock.Left : System.Windows.Controls.Dock.Top); }
        public ObservableCollection<BaseLayoutItem> Items { get; } = new ObservableCollection<BaseLayoutItem>();

        public LayoutGroup()
        {
            Content = panel;
            Items.CollectionChanged += (s, e) =>
            {
                if (e.OldItems != null) foreach (BaseLayoutItem i in e.OldItems) { Hide(i); i.Group = null; }
                if (e.NewItems != null) foreach (BaseLayoutItem i in e.NewItems) { Show(i); i.Group = this; }
            };
        }

        internal virtual void Show(BaseLayoutItem item) { Dock(item); panel.Children.Add(item); }
        internal virtual void Hide(BaseLayoutItem item) { panel.Children.Remove(item); }
    }

    /// <summary>
    /// The documents' group: a tab a panel, headed by its caption and, where the panel may be closed, a close button;
    /// a click on a tab's header, or a tab chosen from the keyboard, activates its panel. One of them is the selected one.
    /// </summary>
    public class DocumentGroup : LayoutGroup
    {
        static readonly DependencyProperty MDIStyleProperty = DependencyProperty.Register("MDIStyle", typeof(MDIStyle), typeof(DocumentGroup));
        public MDIStyle MDIStyle { get { return (MDIStyle)GetValue(MDIStyleProperty); } set { SetValue(MDIStyleProperty, value); } }

        readonly TabControl tabs = new TabControl();
        /// <summary>Set while the group itself adds, removes or selects a tab: only the user's choice activates a panel.</summary>
        bool byGroup;

        BaseLayoutItem selected;
        internal BaseLayoutItem SelectedItem
        {
            get { return selected; }
            set
            {
                if (value == selected) return;
                var old = selected;
                selected = value;
                byGroup = true;
                tabs.SelectedItem = value == null ? null : value.Parent;
                byGroup = false;
                SelectedItemChanged?.Invoke(this, new SelectedItemChangedEventArgs(value, old));
            }
        }

        internal override void Show(BaseLayoutItem item)
        {
            var caption = new TextBlock();
            caption.SetBinding(TextBlock.TextProperty, new System.Windows.Data.Binding("Caption") { Source = item });
            var close = new Button { Content = "x", Margin = new Thickness(6, 0, 0, 0), Padding = new Thickness(3, 0, 3, 0) };
            close.Click += (s, e) => Controller(item)?.Close(item);
            // The XAML may set AllowClose and ShowCloseButton after adding the panel: they are read when the header shows.
            close.Loaded += (s, e) => close.Visibility = item.AllowClose && item.ShowCloseButton ? Visibility.Visible : Visibility.Collapsed;
            var header = new StackPanel { Orientation = Orientation.Horizontal, Children = { caption, close } };
            var tab = new TabItem { Header = header, Content = item };
            tab.PreviewMouseLeftButtonDown += (s, e) => Controller(item)?.Activate(item);
            byGroup = true;
            tabs.Items.Add(tab);
            byGroup = false;
        }

        internal override void Hide(BaseLayoutItem item)
        {
            var tab = (TabItem)item.Parent;
            byGroup = true;
            tabs.Items.Remove(tab);
            byGroup = false;
            tab.Content = null;
        }

        static DockController Controller(DependencyObject d)
        {
            while (d != null && !(d is DockLayoutManager)) d = LogicalTreeHelper.GetParent(d);
            return d == null ? null : ((DockLayoutManager)d).DockController;
        }
        public int SelectedTabIndex { get { return Items.IndexOf(selected); } set { SelectedItem = value >= 0 && value < Items.Count ? Items[value] : null; } }

        public event SelectedItemChangedEventHandler SelectedItemChanged;

        public DocumentGroup()
        {
            Content = tabs;
            tabs.SelectionChanged += (s, e) =>
            {
                var tab = tabs.SelectedItem as TabItem;
                if (!byGroup && e.OriginalSource == tabs && tab != null && tab.Content != selected) Controller(this)?.Activate((BaseLayoutItem)tab.Content);
            };
            Items.CollectionChanged += (s, e) =>
            {
                if (selected != null && !Items.Contains(selected)) SelectedItem = Items.Count > 0 ? Items[Items.Count - 1] : null;
                else if (selected == null && Items.Count > 0) SelectedItem = Items[0];
            };
        }
    }

    public interface IActiveItemOwner
    {
        void Activate(BaseLayoutItem item);
    }

    /// <summary>Adds, activates and closes the manager's panels.</summary>
    public class DockController : IActiveItemOwner
    {
        internal DockController(DockLayoutManager container) { Container = container; }
        public DockLayoutManager Container { get; }

        /// <summary>A new document panel in the group, with the content loaded from the XAML at the uri (the callers write
        /// it as a Windows path, with backslashes); a loaded window gives the panel its content. The panel is not
        /// activated: the callers activate it once they have set its caption.</summary>
        public DocumentPanel AddDocumentPanel(DocumentGroup group, Uri uri)
        {
            object content = Application.LoadComponent(new Uri(uri.OriginalString.Replace('\\', '/'), UriKind.Relative));
            var window = content as Window;
            if (window != null) { content = window.Content; window.Content = null; }
            var panel = new DocumentPanel { Content = content };
            group.Items.Add(panel);
            return panel;
        }

        public void Activate(BaseLayoutItem item)
        {
            var group = item.Group as DocumentGroup;
            if (group != null) group.SelectedItem = item;
            Container.RaiseMDIItemActivated(item);
        }

        /// <summary>Removes the panel and raises DockItemClosed; then the panel that its document group shows, if any, is activated.</summary>
        public bool Close(BaseLayoutItem item)
        {
            if (item == null || item.Group == null) return false;
            var group = item.Group as DocumentGroup;
            item.Group.Items.Remove(item);
            Container.RaiseDockItemClosed(item);
            if (group != null && group.SelectedItem != null) Activate(group.SelectedItem);
            return true;
        }
    }

    /// <summary>The docking manager: its content is the root group.</summary>
    public class DockLayoutManager : ContentControl
    {
        public DockLayoutManager() { DockController = new DockController(this); }
        public DockController DockController { get; }
        internal LayoutGroup LayoutRoot { get { return Content as LayoutGroup; } }

        public event DockItemClosedEventHandler DockItemClosed;
        public event MDIItemActivatedEventHandler MDIItemActivated;
        internal void RaiseDockItemClosed(BaseLayoutItem item) { DockItemClosed?.Invoke(this, new DockItemClosedEventArgs(item)); }
        internal void RaiseMDIItemActivated(BaseLayoutItem item) { MDIItemActivated?.Invoke(this, new MDIItemActivatedEventArgs(item)); }
    }

    public static class DockLayoutManagerExtension
    {
        /// <summary>Every item of the manager's layout, groups included.</summary>
        public static BaseLayoutItem[] GetItems(DockLayoutManager manager)
        {
            var all = new List<BaseLayoutItem>();
            Collect(manager.LayoutRoot, all);
            return all.ToArray();
        }

        static void Collect(BaseLayoutItem item, List<BaseLayoutItem> all)
        {
            if (item == null) return;
            all.Add(item);
            var g = item as LayoutGroup;
            if (g != null) foreach (var i in g.Items) Collect(i, all);
        }
    }
}

namespace DevExpress.Xpf.Docking.Base
{
    public delegate void DockItemClosedEventHandler(object sender, DockItemClosedEventArgs e);
    public delegate void MDIItemActivatedEventHandler(object sender, MDIItemActivatedEventArgs e);
    public delegate void SelectedItemChangedEventHandler(object sender, SelectedItemChangedEventArgs e);

    public class DockItemClosedEventArgs : EventArgs
    {
        internal DockItemClosedEventArgs(BaseLayoutItem item) { Item = item; }
        public BaseLayoutItem Item { get; }
    }

    public class MDIItemActivatedEventArgs : EventArgs
    {
        internal MDIItemActivatedEventArgs(BaseLayoutItem item) { Item = item; }
        public BaseLayoutItem Item { get; }
    }

    public class SelectedItemChangedEventArgs : EventArgs
    {
        internal SelectedItemChangedEventArgs(BaseLayoutItem item, BaseLayoutItem oldItem) { Item = item; OldItem = oldItem; }
        public BaseLayoutItem Item { get; }
        public BaseLayoutItem OldItem { get; }
    }
}
