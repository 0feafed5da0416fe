/*
 * Extends the TX Text Control editor with form checkboxes drawn as one of two glyph strings,
 * click-to-toggle, formatting shortcuts, opening of http links and a right-aligned page number
 * footer. Checkbox state is kept in both a field's Checked flag and its Text: InsertCheckBox
 * creates fields, SetFields rewrites every checkbox's text from its flag whenever a field is
 * created, and the click handler flips both together. Formatting carries across Enter through
 * _formatInfo: ProcessCmdKey snapshots the selection's formatting before the key is handled, and
 * the KeyUp handler copies it back afterwards.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using TXTextControl.DocumentServer.Fields;
using TXTextControl;

namespace CalriTia
{
    public class AbaTextControl :TXTextControl.TextControl
	{
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Glyph strings written into checkbox fields; the click handler compares a field's Text
		/// against these two values to decide which way to toggle, so any other text leaves the box
		/// unchanged.
		/// </summary>
		public static string UNCHECKED = UnicodeHexToString("\\u2610");
		public static string CHECKED = UnicodeHexToString("\\u2612");

        /// <summary>
        /// Filled by ProcessCmdKey when Return goes down and read by the KeyUp handler when Return
        /// comes up, so the snapshot comes from the paragraph being left.
        /// </summary>
        private FormatInfo _formatInfo = new FormatInfo();

	    public AbaTextControl() : base()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		    // Hooked on the base events so every instance toggles checkboxes on click, restyles
		    // them on creation and opens links without extra wiring by the form.
		    base.TextFieldClicked += new TXTextControl.TextFieldEventHandler(AbaTextControl_TextFieldClicked);
            base.TextFieldCreated += new TXTextControl.TextFieldEventHandler(AbaTextControl_TextFieldCreated);
            base.HypertextLinkClicked += new TXTextControl.HypertextLinkEventHandler(AbaTextControl_HypertextLinkClicked);
			this.KeyUp += new KeyEventHandler(AbaTextControl_KeyUp);
            base.DisplayColors.DesktopColor = Color.DarkGray;
		}

        private void AbaTextControl_KeyUp(object sender, KeyEventArgs e)
        {
            // By key up the base control has already handled Enter, so this copies the formatting
            // captured on key down onto the caret's new position.
            if (e.KeyCode == Keys.Return)
            {
                base.Selection.Bold = _formatInfo.Bold;
                base.Selection.Italic = _formatInfo.Italic;
                base.Selection.Underline = _formatInfo.Underline;
                base.Selection.FontName = _formatInfo.FontName;
                base.Selection.FontSize = _formatInfo.FontSize;
                base.Selection.ForeColor = _formatInfo.ForeColor;
            }
        }

        private void AbaTextControl_HypertextLinkClicked(object sender, TXTextControl.HypertextLinkEventArgs e)
        {
            // Only targets beginning with "http", which includes https, are handed to
            // Process.Start and so to the shell's default handler; other targets are ignored.
            if (e.HypertextLink.Target.StartsWith ("http"))
                System.Diagnostics.Process.Start(e.HypertextLink.Target);
        }

        private void AbaTextControl_TextFieldCreated(object sender, TXTextControl.TextFieldEventArgs e)
        {
            // SetFields ends by selecting position 0, so the caret position is saved first and
            // restored afterwards to keep the user where they were.
            int position = base.Selection.Start;
            SetFields();
            base.Selection.Start = position;
        }

        private static string UnicodeHexToString(string text)
        {
            return BitConverter.ToChar(BitConverter.GetBytes(short.Parse(text.Substring(2), System.Globalization.NumberStyles.HexNumber)), 0).ToString();
        }
		
        public void InsertCheckBox(bool check = false)
        {
            // Sets the font at the current input position before the field is added, the same font
            // SetFields applies to existing checkboxes.
            base.Selection.FontName = "Arial Unicode MS";
            TXTextControl.DocumentServer.Fields.FormCheckBox adapter = 
                new TXTextControl.DocumentServer.Fields.FormCheckBox();

            if (check)
                adapter.Text = CHECKED;
            else
                adapter.Text = UNCHECKED;
            // Text and Checked are set to agree; the click handler reads Text while SetFields
            // reads Checked.
            adapter.Checked = check;

		    // The click handler returns early for disabled checkboxes, so Enabled must be true for
		    // clicks to toggle this one.
		    adapter.Enabled = true;

		    adapter.ApplicationField.Editable = true;
		    adapter.ApplicationField.DoubledInputPosition = true;

            base.ApplicationFields.Add(adapter.ApplicationField);
        }

	    /// <summary>
	    /// Rewrites the glyph of every FORMCHECKBOX field from its Checked flag; fields of other
	    /// types are skipped.
	    /// </summary>
	    public void SetFields()
	    {
            foreach (TXTextControl.ApplicationField field in base.ApplicationFields)
            {
                if (field.TypeName == "FORMCHECKBOX")
                {
                    TXTextControl.DocumentServer.Fields.FormCheckBox adapter =
                        new TXTextControl.DocumentServer.Fields.FormCheckBox(field);
                    // Selects the field's characters from one before Start for Length characters,
                    // e.g. Start 10 and Length 1 select position 9 only, so the font change covers
                    // the glyph.
                    base.Select(adapter.Start - 1, adapter.Length);
                    base.Selection.FontName = "Arial Unicode MS";
                    if (adapter.Checked)
                        adapter.Text = CHECKED;
                    else
                        adapter.Text = UNCHECKED;
                    // Moves the selection to the document start after each field, which is why the
                    // TextFieldCreated handler restores the caret.
                    base.Select(0, 0);
                }
            }
        }

	    private void AbaTextControl_TextFieldClicked(object sender, TXTextControl.TextFieldEventArgs e)
	    {
            // Fields that are not application fields become null here and are ignored, as are
            // application fields of other types.
            var field = e.TextField as TXTextControl.ApplicationField;
	        if (field != null && field.TypeName == "FORMCHECKBOX")
	        {
	            var adapter = new TXTextControl.DocumentServer.Fields.FormCheckBox(field);
                if (!adapter.Enabled) return;
                // The current state is read from the visible glyph rather than from Checked, and
                // both are then flipped together.
                if (field.Text == UNCHECKED)
                {
                    adapter.Checked = true;
                    adapter.Text = CHECKED;
                }
                else if (field.Text == CHECKED)
                {
                    adapter.Checked = false;
                    adapter.Text = UNCHECKED;
                }
	        }
	    }

        /// <summary>
        /// When true, the Ctrl+Home case below is marked handled so the base control never sees it.
        /// </summary>
        public bool IgnoreCtrlHome { get; set; }
        /// <summary>
        /// Returning true marks a key as handled and keeps it from the base control. Return and
        /// Ctrl+A are not marked, so after the snapshot or SelectAll the base control still
        /// processes them and Enter still breaks the paragraph.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            var processed = false;
            switch (keyData)
            {
                // Snapshots the formatting at the caret before the base control creates the new
                // paragraph; the KeyUp handler reapplies it.
                case Keys.Return:
                    _formatInfo.Bold = base.Selection.Bold;
                    _formatInfo.Italic = base.Selection.Italic;
                    _formatInfo.Underline = base.Selection.Underline;
                    _formatInfo.FontName = base.Selection.FontName;
                    _formatInfo.FontSize = base.Selection.FontSize;
                    _formatInfo.ForeColor = base.Selection.ForeColor;
                    _formatInfo.TextBackColor = base.Selection.TextBackColor;
                    _formatInfo.FormattingStyle = base.Selection.FormattingStyle;
                    break;
                case Keys.Control | Keys.B:
                    base.Selection.Bold = !base.Selection.Bold;
                    processed = true;
                    break;
                case Keys.Control | Keys.I:
                    base.Selection.Italic = !base.Selection.Italic;
                    processed = true;
                    break;
                case Keys.Control | Keys.U:
                    // Toggles only between Single and None; any other underline style becomes
                    // Single.
                    base.Selection.Underline = base.Selection.Underline == TXTextControl.FontUnderlineStyle.Single
                        ? TXTextControl.FontUnderlineStyle.None
                        : TXTextControl.FontUnderlineStyle.Single;
                    processed = true;
                    break;
                case Keys.Control | Keys.R:
                    base.Selection.ParagraphFormat.Alignment = TXTextControl.HorizontalAlignment.Right;
                    processed = true;
                    break;
                case Keys.Control | Keys.L:
                    base.Selection.ParagraphFormat.Alignment = TXTextControl.HorizontalAlignment.Left;
                    processed = true;
                    break;
                case Keys.Control | Keys.E:
                    base.Selection.ParagraphFormat.Alignment = TXTextControl.HorizontalAlignment.Center;
                    processed = true;
                    break;
                case Keys.Control | Keys.J:
                    base.Selection.ParagraphFormat.Alignment = TXTextControl.HorizontalAlignment.Justify;
                    processed = true;
                    break;
                case Keys.Control | Keys.A:
                    base.SelectAll();
                    break;
                // Home is 36 and Space is 32, and 36 | 32 is 36, so this case matches Ctrl+Home.
                case Keys.Home | Keys.Control | Keys.Space:
                    if (IgnoreCtrlHome)
                        processed = true;
                    break;
            }

            if (!processed)
                processed = base.ProcessCmdKey(ref msg, keyData);

            return processed;
        }

        /// <summary>
        /// Makes sure a footer exists, then writes a right-aligned "Page " into it followed by an
        /// editable, deletable page number field in Arabic numerals.
        /// </summary>
        public void AddFooterRightPageNum()
        {
            var headersAndFooters = this.HeadersAndFooters;
            var defaultParagraph = TXTextControl.HorizontalAlignment.Right;
            var pageNumberFormat = TXTextControl.NumberFormat.ArabicNumbers;

            var field = new TXTextControl.PageNumberField(1, pageNumberFormat);
            field.Editable = true;
            field.Deleteable = true;

            TXTextControl.HeaderFooter hfItem = headersAndFooters.GetItem(TXTextControl.HeaderFooterType.Footer);

            // A missing footer, or one whose PageNumberFields is null, is removed if present and
            // created anew; otherwise the existing footer only has its page number fields cleared.
            if (hfItem == null || hfItem.PageNumberFields == null)
            {
                if (hfItem != null)
                    headersAndFooters.Remove(TXTextControl.HeaderFooterType.Footer);

                headersAndFooters.Add(TXTextControl.HeaderFooterType.Footer);
                hfItem = headersAndFooters.GetItem(TXTextControl.HeaderFooterType.Footer);
            }
            else
            {
                hfItem.PageNumberFields.Clear(false);
            }

            // Empties the footer's current selection before the alignment is set and the label is
            // typed.
            hfItem.Selection.Text = "";
            hfItem.Selection.ParagraphFormat.Alignment = defaultParagraph;
            hfItem.Selection.Text = "Page ";
            // 5 is the length of "Page ", so the field is inserted right after the label.
            hfItem.Selection.Start = 5;
            hfItem.PageNumberFields.Add(field);
        }

        protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}
		#endregion
    }

    /// <summary>
    /// Snapshot of character formatting taken from the selection when Return is pressed.
    /// </summary>
    public class FormatInfo
    {
        public bool Bold { get; set; }
        public bool Italic { get; set; }
        public TXTextControl.FontUnderlineStyle Underline { get; set; }
        public bool Strikeout { get; set; }
        public string FontName { get; set; }
        public int FontSize { get; set; }
        public Color ForeColor { get; set; }
        public Color TextBackColor { get; set; }
        public string FormattingStyle { get; set; }
    }
}
