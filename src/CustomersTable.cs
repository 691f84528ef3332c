/*
 * Describes the dbo.tblCustomers table to SubSonic as schema metadata: names, database types,
 * nullability, length limits and key flags for fifteen columns. The constructor fills the base
 * class's Columns collection, and each instance property later retrieves one entry by its exact
 * name through GetColumn. Each column also has a static ...Column property that returns the same
 * name as a plain string. That string and the name given to Columns.Add must stay identical, since
 * the lookup depends on it. No row values are held here; the class only describes the table's
 * shape.
 */
namespace Britetec
{
    public class CustomersTable : SubSonic.Schema.DatabaseTable
    {
        /// <summary>
        /// Runs once for each table object. It hands the table name and provider to DatabaseTable,
        /// then sets the entity name and schema before adding columns, so the metadata is complete
        /// before a caller reaches any property.
        /// </summary>
        public CustomersTable(SubSonic.DataProviders.IDataProvider provider) : base("tblCustomers", provider) {
            ClassName = "Customer";
            SchemaName = @"dbo";
            // Id is the primary key and is auto-incremented, so the database assigns it on insert
            // rather than the caller.
            Columns.Add(new SubSonic.Schema.DatabaseColumn("Id", this) { IsPrimaryKey = true, DataType = System.Data.DbType.Int32, IsNullable = false, AutoIncrement = true, IsForeignKey = true, MaxLength = 0 });
            // FirstName and LastName are limited to 30 characters and declared non-nullable, like
            // almost every column in this table.
            Columns.Add(new SubSonic.Schema.DatabaseColumn("FirstName", this) { IsPrimaryKey = false, DataType = System.Data.DbType.String, IsNullable = false, AutoIncrement = false, IsForeignKey = false, MaxLength = 30 });
            Columns.Add(new SubSonic.Schema.DatabaseColumn("LastName", this) { IsPrimaryKey = false, DataType = System.Data.DbType.String, IsNullable = false, AutoIncrement = false, IsForeignKey = false, MaxLength = 30 });
            // Both address lines are required (IsNullable false) and limited to 50 characters, so
            // the metadata expects a value for Address2 as well as Address1.
            Columns.Add(new SubSonic.Schema.DatabaseColumn("Address1", this) { IsPrimaryKey = false, DataType = System.Data.DbType.String, IsNullable = false, AutoIncrement = false, IsForeignKey = false, MaxLength = 50 });
            Columns.Add(new SubSonic.Schema.DatabaseColumn("Address2", this) { IsPrimaryKey = false, DataType = System.Data.DbType.String, IsNullable = false, AutoIncrement = false, IsForeignKey = false, MaxLength = 50 });
            Columns.Add(new SubSonic.Schema.DatabaseColumn("City", this) { IsPrimaryKey = false, DataType = System.Data.DbType.String, IsNullable = false, AutoIncrement = false, IsForeignKey = false, MaxLength = 50 });
            // MobilePhone is stored as a 30-character string rather than a number, so formatting
            // characters can be kept.
            Columns.Add(new SubSonic.Schema.DatabaseColumn("MobilePhone", this) { IsPrimaryKey = false, DataType = System.Data.DbType.String, IsNullable = false, AutoIncrement = false, IsForeignKey = false, MaxLength = 30 });
            // DateOfBirth and Status are the only two nullable columns in this table; all thirteen
            // others are declared non-nullable.
            Columns.Add(new SubSonic.Schema.DatabaseColumn("DateOfBirth", this) { IsPrimaryKey = false, DataType = System.Data.DbType.DateTime, IsNullable = true, AutoIncrement = false, IsForeignKey = false, MaxLength = 0 });
            // RegisteredDate, unlike DateOfBirth, is a required DateTime.
            Columns.Add(new SubSonic.Schema.DatabaseColumn("RegisteredDate", this) { IsPrimaryKey = false, DataType = System.Data.DbType.DateTime, IsNullable = false, AutoIncrement = false, IsForeignKey = false, MaxLength = 0 });
            // Status is a nullable Int32 whose meaning is not defined in this class.
            Columns.Add(new SubSonic.Schema.DatabaseColumn("Status", this) { IsPrimaryKey = false, DataType = System.Data.DbType.Int32, IsNullable = true, AutoIncrement = false, IsForeignKey = false, MaxLength = 0 });
            // IsDeleted is a required Boolean flag, so every row carries an explicit true or
            // false.
            Columns.Add(new SubSonic.Schema.DatabaseColumn("IsDeleted", this) { IsPrimaryKey = false, DataType = System.Data.DbType.Boolean, IsNullable = false, AutoIncrement = false, IsForeignKey = false, MaxLength = 0 });
            // Email allows up to 100 characters, the widest string column in this table.
            Columns.Add(new SubSonic.Schema.DatabaseColumn("Email", this) { IsPrimaryKey = false, DataType = System.Data.DbType.String, IsNullable = false, AutoIncrement = false, IsForeignKey = false, MaxLength = 100 });
            // SaltKey is kept as a required Int32 in its own column, separate from the
            // 50-character Password string that follows.
            Columns.Add(new SubSonic.Schema.DatabaseColumn("SaltKey", this) { IsPrimaryKey = false, DataType = System.Data.DbType.Int32, IsNullable = false, AutoIncrement = false, IsForeignKey = false, MaxLength = 0 });
            Columns.Add(new SubSonic.Schema.DatabaseColumn("Password", this) { IsPrimaryKey = false, DataType = System.Data.DbType.String, IsNullable = false, AutoIncrement = false, IsForeignKey = false, MaxLength = 50 });
            // LastLogin is a required DateTime, so the metadata expects a value even for a row
            // that has never recorded a login.
            Columns.Add(new SubSonic.Schema.DatabaseColumn("LastLogin", this) { IsPrimaryKey = false, DataType = System.Data.DbType.DateTime, IsNullable = false, AutoIncrement = false, IsForeignKey = false, MaxLength = 0 });
        }
                    
