/*
 * Wraps a read delegate and a write delegate so a Vector3 can be exposed as a position; every call
 * runs the delegate, so each read sees the current value rather than a stored copy.
 */
using System;
using System.Numerics;
using App.Controls;

namespace Native
{
	/// <summary>
	/// Provides access to a <see cref="Vector3"/> that is read via an injected getter
	/// and modified via an injected setter.
	/// </summary>
	public class Vector3Accessor : IPositioned
	{
		private Func<Vector3> getValue;
		private Action<Vector3> setValue;

		public Vector3Accessor(Func<Vector3> getValue, Action<Vector3> setValue)
		{
			this.getValue = getValue;
			this.setValue = setValue;
		}

		public Vector3 Position()
		{
			return getValue();
		}

		public void WriteValue(Vector3 value)
		{
			setValue(value);
		}
	}
}
