// Stand-in for DevExpress WPF 17.2 (DevExpress.Xpf.Grid and .Grid.LookUp), written from this project's callers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using DevExpress.Data;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Editors.Settings;
using WindowsGrid = System.Windows.Controls.Grid;

namespace DevExpress.Data
{
    public enum SummaryItemType { Sum }
}

namespace DevExpress.Xpf.Grid
{
    public enum MultiSelectMode { None, Row }
    public enum GridViewNavigationStyle { Row }
    public enum FixedStyle { None, Left }

    /// <summary>A column: the field of the rows it shows. A change of its field, header or visibility builds its grid's rows again.</summary>
    public class ColumnBase : FrameworkContentElement
    {
        static void RebuildRows(DependencyObject d, DependencyPropertyChangedEventArgs e) { ((ColumnBase)d).Owner?.RebuildRows(); }
        static readonly DependencyProperty FieldNameProperty = DependencyProperty.Register("FieldName", typeof(string), typeof(ColumnBase), new PropertyMetadata(RebuildRows));
        static readonly DependencyProperty HeaderProperty = DependencyProperty.Register("Header", typeof(object), typeof(ColumnBase), new PropertyMetadata(RebuildRows));
        static readonly DependencyProperty ReadOnlyProperty = DependencyProperty.Register("ReadOnly", typeof(bool), typeof(ColumnBase));
        static readonly DependencyProperty VisibleProperty = DependencyProperty.Register("Visible", typeof(bool), typeof(ColumnBase), new PropertyMetadata(true, RebuildRows));
        static readonly DependencyProperty WidthProperty = DependencyProperty.Register("Width", typeof(double), typeof(ColumnBase));
        static readonly DependencyProperty EditSettingsProperty = DependencyProperty.Register("EditSettings", typeof(TextEditSettings), typeof(ColumnBase));
        public string FieldName { get { return (string)GetValue(FieldNameProperty); } set { SetValue(FieldNameProperty, value); } }
        public object Header { get { return GetValue(HeaderProperty); } set { SetValue(HeaderProperty, value); } }
        public bool ReadOnly { get { return (bool)GetValue(ReadOnlyProperty); } set { SetValue(ReadOnlyProperty, value); } }
        public bool Visible { get { return (bool)GetValue(VisibleProperty); } set { SetValue(VisibleProperty, value); } }
        public double Width { get { return (double)GetValue(WidthProperty); } set { SetValue(WidthProperty, value); } }
        public TextEditSettings EditSettings { get { return (TextEditSettings)GetValue(EditSettingsProperty); } set { SetValue(EditSettingsProperty, value); } }
        public bool FixedWidth { get; set; }
        public FixedStyle Fixed { get; set; }
        /// <summary>The grid whose Columns hold the column.</summary>
        internal DataControlBase Owner { get; set; }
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
    /// Grid and tree list: a list box of the rows of ItemsSource, under the headers of the visible columns. A row handle
    /// is the row's index in the list; a cell is the row's property (or DataRowView column) named by the field.
    /// </summary>
    [ContentProperty("Columns")]
    public class DataControlBase : ListBox
    {
        public const int InvalidRowHandle = int.MinValue;
        /// <summary>Handles that the stand-in never gives: it has no new-item row and no filter row.</summary>
        public const int NewItemRowHandle = -2;
        public const int AutoFilterRowHandle = -3;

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

        /// <summary>A row's content is its cells.</summary>
        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            base.PrepareContainerForItemOverride(element, item);
            ((ListBoxItem)element).Content = new RowCells(this, item);
        }

