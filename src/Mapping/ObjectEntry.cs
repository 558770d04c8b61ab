/*
 * A named value of any type for drop-downs and flag lists. Its Value and Description properties
 * are what the lists bind as ValueMember and DisplayMember.
 */
namespace Mapping
{
    public class ObjectEntry : App.Codegen.LabeledItem
    {
        public ObjectEntry(object value, string description)
        {
            Value = value;
            Description = description;
        }

        public object Value { get; }

        public string Description { get; }

        public object GetValue() => Value;

        public override string ToString() => Description;
    }
}
