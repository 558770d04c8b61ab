/*
 * Builds a pop-up dialog that hides instead of closing when the user closes it, so the same
 * instance can be shown again. It can also add a button to a given container that opens the
 * dialog. The dialog is owned by the top-level form of the parent's host control, or by the most
 * recently opened form when there is no parent, or by none when no form is open. CreateControl
 * must run before IsCompact or GetIsCaching, which show the stored dialog modelessly or modally.
 */
#nullable enable
using System;
using Annotations;
using App.Bindings;
using App.Codegen;
using App.Controls2;
using Native;
using Mapping;
using System.Windows.Forms;

namespace Editors {
    public class PopupForm : LayoutPanelBase {
        public LayoutContainer CurrentHost() => buttonContainer;
        public void SetContainer(LayoutContainer g) => buttonContainer = g;
        /// <summary>
        /// If this is set before CreateControl, a button titled with DefaultText() is inserted into
        /// it.
        /// </summary>
        private LayoutContainer buttonContainer;

        /// <summary>
        /// Returns the host control as a BaseDialog, or null before CreateControl has set it.
        /// </summary>
        public BaseDialog LayoutData() => GetHostControl() as BaseDialog;

        public PopupForm(string? g = null, string? r = null) {
            this.Caption(g);
            this.DefaultText(r);
        }

        protected override void CreateControl() {
            if (CurrentHost() != null) {
                var g = new Button { Text = DefaultText(), };
                g.Click += OnShowClicked;

                this.CurrentHost().AddControl(g, 0);
            }

            var h = GetParent();

            var i = h != null ? h.GetHostControl().TopLevelControl : Application.OpenForms.Count > 0 ? Application.OpenForms[Application.OpenForms.Count - 1] : null;

            var j = new BaseDialog(null) {
                Text = DefaultText(),
            };

            j.FormClosing += OnFormClosing;

            // Owner is set only when the control found is a Form.
            if (i is Form form) {
                j.Owner = form;
            }

            j.CenterOnScreen();

            this.SetHostControl(j);

            ArrangeLayout(j.Layout);
        }

        private void OnFormClosing(object? sender, global::System.Windows.Forms.FormClosingEventArgs g) {
            // Hide the form instead of closing it
            if (g.CloseReason == CloseReason.UserClosing) {
                // Only closes started by the user become hides; closes for any other reason go
                // ahead.
                g.Cancel = true;
                this.LayoutData()?.Hide();
            }
        }
        private void OnShowClicked(object? sender, global::System.EventArgs g) {
            this.IsCompact();
        }

        /// <summary>
        /// Shows the dialog without blocking the caller.
        /// </summary>
        public void IsCompact() {
            GetHostControl()?.Show();
        }

        /// <summary>
        /// Shows the dialog modally.
        /// </summary>
        public void GetIsCaching() {
            (GetHostControl() as Form)?.ShowDialog();
        }
    }

    public class ContainerPanel : LayoutPanelBase {
        public LayoutContainer CurrentHost() => hostContainer;
        public void SetContainer(LayoutContainer g) => hostContainer = g;
        private LayoutContainer hostContainer;
        public LayoutContainer LayoutData() => secondaryPanel;
        public void SecondaryPanel(LayoutContainer g) => secondaryPanel = g;
        private LayoutContainer secondaryPanel;

        protected override void CreateControl() {
            // The new vertical flow shares hostContainer's Host, or has a null Host when none is
            // set, and becomes the target of ArrangeLayout.
            this.SecondaryPanel(new FlowLayout(LayoutDirection.Vertical) { Host = this.CurrentHost()?.Host });

            this.ArrangeLayout(LayoutData());
        }
    }
}
