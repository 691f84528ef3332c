// Stands in for SubSonic 3's query builders, which no registry here serves: the members src/ calls,
// written from those calls. The SQL is SQLite's; every value goes in as a parameter, and every
// table and column name must be one the schema registered.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using SubSonic.DataProviders;
using SubSonic.Extensions;
using SubSonic.Linq.Structure;
using SubSonic.Schema;

namespace SubSonic.Query
{
    /// <summary>What SeltaLixDB hands the repositories.</summary>
    public interface IQuerySurface
    {
        IDataProvider Provider { get; }
        ITable FindTable(string tableName);
        Query<T> GetQuery<T>();
    }

    public interface ISqlQuery
    {
        QueryCommand GetCommand();
    }

    /// <summary>SQL text with its parameter values, for one provider.</summary>
    public class QueryCommand
    {
        readonly IDataProvider _provider;
        readonly List<object> _values = new List<object>();

        public QueryCommand(IDataProvider provider)
        {
            _provider = provider;
        }

        public string CommandSql { get; internal set; }

        internal string AddParameter(object value)
        {
            _values.Add(value);
            return "@p" + (_values.Count - 1);
        }

        /// <summary>A command on a connection of its own, not yet opened.</summary>
        public DbCommand ToDbCommand()
        {
            var command = _provider.CreateCommand();
            command.CommandText = CommandSql;
            for (int i = 0; i < _values.Count; i++)
            {
                var parameter = command.CreateParameter();
                parameter.ParameterName = "@p" + i;
                parameter.Value = _values[i] ?? DBNull.Value;
                command.Parameters.Add(parameter);
            }
            return command;
        }
    }

    public enum ConstraintType
    {
        Where,
        And,
        Or
    }

    /// <summary>One comparison of a column with a value, joined to the one before it by Condition.</summary>
    public class Constraint
    {
        public Constraint(ConstraintType condition, string columnName, string comparison, object parameterValue)
        {
            Condition = condition;
            ColumnName = columnName;
            Comparison = comparison;
            ParameterValue = parameterValue;
        }

        public ConstraintType Condition { get; private set; }
        public string ColumnName { get; private set; }
        public string Comparison { get; private set; }
        public object ParameterValue { get; private set; }
    }

    public enum AggregateFunction
    {
        Max,
        Min,
        Sum,
        Avg,
        Count,
        Var,
        StDev
    }

    public class Aggregate
    {
        public Aggregate(string columnName, AggregateFunction function)
        {
            ColumnName = columnName;
            Function = function;
        }

        public string ColumnName { get; private set; }
        public AggregateFunction Function { get; private set; }
    }

    public abstract class SqlQuery : ISqlQuery
    {
        protected readonly IDataProvider Provider;
        internal ITable Table;
        internal readonly List<KeyValuePair<string, object>> Settings = new List<KeyValuePair<string, object>>();

        protected SqlQuery(IDataProvider provider)
        {
            Provider = provider;
            Constraints = new List<Constraint>();
        }

        public List<Constraint> Constraints { get; set; }

        public SqlQuery From(string tableName)
        {
            Table = Provider.FindTable(tableName);
            if (Table == null) throw new ArgumentException("There is no table named " + tableName);
            return this;
        }

        public SqlQuery From<T>()
        {
            return From(typeof(T).Name);
        }

        public QueryCommand GetCommand()
        {
            var command = new QueryCommand(Provider);
            command.CommandSql = BuildSql(command);
            return command;
        }

        /// <summary>The statement, its values added to command as parameters.</summary>
        internal abstract string BuildSql(QueryCommand command);

        protected string TableName()
        {
            if (Table == null) throw new InvalidOperationException("The query has no table");
            return "[" + Table.Name + "]";
        }

        /// <summary>The bracketed name of a column of the table; any other name throws.</summary>
        protected string Column(string name)
        {
            var column = Table.GetColumn(name);
            if (column == null) throw new ArgumentException(name + " is not a column of " + Table.Name);
            return "[" + column.Name + "]";
        }

        protected string Where(QueryCommand command)
        {
            var sql = "";
            foreach (var constraint in Constraints)
            {
                sql += sql.Length == 0 ? " WHERE " : constraint.Condition == ConstraintType.Or ? " OR " : " AND ";
                sql += Column(constraint.ColumnName) + " ";
                if (constraint.ParameterValue == null)
                    sql += constraint.Comparison == "=" ? "IS NULL" : "IS NOT NULL";
                else
                    sql += constraint.Comparison + " " + command.AddParameter(constraint.ParameterValue);
            }
            return sql;
        }

