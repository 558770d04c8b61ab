/*
 * Base of the dialog entries: holds the entry's control and the row it sits in, builds that row
 * in the parent's container the first time the entry is reset, and then shows the bound value.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Annotations;
using App.Codegen;
using App.Controls;

namespace Native {
    public abstract class WizardPage : ControlBase {
        public static readonly Size ButtonSize = WinFormsExtensions.ScaleSize(new Size(23, 23));

        private Control? control;

        private LayoutContainer? host;

        private bool readable = true;

        private bool built;

        private object? context;

        public Control? Control() => control;

        public void LayoutData(Control? value) => control = value;

        public new LayoutContainer? CurrentHost() => host;

        public void LayoutData(LayoutContainer? value) => host = value;

        public bool LayoutData() => readable;

        public virtual void LayoutData(bool readOnly) {
        }

        public virtual bool ShowsButtons() => false;

        public virtual object? GetValue() => null;

        public virtual void LayoutData(object? value) {
        }

        public virtual object? Context {
            get => context;
            set => context = value;
        }

        public virtual PointerPair GetSelection() => default;

        public override void Reset() {
            if (!built && GetParent()?.GetContainer() != null) {
                built = true;
                Build();
            }

            TryApply();
        }

        protected virtual void Build() {
            Arrange();
            Place();
        }

        private void Place() {
            LayoutContainer row = AddRow();
            row.AddControl(Control(), 1);
            LayoutData(row);
            AddButtons(row);
        }

        protected virtual void Arrange() {
            if (DefaultText() != null) {
                Control()?.SetTooltip(DefaultText());
            }
        }

        protected void AttachControl(Control value) {
            LayoutData(value);
            Place();
        }

        /// <summary>
        /// Where an entry adds buttons of its own next to its control; the base adds none.
        /// </summary>
        protected virtual void AddButtons(LayoutContainer container, int minrows = 2) {
        }

        public void OnKeyDown(object? sender, KeyEventArgs e) {
            if (e.KeyCode == Keys.Enter) {
                TryCancel();
            }
        }
    }
}
