/*
 * Shared Windows Forms helpers: DPI scaling, button, label and combo-box builders, tooltips, link
 * opening, JSON file dialogs, hotkey text, and a few specialised controls. WinFormsExtensions
 * reads the screen DPI once in its static constructor, and every Scale method multiplies by those
 * fixed factors. The builder methods add controls to a LayoutContainer and return them so calls
 * can be chained. CharToKey, KeyToChar and FormatKeys turn key data into display text, which
 * HotkeyTextBox uses to show a captured shortcut. ConsolePanel redirects Console output into a
 * text box. ScrollNotifier raises scroll events, and SubtitleComboBox owner-draws two-line items.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Text.Json;
using System.Threading;
using System.Windows.Forms;
using Accessors;
using Annotations;
using App.Controls2;
using Resources;
using Utilities;

namespace Annotations
{
    /// <summary>
    /// Static helper and extension class whose scaling factors and shared tooltip live for the
    /// whole process.
    /// </summary>
    public static class WinFormsExtensions
    {
        /// <summary>
        /// One ToolTip instance is shared by every control that goes through SetTooltip, so all
        /// tooltips use the same delays.
        /// </summary>
        private static readonly ToolTip toolTip;
        public static readonly SizeF ReferenceSize;
        private static readonly float scaleX;
        private static readonly float scaleY;
        public static readonly Padding ButtonMargin;

        public static ToolTip GetDefaultToolTip()
        {
            return toolTip;
        }

        /// <summary>
        /// Runs once, before any member of the class is first used, so the scale factors stay fixed
        /// even if the display DPI later changes.
        /// </summary>
        static WinFormsExtensions()
        {
            toolTip = new ToolTip { AutoPopDelay = 10000, InitialDelay = 100, ReshowDelay = 100, ShowAlways = true };
            ReferenceSize = new SizeF(96, 96);
            ButtonMargin = new Padding(1);
            // A Graphics for a zero window handle measures the screen itself, so DpiX and DpiY are
            // the desktop's resolution.
            using (var graphics = Graphics.FromHwnd(IntPtr.Zero))
            {
                // The factors are DPI over 96: at 120 DPI both are 1.25, and at 96 DPI both are 1,
                // which leaves sizes unchanged.
                scaleX = graphics.DpiX / ReferenceSize.Width;
                scaleY = graphics.DpiY / ReferenceSize.Height;
            }
        }

        /// <summary>
        /// Scales width by scaleX and height by scaleY and truncates to int, so at 1.25 a 30x15
        /// size becomes 37x18.
        /// </summary>
        public static Size ScaleSize(this Size size)
        {
            // An empty size is returned as is, so an unset size stays unset.
            if (size != default(Size))
            {
                size.Width = (int)(size.Width * scaleX);
                size.Height = (int)(size.Height * scaleY);
            }
            return size;
        }

        /// <summary>
        /// Unlike ScaleSize this keeps the fractions and has no empty-size check, since zero scales
        /// to zero anyway.
        /// </summary>
        public static SizeF ScaleSizeF(this SizeF size)
        {
            size.Width *= scaleX;
            size.Height *= scaleY;
            return size;
        }

        public static Padding ScalePadding(this Padding padding)
        {
            if (padding != default(Padding))
            {
                padding.Left = (int)(padding.Left * scaleX);
                padding.Right = (int)(padding.Right * scaleX);
                padding.Top = (int)(padding.Top * scaleY);
                padding.Bottom = (int)(padding.Bottom * scaleY);
            }
            return padding;
        }

        /// <summary>
        /// ScaleFloat and ScaleInt both use only the horizontal factor, so they assume the X and Y
        /// DPI are equal.
        /// </summary>
        public static float ScaleFloat(float value)
        {
            return value * scaleX;
        }

        public static int ScaleInt(int value)
        {
            return (int)(value * scaleX);
        }

        /// <summary>
        /// Walks the control tree depth-first, scaling size, margin and any set minimum size of
        /// each control before its children.
        /// </summary>
        public static void ScaleControl(Control control)
        {
            // Returning here also skips every child, so nothing inside a PropertyGrid, or inside a
            // control already at its preferred size, is scaled.
            if (control is PropertyGrid || control.Size == control.PreferredSize)
            {
                return;
            }
            control.Size = ScaleSize(control.Size);
            control.Margin = ScalePadding(control.Margin);
            if (control.MinimumSize != default(Size))
            {
                control.MinimumSize = ScaleSize(control.MinimumSize);
            }
            // Controls is a non-generic collection, so each entry is cast and anything that is not
            // a Control is skipped.
            foreach (var obj in control.Controls)
            {
                var child = obj as Control;
                if (child != null)
                {
                    ScaleControl(child);
                }
            }
        }

        /// <summary>
        /// Gives every control the same minimum size; an empty sequence does nothing at all.
        /// </summary>
        public static void SetMinimumSizes(IEnumerable<Control> controls, Size minimumSize = default)
        {
            var enumerator = controls.GetEnumerator();
            if (!enumerator.MoveNext())
            {
                return;
            }
            // With no size given, the first control's current size becomes the minimum for all of
            // them, e.g. the first button's 75x23 is applied to every button.
            if (minimumSize == default(Size))
            {
                minimumSize = enumerator.Current.Size;
            }
            do
            {
                enumerator.Current.MinimumSize = minimumSize;
            }
            while (enumerator.MoveNext());
        }

        public static T AddClickHandler<T>(this T button, EventHandler handler) where T : ButtonBase
        {
            button.Click += handler;
            return button;
        }

        /// <summary>
        /// The Action is wrapped so it can be subscribed to Click, which needs an EventHandler;
        /// sender and arguments are dropped.
        /// </summary>
        public static T AddClickAction<T>(this T button, Action action) where T : ButtonBase
        {
            button.Click += ToEventHandler(action);
            return button;
        }

        /// <summary>
        /// Builds a plain Button, or a ButtonCheckBox when useCheckBox is set, wires the handler,
        /// applies the shared one-pixel margin and adds it to the container with the given
        /// proportion.
        /// </summary>
        public static ButtonBase CreateButton(this LayoutContainer container, string text, EventHandler handler, int proportion = 0, string tooltip = "", bool useCheckBox = false)
        {
            ButtonBase button;
            if (!useCheckBox)
            {
                button = new Button();
            }
            else
            {
                button = new ButtonCheckBox();
            }
            button.Text = text;
            button.Click += handler;
            button.Margin = ButtonMargin;
            // A tooltip is attached only when its text differs from this string-table value.
            if (tooltip != StringTable.GetString12())
            {
                button.SetTooltip(tooltip);
            }
            container.AddControl(button, proportion);
            return button;
        }

        /// <summary>
        /// Action-based form of CreateButton; the action is run on every click with no arguments.
        /// </summary>
        public static ButtonBase CreateButtonWithAction(this LayoutContainer container, string text, Action action, int proportion = 0, string tooltip = "", bool useCheckBox = false)
        {
            return CreateButton(container, text, ToEventHandler(action), proportion, tooltip, useCheckBox);
        }

        /// <summary>
        /// Builds one button per (text, handler) pair in array order; unlike CreateButton it sets
        /// no tooltips.
        /// </summary>
        public static List<ButtonBase> CreateButtons(this LayoutContainer container, (string Text, EventHandler Action)[] buttons, int proportion = 0, bool useCheckBoxes = false)
        {
            var list = new List<ButtonBase>(buttons.Length);
            foreach (var entry in buttons)
            {
                var text = entry.Item1;
                var handler = entry.Item2;
                ButtonBase button;
                if (!useCheckBoxes)
                {
                    button = new Button();
                }
                else
                {
                    button = new ButtonCheckBox();
                }
                button.Text = text;
                button.Click += handler;
                button.Margin = ButtonMargin;
                container.AddControl(button, proportion);
                list.Add(button);
            }
            return list;
        }

        /// <summary>
        /// Converts each Action to an EventHandler and passes the pairs to the EventHandler
        /// overload, so the buttons are built the same way.
        /// </summary>
        public static List<ButtonBase> CreateButtons(this LayoutContainer container, (string Text, Action Action)[] buttons, int proportion = 0, bool useCheckBoxes = false)
        {
            var array = new (string, EventHandler)[buttons.Length];
            for (var i = 0; i < buttons.Length; i++)
            {
                array[i].Item1 = buttons[i].Item1;
                array[i].Item2 = ToEventHandler(buttons[i].Item2);
            }
            return CreateButtons(container, array, proportion, useCheckBoxes);
        }

        /// <summary>
        /// Each Action&lt;bool&gt; receives the sender's Checked state after a click, so this
        /// overload always asks for check-box buttons.
        /// </summary>
        public static List<ButtonBase> CreateButtons(this LayoutContainer container, (string Text, Action<bool> Action)[] buttons, int proportion = 0)
        {
            var array = new (string, EventHandler)[buttons.Length];
            for (var i = 0; i < buttons.Length; i++)
            {
                array[i].Item1 = buttons[i].Item1;
                array[i].Item2 = ToCheckedEventHandler(buttons[i].Item2);
            }
            return CreateButtons(container, array, proportion, true);
        }

        public static Label CreateLabel(this LayoutContainer container, string text)
        {
            var label = new Label { Text = text, TextAlign = ContentAlignment.MiddleLeft };
            container.AddControl(label, 0);
            return label;
        }

        public static Label CreateCenteredLabel(this LayoutContainer container, string text)
        {
            var label = new Label { Text = text, TextAlign = ContentAlignment.MiddleCenter };
            container.AddControl(label, 0);
            return label;
        }

        /// <summary>
        /// Adapts a parameterless Action to EventHandler so it can be attached to any event of that
        /// shape.
        /// </summary>
        public static EventHandler ToEventHandler(Action action)
        {
            return delegate(object sender, EventArgs e)
            {
                action.Invoke();
            };
        }

        /// <summary>
        /// The returned handler casts the sender to CheckBox and passes its Checked value, so it
        /// must only be attached to check-box controls.
        /// </summary>
        public static EventHandler ToCheckedEventHandler(Action<bool> action)
        {
            return delegate(object sender, EventArgs e)
            {
                action.Invoke((sender as CheckBox).Checked);
            };
        }

        /// <summary>
        /// LinkClicked handler: marks the clicked link visited, then opens its LinkData string
        /// through the shell; a click with no link does nothing.
        /// </summary>
        public static void OpenLink(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (e.Link == null)
            {
                return;
            }
            e.Link.Visited = true;
            // UseShellExecute lets the shell choose the program for the target, with the verb
            // taken from the string table.
            Process.Start(new ProcessStartInfo((string)e.Link.LinkData) { UseShellExecute = true, Verb = StringTable.GetString13() });
        }

        /// <summary>
        /// Registers the text on the shared ToolTip and returns the control so the call can be
        /// chained.
        /// </summary>
        public static Control SetTooltip(this Control control, string text)
        {
            GetDefaultToolTip().SetToolTip(control, text);
            return control;
        }

        public static TextBox SetTooltipText(this TextBox textBox, string text)
        {
            textBox.SetTooltip(text);
            return textBox;
        }

        /// <summary>
        /// Sets a grid up as a read-only, whole-row-selection view with movable and resizable
        /// columns and no new-row line.
        /// </summary>
        public static DataGridView ConfigureGrid(this DataGridView grid)
        {
            grid.AllowUserToAddRows = false;
            grid.AllowUserToOrderColumns = true;
            grid.AllowUserToResizeColumns = true;
            grid.BackgroundColor = Color.White;
            grid.ReadOnly = true;
            grid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            grid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            return grid;
        }

        /// <summary>
        /// Returns the data-bound object behind the first selected row, or null when nothing is
        /// selected.
        /// </summary>
        public static object GetSelectedItem(this DataGridView grid)
        {
            DataGridViewSelectedRowCollection selectedRows = grid.SelectedRows;
            if (selectedRows.Count == 0)
            {
                return null;
            }
            return selectedRows[0].DataBoundItem;
        }

        /// <summary>
        /// Returns the first selected row's index, or -1 when nothing is selected.
        /// </summary>
        public static int GetSelectedIndex(this DataGridView grid)
        {
            DataGridViewSelectedRowCollection selectedRows = grid.SelectedRows;
            if (selectedRows.Count == 0)
            {
                return -1;
            }
            return selectedRows[0].Index;
        }

        /// <summary>
        /// Repeats the text three times with a different string-table separator after the first and
        /// second copies, e.g. "x" becomes x, first separator, x, second separator, x.
        /// </summary>
        public static string JoinWithSeparator(string text)
        {
            return text + StringTable.GetString14() + text + StringTable.GetString15() + text;
        }

        /// <summary>
        /// Returns the chosen path, or null when the dialog closes with any result other than OK.
        /// </summary>
        public static string ShowOpenFileDialog(string title, string filter, bool checkFileExists = true)
        {
            using var openFileDialog = new OpenFileDialog { Title = title, Filter = filter, CheckFileExists = checkFileExists };
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                return openFileDialog.FileName;
            }
            return null;
        }

        /// <summary>
        /// Lets the user pick an existing file and reads it as JSON into T; cancelling returns
        /// default(T).
        /// </summary>
        public static T LoadFromFile<T>(string title = null)
        {
            var fileName = ShowOpenFileDialog(title ?? ErrorMessages.aa(), StringTable.GetString16(), true);
            if (fileName != null)
            {
                return JsonHelper.LoadJson<T>(fileName);
            }
            return default(T);
        }

        /// <summary>
        /// Uses the open dialog with the existence check off, so a new file name can be chosen;
        /// returns false only when the user cancels.
        /// </summary>
        public static bool TrySaveToFile<T>(T data, string title = null, JsonSerializerOptions options = null)
        {
            var fileName = ShowOpenFileDialog(title ?? ErrorMessages.aa(), StringTable.GetString16(), false);
            if (fileName != null)
            {
                JsonHelper.SaveJson<T>(fileName, data, options);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Maps eleven punctuation characters to their OEM key codes; every other character,
        /// letters and digits included, gives Keys.None.
        /// </summary>
        public static Keys CharToKey(char character)
        {
            switch (character)
            {
                case '+':
                    {
                        return Keys.Oemplus;
                    }
                case ',':
                    {
                        return Keys.Oemcomma;
                    }
                case '-':
                    {
                        return Keys.OemMinus;
                    }
                case '.':
                    {
                        return Keys.OemPeriod;
                    }
                case '/':
                    {
                        return Keys.OemQuestion;
                    }
                default:
                    {
                        if (character == '`')
                        {
                            return Keys.Oemtilde;
                        }
                        if (character == ';')
                        {
                            return Keys.OemSemicolon;
                        }
                        if (character == '[')
                        {
                            return Keys.OemOpenBrackets;
                        }
                        if (character == '\\')
                        {
                            return Keys.OemPipe;
                        }
                        if (character == ']')
                        {
                            return Keys.OemCloseBrackets;
                        }
                        if (character != '\'')
                        {
                            return Keys.None;
                        }
                        return Keys.OemQuotes;
                    }
            }
        }

        /// <summary>
        /// Inverse of CharToKey for the same eleven keys; any other key gives '\0', which
        /// FormatKeys reads as no character.
        /// </summary>
        public static char KeyToChar(Keys key)
        {
            // The Keys values grow in this order, so the three branches split them by range:
            // semicolon up to question mark, then tilde and open bracket, then pipe, close bracket
            // and quotes.
            if (key <= Keys.OemQuestion)
            {
                if (key == Keys.OemSemicolon)
                {
                    return ';';
                }
                if (key == Keys.Oemplus)
                {
                    return '+';
                }
                if (key == Keys.Oemcomma)
                {
                    return ',';
                }
                if (key == Keys.OemMinus)
                {
                    return '-';
                }
                if (key == Keys.OemPeriod)
                {
                    return '.';
                }
                if (key == Keys.OemQuestion)
                {
                    return '/';
                }
            }
            else if (key <= Keys.OemOpenBrackets)
            {
                if (key == Keys.Oemtilde)
                {
                    return '`';
                }
                if (key == Keys.OemOpenBrackets)
                {
                    return '[';
                }
            }
            else
            {
                if (key == Keys.OemPipe)
                {
                    return '\\';
                }
                if (key == Keys.OemCloseBrackets)
                {
                    return ']';
                }
                if (key == Keys.OemQuotes)
                {
                    return '\'';
                }
            }
            return '\0';
        }

        /// <summary>
        /// Appends modifier names in the fixed order Control, Shift, Alt, then the key name, and
        /// joins them with a string-table separator; callers pass the list to fill.
        /// </summary>
        public static string FormatKeys(Keys keyData, List<string> parts)
        {
            if (keyData.HasFlag(Keys.Control))
            {
                parts.Add(StringTable.GetString17());
            }
            if (keyData.HasFlag(Keys.Shift))
            {
                parts.Add(StringTable.GetString18());
            }
            if (keyData.HasFlag(Keys.Alt))
            {
                parts.Add(StringTable.GetString19());
            }
            // The KeyCode mask strips the modifier flags, leaving only the key itself.
            var keys = keyData & Keys.KeyCode;
            string text = null;
            var character = KeyToChar(keys);
            if (character != '\0')
            {
                text = character.ToString();
            }
            else if (keys != Keys.ShiftKey && keys != Keys.ControlKey && keys != Keys.Menu)
            {
                // Keys.Next gets a name from the string table instead of its enum name; every
                // other key uses its enum name.
                if (keys == Keys.Next)
                {
                    text = StringTable.GetString20();
                }
                else
                {
                    text = keys.ToString();
                }
            }
            if (text != null)
            {
                parts.Add(text);
            }
            // With Ctrl held and the plus key, parts holds the Control string and "+", joined by
            // the separator; pressing Ctrl alone gives only the Control string, because the
            // modifier key codes add no key name.
            return string.Join(StringTable.GetString21(), parts);
        }

        public static string FormatKey(Keys keyData)
        {
            return FormatKeys(keyData, new List<string>());
        }

        /// <summary>
        /// Lazily created and reused by FormatKeyShared so repeated formatting does not allocate a
        /// new list each time.
        /// </summary>
        private static List<string> sharedKeyList;

        /// <summary>
        /// Clears the shared list before each use, so nothing carries over from earlier calls; the
        /// returned string does not depend on the list afterwards.
        /// </summary>
        public static string FormatKeyShared(Keys keyData)
        {
            if (sharedKeyList == null)
            {
                sharedKeyList = new List<string>();
            }
            sharedKeyList.Clear();
            return FormatKeys(keyData, sharedKeyList);
        }

        /// <summary>
        /// Reads every entry of an in-memory zip archive as an image and adds it to the ImageList,
        /// keyed by the entry's file name without extension.
        /// </summary>
        public static void LoadImagesFromZip(ImageList imageList, byte[] zipData)
        {
            var images = imageList.Images;
            using (var memoryStream = new MemoryStream(zipData))
            {
                using (var zipArchive = new ZipArchive(memoryStream, ZipArchiveMode.Read, false))
                {
                    foreach (var entry in zipArchive.Entries)
                    {
                        var name = entry.Name;
                        using (var stream = entry.Open())
                        {
                            // An entry that cannot be read as an image is reported on
                            // Console.Error and skipped, so one bad entry does not stop the rest
                            // from loading.
                            try
                            {
                                var image = Image.FromStream(stream);
                                var key = Path.GetFileNameWithoutExtension(name);
                                images.Add(key, image);
                            }
                            catch (Exception)
                            {
                                Console.Error.WriteLine(StringTable.GetString22() + name + StringTable.GetString23());
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same display and value member names as the non-string branch of AddComboBoxes
        /// and makes the list select-only.
        /// </summary>
        public static ComboBox ConfigureComboBox(this ComboBox comboBox)
        {
            comboBox.DisplayMember = StringTable.GetString24();
            comboBox.ValueMember = StringTable.GetString25();
            comboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            return comboBox;
        }

        /// <summary>
        /// For each (label text, data source, member name) entry, adds a label and then a drop-down
        /// list whose selection is bound to that member of the instance.
        /// </summary>
        public static void AddComboBoxes(LayoutContainer container, object instance, (string Text, object Data, string Member)[] data, bool displayName = false)
        {
            foreach (var entry in data)
            {
                var text = entry.Item1;
                var source = entry.Item2;
                var member = entry.Item3;
                ComboBox comboBox;
                // String sequences are bound through one property and other sources through
                // another, each named by a string-table value.
                if (source is IEnumerable<string>)
                {
                    comboBox = new ComboBox
                    {
                        DataSource = source,
                        DropDownStyle = ComboBoxStyle.DropDownList,
                        DataBindings =
                        {
                            new Binding(StringTable.GetString26(), instance, member, false, DataSourceUpdateMode.OnPropertyChanged)
                        }
                    };
                    // Writes the bound value into the instance as soon as the user commits a
                    // choice.
                    comboBox.SelectionChangeCommitted += delegate(object sender, EventArgs e)
                    {
                        ((ComboBox)sender).DataBindings[StringTable.GetString26()].WriteValue();
                    };
                }
                else
                {
                    // displayName set makes the list show the value member instead of the usual
                    // display member.
                    comboBox = new ComboBox
                    {
                        DataSource = source,
                        DisplayMember = (displayName ? StringTable.GetString25() : StringTable.GetString24()),
                        ValueMember = StringTable.GetString25(),
                        DropDownStyle = ComboBoxStyle.DropDownList,
                        DataBindings =
                        {
                            new Binding(StringTable.GetString27(), instance, member, false, DataSourceUpdateMode.OnPropertyChanged)
                        }
                    };
                }
                // The label always goes in with proportion 0; the combo box uses AddControl's
                // default proportion.
                container.AddControl(new Label { Text = text, TextAlign = ContentAlignment.MiddleLeft }, 0);
                container.AddControl(comboBox);
            }
        }
    }

    /// <summary>
    /// Panel that shows everything written to Console.Out and Console.Error in one read-only text
    /// box.
    /// </summary>
    public class ConsolePanel : Panel
    {
        private readonly RichTextBox output;

        public RichTextBox GetOutput()
        {
            return output;
        }

        /// <summary>
        /// Replacing Console.Out and Console.Error affects the whole process, so the most recently
        /// built panel receives all later console output.
        /// </summary>
        public ConsolePanel()
        {
            BorderStyle = BorderStyle.FixedSingle;
            output = new RichTextBox
            {
                Multiline = true,
                ReadOnly = true,
                ScrollBars = RichTextBoxScrollBars.Vertical,
                BorderStyle = BorderStyle.None,
                Dock = DockStyle.Fill
            };
            GetOutput().ContextMenuStrip = new ContextMenuStrip
            {
                Items =
                {
                    new ToolStripMenuItem(ErrorMessages.G(), null, OnClearClick)
                }
            };
            // The text box is added before the writers are made, and both writers target it, so
            // normal and error output interleave in the order written.
            Controls.Add(GetOutput());
            // Standard output is written in black and error output in red, which makes messages
            // such as the image-load failures stand out.
            ColoredRichTextWriter outWriter = new ColoredRichTextWriter(GetOutput());
            outWriter.SetColor(Color.Black);
            Console.SetOut(outWriter);
            ColoredRichTextWriter errorWriter = new ColoredRichTextWriter(GetOutput());
            errorWriter.SetColor(Color.Red);
            Console.SetError(errorWriter);
        }

        private void OnClearClick(object sender, EventArgs e)
        {
            GetOutput().Clear();
        }
    }
}

namespace App.Controls2
{
    /// <summary>
    /// List view that raises scroll notifications to handlers registered through AddScrollHandler.
    /// </summary>
    public class ScrollNotifier : FlickerFreeListView
    {
        private ScrollEventHandler scrollHandler;

        /// <summary>
        /// Adds the handler without a lock: if another thread changed the field between the read
        /// and the CompareExchange, the loop repeats with the newer value.
        /// </summary>
        public void AddScrollHandler(ScrollEventHandler value)
        {
            var scrollEventHandler = scrollHandler;
            ScrollEventHandler previous;
            do
            {
                previous = scrollEventHandler;
                var combined = (ScrollEventHandler)Delegate.Combine(previous, value);
                scrollEventHandler = Interlocked.CompareExchange(ref scrollHandler, combined, previous);
            }
            while (scrollEventHandler != previous);
        }

        /// <summary>
        /// Same retry loop as AddScrollHandler, removing the handler instead of adding it.
        /// </summary>
        public void RemoveScrollHandler(ScrollEventHandler value)
        {
            var scrollEventHandler = scrollHandler;
            ScrollEventHandler previous;
            do
            {
                previous = scrollEventHandler;
                var remaining = (ScrollEventHandler)Delegate.Remove(previous, value);
                scrollEventHandler = Interlocked.CompareExchange(ref scrollHandler, remaining, previous);
            }
            while (scrollEventHandler != previous);
        }

        protected virtual void OnScroll(ScrollEventArgs e)
        {
            scrollHandler?.Invoke(this, e);
        }

        /// <summary>
        /// The base handles the message first, so subscribers are notified after the list has
        /// already scrolled.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);
            // For message number 277 the low 16 bits of WParam become the ScrollEventType; the new
            // value is always reported as 0.
            if (m.Msg == 277)
            {
                OnScroll(new ScrollEventArgs((ScrollEventType)(m.WParam.ToInt32() & 65535), 0));
            }
        }
    }
}

namespace Annotations
{
    /// <summary>
    /// Combo box that owner-draws each item as its display text with an optional smaller subtitle
    /// line below, and sizes its drop-down to fit those taller items.
    /// </summary>
    public class SubtitleComboBox : ComboBox
    {
        private string subtitleMember;
        private Font subtitleFont;
        private int cachedDropDownHeight;
        /// <summary>
        /// Pixels of gap added below a subtitle, also used as the width of the separator line drawn
        /// between items.
        /// </summary>
        private int subtitleSpacing = 2;

        public string SubtitleMember
        {
            get
            {
                return subtitleMember;
            }
            set
            {
                subtitleMember = value;
            }
        }

        public int GetSubtitleSpacing()
        {
            return subtitleSpacing;
        }

        public void SetSubtitleSpacing(int spacing)
        {
            subtitleSpacing = spacing;
        }

        public Font GetSubtitleFont()
        {
            return subtitleFont;
        }

        public void SetSubtitleFont(Font font)
        {
            subtitleFont = font;
        }

        /// <summary>
        /// OwnerDrawVariable makes the control call OnMeasureItem for each item, and turning
        /// IntegralHeight off lets OnDropDown set an exact drop-down height.
        /// </summary>
        public SubtitleComboBox()
        {
            DrawMode = DrawMode.OwnerDrawVariable;
            SetSubtitleFont(new Font(DefaultFont.FontFamily, DefaultFont.Size - 1f));
            IntegralHeight = false;
        }

        /// <summary>
        /// Reads the public property named by SubtitleMember from the item's runtime type; returns
        /// null if no member is set, the property does not exist or its value is null.
        /// </summary>
        public string GetSubtitle(object item)
        {
            if (string.IsNullOrEmpty(SubtitleMember))
            {
                return null;
            }
            return item.GetType().GetProperty(SubtitleMember)?.GetValue(item)?.ToString();
        }

        /// <summary>
        /// An item's height is its text height, plus the subtitle height and spacing when it has a
        /// subtitle, e.g. 15 + 13 + 2 = 30 pixels.
        /// </summary>
        protected override void OnMeasureItem(MeasureItemEventArgs e)
        {
            base.OnMeasureItem(e);
            var item = Items[e.Index];
            var itemText = GetItemText(item);
            var subtitle = GetSubtitle(item);
            // The vertical scroll bar's width is subtracted so wrapped text is measured at the
            // width it actually gets.
            var width = DropDownWidth - SystemInformation.VerticalScrollBarWidth;
            var textSize = e.Graphics.MeasureString(itemText, Font, width);
            e.ItemWidth = width;
            e.ItemHeight = (int)textSize.Height;
            if (subtitle != null)
            {
                var subtitleSize = e.Graphics.MeasureString(subtitle, GetSubtitleFont(), width);
                e.ItemHeight += (int)subtitleSize.Height + GetSubtitleSpacing();
            }
        }

        /// <summary>
        /// Draws the background, the text with the subtitle directly below it if present, a
        /// separator line, then the focus rectangle.
        /// </summary>
        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            base.OnDrawItem(e);
            // A negative index means there is no item to draw, so only the base drawing happens.
            if (e.Index < 0)
            {
                return;
            }
            // Selected items use white text because the selected background is drawn in the
            // highlight color.
            Brush brush = e.State.HasFlag(DrawItemState.Selected) ? Brushes.White : Brushes.Black;
            var item = Items[e.Index];
            var itemText = GetItemText(item);
            var subtitle = GetSubtitle(item);
            var width = e.Bounds.Width;
            e.DrawBackground();
            if (subtitle != null)
            {
                var textHeight = (int)e.Graphics.MeasureString(itemText, Font, width).Height;
                var subtitleHeight = (int)e.Graphics.MeasureString(subtitle, GetSubtitleFont(), width).Height;
                var textBounds = new Rectangle(e.Bounds.Left, e.Bounds.Top, width, textHeight);
                var subtitleBounds = new Rectangle(textBounds.Left, textBounds.Bottom, width, subtitleHeight);
                e.Graphics.DrawString(itemText, Font, brush, textBounds);
                e.Graphics.DrawString(subtitle, GetSubtitleFont(), brush, subtitleBounds);
            }
            else
            {
                e.Graphics.DrawString(itemText, Font, brush, e.Bounds);
            }
            // The separator is drawn at the bottom edge of every item except the last one, using
            // the spacing as pen width; with spacing 0 no line is drawn.
            if (GetSubtitleSpacing() > 0 && e.Index != Items.Count - 1)
            {
                using (var pen = new Pen(Brushes.Gainsboro, GetSubtitleSpacing()))
                {
                    e.Graphics.DrawLine(pen, new Point(e.Bounds.Left, e.Bounds.Bottom - 1), new Point(e.Bounds.Right, e.Bounds.Bottom - 1));
                }
            }
            e.DrawFocusRectangle();
        }

        /// <summary>
        /// Shared by all instances and looked up once by name; if the lookup finds nothing, it
        /// stays null and InvokeRefresh does nothing.
        /// </summary>
        private static MethodInfo refreshMethod;

        /// <summary>
        /// Clearing the cache makes the next drop-down recompute its height.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            cachedDropDownHeight = 0;
        }

        /// <summary>
        /// Calls a non-public ComboBox instance method, named by a string-table value, through
        /// reflection before item heights are read.
        /// </summary>
        protected void InvokeRefresh()
        {
            if (refreshMethod == null)
            {
                refreshMethod = typeof(ComboBox).GetMethod(StringTable.GetString28(), BindingFlags.Instance | BindingFlags.NonPublic);
            }
            refreshMethod?.Invoke(this, null);
        }

        /// <summary>
        /// The height is computed on the first drop-down after creation or a resize and reused
        /// after that, so items added later only count after the next resize.
        /// </summary>
        protected override void OnDropDown(EventArgs e)
        {
            if (cachedDropDownHeight == 0)
            {
                InvokeRefresh();
                var totalHeight = 0;
                // Only as many items as MaxDropDownItems allows are measured, so longer lists
                // scroll.
                var visibleCount = Math.Min(MaxDropDownItems, Items.Count);
                for (var i = 0; i < visibleCount; i++)
                {
                    totalHeight += GetItemHeight(i);
                }
                // Adds one border height per visible item plus two, e.g. three 30-pixel items with
                // a 1-pixel border give 90 + 5 = 95.
                cachedDropDownHeight = totalHeight + SystemInformation.BorderSize.Height * (visibleCount + 2);
            }
            DropDownHeight = cachedDropDownHeight;
            base.OnDropDown(e);
        }
    }

    /// <summary>
    /// Text box that records the last key combination pressed and shows it as text instead of
    /// accepting typed characters.
    /// </summary>
    public class HotkeyTextBox : TextBox
    {
        private Keys currentKeys;
        public HotkeyTextBox(Keys initialKeys = Keys.None)
        {
            ImeMode = ImeMode.Disable;
            SetKeys(initialKeys);
            if (initialKeys != Keys.None)
            {
                Text = WinFormsExtensions.FormatKeyShared(initialKeys);
            }
        }

        public Keys GetKeys()
        {
            return currentKeys;
        }

        private void SetKeys(Keys keys)
        {
            currentKeys = keys;
        }

        /// <summary>
        /// Tab and Shift+Tab are marked as input keys so they reach OnKeyDown and get recorded
        /// instead of moving focus.
        /// </summary>
        protected override void OnPreviewKeyDown(PreviewKeyDownEventArgs e)
        {
            // Keys.Tab equals LButton combined with Back, so this combination is Shift+Tab.
            if (e.KeyData == Keys.Tab || e.KeyData == (Keys.LButton | Keys.Back | Keys.Shift))
            {
                e.IsInputKey = true;
                return;
            }
            base.OnPreviewKeyDown(e);
        }

        /// <summary>
        /// The base is not called, so KeyDown subscribers are not notified; every press, even a
        /// lone modifier, replaces the recorded keys and the shown text.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Suppressing the key press stops the typed character from being added after the text
            // is set.
            e.Handled = true;
            e.SuppressKeyPress = true;
            SetKeys(e.KeyData);
            Text = WinFormsExtensions.FormatKeyShared(e.KeyData);
        }
    }
}
