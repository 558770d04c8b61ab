/*
 * Groups filters so they act as one: the group matches only when every member matches, and
 * enabling or disabling applies to all members.
 */
using System.Linq;
using Accessors;
using Mapping;
using Native;

namespace Editors;

public class CompositeFilter : TypedField<bool>, IFilter, IResolver<bool>, IDataContainer, IFieldMarker
{
	private readonly IFilter[] fields;

	public IFilter[] GetFilters()
	{
		return fields;
	}

	public CompositeFilter(params IFilter[] fields)
	{
		this.fields = fields;
	}

	public CompositeFilter(string label, params IFilter[] fields)
	{
		this.fields = fields;
		SetName(label);
	}

	public override bool Resolve(NativeObject instance)
	{
		// Stops at the first member that fails; an empty group matches.
		foreach (IFilter field in GetFilters())
		{
			if (!field.MatchesFilter(instance))
			{
				return false;
			}
		}
		return true;
	}

	public override bool TryResolve(NativeObject instance, bool enable)
	{
		// The non-short-circuit & writes every member even after one fails; the result is true
		// only if all writes succeed, and true for an empty group.
		return GetFilters().Aggregate(seed: true, (bool result, IFilter field) => result & field.SetFilterEnabled(instance, enable));
	}
}
