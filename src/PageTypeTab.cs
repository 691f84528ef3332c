/*
 * Maps one PageTypeTab row (Id, PageTypeId, Name, Position, ViewName) to an active-record object
 * that loads, tracks changes to and saves itself. Each instance picks its repository when
 * constructed: a static in-memory TestRepository when the connection string is "test", otherwise a
 * SubSonicRepository. Setters record changed columns only after the object is loaded, and Update
 * writes only when something changed. Get and the related-row lists read ASP.NET cached lists
 * rather than the database, and Add and Delete(true) keep the "tblPageTypeTabs" list in step.
 */
using System;
using System.Linq.Expressions;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using SubSonic;
using SubSonic.Extensions;
using SubSonic.Repository;
using System.Linq;
using System.Web.Script.Serialization;
using SubSonic.DataProviders;
using SubSonic.Schema;
namespace Britetec {
	public partial class PageTypeTab: IActiveRecord {
		#region Built-in testing
		/// <summary>
		/// Shared by every test-mode instance and every test-mode GetRepo call, so items added
		/// through Setup are visible to all of them.
		/// </summary>
		static TestRepository<PageTypeTab> _testRepo;
		/// <summary>
		/// The null-coalescing assignment keeps an existing repository, so items added by earlier
		/// Setup calls survive later calls.
		/// </summary>
		static void SetTestRepo() { _testRepo = _testRepo ?? new TestRepository<PageTypeTab>(new SeltaLixDB()); }
		/// <summary>
		/// Replaces the shared repository with a new instance, discarding the items added to the
		/// old one.
		/// </summary>
		public static void ResetTestRepo() { _testRepo = null;SetTestRepo(); }
		public static void Setup(List<PageTypeTab> testlist) {
			SetTestRepo();
			foreach (var item in testlist) {
				_testRepo._items.Add(item);
			}
		}
		public static void Setup(PageTypeTab item) {
			SetTestRepo();
			_testRepo._items.Add(item);
		}
		/// <summary>
		/// Adds testItems default-constructed rows; zero or a negative count adds nothing.
		/// </summary>
		public static void Setup(int testItems) {
			SetTestRepo();
			for(int i=0;i<testItems;i++){
				var item=new PageTypeTab();
				_testRepo._items.Add(item);
			}
		}
		#endregion
		#region ' Foreign Keys '
		#endregion
		#region ActiveRecord support
		bool _isNew;
		public bool IsNew() { return _isNew; }
		
		bool _isLoaded;
		/// <summary>
		/// OnLoaded runs only when the flag is set to true.
		/// </summary>
		public void SetIsLoaded(bool isLoaded) {
			_isLoaded = isLoaded;
			if (isLoaded) OnLoaded();}
		public void SetIsNew(bool isNew) { _isNew = isNew;}
		public bool IsLoaded() {
			return _isLoaded;
		}
		
		public bool IsDirty() {
			return _dirtyColumns.Count > 0;
		}
		List<IColumn> _dirtyColumns;
		public List<IColumn> GetDirtyColumns() { return _dirtyColumns; }
		
		public bool TestMode=false;
		IRepository<PageTypeTab> _repo;
		ITable tbl;
		
