/*
 * A horizontal flow layout with a label, a NumericUpDown and optional apply, down and up buttons.
 * The spinner's value is mirrored in currentValue and reported to valueChanged subscribers.
 * CurrentValue returns the value and the Value setter sets it; CurrentMaximum returns the maximum
 * and the Maximum setter sets it and the label text. The constructor sets the maximum before the
 * value, because the spinner rejects a value above its maximum. Spinner values start at 1.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Accessors;
using Annotations;
using App.Controls2;
using Resources;

namespace Mapping;

public class NumericStepper : FlowLayout
{
	private int currentValue;

	private int maximum;

	private Label label;

	private NumericUpDown spinner;

	private Action<int> valueChanged;

	public int CurrentValue => currentValue;

	public int Value
	{
		set
		{
			currentValue = value;
			// Assigning the spinner value raises ValueChanged when the value changes, which
			// refreshes currentValue and notifies subscribers.
			Spinner.Value = value;
		}
	}

	public int CurrentMaximum => maximum;

	public int Maximum
	{
		set
		{
			maximum = value;
			Spinner.Maximum = value;
			Label.Text = string.Format(ErrorMessages.MaximumFormat(), value);
			// This keeps the value within the new maximum: a value of 8 with a new maximum of 5 is
			// set to 5.
			if (CurrentValue > value)
			{
				Value = value;
			}
		}
	}

	public Label Label => label;

	public void SetLabel(Label value)
	{
		label = value;
	}

	public NumericUpDown Spinner => spinner;

	public void SetSpinner(NumericUpDown value)
	{
		spinner = value;
	}

	public void AddValueChanged(Action<int> handler)
	{
		valueChanged += handler;
	}

	public void RemoveValueChanged(Action<int> handler)
	{
		valueChanged -= handler;
	}

	public NumericStepper(Control host, int maximum, int initialValue = 1, bool showButtons = true)
		: base(LayoutDirection.Horizontal)
	{
		Host = host;
		SetLabel(new Label());
		SetSpinner(new NumericUpDown
		{
			Minimum = 1m,
			Maximum = maximum
		});
		// The handler is attached before the initial value is set, but valueChanged has no
		// subscribers yet during construction.
		Spinner.ValueChanged += OnSpinnerValueChanged;
		Maximum = maximum;
		Value = initialValue;
		AddControl(Label, 0, LabelAlignment.Center);
		AddControl(Spinner, 0, LabelAlignment.Center);
		if (showButtons)
		{
			Button applyButton = new Button
			{
				Text = ErrorMessages.ApplyText()
			};
			// Apply re-reads the spinner and raises valueChanged even when the value has not
			// changed.
			applyButton.Click += OnSpinnerValueChanged;
			// The buttons get a minimum width of 30.
			Size buttonSize = new Size(30, -1);
			Button downButton = new Button
			{
				Text = StringTable.GetString370(),
				MinimumSize = buttonSize
			};
			Button upButton = new Button
			{
				Text = StringTable.GetString371(),
				MinimumSize = buttonSize
			};
			downButton.Click += OnDownClick;
			upButton.Click += OnUpClick;
			AddControl(applyButton, 0, LabelAlignment.Fill);
			AddControl(downButton, 0, LabelAlignment.Fill);
			AddControl(upButton, 0, LabelAlignment.Fill);
		}
	}

	/// <summary>
	/// The maximum becomes the integer quotient: a total of 10 with a divisor of 3 gives 3. A
	/// divisor of 0 throws DivideByZeroException.
	/// </summary>
	public void SetMaximumQuotient(int total, int divisor)
	{
		Maximum = total / divisor;
	}

	public void StepDown()
	{
		// The spinner steps by its Increment, is clamped at its bounds, and raises ValueChanged if
		// the value moved.
		Spinner.DownButton();
	}

	public void StepUp()
	{
		Spinner.UpButton();
	}

	private void OnSpinnerValueChanged(object? sender, EventArgs e)
	{
		// decimal.ToInt32 drops any fraction. With the spinner's default of no decimal places,
		// values are whole.
		currentValue = decimal.ToInt32(Spinner.Value);
		valueChanged?.Invoke(currentValue);
	}

	private void OnDownClick(object? sender, EventArgs e)
	{
		StepDown();
	}

	private void OnUpClick(object? sender, EventArgs e)
	{
		StepUp();
	}
}
