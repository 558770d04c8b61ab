/*
 * Shows a vector as three labeled inputs plus a name box, next to a list of named presets that the
 * user builds. The ListBox is bound to Items, so adding, replacing, removing, swapping and
 * reloading all go through the BindingList, and the list redraws itself. Picking a list entry
 * copies its name and value back into the inputs. Lists can be saved to and loaded from files
 * through shared helpers. When a file path is given, that path is read as a JSON index of preset
 * files: one preset is picked in a dialog, loaded into the list, and can be saved back to its own
 * file.
 */
using Accessors;
using Annotations;
using App.Bindings;
using App.Controls;
using App.Controls2;
using Mapping;
using Resources;
using Utilities;

using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Numerics;
using System.Text.Json.Serialization;
using System.Windows.Forms;

using GridLayout = Mapping.GridLayout;

namespace Native
{
    public class PresetEditor : VectorEditor
    {
        /// <summary>
        /// The field is readonly, so the ListBox always stays bound to this one instance.
        /// SetItems clears and refills it instead of assigning a new list.
        /// </summary>
        private readonly BindingList<PresetItem> items = new BindingList<PresetItem>();  // 管理信息

        #region 字段和属性

        protected readonly string[] defaultLabels = new string[]
        {
                StringTable.GetString336(),
                StringTable.GetString337(),
                StringTable.GetString338(),
        };

        /// <summary>
        /// Supplies the three axis labels read by Build at indexes 0 to 2. The constructor falls
        /// back to defaultLabels when none are given.
        /// </summary>
        public string[] Labels
        {
            get;
            set;
        }

        /// <summary>
        /// Path of the JSON index of preset files. When it is null at Build time, the preset select
        /// and save buttons are not created.
        /// </summary>
        private string filePath;