        /// <summary>The headers of the cells' columns above the rows, which scroll under them.</summary>
        static readonly ControlTemplate withHeaders = (ControlTemplate)XamlReader.Parse(
            "<ControlTemplate xmlns='http://schemas.microsoft.com/winfx/2006/xaml/presentation' TargetType='ListBox'>" +
            "<Border BorderBrush='{TemplateBinding BorderBrush}' BorderThickness='{TemplateBinding BorderThickness}' Background='{TemplateBinding Background}'>" +
            "<DockPanel><Grid Name='PART_Headers' DockPanel.Dock='Top' Margin='3,0,0,0'/>" +
            "<ScrollViewer Focusable='False' CanContentScroll='True' HorizontalScrollBarVisibility='Auto' VerticalScrollBarVisibility='Auto'><ItemsPresenter/></ScrollViewer>" +
            "</DockPanel></Border></ControlTemplate>");

        WindowsGrid headers;

        public DataControlBase()
        {
            Template = withHeaders;
            WindowsGrid.SetIsSharedSizeScope(this, true);
            KeyboardNavigation.SetTabNavigation(this, KeyboardNavigationMode.Continue);
            Columns.CollectionChanged += (s, e) =>
            {
                if (e.OldItems != null) foreach (ColumnBase c in e.OldItems) c.Owner = null;
                if (e.NewItems != null) foreach (ColumnBase c in e.NewItems) c.Owner = this;
                RebuildRows();
            };
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            headers = GetTemplateChild("PART_Headers") as WindowsGrid;
            FillHeaders();
        }

        static bool Plain(Type t)
        {
            t = Nullable.GetUnderlyingType(t) ?? t;
            return t == typeof(string) || t.IsPrimitive || t == typeof(decimal) || t == typeof(DateTime);
        }

        /// <summary>With no columns declared, a column for each plain property of the rows, found from the first row.</summary>
        List<ColumnBase> autoColumns;

        /// <summary>The columns whose cells a row shows: the visible ones, or those of the rows' plain properties.</summary>
        internal List<ColumnBase> CellColumns()
        {
            if (Columns.Count > 0) return Columns.Where(c => c.Visible).Cast<ColumnBase>().ToList();
            if (autoColumns == null && Items.Count > 0 && Items[0] != null && !Plain(Items[0].GetType()))
            {
                autoColumns = new List<ColumnBase>();
                foreach (PropertyDescriptor p in TypeDescriptor.GetProperties(Items[0]))
                    if (Plain(p.PropertyType)) autoColumns.Add(new GridColumn { FieldName = p.Name, Header = p.Name });
            }
            return autoColumns ?? new List<ColumnBase>();
        }

