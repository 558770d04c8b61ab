/*
 * Tests the App.Controls2 type converters, UI editors and attributes through a real PropertyGrid
 * showing a Player, because the grid's items are the ITypeDescriptorContext that converters and
 * editors receive. Entry finds a property's grid item from the root, and DropDown implements
 * IWindowsFormsEditorService by hosting the editor's drop-down control in a modal form and running
 * a scripted user on it. The painting, enum-converter and display-name tests use bitmaps or
 * TypeDescriptor directly.
 */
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
            /// <summary>
            /// ResourceDisplayName finds this method by name on the given type, so Health is shown
            /// as "Shown Health".
            /// </summary>
            public static string GetString(string name) => "Shown " + name;
        }

        public class Player
        {
            [Choices("Low", "High"), TypeConverter(typeof(ChoicesConverter))] public int Quality { get; set; }
            /// <summary>
            /// Has the converter but no Choices attribute, so it has nothing to offer.
            /// </summary>
            [TypeConverter(typeof(ChoicesConverter))] public int Unlisted { get; set; }
            [TypeConverter(typeof(DescriptionEnumConverter))] public Status State { get; set; }
            [ResourceDisplayName(typeof(Names), "Health")] public int Health { get; set; }
            /// <summary>
            /// Plain int with no attributes; the flags test builds its editor by hand for it.
            /// </summary>
            public int Flags { get; set; }
        }

        // The grid's entry for a property is the context the grid hands to converters and editors.
        private static ITypeDescriptorContext Entry(PropertyGrid grid, string label)
        {
            // Walks up from the selected item to the root before searching.
            GridItem root = grid.SelectedGridItem;
            while (root.Parent != null) root = root.Parent;
            // Searches top-level items and their direct children; Prepend keeps each top-level
            // item itself in the search.
            return (ITypeDescriptorContext)root.GridItems.Cast<GridItem>().SelectMany(c => c.GridItems.Cast<GridItem>().Prepend(c)).First(i => i.Label == label);
        }

        private static PropertyGrid ShowGrid(Form form)
        {
            // The form must be shown before the grid builds the items Entry searches.
            var grid = new PropertyGrid { Dock = DockStyle.Fill, SelectedObject = new Player() };
            form.Controls.Add(grid);
            form.Show();
            return grid;
        }

        [Fact]
        public void ChoicesConverterOffersTheListAndReturnsThePickedIndex()
        {
            using var form = new Form();
            var grid = ShowGrid(form);
            var context = Entry(grid, "Quality");
            var converter = context.PropertyDescriptor.Converter;
            Assert.Equal(new[] { "Low", "High" }, converter.GetStandardValues(context).Cast<string>());
            // Converting a picked name returns its index: "High" is 1.
            Assert.Equal(1, converter.ConvertFrom(context, null, "High"));
            // Text not in the list gives -1 rather than throwing.
            Assert.Equal(-1, converter.ConvertFrom(context, null, "Medium"));
            var unlisted = Entry(grid, "Unlisted");
            // Without a Choices attribute, asking for standard values throws.
            Assert.Throws<InvalidOperationException>(() => unlisted.PropertyDescriptor.Converter.GetStandardValues(unlisted));
        }

        // The grid's own drop-down closes at once under Mono and Xvfb (the owner's activation
        // message ends its loop), so a dialog plays the drop-down and the user ticks in it.
        private sealed class DropDown : IWindowsFormsEditorService
        {
            /// <summary>
            /// The form currently showing, kept so CloseDropDown can close it.
            /// </summary>
            private Form host;
            public Action<Control> User;
            /// <summary>
            /// Shows the control in a modal form whose Shown handler runs the scripted user and
            /// then closes it. The control is removed before the using block disposes the form,
            /// because disposing a form disposes its child controls.
            /// </summary>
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
        public void FlagsEditorShowsTheValueAsTicksAndReturnsTheTickedMask()
        {
            using var form = new Form();
            var grid = ShowGrid(form);
            var context = Entry(grid, "Flags");
            string shown = null;
            var services = new System.ComponentModel.Design.ServiceContainer();
            services.AddService(typeof(IWindowsFormsEditorService), new DropDown
            {
                User = c =>
                {
                    var list = (FlagCheckedListBox<int>)c;
                    // Records the ticks the list shows for the incoming value 5, binary 101.
                    shown = string.Join(",", Enumerable.Range(0, 3).Select(list.GetItemChecked));
                    list.SetItemChecked(0, false);
                    list.SetItemChecked(1, true);
                },
            });
            var editor = new FlagsEditor<int>(new[] { "A", "B", "C" });
            // User unticks A and ticks B, leaving B | C = 2 | 4 = 6.
            Assert.Equal(6, editor.EditValue(context, services, 5));
            Assert.Equal("True,False,True", shown);
            // The enum input Poison | Slow (1 | 4) becomes 2 | 4, and the result comes back as a
            // Status, the same type as the value passed in.
            Assert.Equal(Status.Bleed | Status.Slow, editor.EditValue(Entry(grid, "State"), services, Status.Poison | Status.Slow));
        }

        [Fact]
        public void FlagListTicksItemsSharingABitButNeverAZeroItem()
        {
            using var form = new Form();
            // Items 0 "none", 3 "both" (bits 1 and 2) and 4 "third".
            var list = new FlagCheckedListBox<int>(new[] { new Mapping.FlagItem<int>(0, "none"), new Mapping.FlagItem<int>(3, "both"), new Mapping.FlagItem<int>(4, "third") });
            form.Controls.Add(list);
            form.Show();
            list.SetMask(1 | 4);
            // Mask 5 shares bit 1 with "both" and bit 4 with "third", so both are ticked; the zero
            // item is never ticked.
            Assert.Equal(new[] { false, true, true }, Enumerable.Range(0, 3).Select(list.GetItemChecked));
            // GetValue ORs the ticked items together: 3 | 4 = 7.
            Assert.Equal(7, list.GetValue());
        }

        [Fact]
        public void CheckBoxEditorPaintsTheValueAndClipsItsArea()
        {
            using Bitmap on = new Bitmap(20, 20), off = new Bitmap(20, 20);
            using (var g = Graphics.FromImage(on))
            {
                // After painting, the clip excludes the painted rectangle: (10,10) inside it is
                // hidden, and (1,1) outside it is still visible.
                new CheckBoxEditor().PaintValue(new PaintValueEventArgs(null, true, g, new Rectangle(2, 2, 16, 16)));
                Assert.False(g.IsVisible(10, 10));
                Assert.True(g.IsVisible(1, 1));
            }
            using (var g = Graphics.FromImage(off))
                new CheckBoxEditor().PaintValue(new PaintValueEventArgs(null, false, g, new Rectangle(2, 2, 16, 16)));
            // At least one of the 400 pixels differs, so true and false are painted differently.
            Assert.Contains(Enumerable.Range(0, 400), i => on.GetPixel(i % 20, i / 20) != off.GetPixel(i % 20, i / 20));
        }

        [Fact]
        public void EnumDescriptionsShowAndParseDescriptionsAndJoinFlags()
        {
            var converter = TypeDescriptor.GetProperties(typeof(Player))["State"].Converter;
            Assert.Equal("Poisoned#224Bleeding", converter.ConvertToString(Status.Poison | Status.Bleed));
            // Parsing accepts a description, or the member name when there is no description;
            // unknown text throws ArgumentException.
            Assert.Equal(Status.Bleed, converter.ConvertFromString("Bleeding"));
            Assert.Equal(Status.Slow, converter.ConvertFromString("Slow"));
            Assert.Throws<ArgumentException>(() => converter.ConvertFromString("Frozen"));
        }

        [Fact]
        public void ResourceDisplayNameCallsTheTypesGetStringAndValueItemsUseDescriptions()
        {
            Assert.Equal("Shown Health", TypeDescriptor.GetProperties(typeof(Player))["Health"].DisplayName);
            // Player has no GetString, so the lookup fails.
            Assert.ThrowsAny<Exception>(() => ResourceDisplayNameAttribute.LookupDisplayName(typeof(Player), "Health"));
            // All four members in declaration order, with names used where there is no
            // description.
            Assert.Equal("None Poisoned Bleeding Slow", string.Join(" ", EnumHelper.GetValueItems<Status>().Select(i => i.Description)));
        }
    }
}
