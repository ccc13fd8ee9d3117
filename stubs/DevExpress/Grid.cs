// Stand-in for DevExpress WPF 17.2 (DevExpress.Xpf.Grid and .Grid.LookUp), written from this project's callers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using DevExpress.Data;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Editors.Settings;

namespace DevExpress.Data
{
    public enum SummaryItemType { Sum }
}

namespace DevExpress.Xpf.Grid
{
    public enum MultiSelectMode { None, Row }
    public enum GridViewNavigationStyle { Row }
    public enum FixedStyle { None, Left }

    /// <summary>A column: the field of the rows it shows.</summary>
    public class ColumnBase : FrameworkContentElement
    {
        static readonly DependencyProperty FieldNameProperty = DependencyProperty.Register("FieldName", typeof(string), typeof(ColumnBase));
        static readonly DependencyProperty HeaderProperty = DependencyProperty.Register("Header", typeof(object), typeof(ColumnBase));
        static readonly DependencyProperty ReadOnlyProperty = DependencyProperty.Register("ReadOnly", typeof(bool), typeof(ColumnBase));
        static readonly DependencyProperty VisibleProperty = DependencyProperty.Register("Visible", typeof(bool), typeof(ColumnBase), new PropertyMetadata(true));
        static readonly DependencyProperty WidthProperty = DependencyProperty.Register("Width", typeof(double), typeof(ColumnBase), new PropertyMetadata(double.NaN));
        static readonly DependencyProperty EditSettingsProperty = DependencyProperty.Register("EditSettings", typeof(TextEditSettings), typeof(ColumnBase));
        public string FieldName { get { return (string)GetValue(FieldNameProperty); } set { SetValue(FieldNameProperty, value); } }
        public object Header { get { return GetValue(HeaderProperty); } set { SetValue(HeaderProperty, value); } }
        public bool ReadOnly { get { return (bool)GetValue(ReadOnlyProperty); } set { SetValue(ReadOnlyProperty, value); } }
        public bool Visible { get { return (bool)GetValue(VisibleProperty); } set { SetValue(VisibleProperty, value); } }
        public double Width { get { return (double)GetValue(WidthProperty); } set { SetValue(WidthProperty, value); } }
        public TextEditSettings EditSettings { get { return (TextEditSettings)GetValue(EditSettingsProperty); } set { SetValue(EditSettingsProperty, value); } }
        public bool FixedWidth { get; set; }
        public FixedStyle Fixed { get; set; }
    }

    public class GridColumn : ColumnBase { }

    public class GridColumnCollection : ObservableCollection<GridColumn>
    {
        /// <summary>The column of the field (or with the name) given.</summary>
        public GridColumn this[string fieldName]
        {
            get { foreach (var c in this) if (c.FieldName == fieldName || c.Name == fieldName) return c; return null; }
        }
    }

    /// <summary>A total shown under a column.</summary>
    public class GridSummaryItem
    {
        public string DisplayFormat { get; set; }
    }

    public class GridSummaryItemCollection : ObservableCollection<GridSummaryItem>
    {
        public GridSummaryItem Add(SummaryItemType type, string fieldName)
        {
            var item = new GridSummaryItem();
            Add(item);
            return item;
        }
    }

    /// <summary>
    /// Grid and tree list: a list box of the rows of ItemsSource. A row handle is the row's index in the list;
    /// a cell is the row's property (or DataRowView column) named by the field.
    /// </summary>
    [ContentProperty("Columns")]
    public class DataControlBase : ListBox
    {
        public const int InvalidRowHandle = int.MinValue;
        public const int NewItemRowHandle = -2147483647;
        public const int AutoFilterRowHandle = -999997;

        static readonly DependencyProperty AutoGenerateColumnsProperty = DependencyProperty.Register("AutoGenerateColumns", typeof(object), typeof(DataControlBase));
        static readonly DependencyProperty ShowLoadingPanelProperty = DependencyProperty.Register("ShowLoadingPanel", typeof(bool), typeof(DataControlBase));
        static new readonly DependencyProperty SelectionModeProperty = DependencyProperty.Register("SelectionMode", typeof(MultiSelectMode), typeof(DataControlBase),
            new PropertyMetadata(MultiSelectMode.None, (d, e) => ((ListBox)d).SetValue(ListBox.SelectionModeProperty,
                (MultiSelectMode)e.NewValue == MultiSelectMode.None ? System.Windows.Controls.SelectionMode.Single : System.Windows.Controls.SelectionMode.Extended)));
        static new readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register("ItemsSource", typeof(object), typeof(DataControlBase),
            new PropertyMetadata(null, (d, e) => ((ItemsControl)d).SetValue(ItemsControl.ItemsSourceProperty, ItemsSourceHelper.Rows(e.NewValue))));
        /// <summary>The rows: a list or a DataTable.</summary>
        public new object ItemsSource { get { return GetValue(ItemsSourceProperty); } set { SetValue(ItemsSourceProperty, value); } }
        public object AutoGenerateColumns { get { return GetValue(AutoGenerateColumnsProperty); } set { SetValue(AutoGenerateColumnsProperty, value); } }
        public bool ShowLoadingPanel { get { return (bool)GetValue(ShowLoadingPanelProperty); } set { SetValue(ShowLoadingPanelProperty, value); } }
        public new MultiSelectMode SelectionMode { get { return (MultiSelectMode)GetValue(SelectionModeProperty); } set { SetValue(SelectionModeProperty, value); } }

