/*
 * Holds a deferred page build: the page, the callback that fills it and an optional PageAction
 * that must be built first. ConfigForm stores one in a TabPage's Tag and runs the chain when the
 * tab is first selected. Equality and hashing are by value over RuntimeType, page, callback and
 * dependency.
 */
using System;
using System.Collections.Generic;
using App.Codegen;
using Resources;

namespace Utilities
{
    /// <summary>タブ切り替え時に実行する関数の容器</summary>
    public class PageAction : IEquatable<PageAction>
    {
        public PageAction(
            IDisplayable page,
            Action callback,
            PageAction dependency = null
        )
        {
            Page = page;
            Callback = callback;
            Dependency = dependency;
        }

        private IDisplayable Page { get; set; }

        public IDisplayable GetPage() => Page;

        public void SetPage(IDisplayable value) => Page = value;

        private Action Callback { get; set; }

        public Action GetCallback() => Callback;

        public void SetCallback(Action value) => Callback = value;
        
        /// <summary>依存する<see cref="PageAction"/></summary>
        public PageAction Dependency { get; set; }

        /// <summary>
        /// Equals compares this, so a subclass returning its own type never equals a plain
        /// PageAction holding the same page, callback and dependency.
        /// </summary>
        protected virtual Type RuntimeType => typeof(PageAction);
        
        public override string ToString()
        {
            var result = new System.Text.StringBuilder();
            result.Append(StringTable.GetString85());
            result.Append(StringTable.GetString8());
            // AppendFields returns true here, so a space always goes before the closing brace.
            if (AppendFields(result)) result.Append(' ');
            result.Append('}');
            return result.ToString();
        }

        protected virtual bool AppendFields(System.Text.StringBuilder sb)
        {
            sb.Append(StringTable.GetString86());
            sb.Append(GetPage());
            sb.Append(StringTable.GetString87());
            sb.Append(GetCallback());
            sb.Append(StringTable.GetString88());
            sb.Append(Dependency);
            return true;
        }

        public static bool operator !=(PageAction left, PageAction right) => !(left == right);

        /// <summary>
        /// Both null gives true through ReferenceEquals; a null left with a non-null right gives
        /// false; otherwise Equals decides.
        /// </summary>
        public static bool operator ==(PageAction left, PageAction right) => ReferenceEquals(left, right) || !(left is null) && left.Equals(right);

        public override int GetHashCode()
        {
            // Each field's hash is folded in by multiplying the running value by -1521134295 and
            // adding; the Dependency hash calls into the dependency's own GetHashCode, so a whole
            // chain is hashed.
            return (((EqualityComparer<Type>.Default.GetHashCode(RuntimeType) * -1521134295 +
                      EqualityComparer<IDisplayable>.Default.GetHashCode(GetPage())) * -1521134295 +
                     EqualityComparer<Action>.Default.GetHashCode(GetCallback())) * -1521134295 +
                    EqualityComparer<PageAction>.Default.GetHashCode(Dependency));
        }

        public override bool Equals(object obj) => Equals(obj as PageAction);

        /// <summary>
        /// Dependency is compared through its own Equals, so two chains are equal only when every
        /// link matches in turn.
        /// </summary>
        public virtual bool Equals(PageAction other) => ReferenceEquals(this, other) ||
                                                !(other is null) &&
                                                RuntimeType == other.RuntimeType &&
                                                EqualityComparer<IDisplayable>.Default.Equals(GetPage(), other.GetPage()) &&
                                                EqualityComparer<Action>.Default.Equals(GetCallback(), other.GetCallback()) &&
                                                EqualityComparer<PageAction>.Default.Equals(Dependency, other.Dependency);

        /// <summary>
        /// A shallow copy: the clone shares the page, callback and dependency objects.
        /// </summary>
        public virtual PageAction Clone() => new PageAction(this);

        protected PageAction(PageAction original)
        {
            Page = original.Page;
            Callback = original.Callback;
            Dependency = original.Dependency;
        }

        /// <summary>
        /// Lets callers write var (page, callback, dependency) = action.
        /// </summary>
        public void Deconstruct(out IDisplayable page, out Action callback, out PageAction dependency)
        {
            page = GetPage();
            callback = GetCallback();
            dependency = Dependency;
        }
    }
}
