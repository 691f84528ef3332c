/*
 * Models page comments as active records, each backed by a SubSonic repository chosen when the
 * object is built: a shared static test repository when the connection string is "test", otherwise
 * a SubSonicRepository over SeltaLixDB. Property setters record changed columns, but only after
 * the object is loaded, so Update writes only objects that were loaded and then changed. Save
 * picks Add or Update from the new flag. Static helpers build a repository on each call for
 * queries and paging. A list held in the ASP.NET cache under "tblPageComments" backs Get, and Add
 * and Delete keep it in step.
 */
namespace Britetec {	
	using System;
	using System.Linq;
	using System.Data;
	using System.Data.SqlClient;
	using System.Data.Common;
	using System.Collections.Generic;
	using System.Linq.Expressions;
	using SubSonic;
	using SubSonic.DataProviders;
	using SubSonic.Extensions;
	using SubSonic.Query;
	using SubSonic.Repository;
	using SubSonic.Schema;
	using System.Collections;
	using System.Web;
	using System.Web.Caching; 
	
	
    public partial class PageComment : IActiveRecord	{	
	
		#region Repository	
		
		// test repo
		private static TestRepository<PageComment> _testRepo;		
		/// <summary>
		/// Set in Init; in test mode this is the shared static _testRepo, so all test-mode
		/// instances see the same items.
		/// </summary>
		private IRepository<PageComment> _repo;
		/// <summary>
		/// Schema table taken from the repository; the property setters look up their columns here,
		/// so Init must run before any setter.
		/// </summary>
		private ITable tbl;
		
		/// <summary>
		/// Creates the test repository only when none exists, so items added earlier survive;
		/// ResetTestRepo clears it first to start from an empty one.
		/// </summary>
		private static void SetTestRepo(){
		    _testRepo = _testRepo ?? new TestRepository<PageComment>(new SeltaLixDB());
		}
		
		public static void ResetTestRepo(){
		    _testRepo = null;
		    SetTestRepo();
		}
		
	    public static void Setup(List<PageComment> testlist) {
            SetTestRepo();
            foreach (var item in testlist) {
                _testRepo._items.Add(item);
            }
        }
        
        public static void Setup(PageComment item) {
            SetTestRepo();
            _testRepo._items.Add(item);
        }
        
        /// <summary>
        /// Fills the shared test repository with blank comments, e.g. Setup(3) adds three
        /// default-constructed objects, each with Id 0.
        /// </summary>
        public static void Setup(int testItems) {
            SetTestRepo();
            for (int i = 0; i < testItems; i++) {
                PageComment item = new PageComment();
                _testRepo._items.Add(item);
            }
        }
        
        /// <summary>
        /// Starts true from Init; Add and a successful Load set it false, which makes Save update
        /// instead of insert.
        /// </summary>
        bool _isNew;
		bool _isLoaded;
		
		public bool IsNew(){
			return _isNew;
		}
		
		/// <summary>
		/// OnLoaded fires only when the flag turns true, never when it is cleared.
		/// </summary>
		public void SetIsLoaded(bool isLoaded){
		    _isLoaded=isLoaded;
		    if(isLoaded){
		        OnLoaded();
		    }
		}
		
		public void SetIsNew(bool isNew){
		    _isNew=isNew;
		}
		
		public bool IsLoaded(){
		    return _isLoaded;
		}
		
		/// <summary>
		/// Column list that Update checks; setters add to it only while _isLoaded, and Update
		/// clears it after writing.
		/// </summary>
		List<IColumn> _dirtyColumns;
		public bool IsDirty(){
			return _dirtyColumns.Count>0;
		}
		
		public List<IColumn> GetDirtyColumns(){
			return _dirtyColumns;
		}
		
		public bool TestMode=false;
		#endregion	
		
		SeltaLixDB _db;
		
	    public PageComment(string connectionString, string providerName){
			_db=new SeltaLixDB(connectionString,providerName);
			Init();
		}
			
		void Init(){
		    // Test mode depends only on the connection string being "test", compared
		    // case-insensitively.
		    TestMode=_db.DataProvider.ConnectionString.Equals("test",StringComparison.InvariantCultureIgnoreCase);
		    _dirtyColumns=new List<IColumn>();
		    
		    if (TestMode) {
                SetTestRepo();
                _repo=_testRepo;
            } else {
                _repo=new SubSonicRepository<PageComment>(_db);
            }
		    
			tbl=_repo.GetTable();
	        // New objects start flagged as new so the first Save inserts them.
	        SetIsNew(true);

			OnCreated();
		}

