/*
 * Uses the same pairings as the projection helpers but works over indexed collections, so the
 * resulting accessor still exposes the Length, SetLength and Offsets of its source.
 */
using System;
using Mapping;
using Utilities;

namespace App.Controls;

public static class ForwardingFactory
{
	public static ForwardingAccessor<T> CreateOffset<T>(IIndexedCollection<T> source, T operand)
	{
		return new ForwardingAccessor<T>(source, (T value) => ArithmeticOperators<T>.Add()(value, operand), (T value) => ArithmeticOperators<T>.Subtract()(value, operand));
	}

	public static ForwardingAccessor<T> CreateScaled<T>(IIndexedCollection<T> source, T operand)
	{
		// With operand 100 and memory 0.5, a read shows 50, and writing 50 stores 0.5.
		return new ForwardingAccessor<T>(source, (T value) => ArithmeticOperators<T>.Multiply()(value, operand), (T value) => ArithmeticOperators<T>.Divide()(value, operand));
	}

	public static ForwardingAccessor<T> CreateComplement<T>(IIndexedCollection<T> source, T operand)
	{
		Func<T, T> func = (T value) => ArithmeticOperators<T>.Subtract()(operand, value);
		return new ForwardingAccessor<T>(source, func, func);
	}
}
