/*
 * A FilterRule that tests one public property of each row against a stored value. The constructor
 * finds the property by reflection and chooses the predicate from the operator. Values below 5
 * compare through CompareTo or Equals, Stopped searches for a substring, and Closed matches a
 * regular expression. Every predicate passes all rows while the ignore flag is set. The value, the
 * empty value and the ignore flag can change after construction without rebuilding the predicate.
 */
using App.Controls2;
using Mapping;
using System;
using System.ComponentModel;
using System.Reflection;
using System.Text.RegularExpressions;

namespace Mapping
{
    public class PropertyFilter : FilterRule
    {
        private readonly string propertyName = null;
        private readonly PropertyInfo property;
        private readonly FilterOperator filterOperator;
        /// <summary>
        /// Read on each match, so SetValue takes effect at the next ApplyFilters without building a
        /// new filter.
        /// </summary>
        private object filterValue;
        /// <summary>
        /// When the filter value equals this, MatchesEqual lets every row through; for example,
        /// both are null while no value is set.
        /// </summary>
        private object emptyValue;
        private bool ignoreValue;

        public string PropertyName => propertyName;

        public PropertyInfo Property => property;

        public FilterOperator GetOperator()
        {
            return filterOperator;
        }

        public object GetValue()
        {
            return filterValue;
        }

        public void SetValue(object value)
        {
            filterValue = value;
        }

        public object GetEmptyValue()
        {
            return emptyValue;
        }

        public void SetEmptyValue(object value)
        {
            emptyValue = value;
        }

        public bool IsIgnoreValue()
        {
            return ignoreValue;
        }

        /// <summary>
        /// Sets the ignore flag. The constructor's isNot goes to FilterRule.SetInverted, the
        /// inversion that IsInverted reads.
        /// </summary>
        public void SetIgnoreValue(bool value)
        {
            ignoreValue = value;
        }

        public bool IsComparison()
        {
            return GetOperator() < FilterOperator.Stopped;
        }

        public PropertyFilter(Type type, string propertyName, FilterOperator filterOperator, object argument, object emptyValue = null, bool isNot = false)
        {
            this.propertyName = propertyName;
            this.filterOperator = filterOperator;
            SetValue(argument);
            SetEmptyValue(emptyValue);
            base.SetInverted(isNot);

            // Only public instance properties are found.
            property = type.GetProperty(propertyName, BindingFlags.Public | BindingFlags.Instance);
            if (Property == null)
            {
                throw new MissingMemberException(type.Name, propertyName);
            }

            if (IsComparison())
            {
                // Comparison operators require the property type to implement the interface named
                // by this resource string.
                if (Property.PropertyType.GetInterface(Resources.StringTable.GetString253()) == null)
                {
                    throw new InvalidOperationException(Resources.StringTable.GetString364() + propertyName + Resources.StringTable.GetString365());
                }

                switch (GetOperator())
                {
                    case FilterOperator.Initial:
                        SetPredicate(MatchesEqual);
                        break;
                    case FilterOperator.Ready:
                        SetPredicate(MatchesLessOrEqual);
                        break;
                    case FilterOperator.Paused:
                        SetPredicate(MatchesGreaterOrEqual);
                        break;
                    case FilterOperator.Loading:
                        SetPredicate(MatchesLess);
                        break;
                    case FilterOperator.Running:
                        SetPredicate(MatchesGreater);
                        break;
                    default:
                        throw new InvalidOperationException(string.Format(Resources.StringTable.GetString366(), GetOperator()));
                }
                return;
            }

            // Non-comparison operators other than Stopped and Closed leave the predicate null, which
            // ApplyFilters treats as a failed match.
            if (filterOperator == FilterOperator.Stopped)
            {
                if (!(argument is string))
                {
                    throw new ArgumentException(Resources.StringTable.GetString367(), Resources.StringTable.GetString368());
                }

                SetPredicate(MatchesText);
                return;
            }

            if (filterOperator == FilterOperator.Closed)
            {
                if (!(argument is string))
                {
                    throw new ArgumentException(Resources.StringTable.GetString367(), Resources.StringTable.GetString368());
                }

                SetPredicate(MatchesPattern);
            }
        }

        private bool MatchesEqual(object item)
        {
            // A null property value never matches. Equals is called on the row's value, with the
            // filter value as its argument.
            return IsIgnoreValue() || object.Equals(GetValue(), GetEmptyValue()) || (Property.GetValue(item)?.Equals(GetValue()) ?? false);
        }

        private bool MatchesGreater(object item)
        {
            // A row value that is null or not IComparable fails. CompareTo gets the stored filter
            // value, so 7 against 5 passes here.
            return IsIgnoreValue() || (Property.GetValue(item) is IComparable comparable && comparable.CompareTo(GetValue()) > 0);
        }

        private bool MatchesGreaterOrEqual(object item)
        {
            return IsIgnoreValue() || (Property.GetValue(item) is IComparable comparable && comparable.CompareTo(GetValue()) >= 0);
        }

        private bool MatchesLess(object item)
        {
            return IsIgnoreValue() || (Property.GetValue(item) is IComparable comparable && comparable.CompareTo(GetValue()) < 0);
        }

        private bool MatchesLessOrEqual(object item)
        {
            return IsIgnoreValue() || (Property.GetValue(item) is IComparable comparable && comparable.CompareTo(GetValue()) <= 0);
        }

        private bool MatchesText(object item)
        {
            var filterText = GetValue() as string;
            if (IsIgnoreValue() || string.IsNullOrEmpty(filterText))
            {
                return true;
            }

            var rowText = Property.GetValue(item)?.ToString();
            // Case-sensitive search of the value's string form, so filter "ab" matches "cab". An
            // empty filter passes every row, and an empty row value fails.
            return !string.IsNullOrEmpty(rowText) && (rowText.IndexOf(filterText) != -1);
        }

        private bool MatchesPattern(object item)
        {
            var pattern = GetValue() as string;
            if (IsIgnoreValue() || string.IsNullOrEmpty(pattern))
            {
                return true;
            }

            var rowText = Property.GetValue(item)?.ToString();
            // The filter text is the pattern. An invalid pattern throws from Regex.IsMatch during
            // filtering, not at construction.
            return !string.IsNullOrEmpty(rowText) && Regex.IsMatch(rowText, pattern);
        }
    }
}
