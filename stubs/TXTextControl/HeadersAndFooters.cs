// Stand-in for TX Text Control's headers and footers (TXTextControl.HeaderFooter and its
// collections, PageNumberField): plain holders of a footer's text and page-number fields; the
// footer is not shown or printed.
using System.Collections.Generic;

namespace TXTextControl
{
    public enum HeaderFooterType { Footer }
    public enum NumberFormat { ArabicNumbers }

    public class HeaderFooterCollection
    {
        private readonly Dictionary<HeaderFooterType, HeaderFooter> items = new Dictionary<HeaderFooterType, HeaderFooter>();

        public void Add(HeaderFooterType type) { items[type] = new HeaderFooter(); }
        public void Remove(HeaderFooterType type) { items.Remove(type); }

        public HeaderFooter GetItem(HeaderFooterType type)
        {
            HeaderFooter item;
            items.TryGetValue(type, out item);
            return item;
        }
    }

    // Nobody edits the footer by hand, so it keeps no selection of its own: asked for its
    // Selection, it selects all of its text.
    public class HeaderFooter
    {
        private readonly TextControl box = new TextControl();

        public HeaderFooter() { PageNumberFields = new PageNumberFieldCollection(box); }

        public Selection Selection
        {
            get
            {
                box.SelectAll();
                return new Selection(box);
            }
        }

        public PageNumberFieldCollection PageNumberFields { get; private set; }
    }

    // Shows its start number, in Arabic numbers.
    public class PageNumberField : TextField
    {
        internal readonly string Text;
        public PageNumberField(int startNumber, NumberFormat format) { Text = startNumber.ToString(); }
        public bool Deleteable { get; set; }
    }

    public class PageNumberFieldCollection
    {
        private readonly TextControl box;
        private readonly List<PageNumberField> fields = new List<PageNumberField>();

        internal PageNumberFieldCollection(TextControl box) { this.box = box; }

        // Puts the number in at the footer's caret.
        public void Add(PageNumberField field)
        {
            box.SelectedText = field.Text;
            fields.Add(field);
        }

        // Forgets the fields; callers only keep their text (removeText false).
        public void Clear(bool removeText) { fields.Clear(); }
    }
}
