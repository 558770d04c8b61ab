/*
 * Common base for dialog controls, holding a static stack of open hosts, the text fields and the
 * row building that places labelled controls. Each new control finds its parent on that stack and
 * registers with it. A host must be on HostStack while its children are constructed, because the
 * constructor attaches each new control to the top entry. The parent is held weakly, so GetParent
 * returns null once the parent has been collected or if it was never set.
 */
#nullable enable
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Annotations;
using App.Controls;
using App.Controls2;
using Native;
using Resources;

namespace App.Codegen {
    public abstract class ControlBase {
        /// <summary>
        /// Shared by all controls; the top entry is the host that newly constructed controls attach
        /// to.
        /// </summary>
        public static readonly Stack<DialogBase> HostStack = new Stack<DialogBase>();

        public static DialogBase? CurrentHost() {
            if (HostStack.Count <= 0) {
                return null;
            }

            return HostStack.Peek();
        }

        private string caption;
        public string Caption() => caption;
        /// <summary>
        /// This string overload sets the caption, not the accessor.
        /// </summary>
        public void LayoutData(string g) => caption = g;
        private string defaultText;
        public string DefaultText() => defaultText;
        public void DefaultText(string g) => defaultText = g;
        private MemoryAccessor layoutData;
        public MemoryAccessor LayoutData() => layoutData;
        public void LayoutData(MemoryAccessor g) => layoutData = g;
        private bool isCompact;
        public bool IsCompact() => isCompact;
        public void IsCompact(bool g) => isCompact = g;

        /// <summary>
        /// Weak, so a child does not keep its parent alive.
        /// </summary>
        private WeakReference<DialogBase>? parentRef;
        public WeakReference<DialogBase>? ParentRef {
            get => parentRef;
            set => parentRef = value;
        }

        public DialogBase? GetParent() {
            if (ParentRef == null) {
                return null;
            }

            ParentRef.TryGetTarget(out var g);

            return g;
        }

        public ControlBase() {
            var g = CurrentHost();

            if (g != null) {
                g.AddChild(this);

                if (LayoutData() == null) {
                    // The child takes the host's MemoryAccessor when it has none of its own.
                    this.LayoutData(((ControlBase)g).LayoutData());
                }

                ParentRef = g.SelfReference;
            }
        }
        protected void SetTexts(string? g = null, string? h = null) {
            this.LayoutData(g);
            this.DefaultText(h);
        }
        public abstract void Reset();
        public virtual void Initialize() {
        }
        public abstract bool TryApply();
        public abstract bool TryCancel();

        /// <summary>
        /// Picks or builds the container that holds one labelled row in the parent's container, and
        /// returns it so the caller can add its control next to the label. With h set, a new
        /// horizontal flow is always used. Otherwise the parent's IsExpanded() flag decides between
        /// adding to the parent's grid or flow and using a new vertical flow.
        /// </summary>
        protected LayoutContainer AddRow(string? text = null, LabelAlignment g = LabelAlignment.Default, bool h = false) {
            var i = GetParent();

            var j = i.GetContainer();
            var l = j;

            if (h) {
                l = new FlowLayout(LayoutDirection.Horizontal);
                j.AddContainer(l);
            } else if (i.IsExpanded()) {
                // In a grid the row is the grid itself, and the label only gains the Expand flag.
                if (j is global::App.Controls2.GridLayout) {
                    g |= LabelAlignment.Expand;
                } else if (j is FlowLayout p && p.IsVertical) {
                    var s = new FlowLayout(LayoutDirection.Horizontal);

                    s.Padding = new Padding {
                        Bottom = 5,
                    };

                    l = s;
                    j.AddContainer(l, 0);
                }
            } else {
                l = new FlowLayout(LayoutDirection.Vertical);
                j?.AddContainer(l, 0);
                // Vertical stacking drops vertical centring and lets the label expand instead.
                g &= ~LabelAlignment.CenterVertical;
                g |= LabelAlignment.Expand;
            }

            // Only null falls back to DefaultText(). An empty string is kept and produces a
            // spacer, so passing "" suppresses the label.
            if (text == null) {
                text = this.DefaultText();
            }

            if (!String.IsNullOrEmpty(text)) {
                var r = new System.Windows.Forms.Label() {
                    Text = text,
                    Margin = Padding.Empty,
                };

                // Labels are right-aligned only when the parent's IsExpanded() is true.
                if (i.IsExpanded()) {
                    r.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
                }

                l.AddControl(r, 0, g);
            } else {
                l.AddItem(new SpacerControl(0, 0, 0, LabelAlignment.Fill));
            }

            return l;
        }

        public virtual void ApplyLayout(int g, bool h) {
        }

        /// <summary>
        /// The result of TryCancel is discarded here and in the two handlers below.
        /// </summary>
        public virtual void Cancel() {
            this.TryCancel();
        }

        public void HandleApply(object? sender, EventArgs g) {
            this.TryApply();
        }

        public void HandleCancel(object? sender, EventArgs g) {
            this.TryCancel();
        }

        /// <summary>
        /// Joins the type name, the caption and the display text with separator strings from
        /// StringTable.
        /// </summary>
        public override string ToString() {
            return GetType().Name
                + StringTable.GetString223() + Caption()
                + StringTable.GetString224() + DefaultText() + StringTable.GetString225();
        }

        /// <summary>
        /// With g false, a vertical flow is returned and h and i are ignored. With g true, a grid
        /// with i columns is made and AddGrowableColumn is called for each listed index with 0. When h is
        /// set the count doubles and only odd indices are listed, so i = 3 gives six columns with
        /// 1, 3 and 5 passed.
        /// </summary>
        public static LayoutContainer CreateGrid(bool g, bool h, int i = 0) {
            if (g) {
                IEnumerable<int> j;
                if (h) {
                    // Enumerable.Range receives i before it is doubled, so the lazy sequence still
                    // yields i values when the loop below enumerates it.
                    j = Enumerable.Range(0, i).Select(x => x * 2 + 1);

                    i = i * 2;
                } else {
                    j = Enumerable.Range(0, i);
                }

                var l = new global::Mapping.GridLayout(0, i, 10, 10);

                foreach (var q in j) {
                    l.AddGrowableColumn(q, 0);
                }

                return l;
            } else {
                return new FlowLayout(LayoutDirection.Vertical);
            }
        }
    }

    public class ControlHolder {
        public ControlHolder(ControlBase? f) {
            this.Owner(f);
        }
        public ControlBase? Owner() => owner;
        public void Owner(ControlBase? f) => owner = f;
        private ControlBase? owner;
    }
}
