/*
 * Wraps a SubSonic data provider as a database context. Each constructor picks a provider and then
 * calls Init, which builds one DbQueryProvider, hands it to a Query<T> for each entity type, and
 * registers table schema objects when the provider's schema is empty. Queries can be queued into
 * one lazily created BatchQuery and read back together, or a list of commands can be run in a
 * single transaction. The factory members return fresh Select, Insert, Update, Delete and
 * aggregate builders bound to the current provider. When the connection string equals "test"
 * ignoring case, batch and transaction execution run nothing.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Data.Common;
using SubSonic.Schema;
using SubSonic.DataProviders;
using SubSonic.Query;
using SubSonic.Extensions;
using SubSonic.Linq.Structure;
using System.Collections.Generic;
using System.Data;

namespace Britetec {
public class SeltaLixDB:IQuerySurface {
    /// <summary>
    /// Also exposed through the Provider property. Replacing it after construction does not rebuild
    /// the provider field or the Query&lt;T&gt; properties, so those keep using the provider
    /// captured in Init.
    /// </summary>
    public IDataProvider DataProvider;
    public DbQueryProvider provider;
    /// <summary>
    /// Static, so one value is shared across all instances in the process.
    /// </summary>
    static IDataProvider _provider;
    public static IDataProvider DefaultDataProvider
        {
        get{return _provider;}
        set{_provider = value;}
    }
    
    public bool TestMode
            {
            get
                {
                return DataProvider.ConnectionString.Equals("test",StringComparison.InvariantCultureIgnoreCase);
                }
            }
    /// <summary>
    /// Stays null until the first Queue call and is never cleared afterwards. Later Queue calls
    /// therefore add to the same batch, even after ExecuteBatch has run.
    /// </summary>
    private BatchQuery _batch = null;
    public SeltaLixDB(){
        // The static default provider is shared by every instance created with this constructor.
        // The named "Britetec" provider is used only when no default has been set.
        if(DefaultDataProvider==null){
            DataProvider = ProviderFactory.GetProvider("Britetec");
        }
        else{
            DataProvider = DefaultDataProvider;
        }
    	Init();
    }    
    public SeltaLixDB(string connectionStringName){
    	DataProvider = ProviderFactory.GetProvider(connectionStringName);
    	Init();
    }
    
 
    public SeltaLixDB(string connectionString, string providerName){
    	DataProvider = ProviderFactory.GetProvider(connectionString, providerName);
    	Init();
    }

    public ITable FindByPrimaryKey(string pkName){
    	// SingleOrDefault returns null when no table's primary key has this name, and throws when
    	// several tables share it, for example two tables both keyed "Id".
    	return DataProvider.Schema.Tables.SingleOrDefault(x => x.PrimaryKey.Name.Equals(pkName,StringComparison.InvariantCultureIgnoreCase));
    }
    
    public Query<T> GetQuery<T>() {
        // Uses the shared query provider, so it works for entity types that have no property
        // below.
        return new Query<T>(provider);
    }
    
    public ITable FindTable(string tableName){
        return DataProvider.FindTable(tableName);
    }
    
    public IDataProvider Provider{
        get{return DataProvider;}
        set{DataProvider=value;}
    }
    
    public DbQueryProvider QueryProvider{
        get{return provider;}
    }
    
    
    //queue things up using our Batch Query object
	public void Queue<T>(IQueryable<T> qry) {
        if(_batch==null)
            _batch=new BatchQuery(Provider, QueryProvider);
        _batch.Queue<T>(qry);
    }
    
    public void Queue(ISqlQuery qry){
        if(_batch==null)
            _batch=new BatchQuery(Provider,QueryProvider);
        _batch.Queue(qry);
    }
    
    public void ExecuteTransaction(IList<DbCommand> commands) {
        if(!TestMode){
            // The connection comes from the first command, so the list must hold at least one
            // command. The using block disposes the connection even when a command throws, and in
            // that case Commit is never reached.
            using (var conn = commands[0].Connection) {
            // Only a closed connection is opened; a connection that is already open is used as it
            // is.
            if (conn.State == ConnectionState.Closed) conn.Open();
            using (var tran = conn.BeginTransaction()) {
                foreach (var cmd in commands) {
                    // Every command is rebound to this connection and transaction, so commands
                    // created on other connections still run inside the same transaction.
                    cmd.Connection = conn;
                    cmd.Transaction = tran;
                    cmd.ExecuteNonQuery();
                }
                tran.Commit();
            }
            conn.Close();
            }
        }
    }    
    
    
    //run any queued up queries
	public IDataReader ExecuteBatch(){
        if(_batch==null)
            throw new InvalidOperationException("There's nothing in the queue");
        // In test mode nothing is executed and null is returned, so callers must handle a null
        // reader.
        if(!TestMode)
            return _batch.ExecuteReader();

        return null;
    }
    
    //tables
    
    public Query<PageMetaDefault> PageMetaDefaults {get;set;}
    public Query<PageMetum> PageMeta {get;set;}
    public Query<PageType> PageTypes {get;set;}
    public Query<PageTypeTab> PageTypeTabs {get;set;}
    public Query<DynamicDataType> DynamicDataTypes {get;set;}
    public Query<Page> Pages {get;set;}
    public Query<PageTemplate> PageTemplates {get;set;}
    public Query<PageComment> PageComments {get;set;}
    public Query<AllowPageType> AllowPageTypes {get;set;}
    public Query<PageTypeTemplate> PageTypeTemplates {get;set;}
    public Query<PageChildren> PageChildrens {get;set;}
    

    #region Query Factories

	public Select SelectColumns(params string[] columns){
    	return new Select(DataProvider,columns);
    }
     public Select Select{
    	get{return new Select(Provider);}
    }
    
    public Insert Insert{
        get{return new Insert(Provider);}
    }
    
    public Update<T> Update<T>() where T:new() {
		return new Update<T>(Provider);
	}
    
   
    public SqlQuery Delete<T>(Expression<Func<T, bool>> column) where T : new() {
        SqlQuery q=new Delete<T>(Provider);
        // Sets the target table from T before the constraints are attached.
        q = q.From<T>();
        // The parsed expression replaces the constraint list. For example, x => x.Id == 5 yields
        // one constraint.
        q.Constraints = column.ParseConstraints().ToList();
        return q;
    }
   
    public SqlQuery Max<T>(Expression<Func<T, object>> column){
        // Each aggregate follows the same steps: take the column name from the lambda, look up the
        // table by the CLR type name, then select the aggregate from the name the provider
        // returns.
        var colName = column.ParseObjectValue();
        var tableName = typeof(T).Name;
        // If FindTable returns null for this type name, reading Name throws here.
        var tableWithSchema = Provider.FindTable(tableName).Name;
        // DataProvider and Provider refer to the same object, so this matches the other
        // aggregates, which pass Provider.
        return new Select(DataProvider, new Aggregate(colName, AggregateFunction.Max)).From(tableWithSchema);
    }
    
    public SqlQuery Min<T>(Expression<Func<T, object>> column){
        var colName = column.ParseObjectValue();
        var tableName = typeof(T).Name;
        var tableWithSchema = Provider.FindTable(tableName).Name;
        return new Select(Provider, new Aggregate(colName, AggregateFunction.Min)).From(tableWithSchema);
    }

    public SqlQuery Sum<T>(Expression<Func<T, object>> column){
        var colName = column.ParseObjectValue();
        var tableName = typeof(T).Name;
        var tableWithSchema = Provider.FindTable(tableName).Name;
        return new Select(Provider, new Aggregate(colName, AggregateFunction.Sum)).From(tableWithSchema);

    }
    
    public SqlQuery Avg<T>(Expression<Func<T, object>> column){
        var colName = column.ParseObjectValue();
        var tableName = typeof(T).Name;
        var tableWithSchema = Provider.FindTable(tableName).Name;
        return new Select(Provider, new Aggregate(colName, AggregateFunction.Avg)).From(tableWithSchema);
    }

   
    public SqlQuery Count<T>(Expression<Func<T, object>> column){
        var colName = column.ParseObjectValue();
        var tableName = typeof(T).Name;
        var tableWithSchema = Provider.FindTable(tableName).Name;
        return new Select(Provider, new Aggregate(colName, AggregateFunction.Count)).From(tableWithSchema);
    }

    public SqlQuery Variance<T>(Expression<Func<T, object>> column){
        var colName = column.ParseObjectValue();
        var tableName = typeof(T).Name;
        var tableWithSchema = Provider.FindTable(tableName).Name;
        return new Select(Provider, new Aggregate(colName, AggregateFunction.Var)).From(tableWithSchema);
    }
    
    public SqlQuery StandardDeviation<T>(Expression<Func<T, object>> column){
        var colName = column.ParseObjectValue();
        var tableName = typeof(T).Name;
        var tableWithSchema = Provider.FindTable(tableName).Name;
        return new Select(Provider, new Aggregate(colName, AggregateFunction.StDev)).From(tableWithSchema);
    }

    #endregion
    
    /// <summary>
    /// The query provider must be created first, because every Query&lt;T&gt; below captures it.
    /// </summary>
    void Init(){
        provider = new DbQueryProvider(Provider);

        PageMetaDefaults = new Query<PageMetaDefault>(provider);
        PageMeta = new Query<PageMetum>(provider);
        PageTypes = new Query<PageType>(provider);
        PageTypeTabs = new Query<PageTypeTab>(provider);
        DynamicDataTypes = new Query<DynamicDataType>(provider);
        Pages = new Query<Page>(provider);
        PageTemplates = new Query<PageTemplate>(provider);
        PageComments = new Query<PageComment>(provider);
        AllowPageTypes = new Query<AllowPageType>(provider);
        PageTypeTemplates = new Query<PageTypeTemplate>(provider);
        PageChildrens = new Query<PageChildren>(provider);

        // Table objects are added only to an empty schema. With a shared DefaultDataProvider, the
        // first instance fills the schema and later instances skip this step.
        if(DataProvider.Schema.Tables.Count == 0) {
        
            DataProvider.Schema.Tables.Add(new PageMetaDefaultsTable(DataProvider));
            DataProvider.Schema.Tables.Add(new PageMetaTable(DataProvider));
            DataProvider.Schema.Tables.Add(new PageTypesTable(DataProvider));
            DataProvider.Schema.Tables.Add(new PageTypeTabsTable(DataProvider));
            DataProvider.Schema.Tables.Add(new DynamicDataTypesTable(DataProvider));
            DataProvider.Schema.Tables.Add(new PagesTable(DataProvider));
            DataProvider.Schema.Tables.Add(new PageTemplatesTable(DataProvider));
            DataProvider.Schema.Tables.Add(new PageCommentsTable(DataProvider));
            DataProvider.Schema.Tables.Add(new AllowPageTypesTable(DataProvider));
            DataProvider.Schema.Tables.Add(new PageTypeTemplatesTable(DataProvider));
            DataProvider.Schema.Tables.Add(new PageChildrensTable(DataProvider));
            // UsersTable is registered in the schema even though it has no matching Query<T>
            // property.
            DataProvider.Schema.Tables.Add(new UsersTable(DataProvider));
        }
    }
    
    internal static DateTime DateTimeNowTruncatedDownToSecond() {

        DateTime now = System.DateTime.Now;

        // Subtracts the sub-second remainder. For example, 12:00:05.750 has 7,500,000 ticks past
        // the second, which gives 12:00:05.000. AddTicks keeps the value's local Kind.
        return now.AddTicks(-now.Ticks % TimeSpan.TicksPerSecond);
    }


}
}
