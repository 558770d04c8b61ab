using App.Controls;
using System;

namespace App.Codegen
{
	/// <summary>
	/// Implements <see cref="T:App.Controls.NumericBinding`1" /> for a <see cref="T:System.Object" />.
	/// </summary>
	/// <seealso cref="T:App.Controls.NumericBinding`1" />
	public class NumericField : NumericBinding<object>
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="T:App.Codegen.NumericField" /> class.
		/// </summary>
		/// <param name="name">The name.</param>
		/// <param name="tooltip">The tooltip.</param>
		public NumericField(string name = null, string tooltip = null) : base(name, tooltip)
		{
		}
	}
}
