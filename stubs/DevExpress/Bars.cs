// Stand-in for DevExpress WPF 17.2 (DevExpress.Xpf.Bars, .Ribbon, .Office.UI), written from this project's callers.
using System;
using System.Collections.ObjectModel;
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
        public ItemClickEventArgs(BarItem item, BarItemLink link) { Item = item; Link = link; }
        public BarItem Item { get; }
        public BarItemLink Link { get; }
    }

    /// <summary>A command of a bar, a menu or a ribbon: its content and the click that runs it.</summary>
    [ContentProperty("Content")]
    public class BarItem : FrameworkContentElement
    {
        public static readonly DependencyProperty ContentProperty = DependencyProperty.Register("Content", typeof(object), typeof(BarItem));
        public static readonly DependencyProperty IsEnabledProperty = DependencyProperty.Register("IsEnabled", typeof(bool), typeof(BarItem), new PropertyMetadata(true));
        public object Content { get { return GetValue(ContentProperty); } set { SetValue(ContentProperty, value); } }
        public new bool IsEnabled { get { return (bool)GetValue(IsEnabledProperty); } set { SetValue(IsEnabledProperty, value); } }

        public event ItemClickEventHandler ItemClick;

        /// <summary>Runs the command, as a click on it does.</summary>
        public virtual void PerformClick(BarItemLink link = null)
        {
            if (IsEnabled) ItemClick?.Invoke(this, new ItemClickEventArgs(this, link));
        }
    }

    public class BarButtonItem : BarItem { }
    public class BarStaticItem : BarItem { }

    public class BarCheckItem : BarItem
    {
        public static readonly DependencyProperty IsCheckedProperty = DependencyProperty.Register("IsChecked", typeof(bool?), typeof(BarCheckItem), new PropertyMetadata(false));
        public bool? IsChecked { get { return (bool?)GetValue(IsCheckedProperty); } set { SetValue(IsCheckedProperty, value); } }
        public override void PerformClick(BarItemLink link = null)
        {
            if (IsEnabled) IsChecked = IsChecked != true;
            base.PerformClick(link);
        }
    }

    public class BarEditItem : BarItem
    {
        public static readonly DependencyProperty EditValueProperty = DependencyProperty.Register("EditValue", typeof(object), typeof(BarEditItem));
        public object EditValue { get { return GetValue(EditValueProperty); } set { SetValue(EditValueProperty, value); } }
    }

    /// <summary>Items that hold other items or links (sub menus, groups).</summary>
    [ContentProperty("Items")]
    public class BarLinkContainerItem : BarItem
    {
        public ObservableCollection<object> Items { get; } = new ObservableCollection<object>();
    }

    public class BarSubItem : BarLinkContainerItem { }

    /// <summary>An item that shows a list of choices.</summary>
    public class BarListItem : BarLinkContainerItem { }

    public class BarSplitButtonItem : BarButtonItem
    {
        public static readonly DependencyProperty PopupControlProperty = DependencyProperty.Register("PopupControl", typeof(object), typeof(BarSplitButtonItem));
        public object PopupControl { get { return GetValue(PopupControlProperty); } set { SetValue(PopupControlProperty, value); } }
    }

    /// <summary>A link shows, elsewhere, the item of the bar manager with the name BarItemName.</summary>
    public class BarItemLinkBase : FrameworkContentElement
    {
        public static readonly DependencyProperty BarItemNameProperty = DependencyProperty.Register("BarItemName", typeof(string), typeof(BarItemLinkBase));
        public string BarItemName { get { return (string)GetValue(BarItemNameProperty); } set { SetValue(BarItemNameProperty, value); } }
    }

    public class BarItemLink : BarItemLinkBase
    {
        /// <summary>The linked item, found by name in the bar manager's items.</summary>
        public BarItem Item { get { return BarManager.Find(BarItemName); } }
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
        static readonly System.Collections.Generic.List<WeakReference> managers = new System.Collections.Generic.List<WeakReference>();
        public BarManager() { managers.Add(new WeakReference(this)); }

        public ObservableCollection<BarItem> Items { get; } = new ObservableCollection<BarItem>();

        internal static BarItem Find(string name)
        {
            foreach (var w in managers)
            {
                var m = w.Target as BarManager;
                if (m == null) continue;
                foreach (var i in m.Items) if (i.Name == name) return i;
            }
            return null;
        }
    }

    [ContentProperty("Items")]
    public class ToolBarControl : Control
    {
        public ObservableCollection<object> Items { get; } = new ObservableCollection<object>();
    }

    public class PopupControlContainer : ContentControl { }

    public class GalleryItem : FrameworkContentElement
    {
        public static readonly DependencyProperty CaptionProperty = DependencyProperty.Register("Caption", typeof(object), typeof(GalleryItem));
        public object Caption { get { return GetValue(CaptionProperty); } set { SetValue(CaptionProperty, value); } }
    }

    public class GalleryItemGroup : FrameworkContentElement
    {
        public ObservableCollection<GalleryItem> Items { get; } = new ObservableCollection<GalleryItem>();
    }

    public class Gallery : FrameworkContentElement
    {
        public ObservableCollection<GalleryItemGroup> Groups { get; } = new ObservableCollection<GalleryItemGroup>();
    }

    public class GalleryControl : Control
    {
        public static readonly DependencyProperty GalleryProperty = DependencyProperty.Register("Gallery", typeof(Gallery), typeof(GalleryControl));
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

    public enum RibbonStyle { Office2007, Office2010, TabletOffice, OfficeSlim, Office2019 }

    [ContentProperty("Categories")]
    public class RibbonControl : Control
    {
        public static readonly DependencyProperty RibbonStyleProperty = DependencyProperty.Register("RibbonStyle", typeof(RibbonStyle), typeof(RibbonControl));
        public static readonly DependencyProperty ApplicationMenuProperty = DependencyProperty.Register("ApplicationMenu", typeof(object), typeof(RibbonControl));
        public RibbonStyle RibbonStyle { get { return (RibbonStyle)GetValue(RibbonStyleProperty); } set { SetValue(RibbonStyleProperty, value); } }
        public object ApplicationMenu { get { return GetValue(ApplicationMenuProperty); } set { SetValue(ApplicationMenuProperty, value); } }
        public ObservableCollection<RibbonPageCategoryBase> Categories { get; } = new ObservableCollection<RibbonPageCategoryBase>();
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
        public static readonly DependencyProperty CaptionProperty = DependencyProperty.Register("Caption", typeof(object), typeof(RibbonPage));
        public object Caption { get { return GetValue(CaptionProperty); } set { SetValue(CaptionProperty, value); } }
        public ObservableCollection<RibbonPageGroup> Groups { get; } = new ObservableCollection<RibbonPageGroup>();
    }

    [ContentProperty("Items")]
    public class RibbonPageGroup : FrameworkContentElement
    {
        public static readonly DependencyProperty CaptionProperty = DependencyProperty.Register("Caption", typeof(string), typeof(RibbonPageGroup));
        public string Caption { get { return (string)GetValue(CaptionProperty); } set { SetValue(CaptionProperty, value); } }
        public ObservableCollection<object> Items { get; } = new ObservableCollection<object>();
    }

    public class BarButtonGroup : BarLinkContainerItem { }
    public class BarButtonGroupLink : BarItemLink { }
    public class RibbonGalleryBarItem : BarItem
    {
        public static readonly DependencyProperty GalleryProperty = DependencyProperty.Register("Gallery", typeof(Gallery), typeof(RibbonGalleryBarItem));
        public Gallery Gallery { get { return (Gallery)GetValue(GalleryProperty); } set { SetValue(GalleryProperty, value); } }
    }
    public class RibbonGalleryBarItemLink : BarItemLink { }

    /// <summary>The application menu's page: its buttons and tabs.</summary>
    [ContentProperty("Items")]
    public class BackstageViewControl : Control
    {
        public static readonly DependencyProperty IsOpenProperty = DependencyProperty.Register("IsOpen", typeof(bool), typeof(BackstageViewControl));
        public bool IsOpen { get { return (bool)GetValue(IsOpenProperty); } set { SetValue(IsOpenProperty, value); } }
        public void Close() { IsOpen = false; }
        public ObservableCollection<BackstageItemBase> Items { get; } = new ObservableCollection<BackstageItemBase>();
    }

    public class BackstageItemBase : ContentControl
    {
        public event EventHandler Click;
        public virtual void PerformClick() { Click?.Invoke(this, EventArgs.Empty); }
    }

    public class BackstageButtonItem : BackstageItemBase { }

    public class BackstageTabItem : BackstageItemBase
    {
        public static readonly DependencyProperty ControlPaneProperty = DependencyProperty.Register("ControlPane", typeof(object), typeof(BackstageTabItem));
        public object ControlPane { get { return GetValue(ControlPaneProperty); } set { SetValue(ControlPaneProperty, value); } }
    }
}
