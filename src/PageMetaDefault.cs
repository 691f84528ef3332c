/*
 * Maps rows of tblPageMetaDefault to active-record objects. Each instance keeps its own column
 * values and lists the columns changed after loading, and it saves through a repository chosen at
 * construction: a shared in-memory test repository in test mode, otherwise a SubSonic repository.
 * Static helpers build a fresh repository on each call to query, page or check existence. Get
 * reads from a list kept in the HTTP cache, which Add and Delete keep in step. Related page
 * values, page types, tabs and data types are found by filtering the cached lists of those types
 * by key.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SubSonic.Schema;
using SubSonic.DataProviders;
using SubSonic.Repository;
using System.Data;
using System.Data.Common;
using SubSonic.Extensions;


namespace Britetec{
	/// <summary>
	/// Table: tblPageMetaDefault
	/// Primary Key: Id
	/// </summary>
	public partial class PageMetaDefault: IActiveRecord{
		#region Built-in testing
		/// <summary>
		/// Shared by all instances and static helpers in test mode; SetTestRepo creates it once,
		/// and the same repository is reused until ResetTestRepo runs.
		/// </summary>
		static TestRepository<PageMetaDefault> _testRepo;
		static void SetTestRepo(){
			// The null-coalescing keeps an existing repository, so items added by earlier Setup
			// calls survive later calls.
			_testRepo = _testRepo ?? new TestRepository<PageMetaDefault>(new SeltaLixDB());
		}
		public static void ResetTestRepo(){
			// Drops the old repository with the items Setup put in it, then builds a new one.
			_testRepo = null;
			SetTestRepo();
		}
		public static void Setup(List<PageMetaDefault> testlist){
			SetTestRepo();
			foreach (var item in testlist) {
				_testRepo._items.Add(item);
			}
		}
		
		public static void Setup(PageMetaDefault item) {
			SetTestRepo();
			_testRepo._items.Add(item);
		}
		
		/// <summary>
		/// Adds testItems records with default values, so each has Id 0; zero or a negative count
		/// adds none.
		/// </summary>
		public static void Setup(int testItems) {
			SetTestRepo();
			for (int i = 0; i < testItems; i++) {
				PageMetaDefault item = new PageMetaDefault();
				_testRepo._items.Add(item);
			}
		}
		#endregion
		IRepository<PageMetaDefault> _repo;
		ITable tbl;
		bool _isNew;
		bool _isLoaded;
		SeltaLixDB _db;
		/// <summary>
		/// Holds the columns changed since loading, each at most once. Update writes only when this
		/// is non-empty and clears it afterwards.
		/// </summary>
		List<IColumn> _dirtyColumns;
		int _Id;
		string _Name;
		string _DisplayName;
		string _Value;
		string _Description;
		int? _PageTypeId;
		int _DataTypeId;
		string _ListItems;
		int _Position;
		int? _TabId;
		public bool IsNew() {
			return _isNew;
		}
		public void SetIsLoaded(bool isLoaded) {
			_isLoaded = isLoaded;
		}
		public void SetIsNew(bool isNew) {
			_isNew = isNew;
		}		
		public bool IsLoaded() {
			return _isLoaded;
		}
		public bool IsDirty() {
			return _dirtyColumns.Count > 0;
		}
		public List<IColumn> GetDirtyColumns() {
			return _dirtyColumns;
		}
		public bool TestMode = false;
		public PageMetaDefault(string connectionString, string providerName) {
			_db = new SeltaLixDB(connectionString, providerName);
			Init();
		}
		void Init() {
			// Test mode is on when the connection string is "test" in any letter case.
			TestMode = _db.DataProvider.ConnectionString.Equals("test", StringComparison.InvariantCultureIgnoreCase);
			_dirtyColumns = new List<IColumn>();
			if (TestMode) {
				SetTestRepo();
				_repo = _testRepo;
			}
			else{
				_repo = new SubSonicRepository<PageMetaDefault>(_db);
			}
			// tbl must be set before any property setter runs, because the setters look up their
			// column in it.
			tbl = _repo.GetTable();
			// A new instance counts as new, so Save inserts it until Add or a successful Load
			// clears the flag.
			SetIsNew(true);
		}
		public PageMetaDefault() {
			_db = new SeltaLixDB();
			Init();
		}
		
		[System.Web.Script.Serialization.ScriptIgnore]
		public IList<IColumn> Columns {
			get {
				return tbl.Columns;
			}
		}
		internal static IRepository<PageMetaDefault> GetRepo(string connectionString, string providerName){
			SeltaLixDB db;
			// A null or empty connection string selects the default database, and providerName is
			// then ignored.
			if (String.IsNullOrEmpty(connectionString)) {
				db = new SeltaLixDB();
			}
			else {
				db = new SeltaLixDB(connectionString, providerName);
			}
			IRepository<PageMetaDefault> repo;
			if (db.TestMode) {
				SetTestRepo();
				repo = _testRepo;
			}
			else {
				repo = new SubSonicRepository<PageMetaDefault>(db);
			}
			return repo;
		}
		internal static IRepository<PageMetaDefault> GetRepo() {
			// Empty strings route to the default database through the branch above.
			return GetRepo("", "");
		}
		
		public static bool Exists(System.Linq.Expressions.Expression<Func<PageMetaDefault, bool>> expression, string connectionString, string providerName) {
			// Each call builds a new repository and runs Any over its GetAll query.
			return All(connectionString, providerName).Any(expression);
		}
		
		
		public static bool Exists(System.Linq.Expressions.Expression<Func<PageMetaDefault, bool>> expression) {
			return All().Any(expression);
		}
		
		public static IQueryable<PageMetaDefault> All(string connectionString, string providerName) {
			return GetRepo(connectionString, providerName).GetAll();
		}
		
		
		
		public static IQueryable<PageMetaDefault> All() {
			return GetRepo().GetAll();
		}
		
		public static PagedList<PageMetaDefault> GetPaged(string sortBy, int pageIndex, int pageSize, string connectionString, string providerName) {
			return GetRepo(connectionString, providerName).GetPaged(sortBy, pageIndex, pageSize);
		}
		
		
		public static PagedList<PageMetaDefault> GetPaged(string sortBy, int pageIndex, int pageSize) {
			return GetRepo().GetPaged(sortBy, pageIndex, pageSize);
		}
		
		public static PagedList<PageMetaDefault> GetPaged(int pageIndex, int pageSize, string connectionString, string providerName) {
			return GetRepo(connectionString, providerName).GetPaged(pageIndex, pageSize);
		}
		
		
		public static PagedList<PageMetaDefault> GetPaged(int pageIndex, int pageSize) {
			return GetRepo().GetPaged(pageIndex, pageSize);
		}
		public string KeyName() {
			return "Id";
		}
		public object KeyValue() {
			return this.Id;
		}
		/// <summary>
		/// Null and DBNull are ignored. Any other value is converted to int and passed through the
		/// Id setter by reflection, so a loaded record also marks Id dirty.
		/// </summary>
		public void SetKeyValue(object value) {
			if (value != null && value != DBNull.Value) {
				var setter = this.GetType().GetProperty(this.KeyName()).GetSetMethod();
				setter.Invoke(this, new object[] { value.ChangeTypeTo<int>()});
			}
		}
		public override string ToString() {
			// Needs Name to be set; with a null Name the ToString call throws.
			return this.Name.ToString();
		}
		public override bool Equals(object obj) {
			if (obj != null && obj.GetType() == typeof(PageMetaDefault)) {
				PageMetaDefault compareTo = (PageMetaDefault)obj;
				// Two PageMetaDefault objects are equal when their Ids match, so two unsaved
				// records, both with Id 0, compare equal. Objects of other types fall through to
				// reference equality.
				return this.KeyValue().Equals(compareTo.KeyValue());
			}
			return base.Equals(obj);
		}
		public override int GetHashCode() {
			// Uses Id, as Equals does, so equal records hash alike.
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
		#region Foreign Keys	
		[System.Web.Script.Serialization.ScriptIgnore]
		public List<PageMetum> PageMeta {
			get {
				// A page value with no default has a null PageMetaDefaultId, which equals no Id.
				return PageMetum.Cache.FindAll(p => p.PageMetaDefaultId == this._Id).ToList();
			}
		}
		#endregion
		
		#region One To One lookups
		[System.Web.Script.Serialization.ScriptIgnore]
		public List<PageType> PageTypes {
			get {
				// The int? key is compared with each Id, so a null PageTypeId matches nothing and
				// yields an empty list.
				return PageType.Cache.FindAll(p => p.Id == this._PageTypeId).ToList();
			}
		}
		
		[System.Web.Script.Serialization.ScriptIgnore]
		public List<PageTypeTab> PageTypeTabs {
			get {
				// A null TabId yields an empty list here; PageTypeTab checks for that before
				// indexing.
				return PageTypeTab.Cache.FindAll(p => p.Id == this._TabId).ToList();
			}
		}
		
		[System.Web.Script.Serialization.ScriptIgnore]
		public List<DynamicDataType> DynamicDataTypes {
			get {
				// DataTypeId is not nullable, so a record with Id 0 matches only a data type whose
				// Id is 0.
				return DynamicDataType.Cache.FindAll(p => p.Id == this._DataTypeId).ToList();
			}
		}
		#endregion
		
		
		#region Props
		
		
		public int Id {
			get {
				return _Id; }
			set {
				// Every setter follows this pattern: it acts only on a real change, and it adds
				// the column once and only while the record is loaded. Changes made to a new
				// record before Add are therefore not tracked.
				if (this._Id != value) {
					_Id = value;
					var col = tbl.Columns.SingleOrDefault(x => x.Name == "Id");
					if (col != null) {
						if (!this._dirtyColumns.Any(x => x.Name == col.Name) && _isLoaded)
							this._dirtyColumns.Add(col);
					}
				}
			}
		}
		
		public string Name {
			get {
				return _Name; }
			set {
				if (this._Name != value) {
					_Name = value;
					var col = tbl.Columns.SingleOrDefault(x => x.Name == "Name");
					if (col != null) {
						if (!this._dirtyColumns.Any(x => x.Name == col.Name) && _isLoaded)
							this._dirtyColumns.Add(col);
					}
				}
			}
		}
		
		public string DisplayName {
			get {
				return _DisplayName; }
			set {
				if (this._DisplayName != value) {
					_DisplayName = value;
					var col = tbl.Columns.SingleOrDefault(x => x.Name == "DisplayName");
					if (col != null) {
						if (!this._dirtyColumns.Any(x => x.Name == col.Name) && _isLoaded)
							this._dirtyColumns.Add(col);
					}
				}
			}
		}
		
		public string Value {
			get {
				return _Value; }
			set {
				if (this._Value != value) {
					_Value = value;
					var col = tbl.Columns.SingleOrDefault(x => x.Name == "Value");
					if (col != null) {
						if (!this._dirtyColumns.Any(x => x.Name == col.Name) && _isLoaded)
							this._dirtyColumns.Add(col);
					}
				}
			}
		}
		
		public string Description {
			get {
				return _Description; }
			set {
				if (this._Description != value) {
					_Description = value;
					var col = tbl.Columns.SingleOrDefault(x => x.Name == "Description");
					if (col != null) {
						if (!this._dirtyColumns.Any(x => x.Name == col.Name) && _isLoaded)
							this._dirtyColumns.Add(col);
					}
				}
			}
		}
		
		public int? PageTypeId {
			get {
				return _PageTypeId; }
			set {
				if (this._PageTypeId != value) {
					_PageTypeId = value;
					var col = tbl.Columns.SingleOrDefault(x => x.Name == "PageTypeId");
					if (col != null) {
						if (!this._dirtyColumns.Any(x => x.Name == col.Name) && _isLoaded)
							this._dirtyColumns.Add(col);
					}
				}
			}
		}
		
		public int DataTypeId {
			get {
				return _DataTypeId; }
			set {
				if (this._DataTypeId != value) {
					_DataTypeId = value;
					var col = tbl.Columns.SingleOrDefault(x => x.Name == "DataTypeId");
					if (col != null) {
						if (!this._dirtyColumns.Any(x => x.Name == col.Name) && _isLoaded)
							this._dirtyColumns.Add(col);
					}
				}
			}
		}
		
		public string ListItems {
			get {
				return _ListItems; }
			set {
				if (this._ListItems != value) {
					_ListItems = value;
					var col = tbl.Columns.SingleOrDefault(x => x.Name == "ListItems");
					if (col != null) {
						if (!this._dirtyColumns.Any(x => x.Name == col.Name) && _isLoaded)
							this._dirtyColumns.Add(col);
					}
				}
			}
		}
		
		public int Position {
			get {
				return _Position; }
			set {
				if (this._Position != value) {
					_Position = value;
					var col = tbl.Columns.SingleOrDefault(x => x.Name == "Position");
					if (col != null) {
						if (!this._dirtyColumns.Any(x => x.Name == col.Name) && _isLoaded)
							this._dirtyColumns.Add(col);
					}
				}
			}
		}
		
		public int? TabId {
			get {
				return _TabId; }
			set {
				if (this._TabId != value) {
					_TabId = value;
					var col = tbl.Columns.SingleOrDefault(x => x.Name == "TabId");
					if (col != null) {
						if (!this._dirtyColumns.Any(x => x.Name == col.Name) && _isLoaded)
							this._dirtyColumns.Add(col);
					}
				}
			}
		}
		#endregion
		#region other stuff
		public DbCommand GetUpdateCommand() {
			// In test mode this returns a bare command from the provider instead of a built query.
			if (TestMode) return _db.DataProvider.CreateCommand();
			return this.ToUpdateQuery(_db.Provider).GetCommand().ToDbCommand();
		}
		public DbCommand GetInsertCommand() {
			if (TestMode) return _db.DataProvider.CreateCommand();
			return this.ToInsertQuery(_db.Provider).GetCommand().ToDbCommand();
		}
		public DbCommand GetDeleteCommand() {
			if (TestMode) return _db.DataProvider.CreateCommand();
			return this.ToDeleteQuery(_db.Provider).GetCommand().ToDbCommand();
		}
		
		public void Update() {
			Update(_db.DataProvider);
		}
	
		public void Update(IDataProvider provider) {
			// With nothing dirty no write happens. For example, setting Name to its current value
			// adds no column.
			if(_dirtyColumns.Count>0){
				_repo.Update(this, provider);
				_dirtyColumns.Clear();
			}
		}
		
		public void Add() {
			Add(_db.DataProvider);
		}
		public static PageMetaDefault Get(int pk){
			// Looks the key up in the cached list rather than querying, and returns null when no
			// record matches.
			return PageMetaDefault.Get(p => p.Id == pk);
		}
		
		public static PageMetaDefault Get(Func<PageMetaDefault, bool> expression) {
			// A Func rather than an expression, so the filter runs in memory over the cached list.
			return Cache.FirstOrDefault(expression);
		}
		
		public void Add(IDataProvider provider) {
			var keyObj = this.KeyValue();
			// Id is an int, so the key is boxed and never null here. In practice the second branch
			// runs, and the repository's Add sets the new key on the object itself.
			if (keyObj == null) {
				var keyValue = _repo.Add(this, provider);
				SetKeyValue(keyValue);
			}
			else {
				_repo.Add(this, provider);
			}
			// Once added, the record counts as loaded, so later setter changes are tracked and
			// Save goes to Update.
			SetIsNew(false);
			_isLoaded = true;
			// Puts this instance in the shared cached list, in place of the copy of the new row that
			// a cold cache loads from the store, so the row is listed once.
			Cache.RemoveAll(p => p.Id == this.Id);
			Cache.Add(this);
		}
		public void Save() {
			Save(_db.DataProvider);
		}
		public void Save(IDataProvider provider) {
			if (this._isNew) {
				this.Add(provider);
			}
			else {
				this.Update(provider);
			}
		}
		public void Delete(IDataProvider provider) {
			// Deletes by key through the repository chosen at construction.
			_repo.Delete(this.KeyValue());
		}
		public void Delete() {
			this.Delete(true);
		}
		public void Delete(bool onCache) {
			this.Delete(_db.DataProvider);
			// With onCache false the record stays in the cached list until the cache is reset.
			if (onCache) Cache.RemoveAll(p => p.Id == this.Id);
		}
		public void Load(IDataReader rdr) {
			this.Load(rdr, true);
		}
		public void Load(IDataReader rdr, bool closeReader) {
			// Only the first row is read. If there is no row, the record is marked not loaded and
			// keeps its new state. If mapping fails, the loaded flag is cleared, and the reader is
			// disposed when closeReader asks for it, before the exception is passed on.
			if (rdr.Read()) {
				try {
					// Maps the columns of the current row onto this instance.
					rdr.Load<PageMetaDefault>(this);
					SetIsNew(false);
					SetIsLoaded(true);
				}
				catch {
					SetIsLoaded(false);
					if (closeReader) rdr.Dispose();
					throw;
				}
			}
			else{
                SetIsLoaded(false);
            }
            // Also reached after a successful load or an empty reader, so closeReader disposes the
            // reader on every path that does not throw.
            if(closeReader)rdr.Dispose();
		}
		public static List<PageMetaDefault> Cache {
			get {
				// The list is loaded once from All() and kept for 30 days with no sliding expiry.
				// Add puts a record in it and Delete() takes it out; after a change made by other
				// means, callers must set Cache to null to force a reload.
				if(System.Web.HttpContext.Current.Cache["tblPageMetaDefaults"]==null){
					System.Web.HttpContext.Current.Cache.Add("tblPageMetaDefaults",
				                                                         All().ToList(),
				                                                         null,
				                                                         DateTime.Now.AddDays(30),
				                                                         System.Web.Caching.Cache.NoSlidingExpiration,
				                                                         System.Web.Caching.CacheItemPriority.Normal, null);
				}
				// Every caller gets the same list instance, so the RemoveAll and Add calls
				// elsewhere change the shared cached copy. A current HTTP context is needed,
				// because HttpContext.Current is read directly.
				return (List<PageMetaDefault>)System.Web.HttpContext.Current.Cache["tblPageMetaDefaults"];
			}
			set {
				// Only null has an effect: it evicts the entry so the next read reloads it. Any
				// other value is ignored.
				if (value == null) {
					if (System.Web.HttpContext.Current.Cache["tblPageMetaDefaults"] != null) {
						System.Web.HttpContext.Current.Cache.Remove("tblPageMetaDefaults");
					}
				}
			}
		}
		
		public DynamicDataType DataType {
			get{
				// Takes the first matching data type; when the cached list has none, the index
				// throws.
				return DynamicDataTypes[0];
			}
		}
		
		
		
		public PageTypeTab PageTypeTab {
			get{
				// A null TabId gives null. Otherwise the first matching tab is returned, and the
				// index throws if none is cached.
				if(TabId != null)return PageTypeTabs[0];return null;
			}
		}
		
		

		/// <summary>
		/// Deletes this PageMetaDefault, optionally deleting the page meta values that refer to it first
		/// </summary>
		public void Delete(bool onCache, bool deleteMetaRef) {
			// The loop walks the separate list built by the PageMeta getter, so any change each
			// Delete makes to PageMetum.Cache does not disturb it. Referring values go first, then
			// this record.
			if (deleteMetaRef) {
				foreach (PageMetum item in this.PageMeta) {
					item.Delete();
				}
			}
			// Removes this record from its own cached list only when onCache is true.
			this.Delete(onCache);
		}
		#endregion
	}
}