        /// <summary>
        /// Returns the IColumn registered in the constructor under "Id". DebuggerNonUserCode makes
        /// the debugger step over this getter and every other one like it in these tables.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        public SubSonic.Schema.IColumn Id {
            get {
                return this.GetColumn("Id");
            }
        }
        
        /// <summary>
        /// Static, so it can be read without an instance; it returns only the column name, not
        /// column metadata.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        public static string IdColumn {
            get {
                return "Id";
            }
        }
        
        /// <summary>
        /// Each instance property below follows the same pattern: a GetColumn call with a literal
        /// name that must match the name used in the constructor.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        public SubSonic.Schema.IColumn FirstName {
            get {
                return this.GetColumn("FirstName");
            }
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        public static string FirstNameColumn {
            get {
                return "FirstName";
            }
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        public SubSonic.Schema.IColumn LastName {
            get {
                return this.GetColumn("LastName");
            }
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        public static string LastNameColumn {
            get {
                return "LastName";
            }
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        public SubSonic.Schema.IColumn Address1 {
            get {
                return this.GetColumn("Address1");
            }
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        public static string Address1Column {
            get {
                return "Address1";
            }
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        public SubSonic.Schema.IColumn Address2 {
            get {
                return this.GetColumn("Address2");
            }
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        public static string Address2Column {
            get {
                return "Address2";
            }
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        public SubSonic.Schema.IColumn City {
            get {
                return this.GetColumn("City");
            }
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        public static string CityColumn {
            get {
                return "City";
            }
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        public SubSonic.Schema.IColumn MobilePhone {
            get {
                return this.GetColumn("MobilePhone");
            }
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        public static string MobilePhoneColumn {
            get {
                return "MobilePhone";
            }
        }
        
        /// <summary>
        /// Returns the DateOfBirth column, whose metadata marks it nullable.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        public SubSonic.Schema.IColumn DateOfBirth {
            get {
                return this.GetColumn("DateOfBirth");
            }
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        public static string DateOfBirthColumn {
            get {
                return "DateOfBirth";
            }
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        public SubSonic.Schema.IColumn RegisteredDate {
            get {
                return this.GetColumn("RegisteredDate");
            }
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        public static string RegisteredDateColumn {
            get {
                return "RegisteredDate";
            }
        }
        
        /// <summary>
        /// Returns the Status column; IsNullable on the returned IColumn is true.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        public SubSonic.Schema.IColumn Status {
            get {
                return this.GetColumn("Status");
            }
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        public static string StatusColumn {
            get {
                return "Status";
            }
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        public SubSonic.Schema.IColumn IsDeleted {
            get {
                return this.GetColumn("IsDeleted");
            }
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        public static string IsDeletedColumn {
            get {
                return "IsDeleted";
            }
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        public SubSonic.Schema.IColumn Email {
            get {
                return this.GetColumn("Email");
            }
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        public static string EmailColumn {
            get {
                return "Email";
            }
        }
        
        /// <summary>
        /// Returns the SaltKey column, typed as Int32 in the constructor.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        public SubSonic.Schema.IColumn SaltKey {
            get {
                return this.GetColumn("SaltKey");
            }
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        public static string SaltKeyColumn {
            get {
                return "SaltKey";
            }
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        public SubSonic.Schema.IColumn Password {
            get {
                return this.GetColumn("Password");
            }
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        public static string PasswordColumn {
            get {
                return "Password";
            }
        }
        

        /// <summary>
        /// Returns the last column registered in the constructor.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        public SubSonic.Schema.IColumn LastLogin {
            get {
                return this.GetColumn("LastLogin");
            }
        }
        
        /// <summary>
        /// The final static name accessor; like the others, it returns a constant string regardless
        /// of any table instance.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        public static string LastLoginColumn {
            get {
                return "LastLogin";
            }
        }
        
    }
}
