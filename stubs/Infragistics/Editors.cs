// Stand-in for Infragistics' editor controls (Infragistics.Win.UltraWinEditors, the grid's
// UltraCombo and Infragistics.Win.UltraWinMaskedEdit): text-box based editors with editor buttons;
// only the members CalriTia uses.
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinEditors
{
    public class EditorButton
    {
        public bool Enabled { get; set; } = true;
    }

    // Hosts a TextBox; its key presses and text changes are raised as the editor's own.
    public class TextEditorControlBase : UserControl
    {
        readonly TextBox _textBox = new TextBox { Dock = DockStyle.Fill };

        public TextEditorControlBase()
        {
            _textBox.KeyDown += (s, e) => OnKeyDown(e);
            _textBox.TextChanged += (s, e) => OnTextChanged(e);
            Controls.Add(_textBox);
        }

        public override string Text { get => _textBox.Text; set => _textBox.Text = value; }
        public bool ReadOnly { get => _textBox.ReadOnly; set => _textBox.ReadOnly = value; }
        public int SelectionStart { get => _textBox.SelectionStart; set => _textBox.SelectionStart = value; }
        public int SelectionLength { get => _textBox.SelectionLength; set => _textBox.SelectionLength = value; }
        public List<EditorButton> ButtonsLeft { get; } = new List<EditorButton>();
        public List<EditorButton> ButtonsRight { get; } = new List<EditorButton>();
    }

    public class UltraTextEditor : TextEditorControlBase { }

    public class UltraNumericEditor : TextEditorControlBase
    {
        object _value;

        public bool Nullable { get; set; }
        public IEditorDataFilter DataFilter { get; set; }

        // The data filter converts the owner's value for display and the shown value back for the owner.
        public object Value
        {
            get => DataFilter == null ? _value : DataFilter.Convert(new EditorDataFilterConvertArgs(ConversionDirection.EditorToOwner, _value));
            set
            {
                _value = DataFilter == null ? value : DataFilter.Convert(new EditorDataFilterConvertArgs(ConversionDirection.OwnerToEditor, value));
                Text = Convert.ToString(_value);
            }
        }
    }

    public class UltraDateTimeEditor : TextEditorControlBase
    {
        object _value;
        public string MaskInput { get; set; }
        public object Value { get => _value; set { _value = value; Text = Convert.ToString(value); } }
    }

    public class UltraComboEditor : TextEditorControlBase
    {
        object _value;
        public object Value { get => _value; set { _value = value; Text = Convert.ToString(value); } }
    }

    public class UltraCheckEditor : CheckBox { }
}

namespace Infragistics.Win.UltraWinGrid
{
    public class UltraCombo : ComboBox
    {
        public bool ReadOnly { get; set; }
        public object Value { get => SelectedItem; set => SelectedItem = value; }
        public List<Infragistics.Win.UltraWinEditors.EditorButton> ButtonsLeft { get; } = new List<Infragistics.Win.UltraWinEditors.EditorButton>();
        public List<Infragistics.Win.UltraWinEditors.EditorButton> ButtonsRight { get; } = new List<Infragistics.Win.UltraWinEditors.EditorButton>();
    }
}

namespace Infragistics.Win.UltraWinMaskedEdit
{
    public class UltraMaskedEdit : MaskedTextBox { }
}
