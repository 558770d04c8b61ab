using System;
using System.Drawing;
using System.Windows.Forms;
using Annotations;
using App.Controls2;
using Xunit;

namespace Security.Tests
{
    public class LayoutTests
    {
        // Mono's PerformLayout hands the engine a LayoutEventArgs whose AffectedControl is null,
        // so the host's layout pass is delivered here as Windows delivers it: the host itself.
        private static void Lay(Control host) => host.LayoutEngine.Layout(host, new LayoutEventArgs(host, "Size"));

        private static Control Box(int w, int h) => new Control { Size = new Size(w, h), Margin = Padding.Empty };

        [Fact]
        public void FlowInPageFormSharesSpaceByProportionAfterFixedItemsAndSpacers()
        {
            var flow = new FlowLayout(AppResources.Horizontal);
            Control a = Box(40, 20), b = Box(10, 20), c = Box(10, 20);
            flow.AddControl(a, 0, LabelAlignment.CenterVertical);
            flow.AddPrimarySpacer(10);
            flow.AddControl(b, 1);
            flow.AddControl(c, 2);
            using var form = new PageForm(flow) { ClientSize = new Size(350, 100) };
            form.Show();
            Lay(form);
            Assert.Equal(new Rectangle(0, 40, 40, 20), a.Bounds);
            Assert.Equal(new Rectangle(50, 0, 100, 100), b.Bounds);
            Assert.Equal(new Rectangle(150, 0, 200, 100), c.Bounds);
        }

        [Fact]
        public void OverfullLineServesFixedItemsFirstAndMaximumSizeCapsAShare()
        {
            var flow = new FlowLayout(AppResources.Horizontal);
            Control a = Box(200, 20), b = Box(200, 20), p = Box(30, 20);
            flow.AddControl(p, 1);
            flow.AddControl(a, 0);
            flow.AddControl(b, 0);
            using var form = new PageForm(flow) { ClientSize = new Size(250, 30) };
            form.Show();
            Lay(form);
            Assert.Equal(200, a.Width);
            Assert.Equal(50, b.Width);
            Assert.Equal(0, p.Width);

            var capped = new FlowLayout(AppResources.Horizontal);
            Control m = Box(10, 20), n = Box(10, 20);
            m.MaximumSize = new Size(50, 100);
            capped.AddControl(m, 1);
            capped.AddControl(n, 1);
            using var form2 = new PageForm(capped) { ClientSize = new Size(300, 30) };
            form2.Show();
            Lay(form2);
            Assert.Equal(new Rectangle(0, 0, 50, 30), m.Bounds);
            Assert.Equal(new Rectangle(50, 0, 250, 30), n.Bounds);
        }

        [Fact]
        public void ShapedItemKeepsItsAspectRatioAndCentresInTheCell()
        {
            var flow = new FlowLayout(AppResources.Horizontal);
            var pic = Box(20, 10);
            flow.AddControl(pic, 1, LabelAlignment.Shaped | LabelAlignment.CenterHorizontal).SetAspectRatio(2, 1);
            using var form = new PageForm(flow) { ClientSize = new Size(300, 100) };
            form.Show();
            Lay(form);
            Assert.Equal(new Rectangle(50, 0, 200, 100), pic.Bounds);
        }

        [Fact]
        public void GridInPagePanelPlacesItemsRowMajorInEqualCells()
        {
            var grid = new GridLayout(2, 2, 10, 10);
            Control a = Box(20, 10), b = Box(20, 10), c = Box(20, 10), d = Box(20, 10);
            grid.AddControl(a, 0, LabelAlignment.Fill);
            grid.AddControl(b, 0, LabelAlignment.Right | LabelAlignment.Bottom);
            grid.AddControl(c, 0, LabelAlignment.Center);
            grid.AddControl(d, 0, LabelAlignment.Expand);
            var panel = new PagePanel(grid) { Size = new Size(210, 110), BorderStyle = BorderStyle.None };
            using var form = new Form { ClientSize = new Size(300, 200) };
            form.Controls.Add(panel);
            form.Show();
            Lay(panel);
            Assert.Equal(new Rectangle(0, 0, 100, 50), a.Bounds);
            Assert.Equal(new Rectangle(190, 40, 20, 10), b.Bounds);
            Assert.Equal(new Rectangle(40, 80, 20, 10), c.Bounds);
            Assert.Equal(new Rectangle(110, 60, 100, 50), d.Bounds);
        }

        [Fact]
        public void GroupBoxAndTabPageHostTheirPages()
        {
            var box = new PageGroupBox(AppResources.Vertical);
            var inBox = Box(20, 20);
            box.GetPage().AddControl(inBox);
            box.Size = new Size(200, 100);
            var tab = new PageTab(AppResources.Vertical);
            var inTab = Box(20, 20);
            tab.GetPage().AddControl(inTab, 0);
            var tabs = new TabControl { Dock = DockStyle.Fill };
            tabs.TabPages.Add(tab);
            var holder = new Panel { Dock = DockStyle.Fill };
            holder.Controls.Add(tabs);
            using var form = new Form { ClientSize = new Size(300, 300) };
            form.Controls.Add(box);
            box.Location = new Point(0, 0);
            form.Controls.Add(holder);
            form.Show();
            Lay(box);
            Lay(tab);
            // A wrapped page without padding gets 10, 30, 10, 0 inside the group box.
            Assert.Equal(new Padding(10, 30, 10, 0), box.GetPage().Padding);
            Assert.Equal(new Rectangle(10, 30, box.ClientSize.Width - 20, box.ClientSize.Height - 30), inBox.Bounds);
            Assert.Equal(new Rectangle(0, 0, tab.ClientSize.Width, 20), inTab.Bounds);
        }

        [Fact]
        public void StretchRaisesTheHostMinimumToTheMeasuredSize()
        {
            var flow = new FlowLayout(AppResources.Horizontal) { Stretch = AppResources.Horizontal };
            flow.AddControl(Box(40, 20), 0);
            flow.AddControl(Box(30, 25), 0);
            var panel = new PagePanel(flow) { Size = new Size(200, 100) };
            using var form = new Form { ClientSize = new Size(300, 200) };
            form.Controls.Add(panel);
            form.Show();
            Lay(panel);
            Assert.Equal(new Size(70, 0), panel.MinimumSize);
        }

        [Fact]
        public void HostBindsOnceAndFixedGridRejectsAnExtraItem()
        {
            var flow = new FlowLayout();
            using var p1 = new Panel();
            using var p2 = new Panel();
            flow.Host = p1;
            flow.Host = p1;
            Assert.Throws<InvalidOperationException>(() => flow.Host = p2);

            var grid = new GridLayout(1, 2, 0, 0);
            grid.AddControl(Box(1, 1));
            grid.AddControl(Box(1, 1));
            Assert.Throws<InvalidOperationException>(() => grid.AddControl(Box(1, 1)));
            Assert.Throws<ArgumentOutOfRangeException>(() => new GridLayout(-1, 2, 0, 0));
            var open = new GridLayout(0, 0, 0, 0);
            open.AddControl(Box(1, 1));
            Assert.Throws<InvalidOperationException>(() => open.Measure());
        }
    }
}
