/*
 * Tests the list view helpers. They fill rows from a two-dimensional string table, change checks
 * on all items or on the selection, and wire command buttons that save checked rows to a file and
 * restore them through a file dialog. Filled builds the shared three-row list that every test
 * starts from.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Annotations;
using App.Controls2;
using Xunit;

namespace Security.Tests
{
    public class ListViewTests
    {
        private static ListView Filled()
        {
            var list = new ListView { View = View.Details, CheckBoxes = true };
            list.Columns.Add("Item");
            list.Columns.Add("Count");
            // With start column 1, the index column 0 is skipped: column 1 becomes each item's
            // text and column 2 its first subitem.
            list.FillFromTable(new[,] { { "0", "Herb", "3" }, { "1", "Ammo", "40" }, { "2", "Key", "1" } }, 1);
            return list;
        }

        [Fact]
        public void FillFromTableMakesRowsFromTheFirstColumnOnAndChecksTheColumnCount()
        {
            using var list = Filled();
            Assert.Equal(new[] { "Herb", "Ammo", "Key" }, list.Items.Cast<ListViewItem>().Select(i => i.Text));
            Assert.Equal("40", list.Items[1].SubItems[1].Text);
            // A one-column table does not match the list's two columns and throws. The next assert
            // shows the three rows already there are kept.
            Assert.Throws<InvalidOperationException>(() => list.FillFromTable(new[,] { { "a" } }));
            Assert.Equal(3, list.Items.Count);
        }

        [Fact]
        public void CheckAllNoneAndToggleSelected()
        {
            // The list is shown in a form so that selection and check changes act on a live
            // control.
            using var form = new Form();
            var list = Filled();
            form.Controls.Add(list);
            form.Show();
            list.CheckAllItems();
            Assert.Equal(3, list.CheckedItems.Count);
            list.CheckAllItems(false);
            list.Items[0].Checked = true;
            list.Items[0].Selected = true;
            // Item 0 stays selected after this call, so both 0 and 2 are now selected.
            list.SelectItem(2);
            // Toggling flips each selected item: 0 was checked and becomes unchecked, 2 was
            // unchecked and becomes checked, which leaves {2}.
            list.ToggleSelectedChecks();
            Assert.Equal(new[] { 2 }, list.CheckedIndices.Cast<int>());
            // Without toggling, every selected item ends up checked.
            list.ToggleSelectedChecks(false);
            Assert.Equal(new[] { 0, 2 }, list.CheckedIndices.Cast<int>());
        }

        [Fact]
        public void CommandButtonsSaveAndRestoreChecksThroughTheFileDialog()
        {
            string path = Path.Combine(Path.GetTempPath(), "checks-" + Guid.NewGuid().ToString("N") + ".json");
            var flow = new FlowLayout(LayoutDirection.Vertical);
            var list = Filled();
            flow.AddControl(list, 1);
            flow.BindListViewCommands(list);
            using var form = new PageForm(flow);
            form.Show();
            // Binding the commands added five buttons to the form. Here button 0 checks all items,
            // 3 saves the checks and 4 restores them.
            var buttons = form.Controls.OfType<Button>().ToArray();
            Assert.Equal(5, buttons.Length);
            try
            {
                list.CheckItemsAt(new[] { 0, 2 });
                // The file dialog that the save button opens is answered with the temp path, so
                // the click writes the checked indices {0, 2} there.
                using (DialogDriver.AnswerFileDialog(path)) buttons[3].PerformClick();
                buttons[0].PerformClick();
                Assert.Equal(3, list.CheckedItems.Count);
                // Restoring from the same file brings back exactly {0, 2}, replacing the three
                // checks made in between.
                using (DialogDriver.AnswerFileDialog(path)) buttons[4].PerformClick();
                Assert.Equal(new[] { 0, 2 }, list.CheckedIndices.Cast<int>());
            }
            finally
            {
                // The temp file is deleted even when an assert fails.
                File.Delete(path);
            }
        }
    }
}