        internal DataViewBase view;
        public GridColumnCollection Columns { get; } = new GridColumnCollection();
        public GridSummaryItemCollection TotalSummary { get; } = new GridSummaryItemCollection();

        readonly ObservableCollectionCore<object> selected = new ObservableCollectionCore<object>();
        /// <summary>The selected rows.</summary>
        public new IList SelectedItems { get { return selected; } }

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            foreach (object o in e.RemovedItems) selected.Remove(o);
            foreach (object o in e.AddedItems) selected.Add(o);
        }

        /// <summary>A row selects itself on a click and lets the click go on to the control's MouseLeftButtonDown.</summary>
        class RowContainer : ListBoxItem
        {
            protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e) { bool handled = e.Handled; base.OnMouseLeftButtonDown(e); e.Handled = handled; }
        }

        protected override DependencyObject GetContainerForItemOverride() { return new RowContainer(); }

        public DataControlBase()
        {
            var text = new FrameworkElementFactory(typeof(TextBlock));
            text.SetBinding(TextBlock.TextProperty, new Binding { Converter = new RowText(this) });
            ItemTemplate = new DataTemplate { VisualTree = text };
        }

        /// <summary>A row shows the text of its visible columns' cells, side by side; with no columns, of its plain properties.</summary>
        class RowText : IValueConverter
        {
            readonly DataControlBase grid;
            public RowText(DataControlBase grid) { this.grid = grid; }

            static bool Plain(Type t) { return t == typeof(string) || t.IsPrimitive || t == typeof(decimal) || t == typeof(DateTime); }

            public object Convert(object row, Type targetType, object parameter, CultureInfo culture)
            {
                if (row == null || Plain(row.GetType())) return row;
                var properties = TypeDescriptor.GetProperties(row);
                var cells = new List<string>();
                if (grid.Columns.Count > 0)
                {
                    foreach (var c in grid.Columns) if (c.Visible) cells.Add(System.Convert.ToString(properties[c.FieldName]?.GetValue(row), culture));
                }
                else
                {
                    foreach (PropertyDescriptor p in properties) if (Plain(p.PropertyType)) cells.Add(System.Convert.ToString(p.GetValue(row), culture));
                }
                return string.Join("   ", cells);
            }

            public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) { throw new NotSupportedException(); }
        }

        /// <summary>A table view's cell menu actions are the control's context menu.</summary>
        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            var table = view as TableView;
            if (table != null && table.RowCellMenuCustomizations.Count > 0) ContextMenu = BarItemView.ContextMenuOf(table.RowCellMenuCustomizations);
        }

        /// <summary>The column of the focused cell.</summary>
        public GridColumn CurrentColumn { get; set; }

        public int VisibleRowCount { get { return Items.Count; } }

        public object GetRow(int rowHandle) { return rowHandle >= 0 && rowHandle < Items.Count ? Items[rowHandle] : null; }

        public object GetCellValue(int rowHandle, string fieldName)
        {
            object row = GetRow(rowHandle);
            if (row == null) return null;
            var drv = row as System.Data.DataRowView;
            if (drv != null) return drv[fieldName] == DBNull.Value ? null : drv[fieldName];
            var p = TypeDescriptor.GetProperties(row)[fieldName];
            return p == null ? null : p.GetValue(row);
        }

        public void SetCellValue(int rowHandle, string fieldName, object value)
        {
            object row = GetRow(rowHandle);
            var drv = row as System.Data.DataRowView;
            if (drv != null) drv[fieldName] = value ?? DBNull.Value;
            else if (row != null) TypeDescriptor.GetProperties(row)[fieldName]?.SetValue(row, value);
            RefreshRow(rowHandle);
        }

        public string GetCellDisplayText(int rowHandle, string fieldName)
        {
            return Convert.ToString(GetCellValue(rowHandle, fieldName), CultureInfo.CurrentCulture);
        }

        public void RefreshData() { Items.Refresh(); }
        public void RefreshRow(int rowHandle) { Items.Refresh(); }

        /// <summary>No groups are drawn: the rows keep the order of the source, which the callers' queries sort by the
        /// grouped field; the flag that the callers pass changes nothing.</summary>
        public void GroupBy(string fieldName, bool flag) { }
        public void ClearGrouping() { }

        public void SelectItem(int rowHandle) { object row = GetRow(rowHandle); if (row != null) base.SelectedItems.Add(row); }
        public new void UnselectAll() { base.UnselectAll(); }
    }

    public class GridControl : DataControlBase
    {
        static readonly DependencyProperty ViewProperty = DependencyProperty.Register("View", typeof(DataViewBase), typeof(GridControl),
            new PropertyMetadata(null, (d, e) => { if (e.NewValue != null) ((DataViewBase)e.NewValue).DataControl = (DataControlBase)d; ((DataControlBase)d).view = (DataViewBase)e.NewValue; }));
        public DataViewBase View { get { return (DataViewBase)GetValue(ViewProperty); } set { SetValue(ViewProperty, value); } }
    }

    public class TreeListControl : DataControlBase
    {
        static readonly DependencyProperty ViewProperty = DependencyProperty.Register("View", typeof(TreeListView), typeof(TreeListControl),
            new PropertyMetadata(null, (d, e) => { if (e.NewValue != null) ((TreeListView)e.NewValue).DataControl = (DataControlBase)d; ((DataControlBase)d).view = (DataViewBase)e.NewValue; }));
        public TreeListView View { get { return (TreeListView)GetValue(ViewProperty); } set { SetValue(ViewProperty, value); } }
    }

    /// <summary>A cell: its row and the field (Property).</summary>
    public class CellValue
    {
        internal CellValue(object row, string property) { Row = row; Property = property; }
        public object Row { get; }
        public string Property { get; }
    }

    /// <summary>Where a point of the grid falls: its row.</summary>
    public class GridViewHitInfoBase
    {
        internal GridViewHitInfoBase(int rowHandle, ColumnBase column) { RowHandle = rowHandle; Column = column; }
        public int RowHandle { get; }
        public ColumnBase Column { get; }
        public void Accept(GridViewHitTestVisitorBase visitor) { if (RowHandle != DataControlBase.InvalidRowHandle) visitor.VisitRow(RowHandle); }
    }

    public abstract class GridViewHitTestVisitorBase
    {
        public virtual void VisitRow(int rowHandle) { }
    }

    /// <summary>A view: how the grid shows its rows.</summary>
    public class DataViewBase : Control
    {
        static readonly DependencyProperty AllowEditingProperty = DependencyProperty.Register("AllowEditing", typeof(bool), typeof(DataViewBase), new PropertyMetadata(true));
        static readonly DependencyProperty AutoWidthProperty = DependencyProperty.Register("AutoWidth", typeof(bool), typeof(DataViewBase));
        static readonly DependencyProperty NavigationStyleProperty = DependencyProperty.Register("NavigationStyle", typeof(GridViewNavigationStyle), typeof(DataViewBase));
        static readonly DependencyProperty ShowTotalSummaryProperty = DependencyProperty.Register("ShowTotalSummary", typeof(bool), typeof(DataViewBase));
        public bool AllowEditing { get { return (bool)GetValue(AllowEditingProperty); } set { SetValue(AllowEditingProperty, value); } }
        public bool AutoWidth { get { return (bool)GetValue(AutoWidthProperty); } set { SetValue(AutoWidthProperty, value); } }
        public GridViewNavigationStyle NavigationStyle { get { return (GridViewNavigationStyle)GetValue(NavigationStyleProperty); } set { SetValue(NavigationStyleProperty, value); } }
        public bool ShowTotalSummary { get { return (bool)GetValue(ShowTotalSummaryProperty); } set { SetValue(ShowTotalSummaryProperty, value); } }

        internal DataControlBase DataControl { get; set; }

        /// <summary>The row under an element of the grid.</summary>
        public GridViewHitInfoBase CalcHitInfo(DependencyObject d)
        {
            return new GridViewHitInfoBase(RowHandleOf(d), null);
        }

        int RowHandleOf(DependencyObject d)
        {
            if (DataControl == null || d == null || !(d is Visual)) return DataControlBase.InvalidRowHandle;
            var item = ItemsControl.ContainerFromElement(DataControl, d);
            return item == null ? DataControlBase.InvalidRowHandle : DataControl.ItemContainerGenerator.IndexFromContainer(item);
        }

        public int GetRowHandleByMouseEventArgs(MouseEventArgs e) { return RowHandleOf(e.OriginalSource as DependencyObject); }

        public FrameworkElement GetRowElementByMouseEventArgs(MouseEventArgs e)
        {
            return DataControl == null ? null : ItemsControl.ContainerFromElement(DataControl, e.OriginalSource as DependencyObject) as FrameworkElement;
        }

        public int FocusedRowHandle
        {
            get { return DataControl == null ? DataControlBase.InvalidRowHandle : DataControl.SelectedIndex; }
            set { if (DataControl != null) DataControl.SelectedIndex = value; }
        }
    }

    public class GridViewBase : DataViewBase
    {
        static readonly DependencyProperty ShowGroupPanelProperty = DependencyProperty.Register("ShowGroupPanel", typeof(bool), typeof(GridViewBase), new PropertyMetadata(true));
        public bool ShowGroupPanel { get { return (bool)GetValue(ShowGroupPanelProperty); } set { SetValue(ShowGroupPanelProperty, value); } }
    }

    public class TableView : GridViewBase
    {
        /// <summary>The actions added to the menu of a cell.</summary>
        public ObservableCollection<object> RowCellMenuCustomizations { get; } = new ObservableCollection<object>();
    }

    public class CardView : GridViewBase { }

    /// <summary>A node of a tree list: its content and its children.</summary>
    public class TreeListNode
    {
        public TreeListNode(object content)
        {
            Content = content;
            Nodes.CollectionChanged += (s, e) =>
            {
                foreach (TreeListNode n in e.NewItems) n.NodesChanged += () => NodesChanged?.Invoke();
                NodesChanged?.Invoke();
            };
        }
        public object Content { get; set; }
        public ObservableCollection<TreeListNode> Nodes { get; } = new ObservableCollection<TreeListNode>();

        /// <summary>Raised when nodes are added under this node, at any depth.</summary>
        internal event Action NodesChanged;

        /// <summary>The contents of the nodes under this one, depth first.</summary>
        internal void AddContents(IList rows) { foreach (var n in Nodes) { rows.Add(n.Content); n.AddContents(rows); } }
    }

    public class TreeListView : DataViewBase
    {
        static readonly DependencyProperty ShowHorizontalLinesProperty = DependencyProperty.Register("ShowHorizontalLines", typeof(bool), typeof(TreeListView), new PropertyMetadata(true));
        static readonly DependencyProperty ShowVerticalLinesProperty = DependencyProperty.Register("ShowVerticalLines", typeof(bool), typeof(TreeListView), new PropertyMetadata(true));
        public bool ShowHorizontalLines { get { return (bool)GetValue(ShowHorizontalLinesProperty); } set { SetValue(ShowHorizontalLinesProperty, value); } }
        public bool ShowVerticalLines { get { return (bool)GetValue(ShowVerticalLinesProperty); } set { SetValue(ShowVerticalLinesProperty, value); } }

        readonly TreeListNode root = new TreeListNode(null);

        /// <summary>
        /// The root nodes, when the tree is built by hand (no ItemsSource): the control's rows are the nodes' contents,
        /// depth first, so that a row handle is the node's position in that order.
        /// </summary>
        public ObservableCollection<TreeListNode> Nodes { get { return root.Nodes; } }

        public TreeListView()
        {
            root.NodesChanged += () =>
            {
                var rows = new ArrayList();
                root.AddContents(rows);
                DataControl.ItemsSource = rows;
            };
        }

        /// <summary>Every node is shown, so there is nothing to expand.</summary>
        public void ExpandAllNodes() { }

        /// <summary>The stand-in's rows are not edited, so nothing raises it.</summary>
        public event TreeList.TreeListCellValueChangedEventHandler CellValueChanged { add { } remove { } }
    }
}

namespace DevExpress.Xpf.Grid.TreeList
{
    public delegate void TreeListCellValueChangedEventHandler(object sender, TreeListCellValueChangedEventArgs e);

    public class TreeListCellValueChangedEventArgs : RoutedEventArgs
    {
        internal TreeListCellValueChangedEventArgs(CellValue cell) { Cell = cell; }
        public CellValue Cell { get; }
        public object Row { get { return Cell.Row; } }
    }
}

namespace DevExpress.Xpf.Grid.LookUp
{
    public class LookUpEdit : LookUpEditBase
    {
        static readonly DependencyProperty AutoPopulateColumnsProperty = DependencyProperty.Register("AutoPopulateColumns", typeof(bool), typeof(LookUpEdit), new PropertyMetadata(true));
        public bool AutoPopulateColumns { get { return (bool)GetValue(AutoPopulateColumnsProperty); } set { SetValue(AutoPopulateColumnsProperty, value); } }
    }

    public class LookUpEditSettings : LookUpEditSettingsBase { }
}
