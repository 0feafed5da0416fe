// Stand-in for TX Text Control's fields (TXTextControl.TextField, ApplicationField,
// PageNumberField, TXTextControl.DocumentServer.Fields.FormCheckBox): a field is a range of the
// control's text, kept as its start and its text.
using System;
using System.Collections;
using System.Collections.Generic;

namespace TXTextControl
{
    public class TextField
    {
        public bool Editable { get; set; }
    }

    public class ApplicationField : TextField
    {
        internal TextControl Owner;
        internal int Start;
        internal bool Checked, Enabled;
        private string text = string.Empty;

        internal ApplicationField(string typeName) { TypeName = typeName; }

        public string TypeName { get; private set; }
        public bool DoubledInputPosition { get; set; }

        // Setting the text of a field in a document replaces it there.
        public string Text
        {
            get { return text; }
            set
            {
                if (Owner != null) Owner.ReplaceForField(this, Start, text.Length, value);
                text = value;
            }
        }
    }

    public class ApplicationFieldCollection : IEnumerable<ApplicationField>
    {
        private readonly TextControl owner;
        internal readonly List<ApplicationField> List = new List<ApplicationField>();

        internal ApplicationFieldCollection(TextControl owner) { this.owner = owner; }

        // Puts the field's text in at the caret.
        public void Add(ApplicationField field)
        {
            int at = owner.SelectionStart;
            owner.ReplaceForField(field, at, 0, field.Text);
            field.Start = at;
            field.Owner = owner;
            List.Add(field);
            owner.RaiseTextFieldCreated(field);
        }

        // The text from start to end became delta characters longer.
        internal void Shift(int start, int end, int delta, ApplicationField skip)
        {
            foreach (var field in List.ToArray())
            {
                if (field == skip || field.Start + field.Text.Length <= start) continue;
                if (field.Start >= end)
                    field.Start += delta;
                else
                {
                    field.Owner = null;
                    List.Remove(field);
                }
            }
        }

        public IEnumerator<ApplicationField> GetEnumerator() { return List.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class TextFieldEventArgs : EventArgs
    {
        public TextFieldEventArgs(TextField textField) { TextField = textField; }
        public TextField TextField { get; private set; }
    }

    public delegate void TextFieldEventHandler(object sender, TextFieldEventArgs e);

    public class HypertextLink
    {
        public HypertextLink(string target) { Target = target; }
        public string Target { get; private set; }
    }

    public class HypertextLinkEventArgs : EventArgs
    {
        public HypertextLinkEventArgs(HypertextLink link) { HypertextLink = link; }
        public HypertextLink HypertextLink { get; private set; }
    }

    public delegate void HypertextLinkEventHandler(object sender, HypertextLinkEventArgs e);
}

namespace TXTextControl.DocumentServer.Fields
{
    public class FormCheckBox
    {
        public FormCheckBox() : this(new ApplicationField("FORMCHECKBOX")) { }
        public FormCheckBox(ApplicationField field) { ApplicationField = field; }

        public ApplicationField ApplicationField { get; private set; }

        public string Text
        {
            get { return ApplicationField.Text; }
            set { ApplicationField.Text = value; }
        }

        public bool Checked
        {
            get { return ApplicationField.Checked; }
            set { ApplicationField.Checked = value; }
        }

        public bool Enabled
        {
            get { return ApplicationField.Enabled; }
            set { ApplicationField.Enabled = value; }
        }

        // Counted from 1.
        public int Start { get { return ApplicationField.Start + 1; } }
        public int Length { get { return ApplicationField.Text.Length; } }
    }
}
