/*
 * Read-only string text entry whose caption and default text come from resource strings.
 */
using Accessors;
using App.Controls;
using Resources;
using System;

namespace App.Codegen
{
	/// <summary>
	/// Implements <see cref="T:App.Controls.TextBinding`1" /> for a <see cref="T:System.String" />.
	/// </summary>
	/// <seealso cref="T:App.Controls.TextBinding`1" />
	public class TextField : TextBinding<string>
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="T:App.Codegen.TextField" /> class.
		/// </summary>
		public TextField() : base(null, null)
		{
			Caption(StringTable.GetString207());
			DefaultText(ErrorMessages.DefaultValue());
			// Makes the text box read-only, so ShowsButtons() is true and TryCancel never writes
			// back.
			SetReadOnly(true);
		}
	}
}
