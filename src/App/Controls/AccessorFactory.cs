/*
 * Builds projection accessors whose write step undoes the read step: add then subtract, multiply
 * then divide, or operand minus value in both directions.
 */
using System;
using Mapping;
using Utilities;

namespace App.Controls;

public static class AccessorFactory
{
	public static ProjectionAccessor<T> CreateOffset<T>(IResolver<T> source, T operand)
	{
		// With operand 10 and memory 5, a read shows 15, and writing 15 stores 5.
		return new ProjectionAccessor<T>(source, (T value) => ArithmeticOperators<T>.Add()(value, operand), (T value) => ArithmeticOperators<T>.Subtract()(value, operand));
	}

	public static ProjectionAccessor<T> CreateScaled<T>(IResolver<T> source, T operand)
	{
		return new ProjectionAccessor<T>(source, (T value) => ArithmeticOperators<T>.Multiply()(value, operand), (T value) => ArithmeticOperators<T>.Divide()(value, operand));
	}

	public static ProjectionAccessor<T> CreateComplement<T>(IResolver<T> source, T operand)
	{
		// Undoes itself: with operand 100 and memory 30, a read shows 70, and writing 70 stores
		// 30.
		Func<T, T> func = (T value) => ArithmeticOperators<T>.Subtract()(operand, value);
		return new ProjectionAccessor<T>(source, func, func);
	}
}
