/*
 * Editor base whose host is a MonoRuntime that CreateHost makes enabled; the constructor sets a
 * fixed title, and Runtime gets the host back by casting Host.
 */
using App.Bindings;
using App.Controls;
using Resources;

namespace Editors
{
    public abstract class EditorFormBase : DataEditorFormBase
    {
        protected EditorFormBase()
        {
            SetTitle(StringTable.GetString461());
            ((ItemManager)Runtime).SetIsEnabled(false);
        }

        public MonoRuntime Runtime => Host as MonoRuntime;

        protected override MemoryAccessor CreateHost()
        {
            MonoRuntime runtime = new MonoRuntime();
            runtime.SetIsEnabled(true);
            return runtime;
        }
    }
}
