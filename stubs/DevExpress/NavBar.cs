// Stand-in for DevExpress WPF 17.2 (DevExpress.Xpf.NavBar), written from this project's callers.
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace DevExpress.Xpf.NavBar
{
    public class NavBarViewBase : FrameworkContentElement { }
    public class ExplorerBarView : NavBarViewBase { }

    /// <summary>The side bar: groups of items that run a command when clicked.</summary>
    [ContentProperty("Groups")]
    public class NavBarControl : Control
    {
        public static readonly DependencyProperty ViewProperty = DependencyProperty.Register("View", typeof(NavBarViewBase), typeof(NavBarControl));
        public NavBarViewBase View { get { return (NavBarViewBase)GetValue(ViewProperty); } set { SetValue(ViewProperty, value); } }
        public ObservableCollection<NavBarGroup> Groups { get; } = new ObservableCollection<NavBarGroup>();
    }

    [ContentProperty("Items")]
    public class NavBarGroup : FrameworkContentElement
    {
        public static readonly DependencyProperty HeaderProperty = DependencyProperty.Register("Header", typeof(object), typeof(NavBarGroup));
        public object Header { get { return GetValue(HeaderProperty); } set { SetValue(HeaderProperty, value); } }
        public ObservableCollection<NavBarItem> Items { get; } = new ObservableCollection<NavBarItem>();
    }

    [ContentProperty("Content")]
    public class NavBarItem : FrameworkContentElement
    {
        public static readonly DependencyProperty ContentProperty = DependencyProperty.Register("Content", typeof(object), typeof(NavBarItem));
        public object Content { get { return GetValue(ContentProperty); } set { SetValue(ContentProperty, value); } }
        public event EventHandler Click;
        public void PerformClick() { Click?.Invoke(this, EventArgs.Empty); }
    }
}
