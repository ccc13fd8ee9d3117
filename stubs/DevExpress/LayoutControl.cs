// Stand-in for DevExpress WPF 17.2 (DevExpress.Xpf.LayoutControl), written from this project's callers.
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace DevExpress.Xpf.LayoutControl
{
    /// <summary>
    /// Builds the layouts from plain WPF panels: Header, IsCollapsible, ScrollBars, LabelPosition
    /// and the GroupBox view are only stored here and draw nothing, unlike DevExpress.
    /// </summary>
    public enum LayoutGroupView { Group, GroupBox, Tabs }
    public enum LayoutItemLabelPosition { Left, Top }

    /// <summary>A group lays its children side by side (the default) or one under the other.</summary>
    public class LayoutGroup : StackPanel
    {
        static readonly DependencyProperty HeaderProperty = DependencyProperty.Register("Header", typeof(object), typeof(LayoutGroup));
        static readonly DependencyProperty ViewProperty = DependencyProperty.Register("View", typeof(LayoutGroupView), typeof(LayoutGroup),
            new PropertyMetadata(LayoutGroupView.Group, (d, e) => ((LayoutGroup)d).ShowTab()));
        static readonly DependencyProperty IsCollapsibleProperty = DependencyProperty.Register("IsCollapsible", typeof(bool), typeof(LayoutGroup));
        static readonly DependencyProperty ScrollBarsProperty = DependencyProperty.Register("ScrollBars", typeof(ScrollBarVisibility), typeof(LayoutGroup));
        public object Header { get { return GetValue(HeaderProperty); } set { SetValue(HeaderProperty, value); } }
        public LayoutGroupView View { get { return (LayoutGroupView)GetValue(ViewProperty); } set { SetValue(ViewProperty, value); } }
        public bool IsCollapsible { get { return (bool)GetValue(IsCollapsibleProperty); } set { SetValue(IsCollapsibleProperty, value); } }
        public ScrollBarVisibility ScrollBars { get { return (ScrollBarVisibility)GetValue(ScrollBarsProperty); } set { SetValue(ScrollBarsProperty, value); } }

        static readonly DependencyProperty SelectedTabIndexProperty = DependencyProperty.Register("SelectedTabIndex", typeof(int), typeof(LayoutGroup),
            new PropertyMetadata(0, (d, e) => ((LayoutGroup)d).ShowTab()));
        /// <summary>With the Tabs view, the child shown.</summary>
        public int SelectedTabIndex { get { return (int)GetValue(SelectedTabIndexProperty); } set { SetValue(SelectedTabIndexProperty, value); } }

        public LayoutGroup() { Orientation = Orientation.Horizontal; }

        /// <summary>
        /// The Tabs view only collapses every child except the selected one and shows no tab
        /// headers, and it runs only when View or SelectedTabIndex changes, so children added later
        /// stay visible.
        /// </summary>
        void ShowTab()
        {
            if (View != LayoutGroupView.Tabs) return;
            for (int i = 0; i < Children.Count; i++) Children[i].Visibility = i == SelectedTabIndex ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>The group's children (the visible ones only, if asked).</summary>
        public IEnumerable<FrameworkElement> GetLogicalChildren(bool visibleOnly)
        {
            return Children.OfType<FrameworkElement>().Where(c => !visibleOnly || c.Visibility == Visibility.Visible).ToList();
        }
    }

    public class LayoutControl : LayoutGroup { }

    /// <summary>A control with its label.</summary>
    public class LayoutItem : HeaderedContentControl
    {
        static readonly DependencyProperty LabelPositionProperty = DependencyProperty.Register("LabelPosition", typeof(LayoutItemLabelPosition), typeof(LayoutItem));
        public object Label { get { return Header; } set { Header = value; } }
        public LayoutItemLabelPosition LabelPosition { get { return (LayoutItemLabelPosition)GetValue(LabelPositionProperty); } set { SetValue(LabelPositionProperty, value); } }
    }

    public class GroupBox : HeaderedContentControl { }
}
