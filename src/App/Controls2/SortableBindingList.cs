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
    public class SortableBindingList<T> : BindingList<T>
    {
        private readonly Action<IList<T>, Comparison<T>> sortAction;
        private bool isSorted;
        private PropertyDescriptor sortProperty;
        private ListSortDirection sortDirection;

        public SortableBindingList() : base(new List<T>())
        {
        }

        public SortableBindingList(IList<T> list) : base(new List<T>(list))
        {
        }

        public SortableBindingList(IList<T> list, Action<IList<T>, Comparison<T>> sortAction) : this(list)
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
            Comparison<T> comparison = (a, b) => sign * Comparer.Default.Compare(prop.GetValue(a), prop.GetValue(b));
            if (sortAction != null)
                sortAction(Items, comparison);
            else
                ((List<T>)Items).Sort(comparison);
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
