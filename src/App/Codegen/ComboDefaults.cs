/*
 * Holds a single BoundedHistory instance, shared process-wide and created at type initialization.
 */
using Utilities;

namespace App.Codegen
{
	internal static class ComboDefaults
	{
		public static readonly BoundedHistory ItemTextCache = new BoundedHistory(10);
	}
}
