/*
 * Builds a lambda from parameter expressions and a factory such as Expression.Add, then compiles
 * it into a typed delegate. Failures while building or compiling are not thrown here. They are
 * captured in a delegate that throws InvalidOperationException with the same message whenever it
 * is called.
 */
using System;
using System.Linq.Expressions;

namespace Utilities
{
    public static class ExpressionCompiler
    {
        public static Func<TArg1, TResult> CompileUnary<TArg1, TResult>(Func<Expression, UnaryExpression> body)
        {
            try
            {
                ParameterExpression parameter = Expression.Parameter(typeof(TArg1), Resources.StringTable.GetString66());
                // The body's type must fit TResult, otherwise Expression.Lambda throws and the
                // fallback delegate is returned.
                return Expression.Lambda<Func<TArg1, TResult>>(body(parameter), parameter).Compile();
            }
            catch (Exception ex)
            {
                // The message is captured, so the returned delegate fails the same way on every
                // call.
                return _ => throw new InvalidOperationException(ex.Message);
            }
        }

        public static Func<TArg1, TArg2, TResult> CompileBinary<TArg1, TArg2, TResult>(Func<Expression, Expression, BinaryExpression> body)
        {
            try
            {
                ParameterExpression parameter1 = Expression.Parameter(typeof(TArg1), Resources.StringTable.GetString67());
                ParameterExpression parameter2 = Expression.Parameter(typeof(TArg2), Resources.StringTable.GetString68());

                return Expression.Lambda<Func<TArg1, TArg2, TResult>>(body(parameter1, parameter2), parameter1, parameter2).Compile();
            }
            catch (Exception ex)
            {
                return (_, __) => throw new InvalidOperationException(ex.Message);
            }
        }
    }
}
