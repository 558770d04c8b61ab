/*
 * Tests that flow, grid and page containers place their child controls at the expected pixel
 * bounds, and that hosts and grids reject misuse. Each test builds a container from fixed-size
 * boxes and shows it in a form or panel of known client size. It then forces a layout and pumps
 * the message loop so the deferred pass runs before any bounds are checked. The numbers in each
 * assert follow from the box sizes, proportions, spacers, gaps and paddings; the comments on each
 * test trace them.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Annotations;
using App.Controls2;
using Xunit;

// Mono's WinForms is not safe with windows created on several threads at once, and test classes
// run in parallel by default; run the tests one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Security.Tests
{
    public class LayoutTests
    {
        // Lays the host out, then lets the debounced pass that a resize queues run.
        private static void Lay(Control host)
        {
            // Passing "Size" as the affected property runs the layout that a resize would, and
            // that layout queues a further debounced pass.
            host.PerformLayout(host, "Size");
            // Ten rounds of DoEvents with 10 ms sleeps give queued messages and timers about 100
            // ms to run. A debounce longer than that would leave the bounds stale when the asserts
            // read them.
            for (int i = 0; i < 10; i++)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(10);
            }
        }

        /// <summary>
        /// An empty margin keeps the arithmetic exact: a box takes exactly its width on a line,
        /// with no gaps added.
        /// </summary>
        private static Control Box(int w, int h) => new Control { Size = new Size(w, h), Margin = Padding.Empty };

        private static Form Shown(LayoutContainer page, int w, int h)
        {
            // The form's client size is the space the container is laid out in.
            var form = new PageForm(page) { ClientSize = new Size(w, h) };
            form.Show();
            Lay(form);
            return form;
        }

        [Fact]
        public void FlowSharesSpaceByProportionAfterFixedItemsAndSpacers()
        {
            // Of 350 pixels, 40 go to the fixed box a and 10 to the spacer. The remaining 300 are
            // split 1:2, so b gets 100 at x 50 and c gets 200 at x 150.
            var flow = new FlowLayout(LayoutDirection.Horizontal);
            Control a = Box(40, 20), b = Box(10, 20), c = Box(10, 20);
            flow.AddControl(a, 0, LabelAlignment.CenterVertical);
            flow.AddPrimarySpacer(10);
            flow.AddControl(b, 1);
            flow.AddControl(c, 2);
            using var form = Shown(flow, 350, 100);
            // Box a keeps its own 20-pixel height and is centred vertically: (100 - 20) / 2 = 40.
            // The proportional items fill the full height.
            Assert.Equal(new Rectangle(0, 40, 40, 20), a.Bounds);
            Assert.Equal(new Rectangle(50, 0, 100, 100), b.Bounds);
            Assert.Equal(new Rectangle(150, 0, 200, 100), c.Bounds);
        }

        [Fact]
        public void OverfullLineServesFixedItemsFirstAndAMaximumCapsAShare()
        {
            var flow = new FlowLayout(LayoutDirection.Horizontal);
            Control p = Box(30, 20), a = Box(200, 20), b = Box(200, 20);
            // The line is 250 wide. Fixed box a is served first and takes its full 200, b gets the
            // remaining 50, and the proportional p is left with 0.
            flow.AddControl(p, 1);
            flow.AddControl(a, 0);
            flow.AddControl(b, 0);
            using (Shown(flow, 250, 30))
                Assert.Equal((0, 200, 50), (p.Width, a.Width, b.Width));

            var capped = new FlowLayout(LayoutDirection.Horizontal);
            Control m = Box(10, 20), n = Box(10, 20);
            // With equal proportions, m would get 150 but is capped at its maximum width of 50.
            // The rest, 300 - 50 = 250, goes to n.
            m.MaximumSize = new Size(50, 100);
            capped.AddControl(m, 1);
            capped.AddControl(n, 1);
            using (Shown(capped, 300, 30))
                Assert.Equal((50, 250), (m.Width, n.Width));
        }

        [Fact]
        public void ShapedItemKeepsItsAspectRatioCentredInItsCell()
        {
            var flow = new FlowLayout(LayoutDirection.Horizontal);
            var pic = Box(20, 10);
            // At a 2:1 aspect ratio in a 300x100 cell, the height of 100 limits the width to 200.
            // Centred horizontally, the picture sits at (300 - 200) / 2 = 50.
            flow.AddControl(pic, 1, LabelAlignment.Shaped | LabelAlignment.CenterHorizontal).SetAspectRatio(2, 1);
            using var form = Shown(flow, 300, 100);
            Assert.Equal(new Rectangle(50, 0, 200, 100), pic.Bounds);
        }

        [Fact]
        public void GridInPagePanelPlacesItemsRowMajorInEqualCellsByAlignment()
        {
            // The panel is 210x110 with 10-pixel gaps, so each cell is (210 - 10) / 2 = 100 wide
            // and (110 - 10) / 2 = 50 tall. Cells are filled row by row: a at (0,0), b at (110,0),
            // c at (0,60), d at (110,60).
            var grid = new GridLayout(2, 2, 10, 10);
            Control a = Box(20, 10), b = Box(20, 10), c = Box(20, 10), d = Box(20, 10);
            grid.AddControl(a, 0, LabelAlignment.Fill);
            grid.AddControl(b, 0, LabelAlignment.Right | LabelAlignment.Bottom);
            grid.AddControl(c, 0, LabelAlignment.Center);
            grid.AddControl(d, 0, LabelAlignment.Expand);
            var panel = new PagePanel(grid) { Size = new Size(210, 110) };
            using var form = new Form { ClientSize = new Size(300, 200) };
            form.Controls.Add(panel);
            form.Show();
            Lay(panel);
            Assert.Equal(new Rectangle(0, 0, 100, 50), a.Bounds);
            // Box b is aligned bottom-right in its cell: x = 110 + 100 - 20 = 190 and y = 50 - 10
            // = 40. Box c is centred in its cell: x = (100 - 20) / 2 = 40 and y = 60 + (50 - 10) /
            // 2 = 80.
            Assert.Equal(new Rectangle(190, 40, 20, 10), b.Bounds);
            Assert.Equal(new Rectangle(40, 80, 20, 10), c.Bounds);
            // Both Fill and Expand stretch a box to its whole 100x50 cell.
            Assert.Equal(new Rectangle(110, 60, 100, 50), d.Bounds);
        }

        [Fact]
        public void GroupBoxPadsItsWrappedPageAndTabPageFillsWithItsPage()
        {
            // The group box's page is inset 10 on the left and right and 30 at the top. The tab
            // page's page starts at its origin with no inset.
            var box = new PageGroupBox(LayoutDirection.Vertical) { Size = new Size(200, 100) };
            var tab = new PageTab(LayoutDirection.Vertical);
            Control inBox = Box(20, 20), inTab = Box(20, 20);
            box.GetPage().AddControl(inBox);
            tab.GetPage().AddControl(inTab, 0);
            var tabs = new TabControl { Bounds = new Rectangle(0, 100, 300, 200) };
            tabs.TabPages.Add(tab);
            using var form = new Form { ClientSize = new Size(300, 300) };
            form.Controls.AddRange(new Control[] { box, tabs });
            form.Show();
            Lay(box);
            Lay(tab);
            Assert.Equal(new Rectangle(10, 30, box.ClientSize.Width - 20, box.ClientSize.Height - 30), inBox.Bounds);
            // With proportion 0 in a vertical page, the tab's box spans the full width and keeps
            // its own height of 20.
            Assert.Equal(new Rectangle(0, 0, tab.ClientSize.Width, 20), inTab.Bounds);
        }

        [Fact]
        public void HostBindsOnceAndGridRejectsBadCounts()
        {
            var flow = new FlowLayout();
            using Panel p1 = new Panel(), p2 = new Panel();
            // Setting the same host again is accepted. Only a different host throws.
            flow.Host = p1;
            flow.Host = p1;
            Assert.Throws<InvalidOperationException>(() => flow.Host = p2);
            // A 1x2 grid has exactly two cells, so a third item throws.
            var grid = new GridLayout(1, 2, 0, 0);
            grid.AddControl(Box(1, 1));
            grid.AddControl(Box(1, 1));
            Assert.Throws<InvalidOperationException>(() => grid.AddControl(Box(1, 1)));
            Assert.Throws<ArgumentOutOfRangeException>(() => new GridLayout(-1, 2, 0, 0));
            // A grid with zero counts accepts items, but measuring it throws.
            var open = new GridLayout(0, 0, 0, 0);
            open.AddControl(Box(1, 1));
            Assert.Throws<InvalidOperationException>(() => open.Measure());
        }
    }
}
