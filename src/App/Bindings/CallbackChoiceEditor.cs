/*
 * A choice editor that passes the chosen entry's position in Choices to a callback exposed through
 * Callback. With no callback, selections do nothing.
 */
using System;
using Mapping;

namespace App.Bindings;

public class CallbackChoiceEditor : ChoiceEditor
{
	private Action<int> callback;

	public Action<int> Callback => callback;

	public void SetCallback(Action<int> value)
	{
		callback = value;
	}

	public CallbackChoiceEditor(string[] choices = null, Action<int> callback = null)
		: base(choices)
	{
		SetCallback(callback);
	}

	protected override void OnChoiceChanged(object? sender, EventArgs e)
	{
		Callback?.Invoke(SelectedChoiceIndex);
	}
}
