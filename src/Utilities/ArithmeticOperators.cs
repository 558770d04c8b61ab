/*
 * Provides +, -, * and / for T0 as delegates compiled from expression trees on first use and
 * cached in static fields, one set per T0.
 */
using System;
using System.Linq.Expressions;

namespace Utilities
{
    /// <summary>型が T0 のとき限定</summary>
    public static class ArithmeticOperators<T0>
    {
        /// <summary>足し算</summary>
        private static Func<T0, T0, T0> add;

        /// <summary>
        /// If T0 lacks the operator, the cached delegate throws InvalidOperationException on each
        /// call instead of failing here. Concurrent first calls may each compile, and the last
        /// write wins.
        /// </summary>
        public static Func<T0, T0, T0> Add()
            => add ??= ExpressionCompiler.CompileBinary<T0, T0, T0>(Expression.Add);

        /// <summary>引き算</summary>
        private static Func<T0, T0, T0> subtract;

        public static Func<T0, T0, T0> Subtract()
            => subtract ??= ExpressionCompiler.CompileBinary<T0, T0, T0>(Expression.Subtract);

        /// <summary>掛け算</summary>
        private static Func<T0, T0, T0> multiply;

        public static Func<T0, T0, T0> Multiply()
            => multiply ??= ExpressionCompiler.CompileBinary<T0, T0, T0>(Expression.Multiply);

        /// <summary>割り算</summary>
        private static Func<T0, T0, T0> divide;

        public static Func<T0, T0, T0> Divide()
            => divide ??= ExpressionCompiler.CompileBinary<T0, T0, T0>(Expression.Divide);
    }
}
