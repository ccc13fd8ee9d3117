// Stand-in for DevExpress WPF 17.2 (DevExpress.Xpf.NavBar), written from this project's callers.
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace DevExpress.Xpf.NavBar
{
    /// <summary>
    /// Builds the bar once, when it is initialized, as group boxes holding plain buttons; unlike
    /// DevExpress, groups or items added later never appear, and View is only stored, with no
    /// explorer-bar look.
    /// </summary>
    public class ExplorerBarView : FrameworkContentElement { }

    /// <summary>The side bar: a captioned box for each group, with a button for each of its items that raises the item's Click.</summary>
    [ContentProperty("Groups")]
    public class NavBarControl : ContentControl
    {
        static readonly DependencyProperty ViewProperty = DependencyProperty.Register("View", typeof(ExplorerBarView), typeof(NavBarControl));
        public ExplorerBarView View { get { return (ExplorerBarView)GetValue(ViewProperty); } set { SetValue(ViewProperty, value); } }
        public ObservableCollection<NavBarGroup> Groups { get; } = new ObservableCollection<NavBarGroup>();

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            var groups = new StackPanel();
            foreach (var group in Groups)
            {
                var items = new StackPanel();
                foreach (var item in group.Items)
                {
                    var button = new Button { Content = item.Content };
                    button.Click += (s, a) => item.PerformClick();
                    items.Children.Add(button);
                }
                groups.Children.Add(new GroupBox { Header = group.Header, Content = items });
            }
            Content = groups;
        }
    }

    [ContentProperty("Items")]
    public class NavBarGroup : FrameworkContentElement
    {
        static readonly DependencyProperty HeaderProperty = DependencyProperty.Register("Header", typeof(object), typeof(NavBarGroup));
        public object Header { get { return GetValue(HeaderProperty); } set { SetValue(HeaderProperty, value); } }
        public ObservableCollection<NavBarItem> Items { get; } = new ObservableCollection<NavBarItem>();
    }

    [ContentProperty("Content")]
    public class NavBarItem : FrameworkContentElement
    {
        static readonly DependencyProperty ContentProperty = DependencyProperty.Register("Content", typeof(object), typeof(NavBarItem));
        public object Content { get { return GetValue(ContentProperty); } set { SetValue(ContentProperty, value); } }
        public event EventHandler Click;
        internal void PerformClick() { Click?.Invoke(this, EventArgs.Empty); }
    }
}
