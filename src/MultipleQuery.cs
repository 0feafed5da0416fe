/*
 * Presents several sequences as one indexed sequence. The constructor counts each source once,
 * drops empty ones and gives each a contiguous range of global indexes. The indexer finds the
 * range that holds an index and skips into that source. For example, counts 3, 0 and 2 give ranges
 * 0–2 and 3–4 and a Total of 5. Index 4 then reads element 1 of the third source.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CalriTia
{
    public class SubQuery<T> where T: class
    {
        public int Start { get; set; }
        public int End { get; set; }
        public IEnumerable<T> Query { get; set; }
    }

    public class MultipleQuery<T> where T: class
    {
        List<SubQuery<T>> _queryList;
        int _total;

        public List<SubQuery<T>> QueryList { get { return _queryList; } }

        public MultipleQuery(List<IEnumerable<T>> queries)
        {
            _queryList = new List<SubQuery<T>>();
            _total = 0;
            foreach (var q in queries)
            {
                int count = 0;
                if (q is IQueryable<T>)
                    count = (q as IQueryable<T>).Count();
                else
                    count = q.Count();
                if (count != 0)
                {
                    SubQuery<T> sq = new SubQuery<T>();
                    sq.Query = q;
                    sq.Start = _total;
                    _total += count;
                    sq.End = _total - 1;
                    _queryList.Add(sq);
                }
            }
        }

        public int Total { get { return _total; } }

        /// <summary>
        /// Each access runs the source again with Skip and Take through Queryable or Enumerable; an
        /// index outside every range returns null. The ranges come from the counts taken at
        /// construction.
        /// </summary>
        public T this[int index]
        {
            get
            {
                SubQuery<T> subQ = _queryList.Where(q => q.Start <= index && q.End >= index).FirstOrDefault();
                if (subQ != null)
                {
                    if (subQ.Query is IQueryable<T>)
                        return (subQ.Query as IQueryable<T>).Skip(index - subQ.Start).Take(1).First();
                    else
                        return subQ.Query.Skip(index - subQ.Start).Take(1).First();
                }
                return null;
            }
        }
    }
}
