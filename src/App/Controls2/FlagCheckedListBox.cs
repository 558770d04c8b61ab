/*
 * Check-box list that reads and writes a flags value as a bit mask. Each item maps to a value
 * through GetValueAt. GetMask ORs together the values of ticked items, and SetMask ticks every
 * item whose value shares a bit with the mask.
 */
using System;
using System.Windows.Forms;

namespace App.Controls2
{
    public class FlagCheckedListBox<T> : CheckedListBox where T : struct, IConvertible
    {
        public T GetValueAt(int index)
        {
            object item = Items[index];
            if (item is Mapping.FlagItem<T> flagItem)
            {
                return flagItem.GetValue();
            }

            if (item is string)
            {
                // Plain string items are numbered by position, so item i stands for 1 << i; index
                // 3 gives 8.
                return Accessors.BitUtility.Cast<long, T>(1L << index);
            }

            return default(T);
        }

        public FlagCheckedListBox(string[] items) => DataSource = items;

        public FlagCheckedListBox(Mapping.FlagItem<T>[] dataSource = null)
        {
            DataSource = dataSource;
            DisplayMember = Resources.StringTable.GetString24();
            ValueMember = Resources.StringTable.GetString25();
        }

        public T? GetValue()
        {
            return Accessors.BitUtility.Cast<long, T>(GetMask());
        }

        public void SetValue(T? value)
        {
            SetMask(value.Value.ToInt64(null));
        }

        public long GetMask()
        {
            long mask = 0L;

            for (int i = 0; i < Items.Count; i++)
            {
                if (GetItemChecked(i))
                {
                    mask = mask | GetValueAt(i).ToInt64(null);
                }
            }

            return mask;
        }

        public void SetMask(long mask)
        {
            for (int i = 0; i < Items.Count; i++)
            {
                // An item whose value is 0 is never ticked. An item that shares only some of its
                // bits with the mask is still ticked.
                SetItemChecked(i, (mask & GetValueAt(i).ToInt64(null)) != 0L);
            }
        }
    }
}
