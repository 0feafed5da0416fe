// Stand-in for Infragistics' editor controls (Infragistics.Win.UltraWinEditors, the grid's
// UltraCombo and Infragistics.Win.UltraWinMaskedEdit): text-box based editors with editor buttons;
// only the members CalriTia uses.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinEditors
{
    public class EditorButton
    {
        public bool Enabled { get; set; } = true;
    }

    // Hosts a TextBox in its Controls; the box's key-downs (same arguments) and text changes are raised
    // as the editor's own. The editors with a Value show it as the text and read typed text back
    // (empty or unreadable text is DBNull), raising ValueChanged either way so a Binding follows it.
    public class TextEditorControlBase : UserControl
    {
        readonly TextBox _textBox = new TextBox { Dock = DockStyle.Fill };
        object _value = DBNull.Value;
        bool _showing;

        public TextEditorControlBase()
        {
            _textBox.KeyDown += (s, e) => OnKeyDown(e);
            _textBox.TextChanged += (s, e) =>
            {
                if (!_showing)
                {
                    _value = _textBox.Text == "" ? DBNull.Value : ParseText(_textBox.Text);
                    OnValueChanged(e);
                }
                OnTextChanged(e);
            };
            Controls.Add(_textBox);
        }

        public override string Text { get => _textBox.Text; set => _textBox.Text = value; }
        public bool ReadOnly { get => _textBox.ReadOnly; set => _textBox.ReadOnly = value; }
        public int SelectionStart { get => _textBox.SelectionStart; set => _textBox.SelectionStart = value; }
        public int SelectionLength { get => _textBox.SelectionLength; set => _textBox.SelectionLength = value; }
        public List<EditorButton> ButtonsLeft { get; } = new List<EditorButton>();
        public List<EditorButton> ButtonsRight { get; } = new List<EditorButton>();

        internal object EditorValue
        {
            get => _value;
            set
            {
                _showing = true;
                _textBox.Text = Convert.ToString(value);
                _showing = false;
                _value = value ?? DBNull.Value;
                OnValueChanged(EventArgs.Empty);
            }
        }

        internal virtual object ParseText(string text) => text;
        internal virtual void OnValueChanged(EventArgs e) { }
    }

    public class UltraTextEditor : TextEditorControlBase { }

    public class UltraNumericEditor : TextEditorControlBase
    {
        public bool Nullable { get; set; }
        public IEditorDataFilter DataFilter { get; set; }
        public event EventHandler ValueChanged;

        // A value set passes through the data filter towards the editor, a value read back towards its owner.
        public object Value
        {
            get => DataFilter == null ? EditorValue : DataFilter.Convert(new EditorDataFilterConvertArgs(ConversionDirection.EditorToOwner, EditorValue));
            set => EditorValue = DataFilter == null ? value : DataFilter.Convert(new EditorDataFilterConvertArgs(ConversionDirection.OwnerToEditor, value));
        }

        internal override object ParseText(string text) => decimal.TryParse(text, out decimal number) ? number : (object)DBNull.Value;
        internal override void OnValueChanged(EventArgs e) => ValueChanged?.Invoke(this, e);
    }

    public class UltraDateTimeEditor : TextEditorControlBase
    {
        public string MaskInput { get; set; }
        public event EventHandler ValueChanged;
        public object Value { get => EditorValue; set => EditorValue = value; }
        internal override object ParseText(string text) => DateTime.TryParse(text, out DateTime date) ? date : (object)DBNull.Value;
        internal override void OnValueChanged(EventArgs e) => ValueChanged?.Invoke(this, e);
    }

    public class UltraComboEditor : TextEditorControlBase
    {
        public event EventHandler ValueChanged;
        public object Value { get => EditorValue; set => EditorValue = value; }
        internal override void OnValueChanged(EventArgs e) => ValueChanged?.Invoke(this, e);
    }

    // CheckedValue is the check state as a value: true, false, or DBNull for the third state.
    public class UltraCheckEditor : CheckBox
    {
        public event EventHandler CheckedValueChanged;

        public object CheckedValue
        {
            get => CheckState == CheckState.Indeterminate ? DBNull.Value : (object)Checked;
            set => CheckState = value is bool b ? (b ? CheckState.Checked : CheckState.Unchecked) : CheckState.Indeterminate;
        }

        protected override void OnCheckStateChanged(EventArgs e)
        {
            base.OnCheckStateChanged(e);
            CheckedValueChanged?.Invoke(this, e);
        }
    }
}

namespace Infragistics.Win.UltraWinGrid
{
    // While ReadOnly, keys change nothing and the list closes as it opens. Value is the selected item's
    // ValueMember value (the item itself without one); setting it selects the item of that value.
    public class UltraCombo : ComboBox
    {
        public event EventHandler ValueChanged;
        public bool ReadOnly { get; set; }
        public List<Infragistics.Win.UltraWinEditors.EditorButton> ButtonsLeft { get; } = new List<Infragistics.Win.UltraWinEditors.EditorButton>();
        public List<Infragistics.Win.UltraWinEditors.EditorButton> ButtonsRight { get; } = new List<Infragistics.Win.UltraWinEditors.EditorButton>();

        public object Value
        {
            get => SelectedIndex < 0 ? null : FilterItemOnProperty(SelectedItem, ValueMember);
            set => SelectedIndex = Items.Cast<object>().Select(i => FilterItemOnProperty(i, ValueMember)).ToList().IndexOf(value);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (ReadOnly) e.SuppressKeyPress = true;
            else base.OnKeyDown(e);
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged(e);
            ValueChanged?.Invoke(this, e);
        }

        protected override void OnDropDown(EventArgs e)
        {
            base.OnDropDown(e);
            if (ReadOnly) BeginInvoke((Action)(() => DroppedDown = false));
        }
    }
}

namespace Infragistics.Win.UltraWinMaskedEdit
{
    public class UltraMaskedEdit : MaskedTextBox { }
}
