using System;

namespace App.Codegen
{
	/// <summary>
	/// Implements <see cref="T:App.Codegen.ChoiceField`1" /> for a <see cref="T:System.Object" />.
	/// </summary>
	/// <seealso cref="T:App.Codegen.ChoiceField`1" />
	public class ObjectChoiceField : ChoiceField<object>
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="T:App.Codegen.ObjectChoiceField" /> class.
		/// </summary>
		/// <param name="name">The name.</param>
		/// <param name="tooltip">The tooltip.</param>
		/// <param name="choices">The choices.</param>
		public ObjectChoiceField(string name = null, string tooltip = null, string[] choices = null) : base(name, tooltip, choices)
		{
		}
	}
}