		SeltaLixDB _db;
		public PageTypeTab(string connectionString, string providerName) {
			_db = new SeltaLixDB(connectionString, providerName);
			Init();
		}
		void Init() {
			// Test mode depends only on the connection string being "test", in any letter case.
			TestMode = _db.DataProvider.ConnectionString.Equals("test", StringComparison.InvariantCultureIgnoreCase);
			_dirtyColumns = new List<IColumn>();
			if (TestMode) {
				SetTestRepo();
				_repo = _testRepo;
			}else {
				_repo = new SubSonicRepository<PageTypeTab>(_db);
			}
			// tbl must be set after _repo because the property setters look up column metadata in
			// it.
			tbl=_repo.GetTable();
			// A constructed object counts as new until Load or Add clears the flag, so Save
			// inserts it.
			SetIsNew(true);
			OnCreated();
		}
		public PageTypeTab() {
			_db = new SeltaLixDB();
			Init();
		}
		[ScriptIgnore]
		public IList<IColumn> Columns {
			get {return tbl.Columns;}
		}
		/// <summary>
		/// An empty connection string falls back to the default database. Test mode here comes from
		/// db.TestMode rather than the string comparison Init uses.
		/// </summary>
		internal static IRepository<PageTypeTab> GetRepo(string connectionString, string providerName) {
			SeltaLixDB db;
			if (String.IsNullOrEmpty(connectionString)) 
				db = new SeltaLixDB();
			else 
				db = new SeltaLixDB(connectionString, providerName);
			IRepository<PageTypeTab> repo;
			if (db.TestMode) {
				SetTestRepo();
				repo = _testRepo;
			}else
				repo = new SubSonicRepository<PageTypeTab>(db);
			return repo;
		}
		internal static IRepository<PageTypeTab> GetRepo() {
			return GetRepo("","");
		}
		public static bool Exists(Expression<Func<PageTypeTab,bool>> expression,string connectionString, string providerName) {
			return (PageTypeTab.All(connectionString, providerName).Any(expression));
		}
		public static bool Exists(Expression<Func<PageTypeTab,bool>> expression) {
			return (PageTypeTab.All().Any(expression));
		}
		public static IQueryable<PageTypeTab> All(string connectionString, string providerName) {
			return GetRepo(connectionString, providerName).GetAll();
		}
		public static IQueryable<PageTypeTab> All() {
			return GetRepo().GetAll();
		}
		//Paged Public Methods
		public static PagedList<PageTypeTab> GetPaged(string sortBy, int pageIndex, int pageSize,string connectionString, string providerName) {
			return GetRepo(connectionString, providerName).GetPaged(sortBy,pageIndex,pageSize);
		}
		public static PagedList<PageTypeTab> GetPaged(string sortBy, int pageIndex, int pageSize) {
			return GetRepo().GetPaged(sortBy,pageIndex,pageSize);
		}
		public static PagedList<PageTypeTab> GetPaged(int pageIndex, int pageSize,string connectionString, string providerName) {
			return GetRepo(connectionString, providerName).GetPaged(pageIndex,pageSize);
		}
		public static PagedList<PageTypeTab> GetPaged(int pageIndex, int pageSize) {
			return GetRepo().GetPaged(pageIndex,pageSize);
		}
		//Single Public Methods
		public string KeyName() { return "Id"; }
		public object KeyValue() {return Id; }
		/// <summary>
		/// Null and DBNull are ignored. Other values are converted to int and written through the
		/// Id property by reflection, so they pass through its dirty-tracking setter.
		/// </summary>
		public void SetKeyValue(object value) {
			if(value != null && value != DBNull.Value) {
				var settable = value.ChangeTypeTo<int>();
				this.GetType().GetProperty(KeyName()).SetValue(this,settable,null);
			}
		}	
		public override string ToString() {
			return this.Name.ToString();
		}
		/// <summary>
		/// Two PageTypeTab objects with the same key are equal even if other columns differ, e.g.
		/// two rows with Id 5. Objects of any other type fall back to reference equality.
		/// </summary>
		public override bool Equals(object obj) {
			if(obj!=null && obj.GetType()==typeof(PageTypeTab)) {
				PageTypeTab compare=(PageTypeTab)obj;
				return object.Equals(compare.KeyValue(), this.KeyValue());
			} else
				return base.Equals (obj);			
		}
		/// <summary>
		/// Hashing on Id matches key-based Equals. Changing Id after storing the object in a hashed
		/// collection leaves it in the wrong bucket.
		/// </summary>
		public override int GetHashCode() {
			return this.Id;
		}
		
		public string DescriptorValue() {
			return this.Name.ToString();
		}
		public string DescriptorColumn() {
			return "Name";
		}
		public static string GetKeyColumn() {
			return "Id";
		}
		public static string GetDescriptorColumn() {
			return "Name";
		}

