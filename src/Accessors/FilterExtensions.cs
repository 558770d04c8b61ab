/*
 * Adapts any IFilter to its IResolver<bool> side: reading tests the match, and writing applies the
 * enabled or disabled setting; a filter lacking that interface throws InvalidCastException.
 */
using Mapping;
using Native;

namespace Accessors;

public static class FilterExtensions
{
	public static bool MatchesFilter(this IFilter filter, NativeObject instance)
	{
		return ((IResolver<bool>)filter).Resolve(instance);
	}

	public static bool SetFilterEnabled(this IFilter filter, NativeObject instance, bool enable)
	{
		return ((IResolver<bool>)filter).TryResolve(instance, enable);
	}
}
