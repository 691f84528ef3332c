// Stands in for SubSonic 3's data providers, which no registry here serves: the members src/ calls,
// written from those calls. Commands come from the ADO.NET provider named in the connection
// string's entry; here that is SQLite through Mono.Data.Sqlite.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.Common;
using System.Linq;
using Mono.Data.Sqlite;
using SubSonic.Schema;

namespace SubSonic.DataProviders
{
    public interface IDataProvider
    {
        string ConnectionString { get; }
        DatabaseSchema Schema { get; }
        DbCommand CreateCommand();
        ITable FindTable(string tableName);
    }

    public class DbDataProvider : IDataProvider
    {
        readonly DbProviderFactory _factory;

        /// <summary>Opens nothing, so a connection string that names no database can be held.</summary>
        public DbDataProvider(string connectionString, string providerName)
        {
            ConnectionString = connectionString;
            _factory = DbProviderFactories.GetFactory(providerName);
            Schema = new DatabaseSchema();
            if (_factory is SqliteFactory) SampleAggregate.Register();
        }

        public string ConnectionString { get; private set; }
        public DatabaseSchema Schema { get; private set; }

        /// <summary>A command on a connection of its own, not yet opened.</summary>
        public DbCommand CreateCommand()
        {
            var connection = _factory.CreateConnection();
            connection.ConnectionString = ConnectionString;
            return connection.CreateCommand();
        }

        /// <summary>The table whose name or class name matches, ignoring case; null when none does.</summary>
        public ITable FindTable(string tableName)
        {
            return Schema.Tables.FirstOrDefault(t =>
                t.Name.Equals(tableName, StringComparison.OrdinalIgnoreCase) ||
                t.ClassName.Equals(tableName, StringComparison.OrdinalIgnoreCase));
        }
    }

    public static class ProviderFactory
    {
        /// <summary>The provider for the named entry of the application's connectionStrings.</summary>
        public static IDataProvider GetProvider(string connectionStringName)
        {
            var entry = ConfigurationManager.ConnectionStrings[connectionStringName];
            if (entry == null)
                throw new ArgumentException("There is no connection string named " + connectionStringName);
            return GetProvider(entry.ConnectionString, entry.ProviderName);
        }

        public static IDataProvider GetProvider(string connectionString, string providerName)
        {
            return new DbDataProvider(connectionString, providerName);
        }
    }

    /// <summary>
    /// SQL Server's VAR and STDEV (sample variance and standard deviation), which SQLite lacks.
    /// </summary>
    public abstract class SampleAggregate : SqliteFunction
    {
        static SampleAggregate()
        {
            RegisterFunction(typeof(Variance));
            RegisterFunction(typeof(StandardDeviation));
        }

        internal static void Register()
        {
        }

        public override void Step(object[] args, int stepNumber, ref object contextData)
        {
            var values = (List<double>)(contextData ?? (contextData = new List<double>()));
            if (args[0] != null && args[0] != DBNull.Value) values.Add(Convert.ToDouble(args[0]));
        }

        protected static double? SampleVariance(object contextData)
        {
            var values = contextData as List<double>;
            if (values == null || values.Count < 2) return null;
            var mean = values.Average();
            return values.Sum(v => (v - mean) * (v - mean)) / (values.Count - 1);
        }

        [SqliteFunction(Name = "VAR", Arguments = 1, FuncType = FunctionType.Aggregate)]
        public class Variance : SampleAggregate
        {
            public override object Final(object contextData)
            {
                return SampleVariance(contextData);
            }
        }

        [SqliteFunction(Name = "STDEV", Arguments = 1, FuncType = FunctionType.Aggregate)]
        public class StandardDeviation : SampleAggregate
        {
            public override object Final(object contextData)
            {
                var variance = SampleVariance(contextData);
                return variance.HasValue ? Math.Sqrt(variance.Value) : (object)null;
            }
        }
    }
}
