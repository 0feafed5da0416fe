// Stand-in for Infragistics' grid layout persistence (Infragistics.Win.UltraWinGrid): the layout's
// columns saved to and loaded from plain XML, by band and key, and put back as binding made them;
// only the members CalriTia uses.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;

namespace Infragistics.Win.UltraWinGrid
{
    public partial class UltraGridLayout
    {
        // <Layout><Band Key=".."><Column Key Hidden Caption Width VisiblePosition SortIndicator/>...</Band></Layout>
        public void SaveAsXml(Stream stream)
        {
            XElement root = new XElement("Layout", Bands.Select(b => new XElement("Band", new XAttribute("Key", b.Key ?? ""), b.Columns.Select(ColumnsCollection.State))));
            using (XmlWriter writer = XmlWriter.Create(stream, new XmlWriterSettings { Encoding = new UTF8Encoding(false), CloseOutput = false }))
                root.Save(writer);
        }

        // The n-th stored band sets the n-th band's columns; a stream that is not such XML throws and
        // changes nothing.
        public void LoadFromXml(Stream stream)
        {
            XElement root = XElement.Load(stream);
            if (root.Name != "Layout") throw new XmlException("Not a grid layout: <" + root.Name + ">");
            List<Action> changes = root.Elements("Band").Take(Bands.Count).Select((b, i) => Bands[i].Columns.Applying(b.Elements("Column"))).ToList();
            changes.ForEach(a => a());
            Sorted();
        }

        public void Save(string fileName)
        {
            using (FileStream stream = File.Create(fileName)) SaveAsXml(stream);
        }

        public void Load(string fileName)
        {
            using (FileStream stream = File.OpenRead(fileName)) LoadFromXml(stream);
        }

        public void Reset()
        {
            foreach (UltraGridBand band in Bands) band.Columns.Applying(null)();
            Sorted();
        }

        void Sorted()
        {
            _grid.Rows.Sort();
            _grid.Invalidate();
        }
    }

    public partial class ColumnsCollection
    {
        readonly List<UltraGridColumn> _made = new List<UltraGridColumn>();
        bool _applying;

        // Columns put in other than by a layout are those binding made; each keeps its settings as then.
        protected override void InsertItem(int index, UltraGridColumn column)
        {
            base.InsertItem(index, column);
            if (_applying) return;
            _made.Add(column);
            column.Made = State(column);
        }

        protected override void ClearItems()
        {
            base.ClearItems();
            if (!_applying) _made.Clear();
        }

        internal static XElement State(UltraGridColumn c) => new XElement("Column", new XAttribute("Key", c.Key), new XAttribute("Hidden", c.Hidden),
            new XAttribute("Caption", c.Header.Caption ?? ""), new XAttribute("Width", c.Width), new XAttribute("VisiblePosition", c.Header.VisiblePosition),
            new XAttribute("SortIndicator", c.SortIndicator));

        // Reads the stored columns (null: each column as binding made it) and returns what makes them this
        // band's columns: those binding made that are stored, in binding order, with the stored settings.
        internal Action Applying(IEnumerable<XElement> stored)
        {
            Dictionary<string, Action<UltraGridColumn>> settings = new Dictionary<string, Action<UltraGridColumn>>();
            foreach (XElement x in stored ?? _made.Select(c => c.Made))
            {
                bool hidden = (bool)x.Attribute("Hidden");
                int width = (int)x.Attribute("Width"), position = (int)x.Attribute("VisiblePosition");
                string caption = (string)x.Attribute("Caption") ?? throw new XmlException("A column without a caption.");
                SortIndicator sort = (SortIndicator)Enum.Parse(typeof(SortIndicator), (string)x.Attribute("SortIndicator"));
                settings[(string)x.Attribute("Key") ?? ""] = c =>
                {
                    c.Hidden = hidden;
                    c.Width = width;
                    c.Header.Caption = caption;
                    c.Header.VisiblePosition = position;
                    c.SortIndicator = sort;
                };
            }
            return () =>
            {
                _applying = true;
                try
                {
                    Clear();
                    foreach (UltraGridColumn column in _made.Where(c => settings.ContainsKey(c.Key)))
                    {
                        Add(column);
                        settings[column.Key](column);
                    }
                }
                finally { _applying = false; }
            };
        }
    }

    public partial class UltraGridColumn
    {
        internal XElement Made { get; set; }
    }
}
