// Stand-in for DevExpress WPF 17.2 (DevExpress.Xpf.Editors), written from this project's callers.
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Markup;

namespace DevExpress.Xpf.Editors
{
    public enum MaskType { None, RegEx, Numeric }

    public delegate void SpinEventHandler(object sender, SpinEventArgs e);

    /// <summary>Spin request (arrow keys or mouse wheel) on an editor.</summary>
    public class SpinEventArgs : RoutedEventArgs
    {
        internal SpinEventArgs(object source, bool isSpinUp) : base(null, source) { IsSpinUp = isSpinUp; }
        public bool IsSpinUp { get; }
    }

    /// <summary>Text editors: a TextBox with a mask, the Spin event and EditValue, the value that Text shows.</summary>
    public class TextEditBase : TextBox
    {
        static readonly DependencyProperty EditValueProperty = DependencyProperty.Register("EditValue", typeof(object), typeof(TextEditBase),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((TextEditBase)d).EditValueChanged(e.NewValue)));
        public object EditValue { get { return GetValue(EditValueProperty); } set { SetValue(EditValueProperty, value); } }

        bool sync;
        void EditValueChanged(object v) { if (sync) return; sync = true; Text = ShowValue(v); sync = false; }

        /// <summary>The text that shows a value.</summary>
        protected virtual string ShowValue(object v) { return Convert.ToString(v, CultureInfo.CurrentCulture); }
        /// <summary>The value of the text typed.</summary>
        protected virtual object ParseText() { return Text; }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            if (sync) return;
            sync = true; EditValue = ParseText(); sync = false;
        }

        static readonly DependencyProperty MaskTypeProperty = DependencyProperty.Register("MaskType", typeof(MaskType), typeof(TextEditBase));
        /// <summary>
        /// The Mask text is stored but never applied; only a numeric MaskType filters input.
        /// DevExpress enforces a RegEx or numeric mask as the user types.
        /// </summary>
        static readonly DependencyProperty MaskProperty = DependencyProperty.Register("Mask", typeof(string), typeof(TextEditBase));
        static readonly DependencyProperty MaskUseAsDisplayFormatProperty = DependencyProperty.Register("MaskUseAsDisplayFormat", typeof(bool), typeof(TextEditBase));
        /// <summary>
        /// Stored only, where DevExpress shows NullText in the editor while its value is null.
        /// </summary>
        static readonly DependencyProperty NullTextProperty = DependencyProperty.Register("NullText", typeof(string), typeof(TextEditBase));
        public MaskType MaskType { get { return (MaskType)GetValue(MaskTypeProperty); } set { SetValue(MaskTypeProperty, value); } }
        public string Mask { get { return (string)GetValue(MaskProperty); } set { SetValue(MaskProperty, value); } }
        public bool MaskUseAsDisplayFormat { get { return (bool)GetValue(MaskUseAsDisplayFormatProperty); } set { SetValue(MaskUseAsDisplayFormatProperty, value); } }
        public string NullText { get { return (string)GetValue(NullTextProperty); } set { SetValue(NullTextProperty, value); } }

        public event SpinEventHandler Spin;

        /// <summary>Up/Down arrows ask for a spin; what is not handled goes on to the text box.</summary>
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            base.OnPreviewKeyDown(e);
            // Only the Up and Down keys raise Spin in this stub, where DevExpress editors also
            // spin on the mouse wheel.
            if (e.Handled || (e.Key != Key.Up && e.Key != Key.Down)) return;
            var args = new SpinEventArgs(this, e.Key == Key.Up);
            OnSpin(args);
            e.Handled = args.Handled;
        }

        protected virtual void OnSpin(SpinEventArgs e) { Spin?.Invoke(this, e); }

        /// <summary>A numeric mask takes digits, separators and the sign only.</summary>
        protected override void OnPreviewTextInput(TextCompositionEventArgs e)
        {
            if (MaskType == MaskType.Numeric)
                foreach (char c in e.Text)
                    if (!char.IsDigit(c) && c != '-' && c != ',' && c != '.') { e.Handled = true; return; }
            base.OnPreviewTextInput(e);
        }
    }

    public class TextEdit : TextEditBase { }

    public class MemoEdit : TextEdit
    {
        public MemoEdit() { AcceptsReturn = true; TextWrapping = TextWrapping.Wrap; }
    }

    /// <summary>
    /// Shows the typed characters in clear, as a plain TextEdit does, where DevExpress hides them
    /// behind password characters.
    /// </summary>
    public class PasswordBoxEdit : TextEdit { }

    public enum GlyphKind { Apply }

    /// <summary>A button of a ButtonEdit.</summary>
    public class ButtonInfo : DependencyObject
    {
        static readonly DependencyProperty GlyphKindProperty = DependencyProperty.Register("GlyphKind", typeof(GlyphKind), typeof(ButtonInfo));
        public GlyphKind GlyphKind { get { return (GlyphKind)GetValue(GlyphKindProperty); } set { SetValue(GlyphKindProperty, value); } }
        public event RoutedEventHandler Click;
        internal void RaiseClick(object owner) { Click?.Invoke(owner, new RoutedEventArgs()); }
    }

    public class ButtonInfoCollection : ObservableCollection<ButtonInfo> { }

    public class ButtonEdit : TextEdit
    {
        /// <summary>
        /// Stored only, so no default button appears, where DevExpress shows a default button
        /// beside the text when AllowDefaultButton is true.
        /// </summary>
        static readonly DependencyProperty AllowDefaultButtonProperty = DependencyProperty.Register("AllowDefaultButton", typeof(bool), typeof(ButtonEdit));
        public bool AllowDefaultButton { get { return (bool)GetValue(AllowDefaultButtonProperty); } set { SetValue(AllowDefaultButtonProperty, value); } }
        public ButtonInfoCollection Buttons { get; } = new ButtonInfoCollection();

        /// <summary>The text, with a small button ("...") for each of the Buttons beside it on the right.</summary>
        static readonly ControlTemplate withButtons = (ControlTemplate)XamlReader.Parse(
            "<ControlTemplate xmlns='http://schemas.microsoft.com/winfx/2006/xaml/presentation' TargetType='TextBox'>" +
            "<Border BorderBrush='{TemplateBinding BorderBrush}' BorderThickness='{TemplateBinding BorderThickness}' Background='{TemplateBinding Background}'>" +
            "<DockPanel><StackPanel Name='PART_Buttons' DockPanel.Dock='Right' Orientation='Horizontal'/><ScrollViewer Name='PART_ContentHost'/></DockPanel>" +
            "</Border></ControlTemplate>");

        /// <summary>Whether the editor shows buttons beside its text.</summary>
        internal virtual bool HasButtons { get { return Buttons.Count > 0; } }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            if (HasButtons) Template = withButtons;
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            var panel = GetTemplateChild("PART_Buttons") as Panel;
            if (panel == null) return;
            foreach (var info in Buttons)
            {
                // Every button shows "..." whatever its GlyphKind, where DevExpress draws the
                // glyph that GlyphKind names.
                var button = new Button { Content = "..." };
                button.Click += (s, a) => info.RaiseClick(this);
                panel.Children.Add(button);
            }
        }
    }

    /// <summary>Numeric editor: Value (the EditValue) spins by Increment within MinValue..MaxValue.</summary>
    public class SpinEdit : ButtonEdit
    {
        static readonly DependencyProperty IncrementProperty = DependencyProperty.Register("Increment", typeof(decimal), typeof(SpinEdit), new PropertyMetadata(1m));
        static readonly DependencyProperty MinValueProperty = DependencyProperty.Register("MinValue", typeof(decimal?), typeof(SpinEdit));
        static readonly DependencyProperty MaxValueProperty = DependencyProperty.Register("MaxValue", typeof(decimal?), typeof(SpinEdit));
        static readonly DependencyProperty IsFloatValueProperty = DependencyProperty.Register("IsFloatValue", typeof(bool), typeof(SpinEdit), new PropertyMetadata(true));
        public decimal Increment { get { return (decimal)GetValue(IncrementProperty); } set { SetValue(IncrementProperty, value); } }
        public decimal? MinValue { get { return (decimal?)GetValue(MinValueProperty); } set { SetValue(MinValueProperty, value); } }
        public decimal? MaxValue { get { return (decimal?)GetValue(MaxValueProperty); } set { SetValue(MaxValueProperty, value); } }
        public bool IsFloatValue { get { return (bool)GetValue(IsFloatValueProperty); } set { SetValue(IsFloatValueProperty, value); } }

        public decimal Value
        {
            get { return EditValue == null ? 0m : Convert.ToDecimal(EditValue, CultureInfo.CurrentCulture); }
            set { EditValue = Limit(value); }
        }

        /// <summary>
        /// No up and down spin buttons are drawn beside the text, where DevExpress SpinEdit shows
        /// them by default; here only the arrow keys spin the value.
        /// </summary>
        public SpinEdit() { MaskType = MaskType.Numeric; Value = 0; }

        decimal Limit(decimal v)
        {
            if (!IsFloatValue) v = Math.Truncate(v);
            if (MinValue.HasValue && v < MinValue.Value) v = MinValue.Value;
            if (MaxValue.HasValue && v > MaxValue.Value) v = MaxValue.Value;
            return v;
        }

        protected override object ParseText()
        {
            decimal v;
            return decimal.TryParse(Text, NumberStyles.Number, CultureInfo.CurrentCulture, out v) ? Limit(v) : EditValue;
        }

        protected override void OnSpin(SpinEventArgs e)
        {
            base.OnSpin(e);
            if (e.Handled) return;
            Value += e.IsSpinUp ? Increment : -Increment;
            e.Handled = true;
        }
    }

    /// <summary>Date editor: DateTime is the EditValue, shown as a short date.</summary>
    public class DateEdit : ButtonEdit
    {
        public DateTime DateTime
        {
            get { return EditValue is DateTime ? (DateTime)EditValue : DateTime.MinValue; }
            set { EditValue = value; }
        }

        /// <summary>
        /// No calendar drop-down opens in this stub, where DevExpress DateEdit opens one from its
        /// default button.
        /// </summary>
        protected override string ShowValue(object v) { return v is DateTime ? ((DateTime)v).ToShortDateString() : base.ShowValue(v); }

        protected override object ParseText()
        {
            DateTime v;
            if (DateTime.TryParse(Text, CultureInfo.CurrentCulture, DateTimeStyles.None, out v)) return v;
            return null;
        }
    }

    /// <summary>
    /// Editors with a list: the items (ItemsSource or Items) and the selected one; Text shows the DisplayMember of the
    /// selected item, and a typed text selects the item that shows it.
    /// </summary>
    public class LookUpEditBase : ButtonEdit
    {
        static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register("ItemsSource", typeof(object), typeof(LookUpEditBase),
            new PropertyMetadata(null, (d, e) => ((LookUpEditBase)d).RefreshData()));
        static readonly DependencyProperty SelectedIndexProperty = DependencyProperty.Register("SelectedIndex", typeof(int), typeof(LookUpEditBase),
            new FrameworkPropertyMetadata(-1, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((LookUpEditBase)d).IndexChanged()));
        static readonly DependencyProperty DisplayMemberProperty = DependencyProperty.Register("DisplayMember", typeof(string), typeof(LookUpEditBase));
        static readonly DependencyProperty ValueMemberProperty = DependencyProperty.Register("ValueMember", typeof(string), typeof(LookUpEditBase));
        static readonly DependencyProperty IsTextEditableProperty = DependencyProperty.Register("IsTextEditable", typeof(bool), typeof(LookUpEditBase),
            new PropertyMetadata(true, (d, e) => ((TextBox)d).IsReadOnly = !(bool)e.NewValue));
        /// <summary>
        /// AutoComplete and IsPopupAutoWidth are stored only, where DevExpress completes the typed
        /// text from the items and sizes the drop-down to its content.
        /// </summary>
        static readonly DependencyProperty AutoCompleteProperty = DependencyProperty.Register("AutoComplete", typeof(bool), typeof(LookUpEditBase));
        static readonly DependencyProperty IsPopupAutoWidthProperty = DependencyProperty.Register("IsPopupAutoWidth", typeof(bool), typeof(LookUpEditBase));
        public object ItemsSource { get { return GetValue(ItemsSourceProperty); } set { SetValue(ItemsSourceProperty, value); } }
        public int SelectedIndex { get { return (int)GetValue(SelectedIndexProperty); } set { SetValue(SelectedIndexProperty, value); } }
        public string DisplayMember { get { return (string)GetValue(DisplayMemberProperty); } set { SetValue(DisplayMemberProperty, value); } }
        public string ValueMember { get { return (string)GetValue(ValueMemberProperty); } set { SetValue(ValueMemberProperty, value); } }
        public bool IsTextEditable { get { return (bool)GetValue(IsTextEditableProperty); } set { SetValue(IsTextEditableProperty, value); } }
        public bool AutoComplete { get { return (bool)GetValue(AutoCompleteProperty); } set { SetValue(AutoCompleteProperty, value); } }
        public bool IsPopupAutoWidth { get { return (bool)GetValue(IsPopupAutoWidthProperty); } set { SetValue(IsPopupAutoWidthProperty, value); } }

        /// <summary>The items given one by one (used when ItemsSource is null).</summary>
        public ObservableCollection<object> Items { get; } = new ObservableCollection<object>();

        public event RoutedEventHandler SelectedIndexChanged;

        IList List()
        {
            var rows = DevExpress.Xpf.Core.ItemsSourceHelper.Rows(ItemsSource);
            if (rows == null) return Items;
            var l = new ArrayList();
            foreach (object o in rows) l.Add(o);
            return l;
        }

        internal object SelectedItem
        {
            get { var l = List(); return SelectedIndex >= 0 && SelectedIndex < l.Count ? l[SelectedIndex] : null; }
            set { SelectedIndex = List().IndexOf(value); }
        }

        static object Member(object item, string name)
        {
            if (item == null || string.IsNullOrEmpty(name)) return item;
            var row = item as System.Data.DataRowView;
            if (row != null) return row[name];
            var p = item.GetType().GetProperty(name);
            return p != null ? p.GetValue(item, null) : item;
        }

        string GetDisplayText(object item) { return Convert.ToString(Member(item, DisplayMember), CultureInfo.CurrentCulture); }

        internal override bool HasButtons { get { return true; } }

        /// <summary>Beside the text, after the editor's buttons, a button that opens the drop-down of the items.</summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            var panel = GetTemplateChild("PART_Buttons") as Panel;
            if (panel == null) return;
            var button = new Button { Content = "\u25BE", Focusable = false };
            button.Click += (s, a) => OpenList();
            panel.Children.Add(button);
        }

        /// <summary>
        /// The drop-down: a line for each item, showing its DisplayMember; choosing one selects it and closes the list.
        /// Nothing in it takes the focus, so the editor keeps it.
        /// </summary>
        void OpenList()
        {
            var rows = new StackPanel();
            var popup = new Popup { PlacementTarget = this, Placement = PlacementMode.Bottom, StaysOpen = false, MinWidth = ActualWidth, MaxHeight = 300 };
            var l = List();
            for (int i = 0; i < l.Count; i++)
            {
                int index = i;
                var row = new Button { Content = GetDisplayText(l[i]), Focusable = false, HorizontalContentAlignment = HorizontalAlignment.Left };
                row.Click += (s, a) => { popup.IsOpen = false; SelectedIndex = index; };
                rows.Children.Add(row);
            }
            popup.Child = new Border
            {
                Background = SystemColors.WindowBrush, BorderBrush = SystemColors.ActiveBorderBrush, BorderThickness = new Thickness(1),
                Child = new ScrollViewer { Content = rows, VerticalScrollBarVisibility = ScrollBarVisibility.Auto }
            };
            popup.IsOpen = true;
        }

        /// <summary>Reads the items again and shows the EditValue's item.</summary>
        public void RefreshData() { Text = ShowValue(EditValue); }

        bool sync;
        void IndexChanged()
        {
            if (!sync) { sync = true; EditValue = Member(SelectedItem, ValueMember); sync = false; }
            SelectedIndexChanged?.Invoke(this, new RoutedEventArgs());
        }

        /// <summary>The item whose value is the EditValue becomes the selected one.</summary>
        protected override string ShowValue(object v)
        {
            var l = List();
            int i = 0;
            while (i < l.Count && !Equals(Member(l[i], ValueMember), v)) i++;
            if (!sync) { sync = true; SelectedIndex = i < l.Count ? i : -1; sync = false; }
            return i < l.Count ? GetDisplayText(l[i]) : base.ShowValue(v);
        }

        /// <summary>A typed text selects the item that shows it; the value is that item's.</summary>
        protected override object ParseText()
        {
            var l = List();
            int i = 0;
            while (i < l.Count && GetDisplayText(l[i]) != Text) i++;
            if (!sync) { sync = true; SelectedIndex = i < l.Count ? i : -1; sync = false; }
            return i < l.Count ? Member(l[i], ValueMember) : Text;
        }
    }

    public class ComboBoxEdit : LookUpEditBase { }

    /// <summary>List of items, with the SelectedIndexChanged event.</summary>
    public class ListBoxEdit : ListBox
    {
        public event RoutedEventHandler SelectedIndexChanged;
        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            SelectedIndexChanged?.Invoke(this, new RoutedEventArgs());
        }
    }

    public class CheckEdit : CheckBox { }

    public class ImageEdit : Image
    {
        /// <summary>
        /// Only stored and read back, where in DevExpress ImageEdit a false IsReadOnly lets the
        /// user load, clear or replace the image.
        /// </summary>
        static readonly DependencyProperty IsReadOnlyProperty = DependencyProperty.Register("IsReadOnly", typeof(bool), typeof(ImageEdit));
        public bool IsReadOnly { get { return (bool)GetValue(IsReadOnlyProperty); } set { SetValue(IsReadOnlyProperty, value); } }
    }
}

