/*
 * Builds a pop-up dialog that hides instead of closing when the user closes it, so the same
 * instance can be shown again. It can also add a button to a given container that opens the
 * dialog. The dialog is owned by the top-level form of the parent's host control, or by the most
 * recently opened form when there is no parent, or by none when no form is open. CreateControl
 * must run before Show or ShowDialog, which show the stored dialog modelessly or modally.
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
        public LayoutContainer GetButtonContainer() => buttonContainer;
        public void SetButtonContainer(LayoutContainer container) => buttonContainer = container;
        /// <summary>
        /// If this is set before CreateControl, a button titled with DefaultText() is inserted into
        /// it.
        /// </summary>
        private LayoutContainer buttonContainer;

        /// <summary>
        /// Returns the host control as a BaseDialog, or null before CreateControl has set it.
        /// </summary>
        public BaseDialog GetDialog() => GetHostControl() as BaseDialog;

        public PopupForm(string? caption = null, string? text = null) {
            this.Caption(caption);
            this.DefaultText(text);
        }

        protected override void CreateControl() {
            if (GetButtonContainer() != null) {
                var button = new Button { Text = DefaultText(), };
                button.Click += OnShowClicked;

                this.GetButtonContainer().AddControl(button, 0);
            }

            var parent = GetParent();

            var owner = parent != null ? parent.GetHostControl().TopLevelControl : Application.OpenForms.Count > 0 ? Application.OpenForms[Application.OpenForms.Count - 1] : null;

            var dialog = new BaseDialog(null) {
                Text = DefaultText(),
            };

            dialog.FormClosing += OnFormClosing;

            // Owner is set only when the control found is a Form.
            if (owner is Form form) {
                dialog.Owner = form;
            }

            dialog.CenterOnScreen();

            this.SetHostControl(dialog);

            ArrangeLayout(dialog.Page);
        }

        private void OnFormClosing(object? sender, global::System.Windows.Forms.FormClosingEventArgs e) {
            // Hide the form instead of closing it
            if (e.CloseReason == CloseReason.UserClosing) {
                // Only closes started by the user become hides; closes for any other reason go
                // ahead.
                e.Cancel = true;
                this.GetDialog()?.Hide();
            }
        }
        private void OnShowClicked(object? sender, global::System.EventArgs e) {
            this.Show();
        }

        /// <summary>
        /// Shows the dialog without blocking the caller.
        /// </summary>
        public void Show() {
            GetHostControl()?.Show();
        }

        /// <summary>
        /// Shows the dialog modally.
        /// </summary>
        public void ShowDialog() {
            (GetHostControl() as Form)?.ShowDialog();
        }
    }

    public class ContainerPanel : LayoutPanelBase {
        public LayoutContainer GetHostContainer() => hostContainer;
        public void SetHostContainer(LayoutContainer container) => hostContainer = container;
        private LayoutContainer hostContainer;
        public LayoutContainer GetSecondaryPanel() => secondaryPanel;
        public void SetSecondaryPanel(LayoutContainer panel) => secondaryPanel = panel;
        private LayoutContainer secondaryPanel;

        protected override void CreateControl() {
            // The new vertical flow shares hostContainer's Host, or has a null Host when none is
            // set, and becomes the target of ArrangeLayout.
            this.SetSecondaryPanel(new FlowLayout(LayoutDirection.Vertical) { Host = this.GetHostContainer()?.Host });

            this.ArrangeLayout(GetSecondaryPanel());
        }
    }
}
