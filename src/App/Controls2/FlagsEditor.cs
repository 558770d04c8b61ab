/*
 * Drop-down editor that edits a flags property through one reused FlagCheckedListBox. EditValue
 * stores the current value as a mask and shows the list. After the drop-down closes, it reads the
 * ticked mask and converts it to the property's type. The stored mask is written into the list
 * when the list becomes visible, once per edit.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace App.Controls2
{
    public class FlagsEditor<T> : UITypeEditor where T : struct, IConvertible
    {
        private readonly FlagCheckedListBox<T> listBox;
        private long mask;
        /// <summary>
        /// Reset by each EditValue, so OnVisibleChanged applies the new mask only on the first
        /// showing. Later visibility changes then don't overwrite the user's ticks.
        /// </summary>
        private bool initialized;

        public FlagsEditor(Mapping.FlagItem<T>[] dataSource = null)
        {
            listBox = new FlagCheckedListBox<T>(dataSource);
            Initialize();
        }

        public FlagsEditor(string[] items)
        {
            listBox = new FlagCheckedListBox<T>(items);
            Initialize();
        }

        private void Initialize()
        {
            listBox.BorderStyle = BorderStyle.None;
            listBox.Height = 300;
            listBox.VisibleChanged += new EventHandler(OnVisibleChanged);
        }

        private void OnVisibleChanged(object sender, EventArgs e)
        {
            if (!listBox.Visible || listBox.Disposing || initialized)
                return;

            listBox.SetMask(mask);
            initialized = true;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            if ((context?.Instance != null) && (provider != null))
            {
                if (provider.GetService(typeof(IWindowsFormsEditorService)) is IWindowsFormsEditorService service)
                {
                    mask = Convert.ToInt64(value);
                    initialized = false;
                    service.DropDownControl(listBox);

                    // DropDownControl returns when the drop-down closes, so the mask read here is
                    // the user's final choice. An enum property takes it as that enum's value.
                    var type = context.PropertyDescriptor.PropertyType;
                    return type.IsEnum ? Enum.ToObject(type, listBox.GetMask()) : Convert.ChangeType(listBox.GetMask(), type);
                }
            }

            return null;
        }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.DropDown;
        }
    }
}
