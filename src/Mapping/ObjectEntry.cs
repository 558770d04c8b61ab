/*
 * A named value of any type for drop-downs and flag lists: a FlagItem of object. Its Value and
 * Description properties are what the lists bind as ValueMember and DisplayMember.
 */
namespace Mapping
{
    public class ObjectEntry : FlagItem<object>
    {
        public ObjectEntry(object value, string description) : base(value, description)
        {
        }
    }
}
