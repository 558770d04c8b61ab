/*
 * Wraps another field and transforms values on the way out with the projection and on the way in
 * with Inverse; when either is null, the value passes unchanged.
 */
using System;
using Mapping;
using Native;

namespace App.Controls;

public class ProjectionAccessor<T0> : TypedField<T0>
{
	private readonly IResolver<T0> source;

	private readonly Func<T0, T0> projection;

	private readonly Func<T0, T0> inverse;

	public Func<T0, T0> Inverse
	{
		get
		{
			return inverse;
		}
	}

	public ProjectionAccessor(IResolver<T0> source, Func<T0, T0> projection, Func<T0, T0> inverse = null)
	{
		this.source = source;
		this.projection = projection;
		this.inverse = inverse;
		// Takes its name from the source field.
		SetName(source.GetName());
	}

	public IResolver<T0> GetSource()
	{
		return source;
	}

	public Func<T0, T0> GetProjection()
	{
		return projection;
	}

	public override T0 Resolve(NativeObject instance)
	{
		T0 value = GetSource().Resolve(instance);
		if (GetProjection() == null)
		{
			return value;
		}
		return GetProjection()(value);
	}

	public override bool TryResolve(NativeObject instance, T0 value)
	{
		// Inverse runs before the write, so pairing it with the inverse of the projection makes a
		// written value read back as written.
		return GetSource().TryResolve(instance, (Inverse != null) ? Inverse(value) : value);
	}
}
