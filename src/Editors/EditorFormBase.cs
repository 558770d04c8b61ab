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
            ((ItemManager)IsRunning).SetIsEnabled(false);
        }

        public new MonoRuntime IsRunning => Host as MonoRuntime;

        protected override MemoryAccessor CreateHost()
        {
            MonoRuntime runtime = new MonoRuntime();
            ((NativeSession)runtime).SetIsEnabled(true);
            return runtime;
        }
    }
}
