// Stand-in for DevExpress WPF 17.2 (DevExpress.Xpf.Bars, .Ribbon, .Office.UI), written from this project's callers.
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Core;

namespace DevExpress.Xpf.Bars
{
    public delegate void ItemClickEventHandler(object sender, ItemClickEventArgs e);

    public class ItemClickEventArgs : RoutedEventArgs
    {
        internal ItemClickEventArgs() { }
    }

    /// <summary>A command of a bar, a menu or a ribbon: its content and the click that runs it.</summary>
    [ContentProperty("Content")]
    public class BarItem : FrameworkContentElement
    {
        static readonly DependencyProperty ContentProperty = DependencyProperty.Register("Content", typeof(object), typeof(BarItem));
        public object Content { get { return GetValue(ContentProperty); } set { SetValue(ContentProperty, value); } }

        public event ItemClickEventHandler ItemClick;

        /// <summary>Runs the command, as a click on it does.</summary>
        internal void PerformClick() { ItemClick?.Invoke(this, new ItemClickEventArgs()); }
    }

    public class BarButtonItem : BarItem { }
    public class BarStaticItem : BarItem { }
    public class BarCheckItem : BarItem { }
    public class BarEditItem : BarItem { }

    /// <summary>Items that hold other items or links (sub menus, groups).</summary>
    [ContentProperty("Items")]
    public class BarLinkContainerItem : BarItem
    {
        public ObservableCollection<object> Items { get; } = new ObservableCollection<object>();
    }

    public class BarSubItem : BarLinkContainerItem { }

    public class BarSplitButtonItem : BarButtonItem
    {
        static readonly DependencyProperty PopupControlProperty = DependencyProperty.Register("PopupControl", typeof(object), typeof(BarSplitButtonItem));
        public object PopupControl { get { return GetValue(PopupControlProperty); } set { SetValue(PopupControlProperty, value); } }
    }

    /// <summary>A link shows, elsewhere, the item of the bar manager with the name BarItemName.</summary>
    public class BarItemLink : FrameworkContentElement
    {
        static readonly DependencyProperty BarItemNameProperty = DependencyProperty.Register("BarItemName", typeof(string), typeof(BarItemLink));
        public string BarItemName { get { return (string)GetValue(BarItemNameProperty); } set { SetValue(BarItemNameProperty, value); } }
    }

    public class BarButtonItemLink : BarItemLink { }
    public class BarCheckItemLink : BarItemLink { }
    public class BarEditItemLink : BarItemLink { }
    public class BarListItemLink : BarItemLink { }
    public class BarStaticItemLink : BarItemLink { }
    public class BarSubItemLink : BarItemLink { }
    public class BarSplitButtonItemLink : BarItemLink { }
    public class BarSplitButtonEditItemLink : BarItemLink { }

    /// <summary>Holds the items of a window; its content is the window's layout.</summary>
    public class BarManager : ContentControl
    {
        public ObservableCollection<BarItem> Items { get; } = new ObservableCollection<BarItem>();
    }

    /// <summary>
    /// How items and links show: an item as a button whose click runs it, an item that holds others as a menu of
    /// them; a link as the item of the bar manager that it names.
    /// </summary>
    internal static class BarItemView
    {
        /// <summary>The bar manager that holds the element, if any.</summary>
        internal static BarManager Manager(DependencyObject element)
        {
            while (element != null && !(element is BarManager)) element = LogicalTreeHelper.GetParent(element);
            return (BarManager)element;
        }

        static BarItem Item(object itemOrLink, BarManager manager)
        {
            var link = itemOrLink as BarItemLink;
            return link == null ? (BarItem)itemOrLink : manager.Items.First(i => i.Name == link.BarItemName);
        }