        public PageComment(){
			_db=new SeltaLixDB();
			Init();
		}

		[System.Web.Script.Serialization.ScriptIgnore]
		public IList<IColumn> Columns{
            get{
                return tbl.Columns;
            }
        }

		/// <summary>
		/// A null or empty connection string falls back to the default SeltaLixDB; here test mode
		/// comes from db.TestMode, not from the string comparison Init uses.
		/// </summary>
		internal static IRepository<PageComment> GetRepo(string connectionString, string providerName){
			SeltaLixDB db;
            if (String.IsNullOrEmpty(connectionString)) {
                db = new SeltaLixDB();
            } else {
                db=new SeltaLixDB(connectionString,providerName);
            }
			IRepository<PageComment> repo;
			if (db.TestMode) {
                SetTestRepo();
                repo = _testRepo;
            } else {
				repo=new SubSonicRepository<PageComment>(db);
            }
            return repo;
		}
		
		internal static IRepository<PageComment> GetRepo() {
			return GetRepo("","");
		}
		
		/// <summary>
		/// Runs Any over the queryable from All, so the filter goes through the repository rather
		/// than the cache.
		/// </summary>
		public static bool Exists(System.Linq.Expressions.Expression<Func<PageComment, bool>> expression,string connectionString, string providerName) {
			return PageComment.All(connectionString,providerName).Any(expression);
		}

		public static bool Exists(System.Linq.Expressions.Expression<Func<PageComment, bool>> expression) {
			return PageComment.All().Any(expression);
		}
		
		public static IQueryable<PageComment> All(string connectionString, string providerName){
            return PageComment.GetRepo(connectionString, providerName).GetAll ();
		}
		
		public static IQueryable<PageComment> All() {
            return PageComment.GetRepo().GetAll();
		}
		
		public static PagedList<PageComment> GetPaged(string sortBy, int pageIndex, int pageSize, string connectionString, string providerName) {
		    return PageComment.GetRepo(connectionString,providerName).GetPaged(sortBy, pageIndex, pageSize);
		}

		public static PagedList<PageComment> GetPaged(string sortBy, int pageIndex, int pageSize) {
		    return PageComment.GetRepo().GetPaged(sortBy, pageIndex, pageSize);
		}
		
		public static PagedList<PageComment> GetPaged(int pageIndex, int pageSize, string connectionString, string providerName) {
		    return PageComment.GetRepo(connectionString,providerName).GetPaged(pageIndex, pageSize);
		}

		public static PagedList<PageComment> GetPaged(int pageIndex, int pageSize) {
		    return PageComment.GetRepo().GetPaged(pageIndex, pageSize);
		}
        
	    /// <summary>
	    /// KeyName is what SetKeyValue uses to find the key property by reflection.
	    /// </summary>
	    public string KeyName(){return "Id";}
        public object KeyValue(){return this.Id;}
        /// <summary>
        /// Null and DBNull are ignored; other values are converted to int and written through the
        /// Id setter, so a loaded object marks Id dirty.
        /// </summary>
        public void SetKeyValue(object value){
            if(value != null && value!=DBNull.Value){
                var convertedValue= value.ChangeTypeTo<int>();
                this.GetType().GetProperty(KeyName()).SetValue(this,convertedValue,null);
            }
        }
        
        public override string ToString(){
            return this.Name.ToString();
        }
        
        /// <summary>
        /// Two PageComments of exactly this type are equal when their boxed Ids are equal, e.g. Id
        /// 5 and Id 5; other objects fall back to reference equality.
        /// </summary>
        public override bool Equals(object obj){
			if(obj!=null && obj.GetType()==typeof(PageComment)){
				PageComment compareTo=(PageComment)obj;
				return compareTo.KeyValue().Equals(this.KeyValue());
			}else{
				return base.Equals(obj);
			}
        }
        
        /// <summary>
        /// Uses the Id so that objects equal by key hash the same.
        /// </summary>
        public override int GetHashCode(){
            return this.Id;
        }
        
        
	    public string DescriptorValue() {return this.Name.ToString();}
	    public string DescriptorColumn() {return "Name";}
	    public static string GetKeyColumn(){return "Id";}
        public static string GetDescriptorColumn(){return "Name";}
		
