// Stand-in for DevExpress WPF 17.2 (DevExpress.Xpf.Core), written from this project's callers.
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace DevExpress.Xpf.Core
{
    /// <summary>Window of the program's dialogs.</summary>
    public class DXWindow : Window
    {
        static readonly DependencyProperty TitleAlignmentProperty =
            DependencyProperty.Register("TitleAlignment", typeof(WindowTitleAlignment), typeof(DXWindow));
        public WindowTitleAlignment TitleAlignment { get { return (WindowTitleAlignment)GetValue(TitleAlignmentProperty); } set { SetValue(TitleAlignmentProperty, value); } }
    }

    public enum WindowTitleAlignment { Center }

    /// <summary>Message box: forwards to the WPF one.</summary>
    public static class DXMessageBox
    {
        /// <summary>
        /// Shows the plain WPF message box with the same text, caption, buttons and icon, where
        /// DevExpress shows its own themed message box.
        /// </summary>
        public static MessageBoxResult Show(string text, string caption, MessageBoxButton button, MessageBoxImage icon) { return MessageBox.Show(text, caption, button, icon); }
    }

    /// <summary>Sets the key under which a control looks up its default style.</summary>
    public class DefaultStyleKeyHelper : FrameworkElement
    {
        public static void SetDefaultStyleKey(FrameworkElement elemento, object chiave) { elemento.SetValue(DefaultStyleKeyProperty, chiave); }
    }

    /// <summary>Splash screen: the program only closes it; none is shown here.</summary>
    public static class DXSplashScreen
    {
        /// <summary>
        /// Does nothing in this stub, where DevExpress closes the splash screen that DXSplashScreen
        /// opened.
        /// </summary>
        public static void Close() { }
    }

    /// <summary>Observable collection.</summary>
    public class ObservableCollectionCore<T> : ObservableCollection<T> { }

    public class DXTabControl : TabControl
    {
        static readonly DependencyProperty TabHeaderPositionProperty =
            DependencyProperty.Register("TabHeaderPosition", typeof(Dock), typeof(DXTabControl),
                new PropertyMetadata(Dock.Top, (d, e) => ((TabControl)d).TabStripPlacement = (Dock)e.NewValue));
        public Dock TabHeaderPosition { get { return (Dock)GetValue(TabHeaderPositionProperty); } set { SetValue(TabHeaderPositionProperty, value); } }

        public new event TabControlSelectionChangedEventHandler SelectionChanged;

        public DXTabControl()
        {
            base.SelectionChanged += (s, e) =>
            {
                if (e.OriginalSource != this) return;
                int old = e.RemovedItems.Count > 0 ? Items.IndexOf(e.RemovedItems[0]) : -1;
                SelectionChanged?.Invoke(this, new TabControlSelectionChangedEventArgs(old, SelectedIndex));
            };
        }
    }

    public class DXTabItem : TabItem { }

    public delegate void TabControlSelectionChangedEventHandler(object sender, TabControlSelectionChangedEventArgs e);

    public class TabControlSelectionChangedEventArgs : EventArgs
    {
        internal TabControlSelectionChangedEventArgs(int oldIndex, int newIndex) { OldSelectedIndex = oldIndex; NewSelectedIndex = newIndex; }
        public int OldSelectedIndex { get; }
        public int NewSelectedIndex { get; }
    }

    public class PopupBase : Popup { }

    /// <summary>The rows of a data source: a DataTable (an IListSource) gives its default view.</summary>
    internal static class ItemsSourceHelper
    {
        internal static System.Collections.IEnumerable Rows(object source)
        {
            var ls = source as System.ComponentModel.IListSource;
            return ls != null ? ls.GetList() : source as System.Collections.IEnumerable;
        }
    }

    public static class ThemeManager
    {
        static readonly DependencyProperty ThemeNameProperty =
            DependencyProperty.RegisterAttached("ThemeName", typeof(string), typeof(ThemeManager));
        /// <summary>
        /// Only stores the name on the element, where DevExpress applies the named theme to the
        /// element and the DevExpress controls in it.
        /// </summary>
        public static void SetThemeName(DependencyObject d, string value) { d.SetValue(ThemeNameProperty, value); }
    }
}