        /// <summary>The items side by side.</summary>
        internal static Panel Panel(IEnumerable items, BarManager manager)
        {
            var panel = new WrapPanel();
            foreach (object o in items)
            {
                var item = Item(o, manager);
                if (item is BarLinkContainerItem) panel.Children.Add(new Menu { Items = { MenuItemOf(item, manager) } });
                else
                {
                    var button = new Button { Content = item.Content ?? item.Name };
                    button.Click += (s, e) => item.PerformClick();
                    panel.Children.Add(button);
                }
            }
            return panel;
        }

        /// <summary>The items as a context menu.</summary>
        internal static ContextMenu ContextMenuOf(IEnumerable items)
        {
            var menu = new ContextMenu();
            foreach (object o in items) menu.Items.Add(MenuItemOf(Item(o, null), null));
            return menu;
        }

        static MenuItem MenuItemOf(BarItem item, BarManager manager)
        {
            var menuItem = new MenuItem { Header = item.Content ?? item.Name };
            var container = item as BarLinkContainerItem;
            if (container == null) menuItem.Click += (s, e) => item.PerformClick();
            else foreach (object o in container.Items) menuItem.Items.Add(MenuItemOf(Item(o, manager), manager));
            return menuItem;
        }
    }

    /// <summary>A bar: its items side by side.</summary>
    [ContentProperty("Items")]
    public class ToolBarControl : ContentControl
    {
        public ObservableCollection<object> Items { get; } = new ObservableCollection<object>();

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            Content = BarItemView.Panel(Items, BarItemView.Manager(this));
        }
    }

    public class PopupControlContainer : ContentControl { }

    public class GalleryItem : FrameworkContentElement { }

    public class GalleryItemGroup : FrameworkContentElement
    {
        public ObservableCollection<GalleryItem> Items { get; } = new ObservableCollection<GalleryItem>();
    }

    public class Gallery : FrameworkContentElement
    {
        public ObservableCollection<GalleryItemGroup> Groups { get; } = new ObservableCollection<GalleryItemGroup>();
    }

    /// <summary>A gallery of a split button's popup; its items have no caption and no command, so nothing is shown.</summary>
    public class GalleryControl : Control
    {
        static readonly DependencyProperty GalleryProperty = DependencyProperty.Register("Gallery", typeof(Gallery), typeof(GalleryControl));
        public Gallery Gallery { get { return (Gallery)GetValue(GalleryProperty); } set { SetValue(GalleryProperty, value); } }
    }
}

namespace DevExpress.Xpf.Office.UI
{
    public class BarButtonColorEditItem : BarEditItem { }
    public class BarSplitButtonColorEditItem : BarEditItem { }
}

namespace DevExpress.Xpf.Ribbon
{
    public class DXRibbonWindow : DXWindow { }

    public enum RibbonStyle { Office2010 }

    /// <summary>
    /// The ribbon: a tab "File" with the application menu, then a tab for each page, holding a captioned box for each of
    /// its groups with the group's items.
    /// </summary>
    [ContentProperty("Categories")]
    public class RibbonControl : TabControl
    {
        static readonly DependencyProperty RibbonStyleProperty = DependencyProperty.Register("RibbonStyle", typeof(RibbonStyle), typeof(RibbonControl));
        static readonly DependencyProperty ApplicationMenuProperty = DependencyProperty.Register("ApplicationMenu", typeof(object), typeof(RibbonControl));
        public RibbonStyle RibbonStyle { get { return (RibbonStyle)GetValue(RibbonStyleProperty); } set { SetValue(RibbonStyleProperty, value); } }
        public object ApplicationMenu { get { return GetValue(ApplicationMenuProperty); } set { SetValue(ApplicationMenuProperty, value); } }
        public ObservableCollection<RibbonPageCategoryBase> Categories { get; } = new ObservableCollection<RibbonPageCategoryBase>();

        /// <summary>The tabs are made once the ribbon is in its window, where the links find their bar manager.</summary>
        public RibbonControl() { Loaded += (s, e) => { if (Items.Count == 0) ShowPages(); }; }

