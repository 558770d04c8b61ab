/*
 * Wraps another field and transforms values on the way out with the projection and on the way in
 * with Inverse; when either is null, the value passes unchanged.
 */
using System;
using Mapping;
using Native;

namespace App.Controls;

public class ProjectionAccessor<T> : TypedField<T>
{
	private readonly IResolver<T> source;

	private readonly Func<T, T> projection;

	private readonly Func<T, T> inverse;

	public Func<T, T> Inverse
	{
		get
		{
			return inverse;
		}
	}

	public ProjectionAccessor(IResolver<T> source, Func<T, T> projection, Func<T, T> inverse = null)
	{
		this.source = source;
		this.projection = projection;
		this.inverse = inverse;
		// Takes its name from the source field.
		SetName(source.GetName());
	}

	public IResolver<T> GetSource()
	{
		return source;
	}

	public Func<T, T> GetProjection()
	{
		return projection;
	}

	public override T Resolve(NativeObject instance)
	{
		T value = GetSource().Resolve(instance);
		if (GetProjection() == null)
		{
			return value;
		}
		return GetProjection()(value);
	}

	public override bool TryResolve(NativeObject instance, T value)
	{
		// Inverse runs before the write, so pairing it with the inverse of the projection makes a
		// written value read back as written.
		return GetSource().TryResolve(instance, (Inverse != null) ? Inverse(value) : value);
	}
}
