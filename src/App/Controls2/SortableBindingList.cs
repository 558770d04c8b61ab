/*
 * A BindingList that sorts by a column. The rows live in a List of its own, so the lists and
 * arrays passed in are copied, not changed. A sort action, when given, does the sorting in place of
 * List.Sort.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

namespace App.Controls2
{
    public class ck<T0> : BindingList<T0>
    {
        private readonly Action<IList<T0>, Comparison<T0>> sortAction;
        private bool isSorted;
        private PropertyDescriptor sortProperty;
        private ListSortDirection sortDirection;

        public ck() : base(new List<T0>())
        {
        }

        public ck(IList<T0> list) : base(new List<T0>(list))
        {
        }

        public ck(IList<T0> list, Action<IList<T0>, Comparison<T0>> sortAction) : this(list)
        {
            this.sortAction = sortAction;
        }

        protected override bool SupportsSortingCore => true;

        protected override bool IsSortedCore => isSorted;

        protected override PropertyDescriptor SortPropertyCore => sortProperty;

        protected override ListSortDirection SortDirectionCore => sortDirection;

        protected override void ApplySortCore(PropertyDescriptor prop, ListSortDirection direction)
        {
            int sign = direction == ListSortDirection.Descending ? -1 : 1;
            Comparison<T0> comparison = (a, b) => sign * Comparer.Default.Compare(prop.GetValue(a), prop.GetValue(b));
            if (sortAction != null)
                sortAction(Items, comparison);
            else
                ((List<T0>)Items).Sort(comparison);
            isSorted = true;
            sortProperty = prop;
            sortDirection = direction;
            OnListChanged(new ListChangedEventArgs(ListChangedType.Reset, -1));
        }

        protected override void RemoveSortCore()
        {
            isSorted = false;
            sortProperty = null;
        }
    }
}
