/*
 * An index into a table: either a fixed number or a getter asked on every access.
 */
using System;

namespace Mapping
{
    public class IndexSource<T>
    {
        private readonly T index;

        public IndexSource(T index)
        {
            this.index = index;
        }

        public IndexSource(Func<T> getter)
        {
            IndexGetter = getter;
        }

        public Func<T> IndexGetter { get; }

        public bool IsDynamic() => IndexGetter != null;

        public T GetIndex() => index;
    }
}
