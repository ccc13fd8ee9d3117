// Stand-in for DevExpress WPF 17.2 (DevExpress.Xpf.Grid and .Grid.LookUp), written from this project's callers.
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using DevExpress.Data;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Editors.Settings;

namespace DevExpress.Data
{
    public enum SummaryItemType { Sum, Min, Max, Count, Average, Custom, None }
}

namespace DevExpress.Xpf.Grid
{
    public enum MultiSelectMode { None, Row, MultipleRow, Cell }
    public enum GridViewNavigationStyle { Row, Cell, None }
    public enum FixedStyle { None, Left, Right }

    /// <summary>A column: the field of the rows it shows.</summary>
    public class ColumnBase : FrameworkContentElement
    {
        public static readonly DependencyProperty FieldNameProperty = DependencyProperty.Register("FieldName", typeof(string), typeof(ColumnBase));
        public static readonly DependencyProperty HeaderProperty = DependencyProperty.Register("Header", typeof(object), typeof(ColumnBase));
        public static readonly DependencyProperty ReadOnlyProperty = DependencyProperty.Register("ReadOnly", typeof(bool), typeof(ColumnBase));
        public static readonly DependencyProperty VisibleProperty = DependencyProperty.Register("Visible", typeof(bool), typeof(ColumnBase), new PropertyMetadata(true));
        public static readonly DependencyProperty WidthProperty = DependencyProperty.Register("Width", typeof(double), typeof(ColumnBase), new PropertyMetadata(double.NaN));
        public static readonly DependencyProperty EditSettingsProperty = DependencyProperty.Register("EditSettings", typeof(BaseEditSettings), typeof(ColumnBase));
        public string FieldName { get { return (string)GetValue(FieldNameProperty); } set { SetValue(FieldNameProperty, value); } }
        public object Header { get { return GetValue(HeaderProperty); } set { SetValue(HeaderProperty, value); } }
        public bool ReadOnly { get { return (bool)GetValue(ReadOnlyProperty); } set { SetValue(ReadOnlyProperty, value); } }
        public bool Visible { get { return (bool)GetValue(VisibleProperty); } set { SetValue(VisibleProperty, value); } }
        public double Width { get { return (double)GetValue(WidthProperty); } set { SetValue(WidthProperty, value); } }
        public BaseEditSettings EditSettings { get { return (BaseEditSettings)GetValue(EditSettingsProperty); } set { SetValue(EditSettingsProperty, value); } }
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
        public SummaryItemType SummaryType { get; set; }
        public string FieldName { get; set; }
        public string DisplayFormat { get; set; }
    }

    public class GridSummaryItemCollection : ObservableCollection<GridSummaryItem>
    {
        public GridSummaryItem Add(SummaryItemType type, string fieldName)
        {
            var item = new GridSummaryItem { SummaryType = type, FieldName = fieldName };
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
        public const int AutoFilterRowHandle = -2147483646;

        public static readonly DependencyProperty AutoGenerateColumnsProperty = DependencyProperty.Register("AutoGenerateColumns", typeof(object), typeof(DataControlBase));
        public static readonly DependencyProperty ShowLoadingPanelProperty = DependencyProperty.Register("ShowLoadingPanel", typeof(bool), typeof(DataControlBase));
        public static new readonly DependencyProperty SelectionModeProperty = DependencyProperty.Register("SelectionMode", typeof(MultiSelectMode), typeof(DataControlBase),
            new PropertyMetadata(MultiSelectMode.None, (d, e) => ((ListBox)d).SetValue(ListBox.SelectionModeProperty,
                (MultiSelectMode)e.NewValue == MultiSelectMode.None ? System.Windows.Controls.SelectionMode.Single : System.Windows.Controls.SelectionMode.Extended)));
        public static new readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register("ItemsSource", typeof(object), typeof(DataControlBase),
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
            var tree = view as TreeListView;
            if (tree != null && row != null)
                tree.RaiseCellValueChanged(new TreeList.TreeListCellValueChangedEventArgs(rowHandle, new CellValue(row, fieldName, value)));
        }

        public string GetCellDisplayText(int rowHandle, string fieldName)
        {
            return Convert.ToString(GetCellValue(rowHandle, fieldName), CultureInfo.CurrentCulture);
        }

        public void RefreshData() { Items.Refresh(); }
        public void RefreshRow(int rowHandle) { Items.Refresh(); }

        /// <summary>Sorting by the grouped field stands for the grouping.</summary>
        public void GroupBy(string fieldName, bool ascending = true)
        {
            Items.SortDescriptions.Add(new SortDescription(fieldName, ascending ? ListSortDirection.Ascending : ListSortDirection.Descending));
        }
        public void ClearGrouping() { Items.SortDescriptions.Clear(); }

        public void SelectItem(int rowHandle) { object row = GetRow(rowHandle); if (row != null) base.SelectedItems.Add(row); }
        public new void UnselectAll() { base.UnselectAll(); }
    }

    public class GridControl : DataControlBase
    {
        public static readonly DependencyProperty ViewProperty = DependencyProperty.Register("View", typeof(DataViewBase), typeof(GridControl),
            new PropertyMetadata(null, (d, e) => { if (e.NewValue != null) ((DataViewBase)e.NewValue).DataControl = (DataControlBase)d; ((DataControlBase)d).view = (DataViewBase)e.NewValue; }));
        public DataViewBase View { get { return (DataViewBase)GetValue(ViewProperty); } set { SetValue(ViewProperty, value); } }
    }

