// Stands in for SubSonic 3's extension methods, which no registry here serves: the members src/
// calls, written from those calls, for records kept in SQLite.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using SubSonic.DataProviders;
using SubSonic.Query;
using SubSonic.Schema;
using Constraint = SubSonic.Query.Constraint;

namespace SubSonic.Extensions
{
    public static class Database
    {
        public static T ChangeTypeTo<T>(this object value)
        {
            return (T)ChangeType(value, typeof(T));
        }

        public static T To<T>(this string value)
        {
            return ChangeTypeTo<T>(value);
        }

        /// <summary>
        /// value as type: null and DBNull give the type's default, a nullable type takes its
        /// underlying type's value.
        /// </summary>
        public static object ChangeType(object value, Type type)
        {
            var target = Nullable.GetUnderlyingType(type) ?? type;
            if (value == null || value == DBNull.Value)
                return type.IsValueType && target == type ? Activator.CreateInstance(type) : null;
            if (target.IsInstanceOfType(value)) return value;
            return Convert.ChangeType(value, target, CultureInfo.InvariantCulture);
        }

        /// <summary>The reader's current row into item's properties of the same names.</summary>
        public static void Load<T>(this IDataReader rdr, T item)
        {
            for (int i = 0; i < rdr.FieldCount; i++)
            {
                var property = item.GetType().GetProperty(rdr.GetName(i));
                if (property != null && property.CanWrite)
                    property.SetValue(item, ChangeType(rdr.GetValue(i), property.PropertyType), null);
            }
        }

        /// <summary>Inserts every column but the auto-numbered ones.</summary>
        public static ISqlQuery ToInsertQuery<T>(this T item, IDataProvider provider) where T : IActiveRecord, new()
        {
            var insert = new Insert(provider);
            insert.From<T>();
            foreach (DatabaseColumn column in insert.Table.Columns)
            {
                if (!column.AutoIncrement) insert.Settings.Add(Setting(item, column));
            }
            return insert;
        }

        /// <summary>Writes the record's dirty columns, or every column but the key when none is dirty.</summary>
        public static ISqlQuery ToUpdateQuery<T>(this T item, IDataProvider provider) where T : IActiveRecord, new()
        {
            var update = new Update<T>(provider);
            update.From<T>();
            var columns = item.GetDirtyColumns().Count > 0
                ? item.GetDirtyColumns()
                : update.Table.Columns.Where(c => c.Name != update.Table.PrimaryKey.Name).ToList();
            foreach (var column in columns)
            {
                update.Settings.Add(Setting(item, column));
            }
            update.Constraints.Add(KeyIs(update.Table, item.KeyValue()));
            return update;
        }

        public static ISqlQuery ToDeleteQuery<T>(this T item, IDataProvider provider) where T : IActiveRecord, new()
        {
            return DeleteByKey<T>(provider, item.KeyValue());
        }

        internal static SqlQuery DeleteByKey<T>(IDataProvider provider, object key) where T : new()
        {
            var delete = new Delete<T>(provider).From<T>();
            delete.Constraints.Add(KeyIs(delete.Table, key));
            return delete;
        }

        static Constraint KeyIs(ITable table, object key)
        {
            return new Constraint(ConstraintType.Where, table.PrimaryKey.Name, "=", key);
        }

        static KeyValuePair<string, object> Setting(object item, IColumn column)
        {
            return new KeyValuePair<string, object>(column.Name, item.GetType().GetProperty(column.Name).GetValue(item, null));
        }

        static readonly Dictionary<ExpressionType, string> Comparisons = new Dictionary<ExpressionType, string>
        {
            { ExpressionType.Equal, "=" },
            { ExpressionType.NotEqual, "<>" },
            { ExpressionType.LessThan, "<" },
            { ExpressionType.LessThanOrEqual, "<=" },
            { ExpressionType.GreaterThan, ">" },
            { ExpressionType.GreaterThanOrEqual, ">=" }
        };

        static readonly Dictionary<string, string> Mirrored = new Dictionary<string, string>
        {
            { "=", "=" }, { "<>", "<>" }, { "<", ">" }, { "<=", ">=" }, { ">", "<" }, { ">=", "<=" }
        };

        /// <summary>
        /// The comparisons of a property with a value that the lambda's body joins by &amp;&amp; or
        /// ||, in order. Anything else, and an || inside an &amp;&amp; (which a list in order can't
        /// keep), throws NotSupportedException.
        /// </summary>
        public static IEnumerable<Constraint> ParseConstraints(this LambdaExpression expression)
        {
            var constraints = new List<Constraint>();
            Parse(expression.Body, ConstraintType.Where, constraints);
            return constraints;
        }

        static void Parse(Expression expression, ConstraintType condition, List<Constraint> constraints)
        {
            var binary = expression as BinaryExpression;
            if (expression.NodeType == ExpressionType.AndAlso || expression.NodeType == ExpressionType.OrElse)
            {
                var and = expression.NodeType == ExpressionType.AndAlso;
                if (and && (binary.Left.NodeType == ExpressionType.OrElse || binary.Right.NodeType == ExpressionType.OrElse))
                    throw new NotSupportedException("An || inside an && can't be written as constraints in order");
                Parse(binary.Left, condition, constraints);
                Parse(binary.Right, and ? ConstraintType.And : ConstraintType.Or, constraints);
                return;
            }
            string comparison;
            if (binary == null || !Comparisons.TryGetValue(expression.NodeType, out comparison))
                throw new NotSupportedException("Not a comparison: " + expression);
            var property = StripConvert(binary.Left);
            var value = StripConvert(binary.Right);
            if (!IsProperty(property))
            {
                var swap = property;
                property = value;
                value = swap;
                comparison = Mirrored[comparison];
            }
            if (!IsProperty(property)) throw new NotSupportedException("Not a property compared with a value: " + expression);
            constraints.Add(new Constraint(condition, ((MemberExpression)property).Member.Name, comparison, Evaluate(value)));
        }

        /// <summary>The property's name in x => x.Prop, boxed or not.</summary>
        public static string ParseObjectValue(this LambdaExpression expression)
        {
            var member = StripConvert(expression.Body) as MemberExpression;
            if (member == null) throw new NotSupportedException("Not a property: " + expression);
            return member.Member.Name;
        }

        static Expression StripConvert(Expression expression)
        {
            while (expression.NodeType == ExpressionType.Convert || expression.NodeType == ExpressionType.ConvertChecked)
                expression = ((UnaryExpression)expression).Operand;
            return expression;
        }

        static bool IsProperty(Expression expression)
        {
            var member = expression as MemberExpression;
            return member != null && member.Expression is ParameterExpression;
        }

        static object Evaluate(Expression expression)
        {
            var constant = expression as ConstantExpression;
            if (constant != null) return constant.Value;
            try
            {
                return Expression.Lambda(expression).Compile().DynamicInvoke();
            }
            catch (InvalidOperationException)
            {
                throw new NotSupportedException("Not a value: " + expression);
            }
        }
    }
}