        /// <summary>The cells' columns side by side in the columns of a grid, whose widths all the rows and the headers share.</summary>
        static void AddCell(WindowsGrid row, int column, UIElement cell)
        {
            row.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto, SharedSizeGroup = "c" + column });
            WindowsGrid.SetColumn(cell, column);
            row.Children.Add(cell);
        }

        void FillHeaders()
        {
            if (headers == null) return;
            headers.Children.Clear();
            headers.ColumnDefinitions.Clear();
            var columns = CellColumns();
            for (int i = 0; i < columns.Count; i++)
                AddCell(headers, i, new TextBlock { Text = Convert.ToString(columns[i].Header ?? columns[i].FieldName, CultureInfo.CurrentCulture), FontWeight = FontWeights.Bold, Margin = new Thickness(4, 2, 4, 2) });
        }

        /// <summary>The rows the list shows, as the source had them when it last said that they changed.</summary>
        int shownRows;

        protected override void OnItemsChanged(NotifyCollectionChangedEventArgs e)
        {
            base.OnItemsChanged(e);
            if (e.Action == NotifyCollectionChangedAction.Reset) autoColumns = null;
            shownRows = Items.Count;
            FillHeaders();
        }

        bool rebuildPending;

        /// <summary>The columns or their fields changed: the headers and the rows are built again, once the caller's changes are done.</summary>
        internal void RebuildRows()
        {
            if (rebuildPending) return;
            rebuildPending = true;
            Dispatcher.BeginInvoke(new Action(() => { rebuildPending = false; Items.Refresh(); }));
        }

        /// <summary>The cells of a row, one for each of the grid's cell columns; a plain row (a text, a number) is its own text.</summary>
        class RowCells : WindowsGrid
        {
            internal RowCells(DataControlBase grid, object row)
            {
                if (row == null || Plain(row.GetType())) { Children.Add(new TextBlock { Text = Convert.ToString(row, CultureInfo.CurrentCulture) }); return; }
                var columns = grid.CellColumns();
                for (int i = 0; i < columns.Count; i++) AddCell(this, i, new Cell(grid, row, columns[i]));
            }

            internal void Update() { foreach (var cell in Children.OfType<Cell>()) cell.Show(); }
        }

        /// <summary>
        /// A cell: the text of its row's field, or a check box for a bool field. Where the view's AllowEditing and the column's
        /// ReadOnly allow it, a click or the keyboard focus turns it into an editor of the field (a text box, or, for a column
        /// with items, a list of them that also takes a typed text); when it loses the focus (Enter gives the focus back to the
        /// row) a text changed since it took the focus is written to the row.
        /// </summary>
        internal class Cell : ContentControl
        {
            readonly DataControlBase grid;
            readonly object row;
            internal readonly ColumnBase Column;
            /// <summary>The row's field that the cell shows: the column's FieldName doesn't change while the cell lives.</summary>
            readonly PropertyDescriptor rowField;
            Control editor;
            /// <summary>The editor's text when it took the focus.</summary>
            string shownText;

            internal Cell(DataControlBase grid, object row, ColumnBase column)
            {
                this.grid = grid;
                this.row = row;
                Column = column;
                rowField = FieldOf(row, column.FieldName);
                Focusable = Editable;
                Show();
            }

            bool Editable
            {
                get { return rowField != null && !rowField.IsReadOnly && !Column.ReadOnly && (grid.view == null || grid.view.AllowEditing); }
            }

            /// <summary>Shows the field's value, unless the cell is being edited.</summary>
            internal void Show()
            {
                if (editor != null) return;
                object value = ValueOf(rowField, row);
                if (rowField != null && (Nullable.GetUnderlyingType(rowField.PropertyType) ?? rowField.PropertyType) == typeof(bool))
                {
                    var check = new CheckBox { IsChecked = value as bool?, IsEnabled = Editable, Margin = new Thickness(4, 1, 4, 1) };
                    check.Click += (s, e) => grid.WriteCell(row, rowField, Column.FieldName, check.IsChecked == true);
                    Content = check;
                }
                else Content = new TextBlock { Text = DisplayText(value), Padding = new Thickness(4, 1, 4, 1), Background = Brushes.Transparent };
            }

            /// <summary>A click without Ctrl or Shift (which select rows) edits the cell.</summary>
            protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
            {
                base.OnMouseLeftButtonUp(e);
                if (Keyboard.Modifiers == ModifierKeys.None) Edit();
            }

            protected override void OnGotKeyboardFocus(KeyboardFocusChangedEventArgs e)
            {
                base.OnGotKeyboardFocus(e);
                if (e.NewFocus == this) Edit();
            }

            void Edit()
            {
                if (editor != null || !Editable || Content is CheckBox) return;
                var container = ItemsControl.ContainerFromElement(grid, this) as ListBoxItem;
                if (container != null && !container.IsSelected) grid.SelectedItem = row;
                object value = ValueOf(rowField, row);
                string text = DisplayText(value);
                var settings = Column.EditSettings as LookUpEditSettingsBase;
                Control e;
                if (settings != null)
                {
                    var list = new ComboBox
                    {
                        IsEditable = true, ItemsSource = ItemsSourceHelper.Rows(settings.ItemsSource) ?? settings.Items,
                        DisplayMemberPath = settings.DisplayMember, SelectedValuePath = settings.ValueMember
                    };
                    list.SelectedValue = value;
                    if (list.SelectedItem == null) list.Text = text;
                    e = list;
                }
                else e = new TextBox { Text = text };
                e.IsKeyboardFocusWithinChanged += (s, a) => { if (!(bool)a.NewValue) EndEdit(); };
                e.PreviewKeyDown += (s, a) =>
                {
                    var open = e as ComboBox;
                    if (a.Key == Key.Enter && (open == null || !open.IsDropDownOpen) && container != null) { container.Focus(); a.Handled = true; }
                };
                e.Loaded += (s, a) => { shownText = TextOf(e); e.Focus(); };
                editor = e;
                Content = e;
                // Shift+Tab from the editor leaves the cell, not back to it.
                IsTabStop = false;
            }

            static string TextOf(Control e) { var list = e as ComboBox; return list != null ? list.Text : ((TextBox)e).Text; }

            void EndEdit()
            {
                var e = editor;
                if (e == null) return;
                editor = null;
                IsTabStop = true;
                var list = e as ComboBox;
                if (TextOf(e) != shownText)
                    grid.WriteCell(row, rowField, Column.FieldName, list == null ? ((TextBox)e).Text
                        : list.SelectedItem == null ? list.Text
                        : string.IsNullOrEmpty(list.SelectedValuePath) ? list.SelectedItem : list.SelectedValue);
                Show();
            }
        }

        /// <summary>A row's field: a DataRowView's column, found by name without regard to case as a DataRow finds it, or the item's property.</summary>
        static PropertyDescriptor FieldOf(object row, string fieldName)
        {
            return row == null || string.IsNullOrEmpty(fieldName) ? null : TypeDescriptor.GetProperties(row).Find(fieldName, true);
        }

        /// <summary>A value as a cell shows it: a date as a short date.</summary>
        static string DisplayText(object value)
        {
            return value is DateTime ? ((DateTime)value).ToShortDateString() : Convert.ToString(value, CultureInfo.CurrentCulture);
        }

        static object ValueOf(PropertyDescriptor field, object row)
        {
            object value = field == null ? null : field.GetValue(row);
            return value is DBNull ? null : value;
        }

        /// <summary>Sets a row's field; null is a DataRowView's DBNull.</summary>
        static void SetField(PropertyDescriptor field, object row, object value)
        {
            field.SetValue(row, value ?? (row is System.Data.DataRowView ? DBNull.Value : null));
        }

        /// <summary>
        /// Writes the value typed or chosen in a cell to the row's field, made into the field's type; a text that is no value
        /// of that type (an empty one for a number) is dropped. A value that differs from the field's raises the view's
        /// CellValueChanged.
        /// </summary>
        internal void WriteCell(object row, PropertyDescriptor field, string fieldName, object value)
        {
            var type = Nullable.GetUnderlyingType(field.PropertyType) ?? field.PropertyType;
            try
            {
                if (value != null && type != typeof(object) && !type.IsInstanceOfType(value)) value = Convert.ChangeType(value, type, CultureInfo.CurrentCulture);
            }
            catch (FormatException) { return; }
            catch (InvalidCastException) { return; }
            catch (OverflowException) { return; }
            if (Equals(ValueOf(field, row), value)) return;
            SetField(field, row, value);
            var tree = view as TreeListView;
            if (tree != null) tree.RaiseCellValueChanged(row, fieldName);
        }

        /// <summary>Whether the view last heard that the focus is in the grid.</summary>
        bool viewFocused;

        /// <summary>
        /// The view, outside the visual tree, hears of the keyboard focus entering or leaving the rows once the cell that lost
        /// it has written its value; the grid's own context menu counts as the grid.
        /// </summary>
        protected override void OnIsKeyboardFocusWithinChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnIsKeyboardFocusWithinChanged(e);
            if (view == null) return;
            Dispatcher.BeginInvoke(new Action(() =>
            {
                bool focused = IsKeyboardFocusWithin || (ContextMenu != null && ContextMenu.IsOpen);
                if (focused == viewFocused) return;
                viewFocused = focused;
                view.RaiseIsKeyboardFocusedChanged(focused);
            }));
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

        /// <summary>The stand-in neither sorts nor groups nor filters, so a row's handle is its index in the source, and back.</summary>
        public int GetListIndexByRowHandle(int rowHandle) { return rowHandle; }
        public int GetRowHandleByListIndex(int listIndex) { return listIndex; }

        public object GetCellValue(int rowHandle, string fieldName) { object row = GetRow(rowHandle); return ValueOf(FieldOf(row, fieldName), row); }

        public void SetCellValue(int rowHandle, string fieldName, object value)
        {
            object row = GetRow(rowHandle);
            var field = FieldOf(row, fieldName);
            if (field != null) SetField(field, row, value);
            RefreshRow(rowHandle);
        }

        public string GetCellDisplayText(int rowHandle, string fieldName)
        {
            return DisplayText(GetCellValue(rowHandle, fieldName));
        }

        /// <summary>
        /// Shows the rows again: built anew when the source holds other rows than those shown (the focus, if it was in a
        /// row, stays in the grid), otherwise each row's cells read their fields again, and a cell being edited keeps its editor.
        /// </summary>
        public void RefreshData()
        {
            bool same = Items.Count == shownRows;
            for (int i = 0; same && i < Items.Count; i++)
            {
                var container = ItemContainerGenerator.ContainerFromIndex(i);
                same = container == null || Equals(ItemContainerGenerator.ItemFromContainer(container), Items[i]);
            }
            if (!same)
            {
                bool focused = IsKeyboardFocusWithin;
                Items.Refresh();
                if (focused) Focus();
            }
            else for (int i = 0; i < Items.Count; i++) RefreshRow(i);
        }

        public void RefreshRow(int rowHandle)
        {
            var container = ItemContainerGenerator.ContainerFromIndex(rowHandle) as ContentControl;
            var cells = container == null ? null : container.Content as RowCells;
            if (cells != null) cells.Update();
        }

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

    /// <summary>Where a point of the grid falls: its row and the column of its cell.</summary>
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

        /// <summary>The row and the cell's column under an element of the grid (no column on a header or outside the cells).</summary>
        public GridViewHitInfoBase CalcHitInfo(DependencyObject d)
        {
            var cell = d;
            while (cell != null && !(cell is DataControlBase.Cell)) cell = cell is Visual ? VisualTreeHelper.GetParent(cell) : LogicalTreeHelper.GetParent(cell);
            return new GridViewHitInfoBase(RowHandleOf(d), cell == null ? null : ((DataControlBase.Cell)cell).Column);
        }

        /// <summary>Raised when the keyboard focus enters or leaves the grid's rows: the view itself never holds it.</summary>
        public new event DependencyPropertyChangedEventHandler IsKeyboardFocusedChanged;
        internal void RaiseIsKeyboardFocusedChanged(bool focused)
        {
            IsKeyboardFocusedChanged?.Invoke(this, new DependencyPropertyChangedEventArgs(IsKeyboardFocusedProperty, !focused, focused));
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
        static readonly DependencyProperty ShowGroupPanelProperty = DependencyProperty.Register("ShowGroupPanel", typeof(bool), typeof(GridViewBase));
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
        static readonly DependencyProperty ShowHorizontalLinesProperty = DependencyProperty.Register("ShowHorizontalLines", typeof(bool), typeof(TreeListView));
        static readonly DependencyProperty ShowVerticalLinesProperty = DependencyProperty.Register("ShowVerticalLines", typeof(bool), typeof(TreeListView));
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

        /// <summary>Raised after a value typed or chosen in a cell is written to the row.</summary>
        public event TreeList.TreeListCellValueChangedEventHandler CellValueChanged;
        internal void RaiseCellValueChanged(object row, string fieldName)
        {
            CellValueChanged?.Invoke(this, new TreeList.TreeListCellValueChangedEventArgs(new CellValue(row, fieldName)));
        }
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
        static readonly DependencyProperty AutoPopulateColumnsProperty = DependencyProperty.Register("AutoPopulateColumns", typeof(bool), typeof(LookUpEdit));
        public bool AutoPopulateColumns { get { return (bool)GetValue(AutoPopulateColumnsProperty); } set { SetValue(AutoPopulateColumnsProperty, value); } }
    }

    public class LookUpEditSettings : LookUpEditSettingsBase { }
}
