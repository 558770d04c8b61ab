using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using App.Controls2;
using Xunit;

namespace Security.Tests
{
    public class PropertyGridTests
    {
        [Flags]
        public enum Status { None = 0, [Description("Poisoned")] Poison = 1, [Description("Bleeding")] Bleed = 2, Slow = 4 }

        public static class Names
        {
            public static string GetString(string name) => "Shown " + name;
        }

        public class Player
        {
            [Choices("Low", "High"), TypeConverter(typeof(ChoicesConverter))]
            public int Quality { get; set; }

            [TypeConverter(typeof(ChoicesConverter))]
            public int Unlisted { get; set; }

            [TypeConverter(typeof(DescriptionEnumConverter))]
            public Status State { get; set; }

            [ResourceDisplayName(typeof(Names), "Health")]
            public int Health { get; set; }

            public int Flags { get; set; }
        }

        private static GridItem Find(GridItem item, string label) =>
            item.Label == label ? item : item.GridItems.Cast<GridItem>().Select(i => Find(i, label)).FirstOrDefault(i => i != null);

        private static GridItem Entry(PropertyGrid grid, string label)
        {
            var root = grid.SelectedGridItem;
            while (root.Parent != null) root = root.Parent;
            return Find(root, label);
        }

        [Fact]
        public void ChoicesConverterOffersTheListAndReturnsThePickedIndex()
        {
            using var form = new Form();
            var grid = new PropertyGrid { Dock = DockStyle.Fill, SelectedObject = new Player() };
            form.Controls.Add(grid);
            form.Show();
            var context = (ITypeDescriptorContext)Entry(grid, "Quality");
            var converter = context.PropertyDescriptor.Converter;
            Assert.IsType<ChoicesConverter>(converter);
            Assert.Equal(new[] { "Low", "High" }, converter.GetStandardValues(context).Cast<string>());
            Assert.Equal(1, converter.ConvertFrom(context, null, "High"));
            Assert.Equal(-1, converter.ConvertFrom(context, null, "Medium"));
            var unlisted = (ITypeDescriptorContext)Entry(grid, "Unlisted");
            Assert.Throws<InvalidOperationException>(() => unlisted.PropertyDescriptor.Converter.GetStandardValues(unlisted));
        }

        // The grid's own drop-down closes at once under Mono and Xvfb (the owner's activation
        // message ends its loop), so the drop-down is played by a dialog in which the user ticks.
        private sealed class DropDown : IWindowsFormsEditorService
        {
            private Form host;
            public Action<Control> User;
            public void DropDownControl(Control control)
            {
                using (host = new Form())
                {
                    host.Controls.Add(control);
                    host.Shown += (s, e) => { User(control); CloseDropDown(); };
                    host.ShowDialog();
                    host.Controls.Remove(control);
                }
            }
            public void CloseDropDown() => host.Close();
            public DialogResult ShowDialog(Form dialog) => dialog.ShowDialog();
        }

        [Fact]
        public void FlagsEditorDropsDownTheListAndReturnsTheTickedMask()
        {
            using var form = new Form();
            var grid = new PropertyGrid { Dock = DockStyle.Fill, SelectedObject = new Player() };
            form.Controls.Add(grid);
            form.Show();
            var context = (ITypeDescriptorContext)Entry(grid, "Flags");
            var editor = new FlagsEditor<int>(new[] { "A", "B", "C" });
            Assert.Equal(UITypeEditorEditStyle.DropDown, editor.GetEditStyle(context));
            string shown = null;
            var dropDown = new DropDown
            {
                User = c =>
                {
                    var list = (FlagCheckedListBox<int>)c;
                    shown = string.Join(",", Enumerable.Range(0, 3).Select(list.GetItemChecked));
                    list.SetItemChecked(0, false);
                    list.SetItemChecked(1, true);
                },
            };
            var services = new System.ComponentModel.Design.ServiceContainer();
            services.AddService(typeof(IWindowsFormsEditorService), dropDown);
            object result = editor.EditValue(context, services, 5);
            Assert.Equal("True,False,True", shown);
            Assert.Equal(6, result);
        }

        [Fact]
        public void FlagListTicksItemsSharingABitAndNeverAZeroItem()
        {
            using var form = new Form();
            var list = new FlagCheckedListBox<int>(new[]
            {
                new Mapping.FlagItem<int>(0, "none"), new Mapping.FlagItem<int>(3, "both"), new Mapping.FlagItem<int>(4, "third"),
            });
            form.Controls.Add(list);
            form.Show();
            list.SetMask(1 | 4);
            Assert.Equal(new[] { false, true, true }, Enumerable.Range(0, 3).Select(list.GetItemChecked));
            Assert.Equal(7L, list.GetMask());
            Assert.Equal(7, list.GetValue());
        }

        [Fact]
        public void CheckBoxEditorPaintsTheValueAndClipsItsArea()
        {
            var editor = new CheckBoxEditor();
            Assert.True(editor.GetPaintValueSupported(null));
            using var on = new Bitmap(20, 20);
            using var off = new Bitmap(20, 20);
            var area = new Rectangle(2, 2, 16, 16);
            using (var g = Graphics.FromImage(on))
            {
                editor.PaintValue(new PaintValueEventArgs(null, true, g, area));
                Assert.False(g.IsVisible(10, 10));
                Assert.True(g.IsVisible(1, 1));
            }
            using (var g = Graphics.FromImage(off))
                editor.PaintValue(new PaintValueEventArgs(null, false, g, area));
            bool differs = Enumerable.Range(2, 16).Any(x => Enumerable.Range(2, 16).Any(y => on.GetPixel(x, y) != off.GetPixel(x, y)));
            Assert.True(differs);
        }

        [Fact]
        public void EnumDescriptionsShowAndParseDescriptionsAndJoinFlags()
        {
            var converter = TypeDescriptor.GetProperties(typeof(Player))["State"].Converter;
            Assert.Equal("Bleeding", converter.ConvertToString(Status.Bleed));
            Assert.Equal("Slow", converter.ConvertToString(Status.Slow));
            Assert.Equal("Poisoned#224Bleeding", converter.ConvertToString(Status.Poison | Status.Bleed));
            Assert.Equal(Status.Bleed, converter.ConvertFromString("Bleeding"));
            Assert.Equal(Status.Slow, converter.ConvertFromString("Slow"));
            Assert.Throws<ArgumentException>(() => converter.ConvertFromString("Frozen"));
            Assert.Equal(new Enum[] { Status.Poison, Status.Slow }, EnumDescriptions.GetFlags(Status.Poison | Status.Slow));
        }

        [Fact]
        public void ResourceDisplayNameAndValueItemsComeFromTheirSources()
        {
            Assert.Equal("Shown Health", TypeDescriptor.GetProperties(typeof(Player))["Health"].DisplayName);
            Assert.ThrowsAny<Exception>(() => ResourceDisplayNameAttribute.LookupDisplayName(typeof(Player), "Health"));
            var items = EnumHelper.GetValueItems<Status>();
            Assert.Equal(new[] { "None", "Poisoned", "Bleeding", "Slow" }, items.Select(i => i.Description));
            Assert.Equal(Status.Slow, items[3].Value);
        }
    }
}