namespace DevExpress.Xpf.Editors.Settings
{
    /// <summary>Editor settings of a grid column: the kind of editor its cells use.</summary>
    public class TextEditSettings : DependencyObject
    {
        static readonly DependencyProperty MaskTypeProperty = DependencyProperty.Register("MaskType", typeof(MaskType), typeof(TextEditSettings));
        public MaskType MaskType { get { return (MaskType)GetValue(MaskTypeProperty); } set { SetValue(MaskTypeProperty, value); } }
    }

    public class SpinEditSettings : TextEditSettings
    {
        static readonly DependencyProperty IsFloatValueProperty = DependencyProperty.Register("IsFloatValue", typeof(bool), typeof(SpinEditSettings));
        static readonly DependencyProperty MinValueProperty = DependencyProperty.Register("MinValue", typeof(decimal?), typeof(SpinEditSettings));
        public bool IsFloatValue { get { return (bool)GetValue(IsFloatValueProperty); } set { SetValue(IsFloatValueProperty, value); } }
        public decimal? MinValue { get { return (decimal?)GetValue(MinValueProperty); } set { SetValue(MinValueProperty, value); } }
    }

    public class LookUpEditSettingsBase : TextEditSettings
    {
        static readonly DependencyProperty DisplayMemberProperty = DependencyProperty.Register("DisplayMember", typeof(string), typeof(LookUpEditSettingsBase));
        static readonly DependencyProperty ValueMemberProperty = DependencyProperty.Register("ValueMember", typeof(string), typeof(LookUpEditSettingsBase));
        public string DisplayMember { get { return (string)GetValue(DisplayMemberProperty); } set { SetValue(DisplayMemberProperty, value); } }
        public string ValueMember { get { return (string)GetValue(ValueMemberProperty); } set { SetValue(ValueMemberProperty, value); } }
        /// <summary>The items given one by one (used when ItemsSource is null).</summary>
        public ObservableCollection<object> Items { get; } = new ObservableCollection<object>();
        static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register("ItemsSource", typeof(object), typeof(LookUpEditSettingsBase));
        public object ItemsSource { get { return GetValue(ItemsSourceProperty); } set { SetValue(ItemsSourceProperty, value); } }
    }

    public class ComboBoxEditSettings : LookUpEditSettingsBase { }
}