		#endregion
		#region exposed object methods
		/// <summary>
		/// Each call filters the current PageType cache and returns a new list, so changes to the
		/// list are not stored anywhere.
		/// </summary>
		[ScriptIgnore]
		public List<PageType> PageTypes { get { return PageType.Cache.FindAll(p => p.Id == this._PageTypeId).ToList(); } }

		[ScriptIgnore]
		public List<PageType> PageTypes1 { get { return PageType.Cache.FindAll(p => p.MainTabs == this._Id).ToList(); } }

		[ScriptIgnore]
		public List<PageMetaDefault> PageMetaDefaults { get { return PageMetaDefault.Cache.FindAll(p => p.TabId == this._Id).ToList(); } }

		#endregion
		#region Column Properties
		int _Id;
		int _PageTypeId;
		string _Name;
		int _Position;
		string _ViewName;

		/// <summary>
		/// Each setter acts only on a real change and records its column only while loaded, at most
		/// once. For example, setting Name on a new object records nothing; after Load, setting
		/// Name twice adds one entry.
		/// </summary>
		public int Id { 
			get {return _Id;}
			set {
				if (this._Id != value) {
					this._Id = value;
					var col = (from x in tbl.Columns where (x.Name == "Id") select x).SingleOrDefault();
					if (col != null) if (!_dirtyColumns.Any(x => x.Name == col.Name) && _isLoaded) _dirtyColumns.Add(col);
				}
			} //End Of Property Id
		}
		public int PageTypeId { 
			get {return _PageTypeId;}
			set {
				if (this._PageTypeId != value) {
					this._PageTypeId = value;
					var col = (from x in tbl.Columns where (x.Name == "PageTypeId") select x).SingleOrDefault();
					if (col != null) if (!_dirtyColumns.Any(x => x.Name == col.Name) && _isLoaded) _dirtyColumns.Add(col);
				}
			} //End Of Property PageTypeId
		}
		public string Name { 
			get {return _Name;}
			set {
				if (this._Name != value) {
					this._Name = value;
					var col = (from x in tbl.Columns where (x.Name == "Name") select x).SingleOrDefault();
					if (col != null) if (!_dirtyColumns.Any(x => x.Name == col.Name) && _isLoaded) _dirtyColumns.Add(col);
				}
			} //End Of Property Name
		}
		public int Position { 
			get {return _Position;}
			set {
				if (this._Position != value) {
					this._Position = value;
					var col = (from x in tbl.Columns where (x.Name == "Position") select x).SingleOrDefault();
					if (col != null) if (!_dirtyColumns.Any(x => x.Name == col.Name) && _isLoaded) _dirtyColumns.Add(col);
				}
			} //End Of Property Position
		}
		public string ViewName { 
			get {return _ViewName;}
			set {
				if (this._ViewName != value) {
					this._ViewName = value;
					var col = (from x in tbl.Columns where (x.Name == "ViewName") select x).SingleOrDefault();
					if (col != null) if (!_dirtyColumns.Any(x => x.Name == col.Name) && _isLoaded) _dirtyColumns.Add(col);
				}
			} //End Of Property ViewName
		}
		#endregion
		#region Update/Insert/Delete Methods
		/// <summary>
		/// In test mode these return a bare provider command with no generated SQL.
		/// </summary>
		public DbCommand GetUpdateCommand() {
			if (TestMode) return _db.DataProvider.CreateCommand();
			return this.ToUpdateQuery(_db.Provider).GetCommand().ToDbCommand();
		}
		public DbCommand GetInsertCommand() {
			if (TestMode) return _db.DataProvider.CreateCommand();
			else return this.ToInsertQuery(_db.Provider).GetCommand().ToDbCommand();
		}
		public DbCommand GetDeleteCommand() {
			if (TestMode) return _db.DataProvider.CreateCommand();
			else return this.ToDeleteQuery(_db.Provider).GetCommand().ToDbCommand();
		}
		public void Update() {
			Update(_db.DataProvider);
		}
		/// <summary>
		/// With no dirty columns this does nothing and raises no hooks. Clearing the list after the
		/// write makes a repeated call a no-op.
		/// </summary>
		public void Update(IDataProvider provider) {
			if (_dirtyColumns.Count > 0) {
				OnUpdating();
				_repo.Update(this,provider);
				OnUpdated();
				_dirtyColumns.Clear();
			}
		}
		public void Add() {
			Add(_db.DataProvider);
		}
		/// <summary>
		/// Reads the cache, not the database, so a row written through another path appears only
		/// after the cache is reloaded.
		/// </summary>
		public static PageTypeTab Get(int pk) {
			return Get(p => p.Id == pk);
		}
		public static PageTypeTab Get(Func<PageTypeTab,bool> expression) {
			return Cache.FirstOrDefault(expression);
		}
		/// <summary>
		/// Marking the object loaded here means later setter changes are tracked and a following
		/// Save goes through Update.
		/// </summary>
		public void Add(IDataProvider provider) {
			var newKey=KeyValue();
			if(newKey==null) {
				var newId = _repo.Add(this,provider);
				SetKeyValue(newId);
			} else {
				_repo.Add(this,provider);
			}
			SetIsNew(false);
			_isLoaded = true;
			OnSaved();
			// Removing any entry with the same Id first keeps one cached object per key.
			Cache.RemoveAll(p => p.Id == this.Id);
			Cache.Add(this);
		}
		public void Save() {
			Save(_db.DataProvider);
		}
		public void Save(IDataProvider provider) {
			// Add raises OnSaved itself, so it is raised here after an update only.
			if (_isNew) Add(provider);else {Update(provider);OnSaved();}
		}
		/// <summary>
		/// Deletes by the current key value through the repository.
		/// </summary>
		public void Delete(IDataProvider provider) {
			_repo.Delete(KeyValue());
		}
		public void Delete() {
			this.Delete(true);
		}
		/// <summary>
		/// With onCache false the cached copy stays and Get still returns it.
		/// </summary>
		public void Delete(bool onCache) {
			this.Delete(_db.DataProvider);
			if (onCache) Cache.RemoveAll(p => p.Id == this.Id);
		}
		#endregion
		#region Load/Read Mehods
		public void Load(IDataReader rdr){Load(rdr,true);}
		/// <summary>
		/// Reads at most one row. If there is none, the object is marked not loaded and keeps its
		/// current values. On a read error the reader is disposed when requested, and the exception
		/// is rethrown.
		/// </summary>
		public void Load(IDataReader rdr, bool closeReader) {
			if (rdr.Read()) {
				try {
					rdr.Load(this);
					SetIsNew(false);
					SetIsLoaded(true);
				} catch {
					SetIsLoaded(false);
					if (closeReader) rdr.Dispose();
					throw;
				}
			}else SetIsLoaded(false);
			if (closeReader) rdr.Dispose();
		}

