/*
 * Tests a virtual data source that spreads its rows across several queries and builds row objects
 * only when the grid reads a cell. A small subclass defines two columns and records every
 * name-and-key lookup, so the tests can count fetches, and Dict is read as the per-row cache keyed
 * by overall row index. The tests check totals and index ranges across empty and non-empty
 * queries, expect only drawn rows to be built, and expect LoadAll to fill the rest of the cache
 * without enumerating again.
 */
using System.Collections.Generic;
using System.Linq;
using Infragistics.Win.UltraWinGrid;
using Xunit;

namespace CalriTia.Tests
{
    public class OnDemandTests
    {
        public class Item
        {
            public string Name { get; set; }
        }

        class Items : OnDemandDataSource<Item>
        {
            public List<string> Asked = new List<string>();

            protected override void BuildColumns()
            {
                // The grid is expected to show these columns in this order.
                Band.Columns.Add("Name", typeof(string));
                Band.Columns.Add("Length", typeof(int));
            }

            public override object GetDataByColumnKey(Item obj, string key)
            {
                Asked.Add(obj.Name + "." + key);
                // Length is the name's length, e.g. "c1" gives 2.
                return key == "Name" ? (object)obj.Name : obj.Name.Length;
            }
        }

        static List<Item> Make(string prefix, int count) => Enumerable.Range(0, count).Select(i => new Item { Name = prefix + i }).ToList();

        static MultipleQuery<Item> Queries(params IEnumerable<Item>[] queries) => new MultipleQuery<Item>(queries.ToList());

        [Fact]
        public void GridShowsEveryQueryAndFetchesTheDrawnRowsOnce()
        {
            // The row counts are 3 + 0 + 40 + 2 = 45: indexes 0-2 come from a, 3-42 from b and
            // 43-44 from c.
            Items items = new Items { Queries = Queries(Make("a", 3), new List<Item>().AsQueryable(), Make("b", 40).AsQueryable(), Make("c", 2)) };
            UltraGrid grid = new UltraGrid { DataSource = items };
            Ui.Show(grid, form =>
            {
                Assert.Equal(45, grid.Rows.Count);
                Assert.Equal(new[] { "Name", "Length" }, grid.DisplayLayout.Bands[0].Columns.Select(c => c.Key));
                int drawn = grid.ActiveRowScrollRegion.VisibleRows.Count;
                Assert.InRange(drawn, 5, 44);
                // The cache holds exactly the visible rows, so undrawn rows have not been built.
                Assert.Equal(drawn, items.Dict.Count);
                Assert.Equal(new[] { "a2", "b0", "b39", "c0", "c1" }, new[] { 2, 3, 42, 43, 44 }.Select(i => grid.Rows[i].Cells["Name"].Value));
                Assert.Equal(2, grid.Rows[44].Cells["Length"].Value);
                int asked = items.Asked.Count;
                Assert.Equal("b0", grid.Rows[3].Cells["Name"].Value);
                // Reading a drawn cell again adds no lookup.
                Assert.Equal(asked, items.Asked.Count);
                items.LoadAll();
                Assert.Equal(Enumerable.Range(0, 45), items.Dict.Keys.OrderBy(i => i));
                // Assigning new queries is expected to rebind the grid to the new two rows.
                items.Queries = Queries(Make("d", 2));
                Assert.Equal(2, grid.Rows.Count);
                Assert.Equal("d1", grid.Rows[1].Cells["Name"].Value);
            });
        }

        [Fact]
        public void RangesSkipEmptyQueriesAndGiveNullOutsideThem()
        {
            List<Item> a = Make("a", 2), b = Make("b", 3);
            MultipleQuery<Item> q = Queries(new List<Item>(), a, Enumerable.Empty<Item>().AsQueryable(), b.AsQueryable());
            Assert.Equal(5, q.Total);
            // The empty list and the empty queryable yield no range, leaving 0-1 for a and 2-4 for
            // b.
            Assert.Equal(new[] { "0-1", "2-4" }, q.QueryList.Select(s => s.Start + "-" + s.End));
            Assert.Equal(new[] { a[0], a[1], b[0], b[2] }, new[] { 0, 1, 2, 4 }.Select(i => q[i]));
            // Any index outside 0 to Total - 1, including int.MinValue, gives null rather than
            // throwing.
            Assert.All(new[] { -1, int.MinValue, 5, 100 }, i => Assert.Null(q[i]));
            Assert.Null(Queries(new List<Item>())[0]);
        }

        [Fact]
        public void CacheKeepsEachObjectAndLoadAllAsksOnlyForTheRest()
        {
            int made = 0;
            // A lazy sequence, so made counts the items created each time it is enumerated.
            IEnumerable<Item> fresh = Enumerable.Range(0, 4).Select(i => { made++; return new Item { Name = "f" + i }; });
            Items items = new Items { Queries = Queries(Make("a", 2), fresh) };
            UltraGrid grid = new UltraGrid { DataSource = items };
            // Binding alone fetches no values.
            Assert.Empty(items.Asked);
            // Index 3 minus the two rows of a is position 1 in fresh, so the name is "f1".
            Assert.Equal("f1", grid.Rows[3].Cells["Name"].Value);
            Assert.Equal(2, grid.Rows[3].Cells["Length"].Value);
            Item cached = items.Dict[3];
            Assert.Equal(new[] { "f1.Name", "f1.Length" }, items.Asked);
            items.LoadAll();
            // LoadAll keeps the object already cached at index 3.
            Assert.Same(cached, items.Dict[3]);
            Assert.Equal(new[] { "a0", "a1", "f0", "f1", "f2", "f3" }, Enumerable.Range(0, 6).Select(i => items.Dict[i].Name));
            made = 0;
            items.LoadAll();
            // With every index cached, a second LoadAll creates nothing, and neither does the
            // later cell read.
            Assert.Equal(0, made);
            Assert.Equal("f2", grid.Rows[4].Cells["Name"].Value);
            Assert.Equal(0, made);
        }
    }
}
