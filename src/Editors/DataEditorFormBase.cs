using App.Controls;
using Mapping;

namespace Editors
{
    public abstract class DataEditorFormBase : LayoutBuilder
    {
        public new NativeSession IsRunning => Host as NativeSession;

        public MarshalBuffer Options => IsRunning.Context;

        protected override MemoryAccessor CreateHost() => new NativeSession();

        protected DataEditorFormBase()
        {
        }
    }
}
