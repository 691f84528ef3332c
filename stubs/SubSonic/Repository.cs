// Stands in for SubSonic 3's repositories, which no registry here serves: the members src/ calls,
// written from those calls. SubSonicRepository keeps the records in SQLite, TestRepository in a list.
using System;
using System.Collections.Generic;
using System.Linq;
using SubSonic.DataProviders;
using SubSonic.Extensions;
using SubSonic.Query;
using SubSonic.Schema;

namespace SubSonic.Repository
{
    public interface IRepository<T>
    {
        ITable GetTable();
        IQueryable<T> GetAll();
        PagedList<T> GetPaged(string sortBy, int pageIndex, int pageSize);
        PagedList<T> GetPaged(int pageIndex, int pageSize);
        object Add(T item, IDataProvider provider);
        int Update(T item, IDataProvider provider);
        int Update(IEnumerable<T> items);
        int Delete(object key);
        int Delete(object key, IDataProvider provider);
        int Delete(Func<T, bool> expression);
    }

    /// <summary>The records of the table whose class name is T's name.</summary>
    public class SubSonicRepository<T> : IRepository<T> where T : IActiveRecord, new()
    {
        readonly IQuerySurface _db;

        public SubSonicRepository(IQuerySurface db)
        {
            _db = db;
        }

        public ITable GetTable()
        {
            return _db.FindTable(typeof(T).Name);
        }

        public IQueryable<T> GetAll()
        {
            return _db.GetQuery<T>();
        }

        public PagedList<T> GetPaged(string sortBy, int pageIndex, int pageSize)
        {
            var select = new Select(_db.Provider);
            select.From<T>();
            select.OrderBy = sortBy;
            select.Limit = pageSize;
            select.Offset = pageIndex * pageSize;
            return new PagedList<T>((List<T>)select.ExecuteList(typeof(T)));
        }

        public PagedList<T> GetPaged(int pageIndex, int pageSize)
        {
            return GetPaged(GetTable().PrimaryKey.Name, pageIndex, pageSize);
        }

        /// <summary>Inserts the item and sets the key the database gave it.</summary>
        public object Add(T item, IDataProvider provider)
        {
            object key;
            using (var command = item.ToInsertQuery(provider).GetCommand().ToDbCommand())
            using (var connection = command.Connection)
            {
                connection.Open();
                command.ExecuteNonQuery();
                command.Parameters.Clear();
                command.CommandText = "SELECT last_insert_rowid()";
                key = command.ExecuteScalar();
            }
            item.SetKeyValue(key);
            return key;
        }

        public int Update(T item, IDataProvider provider)
        {
            return ((SqlQuery)item.ToUpdateQuery(provider)).Execute();
        }

        public int Update(IEnumerable<T> items)
        {
            return items.Sum(item => Update(item, _db.Provider));
        }

        public int Delete(object key)
        {
            return Delete(key, _db.Provider);
        }

        public int Delete(object key, IDataProvider provider)
        {
            return Database.DeleteByKey<T>(provider, key).Execute();
        }

        public int Delete(Func<T, bool> expression)
        {
            return GetAll().AsEnumerable().Where(expression).ToList().Sum(item => Delete(item.KeyValue()));
        }
    }

    /// <summary>The same work on the list _items, for the classes' test mode.</summary>
    public class TestRepository<T> : IRepository<T> where T : IActiveRecord, new()
    {
        readonly IQuerySurface _db;
        public List<T> _items = new List<T>();

        public TestRepository(IQuerySurface db)
        {
            _db = db;
        }

        public ITable GetTable()
        {
            return _db.FindTable(typeof(T).Name);
        }

        public IQueryable<T> GetAll()
        {
            return _items.AsQueryable();
        }

        public PagedList<T> GetPaged(string sortBy, int pageIndex, int pageSize)
        {
            var column = GetTable().GetColumn(sortBy);
            if (column == null) throw new ArgumentException(sortBy + " is not a column of " + GetTable().Name);
            var property = typeof(T).GetProperty(column.Name);
            return new PagedList<T>(_items.OrderBy(x => property.GetValue(x, null)).Skip(pageIndex * pageSize).Take(pageSize));
        }

        public PagedList<T> GetPaged(int pageIndex, int pageSize)
        {
            return GetPaged(GetTable().PrimaryKey.Name, pageIndex, pageSize);
        }

        /// <summary>Gives the item the next key after the largest in the list.</summary>
        public object Add(T item, IDataProvider provider)
        {
            object key = _items.Count == 0 ? 1 : _items.Max(x => x.KeyValue().ChangeTypeTo<int>()) + 1;
            item.SetKeyValue(key);
            _items.Add(item);
            return key;
        }

        public int Update(T item, IDataProvider provider)
        {
            var index = _items.FindIndex(x => Equals(x.KeyValue(), item.KeyValue()));
            if (index < 0) return 0;
            _items[index] = item;
            return 1;
        }

        public int Update(IEnumerable<T> items)
        {
            return items.Sum(item => Update(item, null));
        }

        public int Delete(object key)
        {
            return _items.RemoveAll(x => Equals(x.KeyValue(), key));
        }

        public int Delete(object key, IDataProvider provider)
        {
            return Delete(key);
        }

        public int Delete(Func<T, bool> expression)
        {
            return _items.RemoveAll(x => expression(x));
        }
    }
}