		#endregion
		#region ToString override
		#endregion
		/// <summary>
		/// Calls to these hooks do nothing unless another part of this partial class implements
		/// them.
		/// </summary>
		partial void OnCreated();
		partial void OnLoaded();
		partial void OnSaved();
		partial void OnUpdating();
		partial void OnUpdated();
		#region Cache
		public static List<PageTypeTab> Cache {
			get {
				// The first access loads every row through the default repository and stores the
				// list with an absolute expiry 30 days ahead and no sliding expiry. It needs a
				// current HttpContext.
				if (System.Web.HttpContext.Current.Cache["tblPageTypeTabs"] == null) System.Web.HttpContext.Current.Cache.Add("tblPageTypeTabs",All().ToList(),null,System.DateTime.Now.AddDays(30),System.TimeSpan.Zero,System.Web.Caching.CacheItemPriority.Normal,null);
				// Returns the shared cached list itself, so Add and Delete edit it in place for
				// all callers.
				return (List<PageTypeTab>)System.Web.HttpContext.Current.Cache["tblPageTypeTabs"];
			}
			// Only null has an effect: it removes the entry so the next read reloads it. Any other
			// value is ignored.
			set {
				if (value == null) if (System.Web.HttpContext.Current.Cache["tblPageTypeTabs"] != null) System.Web.HttpContext.Current.Cache.Remove("tblPageTypeTabs");
			}
			
		}
		#endregion
	} // End PageTypeTab Class
} // End Namespace
