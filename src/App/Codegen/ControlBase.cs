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
        public void Caption(string value) => caption = value;
        private string defaultText;
        public string DefaultText() => defaultText;
        public void DefaultText(string value) => defaultText = value;
        private MemoryAccessor accessor;
        public MemoryAccessor Accessor() => accessor;
        public void Accessor(MemoryAccessor value) => accessor = value;
        private bool isCompact;
        public bool IsCompact() => isCompact;
        public void IsCompact(bool value) => isCompact = value;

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

            ParentRef.TryGetTarget(out var parent);

            return parent;
        }

        public ControlBase() {
            var host = CurrentHost();

            if (host != null) {
                host.AddChild(this);

                if (Accessor() == null) {
                    // The child takes the host's MemoryAccessor when it has none of its own.
                    this.Accessor(host.Accessor());
                }

                ParentRef = host.SelfReference;
            }
        }
        protected void SetTexts(string? caption = null, string? defaultText = null) {
            this.Caption(caption);
            this.DefaultText(defaultText);
        }
        public abstract void Reset();
        public virtual void Initialize() {
        }
        public abstract bool TryApply();
        public abstract bool TryCancel();

        /// <summary>
        /// Picks or builds the container that holds one labelled row in the parent's container, and
        /// returns it so the caller can add its control next to the label. With newRow set, a new
        /// horizontal flow is always used. Otherwise the parent's IsExpanded() flag decides between
        /// adding to the parent's grid or flow and using a new vertical flow.
        /// </summary>
        protected LayoutContainer AddRow(string? text = null, LabelAlignment alignment = LabelAlignment.Default, bool newRow = false) {
            var parent = GetParent();

            var container = parent.GetContainer();
            var row = container;

            if (newRow) {
                row = new FlowLayout(LayoutDirection.Horizontal);
                container.AddContainer(row);
            } else if (parent.IsExpanded()) {
                // In a grid the row is the grid itself, and the label only gains the Expand flag.
                if (container is global::App.Controls2.GridLayout) {
                    alignment |= LabelAlignment.Expand;
                } else if (container is FlowLayout flow && flow.IsVertical) {
                    var line = new FlowLayout(LayoutDirection.Horizontal);

                    line.Padding = new Padding {
                        Bottom = 5,
                    };

                    row = line;
                    container.AddContainer(row, 0);
                }
            } else {
                row = new FlowLayout(LayoutDirection.Vertical);
                container?.AddContainer(row, 0);
                // Vertical stacking drops vertical centring and lets the label expand instead.
                alignment &= ~LabelAlignment.CenterVertical;
                alignment |= LabelAlignment.Expand;
            }

            // Only null falls back to DefaultText(). An empty string is kept and produces a
            // spacer, so passing "" suppresses the label.
            if (text == null) {
                text = this.DefaultText();
            }

            if (!String.IsNullOrEmpty(text)) {
                var label = new System.Windows.Forms.Label() {
                    Text = text,
                    Margin = Padding.Empty,
                };

                // Labels are right-aligned only when the parent's IsExpanded() is true.
                if (parent.IsExpanded()) {
                    label.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
                }

                row.AddControl(label, 0, alignment);
            } else {
                row.AddItem(new SpacerControl(0, 0, 0, LabelAlignment.Fill));
            }

            return row;
        }

        public virtual void ApplyNumber(int value, bool add) {
        }

        /// <summary>
        /// The result of TryCancel is discarded here and in the two handlers below.
        /// </summary>
        public virtual void Cancel() {
            this.TryCancel();
        }

        public void HandleApply(object? sender, EventArgs e) {
            this.TryApply();
        }

        public void HandleCancel(object? sender, EventArgs e) {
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
        /// With grid false, a vertical flow is returned and doubled and columns are ignored. With
        /// grid true, a grid with the given columns is made and AddGrowableColumn is called for each listed
        /// index with 0. When doubled is set the count doubles and only odd indices are listed, so
        /// columns = 3 gives six columns with 1, 3 and 5 passed.
        /// </summary>
        public static LayoutContainer CreateGrid(bool grid, bool doubled, int columns = 0) {
            if (grid) {
                IEnumerable<int> indices;
                if (doubled) {
                    // Enumerable.Range receives columns before it is doubled, so the lazy sequence
                    // still yields that many values when the loop below enumerates it.
                    indices = Enumerable.Range(0, columns).Select(x => x * 2 + 1);

                    columns = columns * 2;
                } else {
                    indices = Enumerable.Range(0, columns);
                }

                var layout = new global::Mapping.GridLayout(0, columns, 10, 10);

                foreach (var index in indices) {
                    layout.AddGrowableColumn(index, 0);
                }

                return layout;
            } else {
                return new FlowLayout(LayoutDirection.Vertical);
            }
        }
    }

    public class ControlHolder {
        public ControlHolder(ControlBase? owner) {
            this.Owner(owner);
        }
        public ControlBase? Owner() => owner;
        public void Owner(ControlBase? value) => owner = value;
        private ControlBase? owner;
    }
}
