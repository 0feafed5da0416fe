// Stand-in for Infragistics' data source component (Infragistics.Win.UltraWinDataSource): a band of
// typed columns and a row count, bindable as a list whose cells ask for their data through
// CellDataRequested when first read; only the members CalriTia uses.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace Infragistics.Win.UltraWinDataSource
{
    public delegate void CellDataRequestedEventHandler(object sender, CellDataRequestedEventArgs e);

    public class CellDataRequestedEventArgs : EventArgs
    {
        public CellDataRequestedEventArgs(UltraDataRow row, UltraDataColumn column)
        {
            Row = row;
            Column = column;
        }

        public UltraDataRow Row { get; }
        public UltraDataColumn Column { get; }
        public object Data { get; set; }
        public bool CacheData { get; set; }
    }

    // Bound, it gives its rows as the list and its band's columns as their properties.
    public class UltraDataSource : Component, IListSource
    {
        public UltraDataSource() { Rows = new UltraDataRowsCollection(this); }
        public UltraDataSource(IContainer container) : this() { container.Add(this); }

        public event CellDataRequestedEventHandler CellDataRequested;

        public UltraDataBand Band { get; } = new UltraDataBand();
        public UltraDataRowsCollection Rows { get; }

        bool IListSource.ContainsListCollection => false;
        IList IListSource.GetList() => Rows;

        // A cell's data: the kept value, else what the handler gives (kept when it sets CacheData).
        internal object GetCellData(UltraDataRow row, string key)
        {
            if (row.Data.TryGetValue(key, out object data)) return data;
            CellDataRequestedEventArgs e = new CellDataRequestedEventArgs(row, Band.Columns[key]);
            CellDataRequested?.Invoke(this, e);
            if (e.CacheData) row.Data[key] = e.Data;
            return e.Data;
        }
    }

    public class UltraDataBand
    {
        public UltraDataColumnsCollection Columns { get; } = new UltraDataColumnsCollection();
    }

    public class UltraDataColumn
    {
        internal UltraDataColumn(string key, Type dataType)
        {
            Key = key;
            DataType = dataType;
        }

        public string Key { get; }
        public Type DataType { get; }
    }

    public class UltraDataColumnsCollection : KeyedCollection<string, UltraDataColumn>
    {
        protected override string GetKeyForItem(UltraDataColumn column) => column.Key;

        public UltraDataColumn Add(string key, Type dataType)
        {
            UltraDataColumn column = new UltraDataColumn(key, dataType);
            Add(column);
            return column;
        }
    }

    public class UltraDataRow
    {
        internal UltraDataRow(int index) { Index = index; }

        public int Index { get; }
        internal Dictionary<string, object> Data { get; } = new Dictionary<string, object>();
    }

    // Tells a bound grid of each change; the row's cells are the band's columns.
    public class UltraDataRowsCollection : BindingList<UltraDataRow>, ITypedList
    {
        readonly UltraDataSource _source;

        internal UltraDataRowsCollection(UltraDataSource source) { _source = source; }

        // Grows or shrinks the collection at its end to the given number of rows, then tells it once.
        public void SetCount(int count)
        {
            RaiseListChangedEvents = false;
            while (Count > count) RemoveAt(Count - 1);
            while (Count < count) Add(new UltraDataRow(Count));
            RaiseListChangedEvents = true;
            ResetBindings();
        }

        string ITypedList.GetListName(PropertyDescriptor[] listAccessors) => "";

        PropertyDescriptorCollection ITypedList.GetItemProperties(PropertyDescriptor[] listAccessors) =>
            new PropertyDescriptorCollection(_source.Band.Columns.Select(c => (PropertyDescriptor)new CellDescriptor(_source, c)).ToArray());

        sealed class CellDescriptor : PropertyDescriptor
        {
            readonly UltraDataSource _source;
            readonly Type _type;

            internal CellDescriptor(UltraDataSource source, UltraDataColumn column) : base(column.Key, null)
            {
                _source = source;
                _type = column.DataType;
            }

            public override Type ComponentType => typeof(UltraDataRow);
            public override Type PropertyType => _type;
            public override bool IsReadOnly => false;
            public override object GetValue(object component) => _source.GetCellData((UltraDataRow)component, Name);
            public override void SetValue(object component, object value) => ((UltraDataRow)component).Data[Name] = value;
            public override bool CanResetValue(object component) => false;
            public override void ResetValue(object component) { }
            public override bool ShouldSerializeValue(object component) => false;
        }
    }
}
