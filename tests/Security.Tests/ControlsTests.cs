/*
 * Checks the custom WinForms controls by calling their protected input handlers and checking what
 * a user would see: a menu opening, a painted colour, the key text, submitted text, scroll events
 * and a measured item height. Raise is the shared helper and FormHelpersTests uses it too. It
 * finds a non-public instance method by name and by the runtime types of the given arguments, then
 * invokes it on the target. Tests that need window handles add the control to a Form and show it
 * first. The others work on controls that have no parent.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Annotations;
using App.Controls2;
using Xunit;

namespace Security.Tests
{
    public class ControlsTests
    {
        // Calls a control's protected handler, as the window's own input would.
        internal static object Raise(object target, string method, params object[] args) =>
            target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic, null,
                Array.ConvertAll(args, a => a.GetType()), null).Invoke(target, args);

        [Fact]
        public void MenuButtonOpensItsMenuOnClickAndOnTheArrowStripOnly()
        {
            int hits = 0;
            using var form = new Form();
            var button = new MenuButton { Width = 100, Height = 25 };
            form.Controls.Add(button);
            form.Show();
            button.SetItems(new (string, Action)[] { ("go", () => hits++) });
            // The button is 100 wide. X = 50 falls left of the arrow strip, so the menu must stay
            // closed. X = 85 below lands on the strip and opens it.
            Raise(button, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 50, 10, 0));
            Assert.False(button.ContextMenu.Visible);
            Raise(button, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 85, 10, 0));
            Assert.True(button.ContextMenu.Visible);
            button.ContextMenu.Close();
            // The menu was closed just above, so it can only be visible again if clicking the
            // button that BindClick returns opens it.
            button.BindClick().PerformClick();
            Assert.True(button.ContextMenu.Visible);
            // Clicking the menu's first item runs the action passed to SetItems, so hits goes from
            // 0 to 1.
            button.ContextMenu.Items[0].PerformClick();
            Assert.Equal(1, hits);
        }

        [Fact]
        public void ToggleSwitchKeepsItsSizeAndPaintsItsTrackByState()
        {
            using var toggle = new ToggleSwitch();
            // A proposed size of 300x300 still yields DefaultSize, which shows the switch ignores
            // the size it is offered.
            toggle.Size = toggle.GetPreferredSize(new Size(300, 300));
            Assert.Equal(ToggleSwitch.DefaultSize, toggle.Size);
            using var bitmap = new Bitmap(toggle.Width, toggle.Height);
            // Paints the whole control into the bitmap and samples the centre pixel, which lies on
            // the track. It repaints on every call, so each sample reflects the current Checked
            // state.
            Color Middle()
            {
                toggle.DrawToBitmap(bitmap, new Rectangle(Point.Empty, toggle.Size));
                return bitmap.GetPixel(toggle.Width / 2, toggle.Height / 2);
            }
            // The track is LightGray when unchecked and DodgerBlue when checked. ToArgb compares
            // only the colour values, because a Color read from a bitmap does not equal a named
            // Color.
            Assert.Equal(Color.LightGray.ToArgb(), Middle().ToArgb());
            toggle.Checked = true;
            Assert.Equal(Color.DodgerBlue.ToArgb(), Middle().ToArgb());
        }

        [Fact]
        public void HotkeyTextBoxShowsThePressedCombinationAndSwallowsTheKey()
        {
            // The key passed to the constructor is the initial text.
            using var box = new HotkeyTextBox(Keys.F2);
            Assert.Equal("F2", box.Text);
            var press = new KeyEventArgs(Keys.Control | Keys.Shift | Keys.F5);
            Raise(box, "OnKeyDown", press);
            // One tuple checks three things together: the stored combination, its formatted text,
            // and that SuppressKeyPress was set so the key does not reach the box as typed input.
            Assert.Equal((Keys.Control | Keys.Shift | Keys.F5, "#17#21#18#21F5", true), (box.GetKeys(), box.Text, press.SuppressKeyPress));
            // A lone modifier names only itself; OEM keys show their character, Next its name.
            Raise(box, "OnKeyDown", new KeyEventArgs(Keys.ControlKey | Keys.Control));
            Assert.Equal("#17", box.Text);
            Assert.Equal("#19#21+", WinFormsExtensions.FormatKey(Keys.Alt | Keys.Oemplus));
            Assert.Equal("#20", WinFormsExtensions.FormatKey(Keys.Next));
        }

        [Fact]
        public void SearchTextBoxSubmitsOnEnterAndButtonUntilRemoved()
        {
            string got = null;
            Action<string> handler = s => got = s;
            using var box = new SearchTextBox { Text = "sword" };
            // After subscribing, both Enter and the action button hand the current Text to the
            // handler.
            box.AddTextSubmitted(handler);
            Raise(box, "OnKeyDown", new KeyEventArgs(Keys.Return));
            Assert.Equal("sword", got);
            box.Text = "shield";
            box.GetActionButton().PerformClick();
            Assert.Equal("shield", got);
            // Once the handler is removed, the click no longer reaches it, so got keeps "shield"
            // rather than "bow".
            box.RemoveTextSubmitted(handler);
            box.Text = "bow";
            box.GetActionButton().PerformClick();
            Assert.Equal("shield", got);
        }

        [Fact]
        public void ScrollNotifierReportsVerticalScrollsToItsHandlers()
        {
            using var form = new Form();
            var list = new ScrollNotifier();
            form.Controls.Add(list);
            form.Show();
            ScrollEventType? seen = null;
            ScrollEventHandler handler = (s, e) => seen = e.Type;
            // WndProc is protected, so the message goes straight into it instead of through the
            // window's message queue.
            var wndProc = typeof(ScrollNotifier).GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic);
            // The scroll type rides in WParam. The same argument array is passed for both calls,
            // before and after the handler is removed.
            var scroll = new object[] { Message.Create(list.Handle, 277, (IntPtr)ScrollEventType.SmallIncrement, IntPtr.Zero) };
            list.AddScrollHandler(handler);
            wndProc.Invoke(list, scroll);
            Assert.Equal(ScrollEventType.SmallIncrement, seen);
            list.RemoveScrollHandler(handler);
            seen = null;
            wndProc.Invoke(list, scroll);
            // With no handler attached, the second message leaves seen at null.
            Assert.Null(seen);
        }

        /// <summary>
        /// Item type for the combo. Rifle gets no Note, which gives one item without a subtitle.
        /// </summary>
        public class Weapon
        {
            public string Name { get; set; }
            public string Note { get; set; }
        }

        [Fact]
        public void SubtitleComboBoxAddsTheSubtitleLineToTheItemHeight()
        {
            using var form = new Form();
            // DisplayMember names the property drawn as the main line and SubtitleMember the one
            // drawn beneath it.
            var combo = new SubtitleComboBox { SubtitleMember = "Note", DisplayMember = "Name" };
            combo.Items.AddRange(new[] { new Weapon { Name = "Knife", Note = "close range" }, new Weapon { Name = "Rifle" } });
            form.Controls.Add(combo);
            form.Show();
            Assert.Null(combo.GetSubtitle(combo.Items[1]));
            using var g = combo.CreateGraphics();
            // Index 0 is Knife with a note and index 1 is Rifle without one. Each args object
            // receives the item height the combo sets.
            MeasureItemEventArgs with = new MeasureItemEventArgs(g, 0), without = new MeasureItemEventArgs(g, 1);
            Raise(combo, "OnMeasureItem", with);
            Raise(combo, "OnMeasureItem", without);
            int subtitle = (int)g.MeasureString("close range", combo.GetSubtitleFont(), with.ItemWidth).Height;
            // The item with a subtitle must be taller by the note's measured height, truncated to
            // int, plus the spacing. For example, a 15 px line, a 13 px note and spacing 2 give
            // 30.
            Assert.Equal(without.ItemHeight + subtitle + combo.GetSubtitleSpacing(), with.ItemHeight);
        }
    }
}
