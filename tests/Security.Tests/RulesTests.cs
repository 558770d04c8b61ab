/*
 * Each test builds one helper from Utilities or App.Controls2 directly and checks one edge case
 * with literal inputs, covering searching, slicing, grouping, list binding, change tracking, flag
 * masks, layout and link labels. No test shares state with another. The flag-list, layout and
 * link-label tests build real controls, and the first two show a form so layout runs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Annotations;
using App.Controls2;
using Utilities;
using Xunit;

namespace Security.Tests
{
    /// <summary>The rules the shell's lists, searches and layouts rest on, each where a fault was found.</summary>
    public class RulesTests
    {
        [Fact]
        public void PatternSearchFindsAMatchEndingAtTheBuffersLastByte()
        {
            // "AB" is found at index 1 in "XAB", so a match that ends on the buffer's last byte
            // still counts.
            Assert.Equal(1, new PatternSearcher(new byte[] { 0x41, 0x42 }, false).Search(new byte[] { 0x58, 0x41, 0x42 }));
            Assert.Equal(1, new PatternSearcher(new byte[] { 0x42 }, false).Search(new byte[] { 0x41, 0x42 }));
        }

        [Fact]
        public void SegmentSliceCountsFromTheSegmentsOwnStart()
        {
            var segment = new ArraySegment<int>(new[] { 0, 1, 2, 3, 4, 5 }, 2, 4);
            // The segment holds 2,3,4,5; Slice(1,3) counts from the segment's start and stops
            // before index 3, giving 3,4.
            Assert.Equal(new[] { 3, 4 }, CollectionExtensions.Slice(segment, 1, 3));
        }

        [Fact]
        public void GalleryGroupsHoldTheirOwnItemsAndLookupByHandle()
        {
            var gallery = new ItemGallery();
            // Each group lists (handle, name) pairs, and lookup works across groups by handle.
            gallery.SetGroups(new[] { ("A", new[] { (1, "a1"), (2, "a2") }), ("B", new[] { (3, "b1") }) });
            var groups = gallery.EnumerateGroups().Select(g => (g.Item1, string.Join(",", g.Item2.Select(i => i.GetName())))).ToArray();
            Assert.Equal(new[] { ("A", "a1,a2"), ("B", "b1") }, groups);
            Assert.Equal("b1", gallery.GetItemNameByHandle((IntPtr)3));
            // An unknown handle gives null.
            Assert.Null(gallery.GetItemNameByHandle((IntPtr)9));
        }

        [Fact]
        public void FilteredListSortsAndKeepsItemChangeEventsAfterARebuild()
        {
            var a = new AppSettings();
            var b = new AppSettings();
            b.SetLanguage("a");
            var list = new FilterableBindingList<AppSettings>();
            list.ReloadSource(new[] { a, b });
            var changes = new List<ListChangedType>();
            list.ListChanged += (s, e) => changes.Add(e.ListChangedType);
            a.SetLanguage("z");
            // After ReloadSource, a property change on a source item still reaches the list as
            // ItemChanged.
            Assert.Contains(ListChangedType.ItemChanged, changes);

            var rows = new FilterableBindingList<string>(new[] { "b", "c", "a" });
            var length = TypeDescriptor.GetProperties(typeof(string))["Length"];
            ((IBindingList)rows).ApplySort(length, ListSortDirection.Descending);
            rows.Add("dd");
            // Add appends to the end even though "dd" is longer than the others.
            Assert.Equal("dd", rows.Last());
            rows.ReloadItems();
            // ReloadItems keeps the order the items were added in, with dd last.
            Assert.Equal(new[] { "b", "c", "a", "dd" }, rows);
        }

        [Fact]
        public void DataModelSkipsAnEqualBoxedValue()
        {
            var model = new DataModel();
            int raised = 0;
            model.AddChangeHandler(p => raised++);
            model.SetValue("k", 5);
            model.ClearDirty();
            // The second 5 is a new box but an equal value, so no handler runs and the model stays
            // clean.
            model.SetValue("k", 5);
            Assert.Equal(1, raised);
            Assert.False(model.GetIsDirty());
        }

        [Fact]
        public void FlagListNumbersItemsPastBit31()
        {
            using var form = new Form();
            var list = new FlagCheckedListBox<long>(Enumerable.Range(0, 33).Select(i => "f" + i).ToArray());
            form.Controls.Add(list);
            form.Show();
            // Item 31 is 2^31 as a positive long, not a sign-extended int.
            Assert.Equal(1L << 31, list.GetValueAt(31));
            list.SetMask(1L << 32);
            // A bit above 31 round-trips through SetMask and GetMask.
            Assert.Equal(1L << 32, list.GetMask());
        }

        [Fact]
        public void LayoutRulesForMirroringZeroMaximumAndGridMeasure()
        {
            var outer = new FlowLayout(LayoutDirection.Vertical);
            var inner = new FlowLayout(LayoutDirection.Horizontal) { Padding = new Padding(30, 0, 0, 0) };
            var extent = new Size(1, 2);
            // On a vertical layout the primary extent is the height: (1,2) becomes (1,5).
            outer.SetPrimaryExtent(ref extent, 5);
            Assert.Equal(new Size(1, 5), extent);
            var mirrored = new Control { Size = new Size(40, 20), Margin = Padding.Empty };
            inner.AddControl(mirrored, 0);
            outer.AddContainer(inner, 1);
            using (var form = new PageForm(outer) { ClientSize = new Size(300, 50), RightToLeft = RightToLeft.Yes })
            {
                form.Show();
                form.PerformLayout(form, "Size");
                // In right-to-left layout the 40-wide control ends at the right edge: 300 − 40 =
                // 260.
                Assert.Equal(260, mirrored.Left);
            }

            var row = new FlowLayout(LayoutDirection.Horizontal);
            // In WinForms a zero maximum height means no limit, so only the width is capped.
            Control m = new Control { Size = new Size(10, 10), Margin = Padding.Empty, MaximumSize = new Size(50, 0) };
            row.AddControl(m, 1);
            row.AddControl(new Control { Size = new Size(10, 10) }, 1);
            using (var form = new PageForm(row) { ClientSize = new Size(300, 30) })
            {
                form.Show();
                form.PerformLayout(form, "Size");
                // The control is capped at 50 wide but still fills the full 30-pixel height.
                Assert.Equal(new Rectangle(0, 0, 50, 30), m.Bounds);
            }

            var grid = new App.Controls2.GridLayout(1, 2, 0, 0);
            for (int i = 0; i < 2; i++)
                grid.AddControl(new Control { Size = new Size(40, 20), Margin = Padding.Empty }, 0, LabelAlignment.Shaped | LabelAlignment.Expand).SetAspectRatio(2, 1);
            // Measure gives 80×20 for two 40×20 controls held to a 2:1 ratio.
            Assert.Equal(new Size(80, 20), grid.Measure());
        }

        [Fact]
        public void LinkLabelKeepsLinksAlignedOnEveryLine()
        {
            using var label = LinkLabelBuilder.BuildFromItems(new[] { new LinkEntry("Docs", "http://a"), new LinkEntry("Home", "http://b") });
            // The second link starts where "Home" appears in the built text.
            Assert.Equal(label.Text.IndexOf("Home"), label.Links[1].Start);
        }
    }
}
