// Stands in for SubSonic 3's schema types, which no registry here serves: the members src/ calls,
// written from those calls, over tables kept in SQLite.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using SubSonic.DataProviders;

namespace SubSonic.Schema
{
    /// <summary>What the repositories need of a record class.</summary>
    public interface IActiveRecord
    {
        object KeyValue();
        void SetKeyValue(object value);
        List<IColumn> GetDirtyColumns();
        void SetIsNew(bool isNew);
        void SetIsLoaded(bool isLoaded);
    }

    public interface IColumn
    {
        string Name { get; }
    }

    public interface ITable
    {
        string Name { get; }
        string ClassName { get; }
        string SchemaName { get; }
        IList<IColumn> Columns { get; }
        IColumn PrimaryKey { get; }
        IColumn GetColumn(string name);
    }

    /// <summary>The tables a provider knows; SeltaLixDB registers them.</summary>
    public class DatabaseSchema
    {
        public DatabaseSchema()
        {
            Tables = new List<ITable>();
        }

        public List<ITable> Tables { get; private set; }
    }

    public class DatabaseTable : ITable
    {
        public DatabaseTable(string name, IDataProvider provider)
        {
            Name = name;
            Columns = new List<IColumn>();
        }

        public string Name { get; private set; }
        public string ClassName { get; set; }
        public string SchemaName { get; set; }
        public IList<IColumn> Columns { get; private set; }

        public IColumn PrimaryKey
        {
            get { return Columns.Cast<DatabaseColumn>().FirstOrDefault(c => c.IsPrimaryKey); }
        }

        public IColumn GetColumn(string name)
        {
            return Columns.FirstOrDefault(c => c.Name.Equals(name, StringComparison.OrdinalIgnoreCase));
        }
    }

    public class DatabaseColumn : IColumn
    {
        public DatabaseColumn(string name, ITable table)
        {
            Name = name;
        }

        public string Name { get; private set; }
        public bool IsPrimaryKey { get; set; }
        public DbType DataType { get; set; }
        public bool IsNullable { get; set; }
        public bool AutoIncrement { get; set; }
        public bool IsForeignKey { get; set; }
        public int MaxLength { get; set; }
    }

    /// <summary>One page of rows; page indexes count from 0.</summary>
    public class PagedList<T> : List<T>
    {
        public PagedList(IEnumerable<T> items) : base(items)
        {
        }
    }
}
