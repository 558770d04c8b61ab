/*
 * TextWriter that appends to a Windows Forms text box and moves calls made on other threads onto
 * the control's UI thread.
 */
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace Annotations
{
	public class TextBoxWriter : TextWriter
	{
		public TextBoxWriter(TextBoxBase textBox)
		{
			this.textBox = textBox;
		}

		public override Encoding Encoding
		{
			get
			{
				return Encoding.Unicode;
			}
		}

		public override void WriteLine()
		{
			this.Write(base.NewLine);
		}

		public override void Write(char value)
		{
			this.Write(value.ToString());
		}

		public override void Write(string value)
		{
			// BeginInvoke queues the call and returns at once, so the text appears later; the
			// re-run on the UI thread then passes this check.
			if (this.textBox.InvokeRequired)
			{
				this.textBox.BeginInvoke(new TextBoxWriter.WriteDelegate(this.Write), new object[]
				{
					value
				});
				return;
			}
			this.WriteText(value);
		}

		public virtual void WriteText(string value)
		{
			this.textBox.AppendText(value);
		}

		public override void WriteLine(string value)
		{
			// The text and its newline are appended in one queued call, so other writes can't land
			// between them.
			if (this.textBox.InvokeRequired)
			{
				this.textBox.BeginInvoke(new TextBoxWriter.WriteDelegate(this.WriteLine), new object[]
				{
					value
				});
				return;
			}
			this.WriteText(value);
			this.WriteText(this.NewLine);
		}

		protected TextBoxBase textBox;

		public delegate void WriteDelegate(string value);
	}
}