        #region Foreign Keys
		[System.Web.Script.Serialization.ScriptIgnore]
		public List<Page> Pages {
			get {
				return  Page.Cache.FindAll(p =>  p.Id == this._PageId).ToList();
			}
		}
		
        #endregion
        
        #region ' Columns Properties '
		
		int _Id;
	    
		public int Id {
		    get {
		        return _Id;
		    }
		    // Dirty tracking shared by every column setter: only a real change counts, the column
		    // is looked up by name, added at most once, and only after loading, e.g. after Load,
		    // setting Id 4 then 7 records Id once.
		    set {
                if (_Id != value) {
		            _Id = value;
                    IColumn col=tbl.Columns.SingleOrDefault(x => x.Name==@"Id");
			        if(col!=null && !_dirtyColumns.Any(x=>x.Name==col.Name) && _isLoaded ){
			            _dirtyColumns.Add(col);
			       }
			    }
		    }
		}
		
		string _Name;
	    
		public string Name {
		    get {
		        return _Name;
		    }
		    set {
                if(_Name!=value){
		            _Name = value;
					IColumn col=tbl.Columns.SingleOrDefault(x => x.Name==@"Name");
				     if(col!=null && !_dirtyColumns.Any(x=>x.Name==col.Name) && _isLoaded ){
			            _dirtyColumns.Add(col);
			       }
				}
		    }
		}
		
		string _Email;
	    
		public string Email {
		    get {
		        return _Email;
		    }
		    set {
                if(_Email!=value){
		            _Email = value;
					IColumn col=tbl.Columns.SingleOrDefault(x => x.Name==@"Email");
				     if(col!=null && !_dirtyColumns.Any(x=>x.Name==col.Name) && _isLoaded ){
			            _dirtyColumns.Add(col);
			       }
				}
		    }
		}
		
		string _Website;
	    
		public string Website {
		    get {
		        return _Website;
		    }
		    set {
                if(_Website!=value){
		            _Website = value;
					IColumn col=tbl.Columns.SingleOrDefault(x => x.Name==@"Website");
				     if(col!=null && !_dirtyColumns.Any(x=>x.Name==col.Name) && _isLoaded ){
			            _dirtyColumns.Add(col);
			       }
				}
		    }
		}
		
		string _Content;
	    
		public string Content {
		    get {
		        return _Content;
		    }
		    set {
                if(_Content!=value){
		            _Content = value;
					IColumn col=tbl.Columns.SingleOrDefault(x => x.Name==@"Content");
				     if(col!=null && !_dirtyColumns.Any(x=>x.Name==col.Name) && _isLoaded ){
			            _dirtyColumns.Add(col);
			       }
				}
		    }
		}
		
		DateTime _PostedAt;
	    
		public DateTime PostedAt {
		    get {
		        return _PostedAt;
		    }
		    set {
                // DateTime values compare by ticks, so any tick difference marks the column dirty.
                if(_PostedAt!=value){
		            _PostedAt = value;
					IColumn col=tbl.Columns.SingleOrDefault(x => x.Name==@"PostedAt");
				     if(col!=null && !_dirtyColumns.Any(x=>x.Name==col.Name) && _isLoaded ){
			            _dirtyColumns.Add(col);
			       }
				}
		    }
		}
		
		int _PageId;
	    
		public int PageId {
		    get {
		        return _PageId;
		    }
		    set {
                if (_PageId != value) {
		            _PageId = value;
                    IColumn col=tbl.Columns.SingleOrDefault(x => x.Name==@"PageId");
			        if(col!=null && !_dirtyColumns.Any(x=>x.Name==col.Name) && _isLoaded ){
			            _dirtyColumns.Add(col);
			       }
			    }
		    }
		}
		
		bool _IsApproved;
	    
		public bool IsApproved {
		    get {
		        return _IsApproved;
		    }
		    set {
                if (_IsApproved != value) {
		            _IsApproved = value;
                    IColumn col=tbl.Columns.SingleOrDefault(x => x.Name==@"IsApproved");
			        if(col!=null && !_dirtyColumns.Any(x=>x.Name==col.Name) && _isLoaded ){
			            _dirtyColumns.Add(col);
			       }
			    }
		    }
		}
		
        #endregion
        
