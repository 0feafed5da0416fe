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

    public class HeaderFooter
    {
        private readonly TextControl box = new TextControl();

        public Selection Selection { get { return new Selection(box); } }
        public PageNumberFieldCollection PageNumberFields { get; } = new PageNumberFieldCollection();
    }

    // The number and its format would only matter when the footer is shown.
    public class PageNumberField : TextField
    {
        public PageNumberField(int startNumber, NumberFormat format) { }
        public bool Deleteable { get; set; }
    }

    public class PageNumberFieldCollection
    {
        private readonly List<PageNumberField> fields = new List<PageNumberField>();

        public void Add(PageNumberField field) { fields.Add(field); }

        // The holder keeps no text of its fields, so there is no text to keep or remove.
        public void Clear(bool removeText) { fields.Clear(); }
    }
}
