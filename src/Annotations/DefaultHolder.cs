/*
 * Empty class with only a public parameterless constructor; it holds no state.
 */
namespace Annotations
{
	internal class DefaultHolder
	{
		public DefaultHolder()
		{
		}
	}
}
