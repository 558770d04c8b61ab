/*
 * Wraps one ProcessAttacher, created in the constructor and never replaced. Its Attached and
 * Detaching notifications are raised again as its own Attached and Detaching, and the same
 * ProcessAttacher instance is passed to listeners. GetProcess hands that instance out to callers.
 */
using System;
using App.Controls;

namespace Native
{
    /// <summary>
    /// Dolphin用の処理
    /// </summary>
    public class DolphinHost : ByteOrderReverser<ProcessAttacher>, IProcessSource
    {
        public const string DolphinTitle = "Dolphin";

        #region メンバー変数
        /// <summary>
        /// ProcessはWindowHandleを持っていないので
        /// ハンドルの補完要員。
        /// </summary>
        private IntPtr _processWindowHandle;
        #endregion

        public IntPtr WindowHandle
        {
            get => _processWindowHandle;
            private set => _processWindowHandle = value;
        }

        /// <summary>
        /// Attach時のイベント
        /// </summary>
        public event ProcessEventHandler Attached;

        /// <summary>
        /// Detach時のイベント
        /// </summary>
        public event ProcessEventHandler Detaching;

        /// <summary>
        /// 常に実態にしておく。
        /// Processが置き換わるパターンは存在しない。
        /// </summary>
        public DolphinHost()
        {
            // The attacher is set before the handlers are subscribed. Because it is never
            // replaced, subscribing once here stays valid for the object's lifetime.
            base.SetInner(new ProcessAttacher());
            base.Inner.Attached += new ProcessEventHandler(this.OnAttached);
            base.Inner.Detaching += new ProcessEventHandler(this.OnDetaching);
        }


        /// <exclude />
        public ProcessAttacher GetProcess()
        {
            return base.Inner;
        }

        /// <exclude />
        /// <summary>
        /// Attachしたときにハンドルが取得したらイベントハンドルで呼び出される。
        /// </summary>
        private void OnAttached(ProcessAttacher process)
        {
            // With no subscribers, the null-conditional call makes this a no-op.
            Attached?.Invoke(process);
        }
        /// <exclude />
        /// <summary>
        /// Attachしたときにハンドルが消えたらイベントハンドルで呼び出される。
        /// </summary>
        private void OnDetaching(ProcessAttacher process)
        {
            // Detaching is raised again with the same attacher, again skipped when nobody is
            // subscribed.
            Detaching?.Invoke(process);
        }
    }
}
