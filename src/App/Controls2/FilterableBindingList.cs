/*
 * A bindable list that keeps every row in a separate source list and shows only the rows passing
 * all current FilterRule objects. ApplyFilters and RebuildItems both refill the visible rows from
 * that source with change events off, reapply any active sort, then raise a single Reset. Adds and
 * removes made through the list are mirrored into the source so later refills keep them.
 * FilterRule pairs a predicate with an inversion flag.
 */
using App.Controls2;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace App.Controls2
{
    public class FilterableBindingList<T> : SortableBindingList<T>
    {
        private readonly List<T> sourceItems;
        private IList<FilterRule> filters;

        public FilterableBindingList() : base()
        {
            sourceItems = new List<T>();
        }

        public FilterableBindingList(IList<T> list) : base(list)
        {
            // The source copies the rows held after base construction, so it starts equal to the
            // visible list.
            sourceItems = new List<T>(Items);
        }

        public FilterableBindingList(T[] list) : base(list)
        {
            sourceItems = new List<T>(Items);
        }

        public FilterableBindingList(IList<T> list, Action<IList<T>, Comparison<T>> sortAction) : base(list, sortAction)
        {
            sourceItems = new List<T>(Items);
        }

        public List<T> GetSourceItems()
        {
            return sourceItems;
        }

        public bool IsFiltered()
        {
            // Equal counts are taken as unfiltered, so a filter that passes every row reports
            // false.
            return !(Items.Count == GetSourceItems().Count);
        }

        public IList<FilterRule> Filters
        {
            get => filters;
            set
            {
                filters = value;
                if (value == null || value.Count == 0)
                {
                    RebuildItems();
                    return;
                }

                ApplyFilters();
            }
        }

        /// <summary>
        /// Stores the rules without refreshing, unlike the Filters setter. The view changes only at
        /// the next ApplyFilters call.
        /// </summary>
        public void SetFilters(IList<FilterRule> rules)
        {
            filters = rules;
        }

        public void ReloadSource(IEnumerable<T> items)
        {
            GetSourceItems().Clear();
            GetSourceItems().AddRange(items);
            // Shows every new source row regardless of the stored filters. Those filters stay set
            // until ApplyFilters runs again.
            RebuildItems();
        }

        public void ClearFilters()
        {
            Filters = null;
        }

        protected override void OnListChanged(ListChangedEventArgs e)
        {
            switch (e.ListChangedType)
            {
                case ListChangedType.Reset:
                    // New rows are allowed only while every source row is visible.
                    AllowNew = !IsFiltered();
                    break;
                // No need for filtering for add and remove
                case ListChangedType.ItemAdded:
                    // The added row is copied into the source so that a later refill keeps it.
                    // Refills add their rows with RaiseListChangedEvents off.
                    GetSourceItems().Add(this[e.NewIndex]);
                    break;
            }
                
            base.OnListChanged(e);
        }

        protected override void RemoveItem(int index)
        {
            // Removal reaches the source only while events are raised, so rows dropped during a
            // refill, which runs with events off, stay in the source.
            if (RaiseListChangedEvents)
            {
                GetSourceItems().Remove(this[index]);
            }

            base.RemoveItem(index);
        }

        public void ReloadItems()
        {
            base.RemoveSortCore();
            RebuildItems();
        }

        public void RebuildItems()
        {
            // Events stay off during the refill so bound controls see one Reset at the end instead
            // of one change per row.
            RaiseListChangedEvents = false;

            ClearItems();
            foreach (var item in GetSourceItems())
            {
                Add(item);
            }

            // Reapply sort
            if (IsSortedCore && SortPropertyCore != null)
            {
                ApplySortCore(SortPropertyCore, SortDirectionCore);
            }

            RaiseListChangedEvents = true;

            OnListChanged(new ListChangedEventArgs(ListChangedType.Reset, -1));
        }

        public void ApplyFilters()
        {
            RaiseListChangedEvents = false;

            ClearItems();
            foreach (T item in GetSourceItems())
            {
                bool result = true;
                if (filters != null)
                {
                    foreach (var filter in filters)
                    {
                        // A rule with no predicate counts as a miss before inversion, so an
                        // inverted one passes. The first failing rule ends the checks, and with no
                        // rules every row passes.
                        result = filter.GetPredicate()?.Invoke(item) ?? false;
                        if (filter.IsInverted())
                        {
                            result = !result;
                        }

                        if (result == false)
                        {
                            break;
                        }
                    }
                }

                if (result)
                {
                    Add(item);
                }
            }

            // Reapply sort
            if (IsSortedCore && SortPropertyCore != null)
            {
                ApplySortCore(SortPropertyCore, SortDirectionCore);
            }

            RaiseListChangedEvents = true;

            OnListChanged(new ListChangedEventArgs(ListChangedType.Reset, -1));
        }
    }

    public class FilterRule
    {
        private Predicate<object> predicate;
        private bool inverted;

        public Predicate<object> GetPredicate()
        {
            return predicate;
        }

        protected void SetPredicate(Predicate<object> value)
        {
            predicate = value;
        }

        public bool IsInverted()
        {
            return inverted;
        }

        public void SetInverted(bool value)
        {
            inverted = value;
        }

        public FilterRule()
        {
        }

        public FilterRule(Predicate<object> predicate, bool inverted = false)
        {
            SetPredicate(predicate);
            SetInverted(inverted);
        }
    }
}
