// Stands in for SubSonic 3's LINQ provider, which no registry here serves: the members src/ calls,
// written from those calls. A Where straight over a table runs as the SELECT's WHERE in SQLite; every
// other operator runs in memory over the rows read.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using SubSonic.DataProviders;
using SubSonic.Extensions;
using SubSonic.Query;

namespace SubSonic.Linq.Structure
{
    /// <summary>The rows of T's table.</summary>
    public class Query<T> : IOrderedQueryable<T>
    {
        public Query(DbQueryProvider provider)
        {
            Provider = provider;
            Expression = Expression.Constant(this);
        }

        public Query(DbQueryProvider provider, Expression expression)
        {
            Provider = provider;
            Expression = expression;
        }

        public Type ElementType
        {
            get { return typeof(T); }
        }

        public Expression Expression { get; private set; }
        public IQueryProvider Provider { get; private set; }

        public IEnumerator<T> GetEnumerator()
        {
            return Provider.Execute<IEnumerable<T>>(Expression).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class DbQueryProvider : IQueryProvider
    {
        readonly IDataProvider _provider;

        public DbQueryProvider(IDataProvider provider)
        {
            _provider = provider;
        }

        public IQueryable<TElement> CreateQuery<TElement>(Expression expression)
        {
            return new Query<TElement>(this, expression);
        }

        public TResult Execute<TResult>(Expression expression)
        {
            var bound = new RowBinder().Visit(expression);
            var constant = bound as ConstantExpression;
            if (constant != null) return (TResult)constant.Value;
            return Expression.Lambda<Func<TResult>>(bound).Compile()();
        }

        IQueryable IQueryProvider.CreateQuery(Expression expression)
        {
            throw new NotSupportedException("Queries are made through CreateQuery<TElement>");
        }

        object IQueryProvider.Execute(Expression expression)
        {
            throw new NotSupportedException("Queries are run through Execute<TResult>");
        }

        /// <summary>
        /// The SELECT that a table's query stands for, taking one Where straight over it as its
        /// WHERE; null for any other expression. A filter that SQL can't say throws
        /// NotSupportedException.
        /// </summary>
        internal static Select ToSelect(Expression expression)
        {
            LambdaExpression filter = null;
            var call = expression as MethodCallExpression;
            if (call != null && call.Method.DeclaringType == typeof(Queryable) && call.Method.Name == "Where")
            {
                filter = (LambdaExpression)((UnaryExpression)call.Arguments[1]).Operand;
                if (filter.Parameters.Count != 1) return null;
                expression = call.Arguments[0];
            }
            var root = expression as ConstantExpression;
            var table = root == null ? null : root.Value as IQueryable;
            var owner = table == null ? null : table.Provider as DbQueryProvider;
            if (owner == null) return null;
            var select = new Select(owner._provider);
            select.From(table.ElementType.Name);
            if (filter != null) select.Constraints = filter.ParseConstraints().ToList();
            return select;
        }

        /// <summary>Puts the rows read from the database in place of each table's query.</summary>
        class RowBinder : ExpressionVisitor
        {
            public override Expression Visit(Expression node)
            {
                Select select;
                try
                {
                    select = node == null ? null : ToSelect(node);
                }
                catch (NotSupportedException)
                {
                    // This filter runs in memory, over the whole table read below it.
                    select = null;
                }
                if (select == null) return base.Visit(node);
                var itemType = node.Type.GetGenericArguments()[0];
                var rows = Queryable.AsQueryable(select.ExecuteList(itemType));
                return Expression.Constant(rows, typeof(IQueryable<>).MakeGenericType(itemType));
            }
        }
    }
}
