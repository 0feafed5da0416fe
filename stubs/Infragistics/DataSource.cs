// Stand-in for Infragistics' data source component (Infragistics.Win.UltraWinDataSource): a band of
// typed columns, a row count and the event that asks for a cell's data; only the members CalriTia uses.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;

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

    public class UltraDataSource : Component
    {
        public UltraDataSource() { }
        public UltraDataSource(IContainer container) : this() { container.Add(this); }

        public event CellDataRequestedEventHandler CellDataRequested;

        public UltraDataBand Band { get; } = new UltraDataBand();
        public UltraDataRowsCollection Rows { get; } = new UltraDataRowsCollection();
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
        public int Index { get; internal set; }
    }

    public class UltraDataRowsCollection : Collection<UltraDataRow>
    {
        // Grows or shrinks the collection at its end to the given number of rows.
        public void SetCount(int count)
        {
            while (Count > count) RemoveAt(Count - 1);
            while (Count < count) Add(new UltraDataRow { Index = Count });
        }
    }
}
