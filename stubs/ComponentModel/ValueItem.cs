/*
 * Stand-in for the outside library's ValueItem<T>: a value and the text shown for it, bound by
 * drop-downs through its Value and Description properties.
 */
namespace Lib.ComponentModel
{
    public class ValueItem<T>
    {
        public ValueItem(T value, string description)
        {
            Value = value;
            Description = description;
        }

        public T Value { get; }

        public string Description { get; }

        public override string ToString() => Description;
    }
}
