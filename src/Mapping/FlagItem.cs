/*
 * A named value for drop-downs and flag lists: the value and the text shown for it. Its Value and
 * Description properties are what the lists bind as ValueMember and DisplayMember.
 */
namespace Mapping
{
    public class FlagItem<T> : App.Codegen.LabeledItem
    {
        public FlagItem(T value, string description)
        {
            Value = value;
            Description = description;
        }

        public T Value { get; }

        public string Description { get; }

        public T GetValue() => Value;

        public override string ToString() => Description;
    }
}
