/*
 * Feeds a grid on demand: setting Queries clears the rows and sets their count to the query total,
 * and each cell request loads that row's object by index and caches it in Dict. GetDataByColumnKey
 * turns an object into a cell value and returns null here, so values come from a subclass
 * override. Queries must be set before any cell is requested, as the cache exists only after that.
 */
using Infragistics.Win.UltraWinDataSource;
using System.Windows.Forms;
using System.Reflection;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace CalriTia
{
    public class OnDemandDataSource<T> : UltraDataSource where T : class
    {

        Dictionary<int, T> _dict;

        public Dictionary<int, T> Dict
        {
            get { return _dict; }
        }

        MultipleQuery<T> _queries;
        public MultipleQuery<T> Queries
        {
            get { return _queries; }
            set
            {
                _queries = value;
                if (_queries != null)
                    ResetQuery();
            }
        }

        public OnDemandDataSource() : base()
        {
            Init();
        }

        public OnDemandDataSource(IContainer container)
            : base(container)
        {
            Init();
        }

        void Init()
        {
            BuildColumns();
            CellDataRequested += OnDemandDataSource_CellDataRequested;
        }

        void ResetQuery()
        {
            _dict = new Dictionary<int, T>();


            Rows.Clear();
            // Only the row count is set; cell values arrive through CellDataRequested.
            Rows.SetCount(_queries.Total);
        }

        void OnDemandDataSource_CellDataRequested(object sender, CellDataRequestedEventArgs e)
        {
            int index = e.Row.Index;
            T obj = default(T);
            if (_dict.ContainsKey(index))
            {
                obj = _dict[index];
            }
            else
            {
                obj = _queries[index];
                // A null result is not cached, so the row is queried again on its next request and
                // the cell gets no data.
                if (obj != null)
                    _dict.Add(index, obj);
            }
            if (obj != null)
                e.Data = GetDataByColumnKey(obj, e.Column.Key);
            e.CacheData = true;
        }

        protected virtual void BuildColumns()
        {
            // Columns are rebuilt from T's public properties only at design time; at run time the
            // band keeps its existing columns.
            if (DesignMode || Application.ExecutablePath.EndsWith("devenv.exe"))
            {
                PropertyInfo[] infos = typeof(T).GetProperties();
                var band = this.Band;
                band.Columns.Clear();
                foreach (var info in infos)
                    band.Columns.Add(info.Name, info.PropertyType);
            }
        }

        public virtual object GetDataByColumnKey(T obj, string key)
        {
            return null;
        }

        public void LoadAll()
        {
            // Returns early when every row is cached already.
            if (_dict.Count == _queries.Total)
                return;

            for (int i = 0; i < _queries.QueryList.Count; i++)
            {
                SubQuery<T> q = _queries.QueryList[i];
                List<T> l = q.Query.ToList();

                for (int j = 0; j < l.Count; j++)
                {
                    // A subquery covers rows from its Start on, so its j-th item is row Start + j;
                    // rows already cached keep their objects.
                    int index = q.Start + j;
                    if (!_dict.ContainsKey(index))
                        _dict.Add(index, l[j]);
                }
            }
        }
    }
}
