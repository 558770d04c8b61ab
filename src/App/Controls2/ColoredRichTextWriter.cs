/*
 * TextBoxWriter for a RichTextBox that sets SelectionColor to the chosen colour before appending
 * text.
 */
using System.Drawing;
using System.Windows.Forms;
using Annotations;

namespace App.Controls2
{
	public class ColoredRichTextWriter : TextBoxWriter
	{
		public Color GetColor()
		{
			return this.color;
		}

		public void SetColor(Color value)
		{
			this.color = value;
		}

		public RichTextBox GetRichTextBox()
		{
			return this.textBox as RichTextBox;
		}

		public ColoredRichTextWriter(RichTextBox richTextBox) : base(richTextBox)
		{
		}

		public override void WriteText(string value)
		{
			// A bare newline leaves SelectionColor untouched, so only actual text sets it.
			if (value != this.NewLine)
			{
				this.GetRichTextBox().SelectionColor = this.GetColor();
			}
			base.WriteText(value);
		}

		private Color color;
	}
}