    public class TreeListControl : DataControlBase
    {
        public static readonly DependencyProperty ViewProperty = DependencyProperty.Register("View", typeof(TreeListView), typeof(TreeListControl),
            new PropertyMetadata(null, (d, e) => { if (e.NewValue != null) ((TreeListView)e.NewValue).DataControl = (DataControlBase)d; ((DataControlBase)d).view = (DataViewBase)e.NewValue; }));
        public TreeListView View { get { return (TreeListView)GetValue(ViewProperty); } set { SetValue(ViewProperty, value); } }
    }

    /// <summary>A cell: its row, the field (Property) and the value.</summary>
    public class CellValue
    {
        public CellValue(object row, string property, object value) { Row = row; Property = property; Value = value; }
        public object Row { get; }
        public string Property { get; }
        public object Value { get; }
    }

    /// <summary>Where a point of the grid falls: its row.</summary>
    public class GridViewHitInfoBase
    {
        internal GridViewHitInfoBase(int rowHandle, ColumnBase column) { RowHandle = rowHandle; Column = column; }
        public int RowHandle { get; }
        public ColumnBase Column { get; }
        public bool InRow { get { return RowHandle != DataControlBase.InvalidRowHandle; } }
        public void Accept(GridViewHitTestVisitorBase visitor) { if (InRow) visitor.VisitRow(RowHandle); }
    }

    public abstract class GridViewHitTestVisitorBase
    {
        public virtual void VisitRow(int rowHandle) { }
    }

    /// <summary>A view: how the grid shows its rows.</summary>
    public class DataViewBase : Control
    {
        public static readonly DependencyProperty AllowEditingProperty = DependencyProperty.Register("AllowEditing", typeof(bool), typeof(DataViewBase), new PropertyMetadata(true));
        public static readonly DependencyProperty AutoWidthProperty = DependencyProperty.Register("AutoWidth", typeof(bool), typeof(DataViewBase));
        public static readonly DependencyProperty NavigationStyleProperty = DependencyProperty.Register("NavigationStyle", typeof(GridViewNavigationStyle), typeof(DataViewBase));
        public static readonly DependencyProperty ShowTotalSummaryProperty = DependencyProperty.Register("ShowTotalSummary", typeof(bool), typeof(DataViewBase));
        public bool AllowEditing { get { return (bool)GetValue(AllowEditingProperty); } set { SetValue(AllowEditingProperty, value); } }
        public bool AutoWidth { get { return (bool)GetValue(AutoWidthProperty); } set { SetValue(AutoWidthProperty, value); } }
        public GridViewNavigationStyle NavigationStyle { get { return (GridViewNavigationStyle)GetValue(NavigationStyleProperty); } set { SetValue(NavigationStyleProperty, value); } }
        public bool ShowTotalSummary { get { return (bool)GetValue(ShowTotalSummaryProperty); } set { SetValue(ShowTotalSummaryProperty, value); } }

        public DataControlBase DataControl { get; internal set; }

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
        public static readonly DependencyProperty ShowGroupPanelProperty = DependencyProperty.Register("ShowGroupPanel", typeof(bool), typeof(GridViewBase), new PropertyMetadata(true));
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
        public TreeListNode() { }
        public TreeListNode(object content) { Content = content; }
        public object Content { get; set; }
        public bool IsExpanded { get; set; }
        public ObservableCollection<TreeListNode> Nodes { get; } = new ObservableCollection<TreeListNode>();
    }

    public class TreeListView : DataViewBase
    {
        public static readonly DependencyProperty ShowHorizontalLinesProperty = DependencyProperty.Register("ShowHorizontalLines", typeof(bool), typeof(TreeListView), new PropertyMetadata(true));
        public static readonly DependencyProperty ShowVerticalLinesProperty = DependencyProperty.Register("ShowVerticalLines", typeof(bool), typeof(TreeListView), new PropertyMetadata(true));
        public bool ShowHorizontalLines { get { return (bool)GetValue(ShowHorizontalLinesProperty); } set { SetValue(ShowHorizontalLinesProperty, value); } }
        public bool ShowVerticalLines { get { return (bool)GetValue(ShowVerticalLinesProperty); } set { SetValue(ShowVerticalLinesProperty, value); } }

        /// <summary>The root nodes, when the tree is built by hand (no ItemsSource).</summary>
        public ObservableCollection<TreeListNode> Nodes { get; } = new ObservableCollection<TreeListNode>();

        public void ExpandAllNodes() { Expand(Nodes); }
        static void Expand(Collection<TreeListNode> nodes) { foreach (var n in nodes) { n.IsExpanded = true; Expand(n.Nodes); } }

        public event TreeList.TreeListCellValueChangedEventHandler CellValueChanged;
        public void RaiseCellValueChanged(TreeList.TreeListCellValueChangedEventArgs e) { CellValueChanged?.Invoke(this, e); }
    }
}

namespace DevExpress.Xpf.Grid.TreeList
{
    public delegate void TreeListCellValueChangedEventHandler(object sender, TreeListCellValueChangedEventArgs e);

    public class TreeListCellValueChangedEventArgs : RoutedEventArgs
    {
        public TreeListCellValueChangedEventArgs(int rowHandle, CellValue cell) { RowHandle = rowHandle; Cell = cell; }
        public int RowHandle { get; }
        public CellValue Cell { get; }
        public object Row { get { return Cell.Row; } }
        public object Value { get { return Cell.Value; } }
    }
}

namespace DevExpress.Xpf.Grid.LookUp
{
    public class LookUpEdit : LookUpEditBase
    {
        public static readonly DependencyProperty AutoPopulateColumnsProperty = DependencyProperty.Register("AutoPopulateColumns", typeof(bool), typeof(LookUpEdit), new PropertyMetadata(true));
        public bool AutoPopulateColumns { get { return (bool)GetValue(AutoPopulateColumnsProperty); } set { SetValue(AutoPopulateColumnsProperty, value); } }
    }

    public class LookUpEditSettings : LookUpEditSettingsBase { }
}
