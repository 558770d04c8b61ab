/*
 * Gives a choice list one default label per element of its source when none were assigned,
 * numbered from one.
 */
using App.Bindings;
using Native;
using Resources;

namespace Editors
{
    public abstract class ChoiceListBase<T> : FormBuilder where T : struct
    {
        private NativeArray<T> _source;

        private string[] _labels;
        public NativeArray<T> Source
        {
            get
            {
                return _source;
            }
            set
            {
                _source = value;
            }
        }

        public string[] Labels
        {
            get
            {
                return _labels;
            }
            set
            {
                _labels = value;
            }
        }

        protected override void Build()
        {
            if (Labels == null)
            {
                // Labels set before Build are kept; otherwise Source must already be set, because
                // its length sizes the array.
                Labels = new string[Source.GetCount()];
                for (int i = 0; i < Labels.Length; i++)
                {
                    // Numbering is one-based, so element 0 gets 1, and each number is combined
                    // with the source's name through a format string.
                    Labels[i] = string.Format(StringTable.GetString449(), Source.GetName(), i + 1);
                }
            }
        }
    }
}
