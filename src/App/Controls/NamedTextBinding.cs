/*
 * Untyped text entry whose value is whatever Convert.ChangeType produces for object, plus a
 * factory that makes one entry for each caption name.
 */
using System;
using System.Collections.Generic;

namespace App.Controls
{
	/// <summary>
	/// Implements <see cref="T:App.Controls.TextBinding`1" /> for a <see cref="T:System.Object" />.
	/// </summary>
	/// <seealso cref="T:App.Controls.TextBinding`1" />
	public class NamedTextBinding : TextBinding<object>
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="T:App.Controls.NamedTextBinding" /> class.
		/// </summary>
		public NamedTextBinding(string name = null, string tooltip = null) : base(name, tooltip)
		{
		}

		/// <summary>
		/// Generates multiple <see cref="T:App.Controls.NamedTextBinding" /> instances from a list of names.
		/// </summary>
		/// <param name="names">The names to create <see cref="T:App.Controls.NamedTextBinding" /> instances for.</param>
		/// <returns>The instances created.</returns>
		public static IEnumerable<NamedTextBinding> FromNames(params string[] names)
		{
			// The iterator is lazy. Entries are created only while the result is enumerated, fresh
			// instances are made on each enumeration, and a null names array throws only at that
			// point.
			int i = 0;
			while (i < names.Length)
			{
				string name = names[i];
				yield return new NamedTextBinding(name, null);
				i++;
			}
		}
	}
}
