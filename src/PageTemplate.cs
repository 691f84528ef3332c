/*
 * Active-record mapping for the PageTemplate table (Id, Name, Description) over SubSonic
 * repositories. At construction each instance uses either a live SubSonicRepository or a shared
 * static in-memory TestRepository, the latter when the connection string is "test". Property
 * setters record changed columns once the object is loaded. Save sends new objects to Add and
 * others to Update, which writes only when a column is dirty. Get and GetbyName read a list of all
 * templates held in the ASP.NET application cache, not the database, and Add and Delete(true) keep
 * that list in step with writes.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Data;
using System.Data.Common;
using System.Web;
using SubSonic.Schema;
using SubSonic.DataProviders;
using SubSonic.Linq.Structure;
using SubSonic.Query;
using System.Collections.Generic;
using System.ComponentModel;
using SubSonic.Repository;
using SubSonic.Extensions;
namespace Britetec {
    /// <summary>
    /// Table: PageTemplate
    /// Primary Key: Id
    /// </summary>

    public partial class PageTemplate: IActiveRecord
    {
		
		    #region Built-in testing
	    
        /// <summary>
        /// One static in-memory repository is shared by every test-mode instance and GetRepo call,
        /// so Setup data is visible to all of them until ResetTestRepo.
        /// </summary>
        static TestRepository<PageTemplate> _testRepo;
        static void SetTestRepo(){
            // Created lazily and only once, so later calls keep the items already added.
            _testRepo = _testRepo ?? new TestRepository<PageTemplate>(new SeltaLixDB());
        }
        public static void ResetTestRepo(){
            // Discards all test items by replacing the repository with an empty one.
            _testRepo = null;
            SetTestRepo();
        }
        public static void Setup(List<PageTemplate> testlist){
            SetTestRepo();
            foreach (var item in testlist) {
                _testRepo._items.Add(item);
            }
        }

        public static void Setup(PageTemplate item)
        {
            SetTestRepo();
            _testRepo._items.Add(item);
        }
        
        public static void Setup(int testItems){
            SetTestRepo();
            for(int i=0;i<testItems;i++){
                // Adds default-constructed templates, each with Id 0 and a null Name.
                var item=new PageTemplate();
                _testRepo._items.Add(item);
            }
            
        }
       
        
        bool _isNew;
        bool _isLoaded;
        /// <summary>
        /// Columns changed since the object was loaded. Each column appears at most once, and the
        /// list is cleared by an Update that writes.
        /// </summary>
        List<IColumn> _dirtyColumns;
        public bool IsNew(){ return _isNew; }
        public void SetIsLoaded(bool isLoaded)
        {
            _isLoaded=isLoaded;
        }
         

        public void SetIsNew(bool isNew)
        {
            _isNew=isNew;
        }
        
        public bool IsLoaded() { return _isLoaded;}
        /// <summary>
        /// Relies on Init having created the list, which both constructors ensure.
        /// </summary>
        public bool IsDirty() { return _dirtyColumns.Count > 0; } 
        public List<IColumn>GetDirtyColumns(){ return _dirtyColumns; }

        #endregion

        
        private SeltaLixDB _db;
        public bool TestMode = false;
        public PageTemplate(string connectionString, string providerName){
            _db = new SeltaLixDB(connectionString, providerName);
            Init();
        }
        
        void Init()
        {     
            // Test mode is chosen solely by the connection string being "test", compared without
            // regard to case.
            TestMode = _db.DataProvider.ConnectionString.Equals("test",StringComparison.InvariantCultureIgnoreCase);
            _dirtyColumns = new List<IColumn>();
            if (TestMode) {
                SetTestRepo();
                _repo = _testRepo;
            }else{
                _repo=new SubSonicRepository<PageTemplate>(_db);
            }

            // The table schema comes from the repository, and the property setters need it to find
            // the column they mark dirty.
            tbl=_repo.GetTable();

            // The object stays new until Add or Load clears the flag, so its first Save inserts.
            SetIsNew(true);
            
        }


        public PageTemplate()
        {
            _db = new SeltaLixDB();
            Init();
        }
        
        
        
    
        [System.Web.Script.Serialization.ScriptIgnore]
        public IList<IColumn> Columns{
            get{ return tbl.Columns; }
        }
        
        /// <summary>
        /// An empty connection string selects the default database. Test mode here comes from the
        /// database object's own TestMode flag, not from the connection string check in Init.
        /// </summary>
        internal static IRepository<PageTemplate> GetRepo(string connectionString, string providerName){
            SeltaLixDB db;
            if (String.IsNullOrEmpty(connectionString)) {
                
                db=new SeltaLixDB();
            }else{
                db = new SeltaLixDB(connectionString,providerName);
            }
            IRepository<PageTemplate> repo;
            if (db.TestMode) {
                SetTestRepo();
                repo = _testRepo;
                  
            }else{
                repo=new SubSonicRepository<PageTemplate>(db);
            }
            return repo;
        
        }
        internal static IRepository<PageTemplate> GetRepo(){
            return GetRepo("","");
        
        }
        
        public static bool Exists(Expression<Func<PageTemplate, bool>> expression, string connectionString,
            string providerName){
            // Unlike Get, this queries the repository rather than the cached list.
            return All(connectionString, providerName).Any(expression);
        }

        public static bool Exists(Expression<Func<PageTemplate, bool>> expression){
            return All().Any(expression);
        }

        public static IQueryable<PageTemplate> All(string connectionString, string providerName){
            return GetRepo(connectionString,providerName).GetAll();
        }
        
        public static IQueryable<PageTemplate> All(){
            return GetRepo().GetAll();
        }
        
        
        public static PagedList<PageTemplate> GetPaged(string sortBy, int pageIndex, int pageSize,
            string connectionString, string providerName){
            return GetRepo(connectionString,providerName).GetPaged(sortBy,pageIndex, pageSize); 
        }
        
        public static PagedList<PageTemplate> GetPaged(string sortBy, int pageIndex, int pageSize){
            return GetRepo().GetPaged(sortBy,pageIndex, pageSize);
        }
        
        public static PagedList<PageTemplate> GetPaged(int pageIndex, int pageSize, string connectionString,
            string providerName){
            return GetRepo(connectionString,providerName).GetPaged(pageIndex, pageSize);
        }
        
        public static PagedList<PageTemplate> GetPaged(int pageIndex, int pageSize)
        {       
            return GetRepo().GetPaged(pageIndex, pageSize);
        }
        public string KeyName(){ return "Id"; }
        public object KeyValue(){ return Id; }
        /// <summary>
        /// Null and DBNull are ignored. Other values are converted to int and written through the
        /// Id property by reflection, so Id's dirty tracking runs as well.
        /// </summary>
        public void SetKeyValue(object value)  {
            if (value != null && value != DBNull.Value) {
                var val = value.ChangeTypeTo<int>();
                this.GetType().GetProperty(KeyName()).SetValue(this,val,null);
            }
        }
        
        public override string ToString()
        {
            // Throws NullReferenceException when Name is null, and DescriptorValue behaves the
            // same way.
            return Name.ToString();
        }
                
        public override bool Equals(object obj)
        {
            // Two PageTemplates are equal when their Ids are equal, and anything else falls back
            // to reference equality. GetHashCode returns Id, so hashing agrees with this.
            if(obj!=null && obj.GetType()==typeof(PageTemplate)){
               var compare=(PageTemplate)obj;
               return compare.KeyValue().Equals(this.KeyValue());
            }else{
               return base.Equals(obj);   
            }
        }
        
        public override int GetHashCode()
        {
            return Id;
        }
    
        public string DescriptorValue()
        {
            return Name.ToString();
        }

        public string DescriptorColumn()
        {
            return "Name";
        }
        
            
        public static string GetKeyColumn()
        {
            return "Id";
        }
        public static string GetDescriptorColumn()
        {
            return "Name";
        }
        /// <summary>
        /// Foreign Key collection of the PageType class
        /// </summary>
        [System.Web.Script.Serialization.ScriptIgnore]
        public List<PageType> PageTypes{
            // Filters the PageType cache, so results follow that cache and not the database.
            get{ return PageType.Cache.FindAll(p=>p.DefaultTemplateId == this._Id).ToList(); }
        }

        /// <summary>
        /// Foreign Key collection of the PageTypeTemplate class
        /// </summary>
        [System.Web.Script.Serialization.ScriptIgnore]
        public List<PageTypeTemplate> PageTypeTemplates{
            get{ return PageTypeTemplate.Cache.FindAll(p=>p.PageTemplateId == this._Id).ToList(); }
        }

        int _Id;
        string _Name;
        string _Description;
        
        public int Id
        {
            get{ return _Id; }
            set
            {
                // A change is tracked only when the value differs, and only after the object is
                // loaded. Fields set while building a new object therefore mark nothing dirty.
                if (_Id != value)
                {
                    var col = tbl.Columns.SingleOrDefault(x => x.Name == "Id");
                    _Id = value;
                    // The Any check keeps a column from being listed twice when it is set
                    // repeatedly.
                    if(col!=null && !_dirtyColumns.Any(x => x.Name == col.Name) && _isLoaded){
                      _dirtyColumns.Add(col);
                    }
                    
                }
            }
        }
        public string Name
        {
            get{ return _Name; }
            set
            {
                if (_Name != value)
                {
                    var col = tbl.Columns.SingleOrDefault(x => x.Name == "Name");
                    _Name = value;
                    if(col!=null && !_dirtyColumns.Any(x => x.Name == col.Name) && _isLoaded){
                      _dirtyColumns.Add(col);
                    }
                    
                }
            }
        }
        public string Description
        {
            get{ return _Description; }
            set
            {
                if (_Description != value)
                {
                    var col = tbl.Columns.SingleOrDefault(x => x.Name == "Description");
                    _Description = value;
                    if(col!=null && !_dirtyColumns.Any(x => x.Name == col.Name) && _isLoaded){
                      _dirtyColumns.Add(col);
                    }
                    
                }
            }
        }
        
        IRepository<PageTemplate> _repo;
        ITable tbl;


        #region DatabaseTask Helpers

        public DbCommand GetUpdateCommand(){
            // In test mode no SQL is built, and a bare command from the data provider is returned.
            if(TestMode) return _db.DataProvider.CreateCommand();
            else return this.ToUpdateQuery(_db.Provider).GetCommand().ToDbCommand();
        }

        public DbCommand GetInsertCommand(){
            if(TestMode) return _db.DataProvider.CreateCommand();
            else return this.ToInsertQuery(_db.Provider).GetCommand().ToDbCommand();
        }

        public DbCommand GetDeleteCommand(){
            if(TestMode) return _db.DataProvider.CreateCommand();
           else return this.ToDeleteQuery(_db.Provider).GetCommand().ToDbCommand();
        }



        public void Update(){
            Update(_db.DataProvider);
        }
        
        public void Update(IDataProvider provider){

            // Nothing is written when no column is dirty, which includes any object never marked
            // loaded, since its setters record nothing.
            if(_dirtyColumns.Count>0){
                 _repo.Update(this,provider);
                 // Clearing the list lets the next change be tracked from this saved state.
                 _dirtyColumns.Clear();
            }
        }
        
        public void Add(){
            Add(_db.DataProvider);
        }
        
        public static PageTemplate Get(int pk){
             // Served from Cache, so rows written outside this class stay invisible until the
             // cache entry expires or is cleared.
             return Get(p=>p.Id == pk);
        }

        public static PageTemplate Get(Func<PageTemplate, bool> expression){
            // Returns the first match in cache order, or null.
            return Cache.FirstOrDefault(expression);
        }
        
        public void Add(IDataProvider provider){

            var newKey = KeyValue();
            if(newKey==null){
               var key= _repo.Add(this,provider);
               SetKeyValue(key);
            } else {
               _repo.Add(this,provider);
            }   
            // After the insert the object counts as stored and loaded, so later setter calls are
            // tracked and the next Save updates.
            SetIsNew(false);

            _isLoaded=true;

            // The new row goes into the shared cache too, so GetbyName finds it without a reload;
            // a cold cache, filled by this read, gets this instance in place of its copy of the row.
            Cache.RemoveAll(p => p.Id == this.Id);
            Cache.Add(this);
        } 
        
        
        public void Save(){
          Save(_db.DataProvider);
        }
        
        public void Save(IDataProvider provider){
           
           // Chooses between insert and update by _isNew, not by whether Id is set.
           if(_isNew){
                Add(provider);
           }else{
                Update(provider);
           }
            
           
        }
        
        public  void Delete(IDataProvider provider){
               // Deletes by key through the repository chosen in Init.
               _repo.Delete(KeyValue());
        }
        
        public void Delete()
        {
            // Deleting this way also drops the row from Cache.
            this.Delete(true);
        }

        public void Delete(bool onCache)
        {
            this.Delete(_db.DataProvider);
            if (onCache) Cache.RemoveAll(p => p.Id == this.Id);
        }
        
        public void Load(IDataReader rdr) {
           Load(rdr,true);
        }
        
        public void Load(IDataReader rdr,bool closeReader) {
            // Only the first row is loaded. An empty reader leaves the object unloaded and still
            // new.
            if(rdr.Read()) {
                try {
                    rdr.Load(this);
                    SetIsNew(false);
                    SetIsLoaded(true);
                } catch {
                    SetIsLoaded(false);
                    if(closeReader) rdr.Dispose();
                    throw;
                }
            } else {
                SetIsLoaded(false);
            }
            if(closeReader) rdr.Dispose();
        }
        #endregion
		
		
        #region orm Cache Access

        /// <summary>
        /// Returns a list of PageTemplate. BE AWARE that the query is not going to the database each call
        /// </summary>
        public static List<PageTemplate> Cache
        {
          get
          {
            // Filled on first access with every row from All(). The entry expires absolutely after
            // 30 days with no sliding window, so until then Get and GetbyName never reach the
            // database. A current HttpContext is required.
            if (HttpContext.Current.Cache["tblPageTemplates"] == null) {
                HttpContext.Current.Cache.Add("tblPageTemplates", All().ToList(), null, DateTime.Now.AddDays(30), TimeSpan.Zero, System.Web.Caching.CacheItemPriority.Normal, null);
            }
            return (List<PageTemplate>)HttpContext.Current.Cache["tblPageTemplates"];
          }
          // Only null is acted on: it evicts the entry so the next read reloads it, and non-null
          // assignments are ignored.
          set { if (value == null && HttpContext.Current.Cache["tblPageTemplates"] != null) HttpContext.Current.Cache.Remove("tblPageTemplates"); } 
        }
        
        
        #endregion   


        /// <summary>
        /// Creates a new page template.
        /// </summary>
        public static void NewTemplate(string name, string description)
        {
            // Name and Description are set before any load, so nothing is marked dirty. Save then
            // inserts, because Init flagged the object as new, and Add puts it in the cache.
            var t = new PageTemplate()
            {
                Name = name,
                Description = description
            };
            t.Save();
        }


        public static int? GetbyName(string name)
        {
            // Matching ignores case and surrounding spaces on both sides, so " Cart " finds a
            // template named "cart", and the first cached match wins.
            var t = PageTemplate.Get(p => p.Name.ToLower().Trim() == name.ToLower().Trim());
            if (t != null) return t.Id;
            else return null;

        }
        

    }

}