        #region Update/Insert/Delete Commands
        /// <summary>
        /// In test mode each command builder returns a blank command from the provider; otherwise
        /// SubSonic builds the query from this object using _db.Provider.
        /// </summary>
        public DbCommand GetUpdateCommand() {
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
        
        #endregion
        
        #region IActiveRecord REgion
        
		public void Update(){
            Update(_db.DataProvider);
        }
        
        /// <summary>
        /// OnSaving always fires, but the repository update and OnSaved run only when something
        /// changed; clearing afterwards makes a repeat call write nothing.
        /// </summary>
        public void Update(IDataProvider provider) {
            OnSaving();
            if (_dirtyColumns.Count > 0) {
                _repo.Update(this,provider);
                _dirtyColumns.Clear();
                OnSaved();
            }
        }
        
        public void Add(){
            Add(_db.DataProvider);
        }
        
        /// <summary>
        /// Searches the cached list rather than the database, returning null when no cached comment
        /// has that Id.
        /// </summary>
        public static PageComment Get(int pk) {
            return Get(p => p.Id == pk);
        }
        
        public static PageComment Get(Func<PageComment, bool> expression) {
            return Cache.FirstOrDefault(expression);
        }
        
        public void Add(IDataProvider provider) {
            object newKey=this.KeyValue();
            if(newKey==null){
                var returnVal=	_repo.Add(this,provider);
                SetKeyValue(returnVal);
            }else{
                _repo.Add(this,provider);
            }
            
            // Marks the object saved and loaded so later setters record changes; _isLoaded is set
            // directly, so OnLoaded does not fire.
            SetIsNew(false);
            _isLoaded=true;
            OnSaved();
            // Replaces any cached entry with the same Id by this instance, so Get returns it
            // afterwards.
            Cache.RemoveAll(p => p.Id == this.Id);
            Cache.Add(this);
        }

        public void Save(){
            this.Save(_db.DataProvider);   
        }

        /// <summary>
        /// Chooses insert or update from the new flag alone, not from whether the key is set.
        /// </summary>
        public void Save(IDataProvider provider) {
            if (_isNew) {
                Add(provider);
            } else {
                Update(provider);
            }
        }

        /// <summary>
        /// Deletes by key value, then runs the OnDeleted hook.
        /// </summary>
        public void Delete(IDataProvider provider) {
            _repo.Delete(this.KeyValue());
            OnDeleted();
        }
        
        public void Delete() {
            this.Delete(true);
        }

        /// <summary>
        /// With onCache true, cached entries with this Id are also removed, so Get stops returning
        /// them.
        /// </summary>
        public void Delete(bool onCache) {
            this.Delete(_db.DataProvider);
            if (onCache) Cache.RemoveAll(p => p.Id == this.Id);
        }
        
        public void Load(IDataReader rdr){
            Load(rdr, true);
        }
        /// <summary>
        /// Reads only the first row; success marks the object loaded and not new, and no row leaves
        /// it unloaded.
        /// </summary>
        public void Load(IDataReader rdr, bool closeReader) {
            if (rdr.Read()) {
                try {
                    rdr.Load(this);
                    SetIsNew(false);
                    SetIsLoaded(true);
                } catch {
                    SetIsLoaded(false);
                    if(closeReader) rdr.Dispose();
                    throw;
                }
            }else{
            	SetIsLoaded(false);	
            }
            if(closeReader) rdr.Dispose();
        }
		#endregion
		
		#region Cache, OnSave, OnCreated, OnLoaded, OnChanged
		/// <summary>
		/// Partial hooks; when no other part implements them, the compiler removes the calls.
		/// </summary>
		partial void OnCreated();
		partial void OnLoaded();
		partial void OnSaving();
		partial void OnSaved();
		partial void OnDeleted();

		/// <summary>
		/// Needs HttpContext.Current; the first read loads every comment from the repository and
		/// keeps the list for thirty days with no sliding expiry.
		/// </summary>
		public static List<PageComment> Cache {
		    get {
		        if (HttpContext.Current.Cache["tblPageComments"] == null) {
		            HttpContext.Current.Cache.Add("tblPageComments", PageComment.All().ToList(), null, DateTime.Now.AddDays(30), TimeSpan.Zero, System.Web.Caching.CacheItemPriority.Normal, null);
		        }
		        return (List<PageComment>)HttpContext.Current.Cache["tblPageComments"];
		    }
		    set {
		        // Assigning null removes the cached list so the next read reloads it; other values
		        // are not stored.
		        if (value == null) {
		            if (HttpContext.Current.Cache["tblPageComments"] != null) {
		                HttpContext.Current.Cache.Remove("tblPageComments");
		            }
		        }
		    }
		}
		#endregion
	}
	
}
