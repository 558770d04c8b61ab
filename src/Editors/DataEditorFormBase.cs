/*
 * Form base that creates a NativeSession as its host; Session and Buffer reach it and its Context
 * by casting Host back.
 */
using App.Controls;
using Mapping;

namespace Editors
{
    public abstract class DataEditorFormBase : LayoutBuilder
    {
        public NativeSession Session => Host as NativeSession;

        public MarshalBuffer Buffer => Session.Context;

        protected override MemoryAccessor CreateHost() => new NativeSession();

        protected DataEditorFormBase()
        {
        }
    }
}
