/*
 * A TextBox with a search button docked inside its right edge. Clicking the button or pressing
 * Enter passes the current text to textSubmitted subscribers. AddTextSubmitted subscribes to these
 * submissions, not to each edit.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Resources;

namespace Annotations;

public class SearchTextBox : TextBox
{
	private Action<string> textSubmitted;

	private readonly Button actionButton;

	public SearchTextBox()
	{
		// Turning AutoSize off lets the box take an explicit height, and the button width follows
		// that height.
		base.AutoSize = false;
		actionButton = new Button
		{
			Dock = DockStyle.Right,
			Width = base.Height,
			Cursor = Cursors.Hand,
			Text = StringTable.GetString30(),
			Font = new Font(SystemFonts.DefaultFont.FontFamily, 8f)
		};
		GetActionButton().Click += OnActionButtonClick;
		base.Controls.Add(GetActionButton());
	}

	protected override void OnVisibleChanged(EventArgs e)
	{
		base.OnVisibleChanged(e);
		if (base.Visible && !base.IsDisposed)
		{
			// The height can change after construction, so the button is resized to stay square
			// each time the box becomes visible.
			GetActionButton().Width = base.Height;
		}
	}

	protected override void OnKeyDown(KeyEventArgs e)
	{
		if (e.KeyCode == Keys.Return)
		{
			OnActionButtonClick(this, new EventArgs());
			// Suppressing the key press keeps Enter from reaching the text box after the search
			// has already run.
			e.Handled = true;
			e.SuppressKeyPress = true;
		}
		else
		{
			base.OnKeyDown(e);
		}
	}

	public void AddTextSubmitted(Action<string> handler)
	{
		textSubmitted += handler;
	}

	public void RemoveTextSubmitted(Action<string> handler)
	{
		textSubmitted -= handler;
	}

	public Button GetActionButton()
	{
		return actionButton;
	}

	private void OnActionButtonClick(object? sender, EventArgs e)
	{
		textSubmitted?.Invoke(Text);
	}
}
