using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace SELTETEC.General
{
    public static class PredicateBuilder
    {
        /// <summary>
        /// Returns an expression which always return TRUE. This expression can be used as a starting point when you do
        /// programmatic manipulations on predicates.
        /// </summary>
        public static Expression<Func<T, bool>> True<T>() { return f => true; }

        /// <summary>
        /// Returns an expression which always return FALSE. This expression can be used as a starting point when you do
        /// programmatic manipulations on predicates.
        /// </summary>
        public static Expression<Func<T, bool>> False<T>() { return f => false; }

        /// <summary>
        /// Inserts a new expression.
        /// </summary>
        public static Expression<Func<T, bool>> Or<T>
        (
                this Expression<Func<T, bool>> pThisExpression, Expression<Func<T, bool>> pExpA
        )
        {
            // Delegates to the pAdd overload with true, so the expression is always combined.
            return pThisExpression.Or(pExpA, true);
        }

        /// <summary>
        /// Inserts a new expression.
        /// </summary>
        public static Expression<Func<T, bool>> And<T>
        (
            this Expression<Func<T, bool>> pThisExpression, Expression<Func<T, bool>> pExpA
        )
        {
            return pThisExpression.And(pExpA, true);
        }

        /// <summary>
        /// Inserts a new expression.
        /// </summary>
        public static Expression<Func<T, bool>> OrIfNotNull<T>
        (
                this Expression<Func<T, bool>> pThisExpression, Expression<Func<T, bool>> pExpA, object pValue)
        {
            // Only null skips the expression; a boxed default such as 0 or false still adds it.
            if (pValue != null)
                return pThisExpression.Or(pExpA, true);
            return pThisExpression;
        }

        /// <summary>
        /// Inserts a new expression.
        /// </summary>
        public static Expression<Func<T, bool>> AndIfNotNull<T>
        (
                this Expression<Func<T, bool>> pThisExpression, Expression<Func<T, bool>> pExpA, object pValue)
        {
            if (pValue != null)
                return pThisExpression.And(pExpA, true);
            return pThisExpression;
        }

        /// <summary>
        /// Inserts a new expression.
        /// </summary>
        public static Expression<Func<T, bool>> OrIfNotNullOrEmpty<T>
        (
                this Expression<Func<T, bool>> pThisExpression, Expression<Func<T, bool>> pExpA, string pValue)
        {
            // Empty strings are treated like null here, so blank filter inputs add nothing.
            if (!TextHelper.IsEmpty(pValue))
                return pThisExpression.Or(pExpA, true);
            return pThisExpression;
        }

        /// <summary>
        /// Inserts a new expression.
        /// </summary>
        public static Expression<Func<T, bool>> AndIfNotNullOrEmpty<T>
        (
                this Expression<Func<T, bool>> pThisExpression, Expression<Func<T, bool>> pExpA, string pValue)
        {
            if (!TextHelper.IsEmpty(pValue))
                return pThisExpression.And(pExpA, true);
            return pThisExpression;
        }

        /// <summary>
        /// Inserts a new expression, when the array is not empty.
        /// </summary>
        public static Expression<Func<T, bool>> AndIfNotNullOrEmpty<T, O>
        (
                this Expression<Func<T, bool>> pThisExpression, Expression<Func<T, bool>> pExpA, params O[] pValues
        )
        {
            // A null or zero-length array skips the expression; with params, calling with no
            // values also skips it.
            if (!DataHelper.IsEmpty(pValues))
                return pThisExpression.And(pExpA, true);
            return pThisExpression;
        }

        /// <summary>
        /// Inserts a new expression, when the array is not empty.
        /// </summary>
        public static Expression<Func<T, bool>> AndIfNotNullOrEmpty<T, O>
        (
                this Expression<Func<T, bool>> pThisExpression, Expression<Func<T, bool>> pExpA,
                List<O> pValues
        )
        {
            if (!DataHelper.IsEmpty(pValues))
                return pThisExpression.And(pExpA, true);
            return pThisExpression;
        }



        /// <summary>
        /// Inserts a new expression depending of 'pAdd'.
        /// </summary>
        public static Expression<Func<T, bool>> Or<T>
        (
                this Expression<Func<T, bool>> pThisExpression
        ,       Expression<Func<T, bool>> pExpA
        ,       bool pAdd
        )
        {
            if (pAdd)
            {
                // pExpA is invoked with the current parameters instead of having its parameter
                // replaced. Some LINQ providers cannot translate InvocationExpression, but LINQ to
                // Objects compiles it fine.
                InvocationExpression invokedExpr = Expression.Invoke(pExpA, pThisExpression.Parameters.Cast<Expression>());

                // OrElse short-circuits, and the result keeps the original parameters so it can be
                // chained further.
                return Expression.Lambda<Func<T, bool>>
                        (Expression.OrElse(pThisExpression.Body, invokedExpr), pThisExpression.Parameters);
            }
            return pThisExpression;
        }

        /// <summary>
        /// Inserts a new expression depending of 'pAdd'.
        /// </summary>
        public static Expression<Func<T, bool>> And<T>
        (
                this Expression<Func<T, bool>> pThisExpression
        ,       Expression<Func<T, bool>> pExpA
        ,       bool pAdd
        )
        {
            if (pAdd)
            {
                InvocationExpression invokedExpr = Expression.Invoke(pExpA, pThisExpression.Parameters.Cast<Expression>());

                // AndAlso short-circuits, so pExpA is not evaluated when the accumulated body is
                // false.
                return Expression.Lambda<Func<T, bool>>
                        (Expression.AndAlso(pThisExpression.Body, invokedExpr), pThisExpression.Parameters);
            }
            return pThisExpression;
        }

        /// <summary>
        /// Inserts a new expression depending of whether 'pValue' has a value.
        /// </summary>
        public static Expression<Func<T, bool>> OrNullable<T, O>
        (
                    this Expression<Func<T, bool>> pThisExpression
        ,           Expression<Func<T, bool>> pExpNull
        ,           Expression<Func<T, bool>> pExpNotNull
        ,           Nullable<O> pValue
        )
            where O : struct
        {
            // Exactly one of the two expressions is always added: pExpNull when pValue has no
            // value, and pExpNotNull otherwise.
            if (!pValue.HasValue)
                return pThisExpression.Or(pExpNull);
            return pThisExpression.Or(pExpNotNull);
        }

        /// <summary>
        /// Inserts a new expression depending of whether 'pValue' has a value.
        /// </summary>
        public static Expression<Func<T, bool>> AndNullable<T, O>
        (
                this Expression<Func<T, bool>> pThisExpression
        ,       Expression<Func<T, bool>> pExpNull
        ,       Expression<Func<T, bool>> pExpNotNull
        ,       Nullable<O> pValue
        )
            where O : struct
        {
            if (!pValue.HasValue)
                return pThisExpression.And(pExpNull);
            return pThisExpression.And(pExpNotNull);
        }
    }
}
