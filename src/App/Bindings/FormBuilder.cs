/*
 * Static helpers that add labels, buttons, check boxes, spacers, list boxes and numeric steppers
 * to the container of the dialog being built, as returned by ControlBase.CurrentHost(). Each
 * helper returns the control it added so the caller can keep a handle. The base class answers
 * false to TryApply and TryCancel and ignores Context.
 */
using System.Windows.Forms;

using Annotations;

using App.Codegen;

using App.Controls2;

using Native;

using Resources;

namespace App.Bindings
{
	public abstract class FormBuilder : WizardPage
	{
		public override bool TryApply()
		{
			return false;
		}

		public override bool TryCancel()
		{
			return false;
		}

		public override object Context { get => null; set { } }

		public static Label AddLabel(string label)
		{
			Label newLabel = new Label() {
				Text = label
			};
			ControlBase.CurrentHost().GetContainer().AddControl(newLabel, 0, LabelAlignment.Default);
			return newLabel;
		}

		public static void AddLabeledText(string label, string text)
		{
			LayoutContainer panel = ControlBase.CurrentHost().GetContainer();
			// In a grid, the label and the text go in two cells, right- and left-aligned so they
			// meet in the middle. Elsewhere they are joined into one label with a separator
			// string.
			if (panel is GridLayout grid)
			{
				grid.AddControl(new Label() {
					Text = label,
					TextAlign = System.Drawing.ContentAlignment.MiddleRight,
				}, 0);
				grid.AddControl(new Label() {
					Text = text,
					TextAlign = System.Drawing.ContentAlignment.MiddleLeft,
				});
				return;
			}
			panel.AddControl(new Label() {
				Text = label + StringTable.GetString399() + text,
			}, 0, LabelAlignment.Default);
		}

		public static Button AddButton(string label, System.EventHandler onClick)
		{
			Button button = new Button() {
				Text = label
			};
			button.Click += onClick;
			ControlBase.CurrentHost().GetContainer().AddControl(button, 0, LabelAlignment.Default);
			return button;
		}

		public static CheckBox AddCheckBox(string label)
		{
			CheckBox checkBox = new CheckBox() {
				Text = label
			};
			ControlBase.CurrentHost().GetContainer().AddControl(checkBox, 0, LabelAlignment.Default);
			return checkBox;
		}

		public static void AddSpacing(int emptyLines = 1)
		{
			DialogBase panel = ControlBase.CurrentHost();
			// Adds one fill spacer per requested line; zero or a negative count adds none.
			for (int i = 0; i < emptyLines; i++)
			{
				panel.GetContainer().AddFillSpacer(1);
			}
		}

		public static Mapping.NumericStepper AddNumericStepper(LayoutContainer panel, int maximum, int initialValue = 1, bool showButtons = true)
		{
			// The stepper is created for the given panel's own host and added to that panel, not
			// to the current host's container.
			Mapping.NumericStepper stepper = new Mapping.NumericStepper(panel.Host, maximum, initialValue, showButtons);
			panel.AddContainer(stepper, 0);
			return stepper;
		}

		public static ListBox AddListBox(LayoutContainer panel, string[] choices, System.EventHandler onChanged = null)
		{
			// The list box takes the panel's minimum size.
			ListBox listBox = new ListBox() {
				DataSource = choices,
				MinimumSize = panel.MinimumSize,
			};
			panel.AddControl(listBox);
			if (onChanged != null)
			{
				listBox.SelectedIndexChanged += onChanged;
			}
			return listBox;
		}

		public static ListBox AddListBox(string[] choices, System.EventHandler onChanged = null)
		{
			// Returns null without adding anything when the current host is not IDisplayable or
			// has no layout.
			LayoutContainer panel = (ControlBase.CurrentHost() as IDisplayable)?.GetContainer();
			if (panel == null)
			{
				return null;
			}
			return AddListBox(panel, choices, onChanged);
		}
	}
}
