/*
 * A double-buffered ListView that drops notify messages with Msg 20 and passes every other message
 * to the base handler.
 */
using System.Windows.Forms;

namespace Annotations;

public class FlickerFreeListView : ListView
{
	public FlickerFreeListView()
	{
		SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, value: true);
		SetStyle(ControlStyles.EnableNotifyMessage, value: true);
	}

	protected override void OnNotifyMessage(Message message)
	{
		if (message.Msg != 20)
		{
			base.OnNotifyMessage(message);
		}
	}
}