        internal int Execute()
        {
            using (var command = GetCommand().ToDbCommand())
            using (var connection = command.Connection)
            {
                connection.Open();
                return command.ExecuteNonQuery();
            }
        }
    }

    public class Select : SqlQuery
    {
        readonly string[] _columns;
        readonly Aggregate[] _aggregates;
        internal string OrderBy;
        internal int? Limit;
        internal int Offset;

        public Select(IDataProvider provider) : this(provider, new string[0])
        {
        }

        public Select(IDataProvider provider, params string[] columns) : base(provider)
        {
            _columns = columns;
        }

        public Select(IDataProvider provider, params Aggregate[] aggregates) : base(provider)
        {
            _aggregates = aggregates;
        }

        internal override string BuildSql(QueryCommand command)
        {
            var table = TableName();
            string columns;
            if (_aggregates != null)
                columns = string.Join(", ", _aggregates.Select(a => a.Function.ToString().ToUpperInvariant() + "(" + Column(a.ColumnName) + ")"));
            else
                columns = _columns.Length == 0 ? "*" : string.Join(", ", _columns.Select(Column));
            var sql = "SELECT " + columns + " FROM " + table + Where(command);
            if (OrderBy != null) sql += " ORDER BY " + Column(OrderBy);
            if (Limit.HasValue) sql += " LIMIT " + Limit.Value + " OFFSET " + Offset;
            return sql;
        }

        /// <summary>
        /// The rows as new itemType objects; records among them are marked loaded and not new, so
        /// later changes are tracked.
        /// </summary>
        internal IList ExecuteList(Type itemType)
        {
            var items = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(itemType));
            using (var command = GetCommand().ToDbCommand())
            using (var connection = command.Connection)
            {
                connection.Open();
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        var item = Activator.CreateInstance(itemType);
                        reader.Load(item);
                        var record = item as IActiveRecord;
                        if (record != null)
                        {
                            record.SetIsNew(false);
                            record.SetIsLoaded(true);
                        }
                        items.Add(item);
                    }
                }
            }
            return items;
        }
    }

    public class Delete<T> : SqlQuery where T : new()
    {
        public Delete(IDataProvider provider) : base(provider)
        {
        }

        internal override string BuildSql(QueryCommand command)
        {
            return "DELETE FROM " + TableName() + Where(command);
        }
    }

    public class Insert : SqlQuery
    {
        public Insert(IDataProvider provider) : base(provider)
        {
        }

        internal override string BuildSql(QueryCommand command)
        {
            var table = TableName();
            return "INSERT INTO " + table + " (" + string.Join(", ", Settings.Select(s => Column(s.Key))) + ") VALUES (" +
                   string.Join(", ", Settings.Select(s => command.AddParameter(s.Value))) + ")";
        }
    }

    public class Update<T> : SqlQuery where T : new()
    {
        public Update(IDataProvider provider) : base(provider)
        {
        }

        internal override string BuildSql(QueryCommand command)
        {
            var table = TableName();
            var sets = Settings.Select(s => Column(s.Key) + " = " + command.AddParameter(s.Value)).ToList();
            return "UPDATE " + table + " SET " + string.Join(", ", sets) + Where(command);
        }
    }

    /// <summary>Statements sent together in one command, each giving a result set of its own.</summary>
    public class BatchQuery
    {
        readonly IDataProvider _provider;
        readonly List<SqlQuery> _queries = new List<SqlQuery>();

        public BatchQuery(IDataProvider provider, DbQueryProvider queryProvider)
        {
            _provider = provider;
        }

        public void Queue(ISqlQuery query)
        {
            _queries.Add((SqlQuery)query);
        }

        /// <summary>Takes a table's query, or one Where over it, whose filter SQL can say.</summary>
        public void Queue<T>(IQueryable<T> query)
        {
            var select = DbQueryProvider.ToSelect(query.Expression);
            if (select == null) throw new NotSupportedException("Only a table, or one Where over it, can be queued");
            _queries.Add(select);
        }

        /// <summary>The reader closes its connection when it is closed.</summary>
        public IDataReader ExecuteReader()
        {
            var command = new QueryCommand(_provider);
            command.CommandSql = string.Join(";\n", _queries.Select(q => q.BuildSql(command)));
            var dbCommand = command.ToDbCommand();
            dbCommand.Connection.Open();
            return dbCommand.ExecuteReader(CommandBehavior.CloseConnection);
        }
    }
}