        void ShowPages()
        {
            var manager = BarItemView.Manager(this);
            if (ApplicationMenu != null) Items.Add(new TabItem { Header = "File", Content = ApplicationMenu });
            foreach (var page in Categories.SelectMany(c => c.Pages))
            {
                var groups = new StackPanel { Orientation = Orientation.Horizontal };
                foreach (var group in page.Groups) groups.Children.Add(new GroupBox { Header = group.Caption ?? group.Name, Content = BarItemView.Panel(group.Items, manager) });
                Items.Add(new TabItem { Header = page.Caption ?? page.Name, Content = groups });
            }
            ShowFirstPage();
        }

        /// <summary>Shows the first page, the tab after the application menu's.</summary>
        internal void ShowFirstPage() { SelectedIndex = ApplicationMenu != null && Items.Count > 1 ? 1 : 0; }
    }

    [ContentProperty("Pages")]
    public class RibbonPageCategoryBase : FrameworkContentElement
    {
        public ObservableCollection<RibbonPage> Pages { get; } = new ObservableCollection<RibbonPage>();
    }

    public class RibbonDefaultPageCategory : RibbonPageCategoryBase { }
    public class RibbonPageCategory : RibbonPageCategoryBase { }

    [ContentProperty("Groups")]
    public class RibbonPage : FrameworkContentElement
    {
        static readonly DependencyProperty CaptionProperty = DependencyProperty.Register("Caption", typeof(object), typeof(RibbonPage));
        public object Caption { get { return GetValue(CaptionProperty); } set { SetValue(CaptionProperty, value); } }
        public ObservableCollection<RibbonPageGroup> Groups { get; } = new ObservableCollection<RibbonPageGroup>();
    }

    [ContentProperty("Items")]
    public class RibbonPageGroup : FrameworkContentElement
    {
        static readonly DependencyProperty CaptionProperty = DependencyProperty.Register("Caption", typeof(string), typeof(RibbonPageGroup));
        public string Caption { get { return (string)GetValue(CaptionProperty); } set { SetValue(CaptionProperty, value); } }
        public ObservableCollection<object> Items { get; } = new ObservableCollection<object>();
    }

    public class BarButtonGroup : BarLinkContainerItem { }
    public class BarButtonGroupLink : BarItemLink { }
    public class RibbonGalleryBarItem : BarItem { }
    public class RibbonGalleryBarItemLink : BarItemLink { }

    /// <summary>The application menu's page: a button for each of its items down the left, the chosen tab's pane beside them.</summary>
    [ContentProperty("Items")]
    public class BackstageViewControl : DockPanel
    {
        public ObservableCollection<BackstageItemBase> Items { get; } = new ObservableCollection<BackstageItemBase>();

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            var buttons = new StackPanel();
            var pane = new ContentControl();
            SetDock(buttons, Dock.Left);
            Children.Add(buttons);
            Children.Add(pane);
            foreach (var item in Items)
            {
                var button = new Button { Content = item.Content };
                button.Click += (s, a) =>
                {
                    var tab = item as BackstageTabItem;
                    if (tab != null) pane.Content = tab.ControlPane;
                    item.PerformClick();
                };
                buttons.Children.Add(button);
            }
        }

        /// <summary>Closes the menu: the ribbon shows its first page again.</summary>
        public void Close() { ((RibbonControl)((FrameworkElement)Parent).Parent).ShowFirstPage(); }
    }

    public class BackstageItemBase : ContentControl
    {
        public event EventHandler Click;
        internal void PerformClick() { Click?.Invoke(this, EventArgs.Empty); }
    }

    public class BackstageButtonItem : BackstageItemBase { }

    public class BackstageTabItem : BackstageItemBase
    {
        static readonly DependencyProperty ControlPaneProperty = DependencyProperty.Register("ControlPane", typeof(object), typeof(BackstageTabItem));
        public object ControlPane { get { return GetValue(ControlPaneProperty); } set { SetValue(ControlPaneProperty, value); } }
    }
}