        [System.Runtime.CompilerServices.SpecialName]
        public string GetFilePath()
        {
            return filePath;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public void SetFilePath(string value)
        {
            filePath = value;
        }

        /// <summary>
        /// Full path of the preset file last picked in the dialog. OnSavePresetClick writes to it
        /// and refuses to save while it is null.
        /// </summary>
        private string currentFile;

        [System.Runtime.CompilerServices.SpecialName]
        public string GetCurrentFile()
        {
            return currentFile;
        }
        [System.Runtime.CompilerServices.SpecialName]
        private void SetCurrentFile(string value)
        {
            currentFile = value;
        }

        /// <summary>
        /// Directory of the index file, used to resolve each entry's relative file name.
        /// </summary>
        private string directory;

        [System.Runtime.CompilerServices.SpecialName]
        public string GetDirectory()
        {
            return directory;
        }
        [System.Runtime.CompilerServices.SpecialName]
        private void SetDirectory(string value)
        {
            directory = value;
        }

        /// <summary>
        /// Read from the index file on the first select click and cached afterwards, so later
        /// changes to the index file are not picked up.
        /// </summary>
        private PresetFile[] entries;

        public PresetFile[] Entries
        {
            get
            {
                return entries;
            }
            private set
            {
                entries = value;
            }
        }

        /// <summary>
        /// Created on the first select click from the entry names at that moment, then reused.
        /// </summary>
        private ListChoiceDialog choiceDialog;

        [System.Runtime.CompilerServices.SpecialName]
        public ListChoiceDialog GetChoiceDialog()
        {
            return choiceDialog;
        }
        [System.Runtime.CompilerServices.SpecialName]
        private void SetChoiceDialog(ListChoiceDialog value)
        {
            choiceDialog = value;
        }

        public BindingList<PresetItem> Items
        {
            get
            {
                return items;
            }
        }

        private string caption;

        [System.Runtime.CompilerServices.SpecialName]
        public string GetCaption()
        {
            return caption;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public void SetCaption(string value)
        {
            caption = value;
        }

        private TextBox nameBox;

        [System.Runtime.CompilerServices.SpecialName]
        public TextBox GetNameBox()
        {
            return nameBox;
        }
        [System.Runtime.CompilerServices.SpecialName]
        private void SetNameBox(TextBox value)
        {
            nameBox = value;
        }

        private ListBox itemList;

        [System.Runtime.CompilerServices.SpecialName]
        public ListBox GetItemList()
        {
            return itemList;
        }
        [System.Runtime.CompilerServices.SpecialName]
        private void SetItemList(ListBox value)
        {
            itemList = value;
        }

        #endregion

        /// <summary>
        /// The file path is only stored here; nothing is read until the select button is clicked.
        /// </summary>
        public PresetEditor(string caption = null, string description = null, string[] labels = null, string filePath = null)
        {
            SetTexts(caption, description);
            Labels = labels ?? defaultLabels;  // XYZ标题
            SetFilePath(filePath);
        }

        #region Control框架添加方法

        protected override void Build()
        {
            LayoutContainer row = AddRow(null, LabelAlignment.Expand, false);
            SetHost(new FlowLayout(LayoutDirection.Horizontal));

            row.AddContainer(base.GetHost());

            FlowLayout column = new FlowLayout(LayoutDirection.Vertical);
            base.GetHost().AddContainer(column, 2);
            GridLayout grid = new GridLayout(2, 0, 0);
            grid.AddGrowableColumn(1, 0);
            column.AddContainer(grid, 0);

            for (int i = 0; i < 3; i++)
            {
                grid.AddControl(new Label
                {
                    Text = Labels?[i],  // X、Y、Z标题
                    TextAlign = ContentAlignment.MiddleLeft  // 居左
                }, 0);  // 列0：标签
                NumericUpDown input = new NumericUpDown
                {
                    Minimum = int.MinValue,
                    Maximum = int.MaxValue,
                    DecimalPlaces = 6
                };
                input.KeyDown += OnKeyDown;
                grid.AddControl(input);  // 列1：数字
                GetInputs()[i] = input;
            }
            // A fourth grid row pairs a label with the name box that add and update read.
            grid.AddControl(new Label { Text = ErrorMessages.V(), TextAlign = ContentAlignment.MiddleRight }, 0);
            SetNameBox(new TextBox());
            grid.AddControl(GetNameBox());

            SectionPanel section = new SectionPanel(LayoutDirection.Horizontal, Palette.ButtonBar);
            section.Padding = new Padding { Top = 5 };
            column.AddContainer(section, 0);

            // Each tuple is a button caption and the click handler wired to it; HandleApply and
            // HandleCancel are inherited.
            WinFormsExtensions.CreateButtons(section, new (string, EventHandler)[]
            {
                    (ErrorMessages.y(), HandleApply),
                    (ErrorMessages.aF(), HandleCancel),

                    (ErrorMessages.b(), OnAddClick),
                    (ErrorMessages.ae(), OnUpdateClick),

                    (ErrorMessages.h(), OnRemoveClick),
                    (ErrorMessages.Z(), OnSaveToFileClick),
                    (ErrorMessages.q(), OnLoadFromFileClick),
                    (ErrorMessages.H(), OnCopyClick),
                    (ErrorMessages.X(), OnPasteClick),
                    (ErrorMessages.G(), OnClearClick)
            }, 0, false);

            // These two buttons exist only when a file path was passed before Build runs.
            if (GetFilePath() != null)
            {
                WinFormsExtensions.CreateButtons(section, new (string, EventHandler)[]
                {
                        (ErrorMessages.f(), OnSelectPresetClick),  // 下拉选择
                        (ErrorMessages.z(), OnSavePresetClick)  // 保存为配置文件
                }, 0, false);
            }

            Button moveUpButton = new Button
            {
                Text = StringTable.GetString339(),  // 前移
                Margin = WinFormsExtensions.ButtonMargin
            };
            Button moveDownButton = new Button
            {
                Text = StringTable.GetString340(),  // 后移
                Margin = WinFormsExtensions.ButtonMargin
            };
            moveUpButton.Click += OnMoveUpClick;
            moveDownButton.Click += OnMoveDownClick;
            WinFormsExtensions.SetTooltip(moveUpButton, ErrorMessages.u() + StringTable.GetString341());  // 前移
            WinFormsExtensions.SetTooltip(moveDownButton, ErrorMessages.U() + StringTable.GetString342());  // 后移
            section.AddControl(moveUpButton, 0);
            section.AddControl(moveDownButton, 0);

            // Binding to Items makes the ListBox show whatever the BindingList holds, using the
            // member named by the string table entry as the display text.
            SetItemList(new ListBox
            {
                DataSource = Items,
                DisplayMember = StringTable.GetString24(),
                Margin = new Padding { Left = 5 },  // 增加左边距
                IntegralHeight = false
            });

            GetItemList().SelectedIndexChanged += OnSelectedIndexChanged;
            GetItemList().KeyDown += OnListKeyDown;  // 快捷键

            base.GetHost().AddControl(GetItemList());

            SetControl(GetInputs()[0]);
        }

        #endregion

        /// <summary>
        /// 添加管理信息
        /// </summary>
        public void SetItems(PresetItem[] values)
        {
            // A null array leaves the list untouched, and an empty array clears it. Events are
            // paused while refilling, so the bound ListBox gets one reset notice instead of one
            // for each cleared or added item.
            if (values != null)
            {
                BindingList<PresetItem> list = Items;
                list.RaiseListChangedEvents = false;  // 改为暂停事件
                list.Clear();
                foreach (PresetItem value in values)
                {
                    list.Add(value);
                }
                list.RaiseListChangedEvents = true;  // 改为暂停后继续
                list.ResetBindings();  // 重建绑定列表所有内容
            }
        }

        #region 事件处理

        private void OnAddClick(object sender, EventArgs e)  // 添加
        {
            string text = GetNameBox().Text;
            // An item is added only when the name differs from the string table entry GetString12.
            // Names are not checked for duplicates, so the same name can appear many times.
            if (text != StringTable.GetString12())
            {
                Items.Add(new PresetItem(text, ReadValue()));
            }
        }

        private void OnUpdateClick(object sender, EventArgs e)  // 更新
        {
            int selectedIndex = GetItemList().SelectedIndex;
            if (selectedIndex != -1)
            {
                string text = GetNameBox().Text;
                if (text != StringTable.GetString12())
                {
                    // PresetItem is immutable, so a new item is built from the name box and the
                    // current inputs. Assigning through the indexer keeps its place in the list.
                    Items[selectedIndex] = new PresetItem(text, ReadValue());
                }
            }
        }

        private void OnRemoveClick(object sender, EventArgs e)  // 移除选中项
        {
            int selectedIndex = GetItemList().SelectedIndex;
            if (selectedIndex != -1)
            {
                Items.RemoveAt(selectedIndex);
            }
        }

        private void OnSaveToFileClick(object sender, EventArgs e)  // 保存为配置文件
        {
            WinFormsExtensions.TrySaveToFile<BindingList<PresetItem>>(Items, null, null);
        }

        private void OnLoadFromFileClick(object sender, EventArgs e)  // 从配置文件加载
        {
            // A null result leaves the current list as it is, because SetItems ignores null.
            PresetItem[] loaded = WinFormsExtensions.LoadFromFile<PresetItem[]>(null);
            SetItems(loaded);
        }

        private void OnCopyClick(object sender, EventArgs e)  // 复制原始数据（value）
        {
            // Vector3.ToString writes the components inside angle brackets, which OnPasteClick
            // trims off before splitting.
            Clipboard.SetText(ReadValue().ToString());  // Numerics.Vector3.ToString()
        }

        private void OnPasteClick(object sender, EventArgs e)
        {
            string text = Clipboard.GetText();
            // Spaces, parentheses and angle brackets are trimmed from both ends. The string-table
            // replacement is then applied and the rest is split on commas. For example, "<1.5, 2,
            // 3>" trims to "1.5, 2, 3". Parts after the third are ignored.
            string[] parts = text.Trim(' ', '(', ')', '<', '>').Replace(StringTable.GetString57(), StringTable.GetString12()).Split(',');
            try
            {
                // All three parses run before LoadValue is called. An unparsable number, or fewer
                // than three parts, fails before any input is written, and the error is only
                // logged to standard error.
                LoadValue(new Vector3(float.Parse(parts[0]), float.Parse(parts[1]), float.Parse(parts[2])));
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine(string.Format(StringTable.GetString343(), text, ex));
            }
        }

        private void OnClearClick(object sender, EventArgs e)  // 清空列表
        {
            Items?.Clear();
        }

        private void OnMoveUpClick(object sender, EventArgs e)  // 上移选中项
        {
            int selectedIndex = GetItemList().SelectedIndex;
            // Index 0 and no selection (-1) both do nothing. Example: with item 2 selected, items
            // 1 and 2 trade places and the selection moves to 1, so the moved item stays selected.
            if (selectedIndex > 0)
            {
                (Items[selectedIndex - 1], Items[selectedIndex]) = (Items[selectedIndex], Items[selectedIndex - 1]);
                // Changing the selection raises SelectedIndexChanged, which reloads the name box
                // and inputs from the moved item.
                GetItemList().SelectedIndex = selectedIndex - 1;
            }
        }

        private void OnMoveDownClick(object sender, EventArgs e)  // 下移选中项
        {
            int selectedIndex = GetItemList().SelectedIndex;
            // The last item and no selection do nothing; otherwise the item trades places with the
            // next one, and the selection follows it.
            if (selectedIndex != -1 && selectedIndex != Items.Count - 1)
            {
                (Items[selectedIndex + 1], Items[selectedIndex]) = (Items[selectedIndex], Items[selectedIndex + 1]);
                GetItemList().SelectedIndex = selectedIndex + 1;
            }
        }

        private void OnSelectPresetClick(object sender, EventArgs e)  // 下拉选择
        {
            // Does nothing unless a file path was given.
            if (!string.IsNullOrEmpty(GetFilePath()))
            {
                if (Entries == null)
                {
                    SetDirectory(Path.GetDirectoryName(GetFilePath()));
                    // Each index entry names a preset file relative to the index file's directory.
                    Entries = JsonHelper.LoadJson<PresetFile[]>(GetFilePath());
                }
                if (GetChoiceDialog() == null)
                {
                    ListChoiceDialog dialog = new ListChoiceDialog
                    {
                        Text = ErrorMessages.x()
                    };
                    dialog.SetText(ErrorMessages.f());
                    // The dialog lists entries in index order, so the position it returns is an
                    // index into Entries.
                    dialog.Items = Entries.Select(entry => entry.Name).ToArray();
                    SetChoiceDialog(dialog);
                }
                // A result of -1 skips loading; any other value picks that entry.
                int index = GetChoiceDialog().ShowChoice();
                if (index != -1)
                {
                    PresetFile preset = Entries[index];
                    // The picked preset becomes the target of OnSavePresetClick.
                    SetCurrentFile(Path.Combine(GetDirectory(), preset.FileName));
                    // A preset's items are read from disk the first time it is picked, and later
                    // picks reuse the array cached on its PresetFile until OnSavePresetClick
                    // writes the file and drops that cache.
                    if (preset.Items == null)
                    {
                        preset.Items = JsonHelper.LoadJson<PresetItem[]>(GetCurrentFile());
                    }
                    SetItems(preset.Items);
                }
            }
        }

        private void OnSavePresetClick(object sender, EventArgs e)  // 保存为配置文件
        {
            // A preset must first be picked through the select button; otherwise an error message
            // is written and nothing is saved.
            if (GetCurrentFile() is null)
            {
                Console.Error.WriteLine(ErrorMessages.B());
                return;
            }
            // Writes the whole current list to the picked preset's file.
            JsonHelper.SaveJson(GetCurrentFile(), Items, null);
            // Picking this preset again reads the file just written, not the items cached before.
            foreach (PresetFile preset in Entries.Where(entry => Path.Combine(GetDirectory(), entry.FileName) == GetCurrentFile()))
            {
                preset.Items = null;
            }
            Console.WriteLine(ErrorMessages.Y());
        }

        private void OnSelectedIndexChanged(object sender, EventArgs e)  // 自动选择
        {
            int selectedIndex = GetItemList().SelectedIndex;
            // The selection is -1 when the list is empty or nothing is selected, and then the
            // inputs are left as they are.
            if (selectedIndex != -1)
            {
                PresetItem item = Items[selectedIndex];
                GetNameBox().Text = item.Name;
                LoadValue(item.Value);
            }
        }

        private void OnListKeyDown(object sender, KeyEventArgs e)   // 快捷键
        {
            // Only Ctrl+Up and Ctrl+Down are handled. Marking them handled keeps the ListBox from
            // also moving its selection with the arrow key.
            if (e.Control)
            {
                if (e.KeyCode == Keys.Up)
                {
                    OnMoveUpClick(GetItemList(), new EventArgs());
                    e.Handled = true;
                    return;
                }
                if (e.KeyCode == Keys.Down)
                {
                    OnMoveDownClick(GetItemList(), new EventArgs());
                    e.Handled = true;
                }
            }
        }

        #endregion

        /// <summary>
        /// One entry of the JSON index: a display name and a preset file name relative to the index
        /// file. Items is filled by OnSelectPresetClick when that preset is picked and nothing is
        /// cached, and emptied by OnSavePresetClick when its file is written.
        /// </summary>
        public class PresetFile
        {
            private string name;
            private string fileName;
            private PresetItem[] items;

            [JsonPropertyName("name")]
            public string Name
            {
                get
                {
                    return name;
                }
                set
                {
                    name = value;
                }
            }

            [JsonPropertyName("file")]
            public string FileName
            {
                get
                {
                    return fileName;
                }
                set
                {
                    fileName = value;
                }
            }

            public PresetItem[] Items
            {
                get
                {
                    return items;
                }
                set
                {
                    items = value;
                }
            }
        }
    }
}
