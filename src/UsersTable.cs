/*
 * Describes the dbo.tblUsers table to SubSonic as metadata for twenty-two columns: credentials, a
 * role reference, personal and address details, and status and date fields. The constructor fills
 * the base DatabaseTable's Columns collection once, in declaration order. Each instance property
 * then retrieves its column through GetColumn using a literal name, and each static ...Column
 * property returns that same literal. The literals must match the names used in Columns.Add
 * exactly. No data is read or written here; the class only describes the table to the library.
 */
namespace Britetec
{
    public class UsersTable : SubSonic.Schema.DatabaseTable
    {
        /// <summary>
        /// Hands the table name and provider to the base class, sets the entity and schema names,
        /// then registers every column. The properties below depend on all of these columns being
        /// present.
        /// </summary>
        public UsersTable(SubSonic.DataProviders.IDataProvider provider) : base("tblUsers", provider) {
            ClassName = "User";
            SchemaName = @"dbo";
            // Id is the auto-incremented primary key, so inserts leave its value to the database.
            Columns.Add(new SubSonic.Schema.DatabaseColumn("Id", this) { IsPrimaryKey = true, DataType = System.Data.DbType.Int32, IsNullable = false, AutoIncrement = true, IsForeignKey = false, MaxLength = 0 });
            // Username is required and allows up to 255 characters.
            Columns.Add(new SubSonic.Schema.DatabaseColumn("Username", this) { IsPrimaryKey = false, DataType = System.Data.DbType.String, IsNullable = false, AutoIncrement = false, IsForeignKey = false, MaxLength = 255 });
            // Password is a required string of up to 260 characters, paired with the Int32 SaltKey
            // in the next column.
            Columns.Add(new SubSonic.Schema.DatabaseColumn("Password", this) { IsPrimaryKey = false, DataType = System.Data.DbType.String, IsNullable = false, AutoIncrement = false, IsForeignKey = false, MaxLength = 260 });
            Columns.Add(new SubSonic.Schema.DatabaseColumn("SaltKey", this) { IsPrimaryKey = false, DataType = System.Data.DbType.Int32, IsNullable = false, AutoIncrement = false, IsForeignKey = false, MaxLength = 0 });
            // Email is required and allows up to 257 characters.
            Columns.Add(new SubSonic.Schema.DatabaseColumn("Email", this) { IsPrimaryKey = false, DataType = System.Data.DbType.String, IsNullable = false, AutoIncrement = false, IsForeignKey = false, MaxLength = 257 });
            // RoleId is the only column in this table flagged as a foreign key, and it is
            // required, so every user row carries a role reference.
            Columns.Add(new SubSonic.Schema.DatabaseColumn("RoleId", this) { IsPrimaryKey = false, DataType = System.Data.DbType.Int32, IsNullable = false, AutoIncrement = false, IsForeignKey = true, MaxLength = 0 });
            // FirstName and LastName are nullable here and allow up to 500 characters each.
            Columns.Add(new SubSonic.Schema.DatabaseColumn("FirstName", this) { IsPrimaryKey = false, DataType = System.Data.DbType.String, IsNullable = true, AutoIncrement = false, IsForeignKey = false, MaxLength = 500 });
            Columns.Add(new SubSonic.Schema.DatabaseColumn("LastName", this) { IsPrimaryKey = false, DataType = System.Data.DbType.String, IsNullable = true, AutoIncrement = false, IsForeignKey = false, MaxLength = 500 });
            // Address1 through Address4 and City use MaxLength -1 instead of a positive limit; in
            // the ADO.NET convention, -1 denotes a max-length string column rather than a fixed
            // width.
            Columns.Add(new SubSonic.Schema.DatabaseColumn("Address1", this) { IsPrimaryKey = false, DataType = System.Data.DbType.String, IsNullable = true, AutoIncrement = false, IsForeignKey = false, MaxLength = -1 });
            Columns.Add(new SubSonic.Schema.DatabaseColumn("Address2", this) { IsPrimaryKey = false, DataType = System.Data.DbType.String, IsNullable = true, AutoIncrement = false, IsForeignKey = false, MaxLength = -1 });
            Columns.Add(new SubSonic.Schema.DatabaseColumn("Address3", this) { IsPrimaryKey = false, DataType = System.Data.DbType.String, IsNullable = true, AutoIncrement = false, IsForeignKey = false, MaxLength = -1 });
            Columns.Add(new SubSonic.Schema.DatabaseColumn("Address4", this) { IsPrimaryKey = false, DataType = System.Data.DbType.String, IsNullable = true, AutoIncrement = false, IsForeignKey = false, MaxLength = -1 });
            Columns.Add(new SubSonic.Schema.DatabaseColumn("City", this) { IsPrimaryKey = false, DataType = System.Data.DbType.String, IsNullable = true, AutoIncrement = false, IsForeignKey = false, MaxLength = -1 });
            // DateOfBirth is a nullable DateTime, while RegisteredDate, DateCreated and LastLogin
            // below are required.
            Columns.Add(new SubSonic.Schema.DatabaseColumn("DateOfBirth", this) { IsPrimaryKey = false, DataType = System.Data.DbType.DateTime, IsNullable = true, AutoIncrement = false, IsForeignKey = false, MaxLength = 0 });
            // Telephone and MobilePhone are nullable strings capped at 20 characters.
            Columns.Add(new SubSonic.Schema.DatabaseColumn("Telephone", this) { IsPrimaryKey = false, DataType = System.Data.DbType.String, IsNullable = true, AutoIncrement = false, IsForeignKey = false, MaxLength = 20 });
            Columns.Add(new SubSonic.Schema.DatabaseColumn("MobilePhone", this) { IsPrimaryKey = false, DataType = System.Data.DbType.String, IsNullable = true, AutoIncrement = false, IsForeignKey = false, MaxLength = 20 });
            Columns.Add(new SubSonic.Schema.DatabaseColumn("RegisteredDate", this) { IsPrimaryKey = false, DataType = System.Data.DbType.DateTime, IsNullable = false, AutoIncrement = false, IsForeignKey = false, MaxLength = 0 });
            // IsDeleted and IsActived are both required Booleans, so each row stores an explicit
            // value for both flags.
            Columns.Add(new SubSonic.Schema.DatabaseColumn("IsDeleted", this) { IsPrimaryKey = false, DataType = System.Data.DbType.Boolean, IsNullable = false, AutoIncrement = false, IsForeignKey = false, MaxLength = 0 });
            // The column name is spelled "IsActived", and the matching property and static name
            // below use the same spelling.
            Columns.Add(new SubSonic.Schema.DatabaseColumn("IsActived", this) { IsPrimaryKey = false, DataType = System.Data.DbType.Boolean, IsNullable = false, AutoIncrement = false, IsForeignKey = false, MaxLength = 0 });
            // DateCreated is a required DateTime, kept separately from RegisteredDate.
            Columns.Add(new SubSonic.Schema.DatabaseColumn("DateCreated", this) { IsPrimaryKey = false, DataType = System.Data.DbType.DateTime, IsNullable = false, AutoIncrement = false, IsForeignKey = false, MaxLength = 0 });
            // LastLogin is declared non-nullable, so the metadata expects a value even before a
            // first login.
            Columns.Add(new SubSonic.Schema.DatabaseColumn("LastLogin", this) { IsPrimaryKey = false, DataType = System.Data.DbType.DateTime, IsNullable = false, AutoIncrement = false, IsForeignKey = false, MaxLength = 0 });
            // ActivationCode is the last column registered: a nullable string of up to 600
            // characters.
            Columns.Add(new SubSonic.Schema.DatabaseColumn("ActivationCode", this) { IsPrimaryKey = false, DataType = System.Data.DbType.String, IsNullable = true, AutoIncrement = false, IsForeignKey = false, MaxLength = 600 });
        }
                    
        /// <summary>
        /// Returns the IColumn registered as "Id". Like every getter in this class, it is marked
        /// DebuggerNonUserCode so the debugger steps over it.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        public SubSonic.Schema.IColumn Id {
            get {
                return this.GetColumn("Id");
            }
        }
        
        /// <summary>
        /// Static, so callers can obtain the column name without a UsersTable instance or provider.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        public static string IdColumn {
            get {
                return "Id";
            }
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        public SubSonic.Schema.IColumn Username {
            get {
                return this.GetColumn("Username");
            }
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        public static string UsernameColumn {
            get {
                return "Username";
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
        /// Returns the RoleId column, the only one here with IsForeignKey set.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        public SubSonic.Schema.IColumn RoleId {
            get {
                return this.GetColumn("RoleId");
            }
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        public static string RoleIdColumn {
            get {
                return "RoleId";
            }
        }
        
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
        
        /// <summary>
        /// Returns Address1, one of the five columns registered with MaxLength -1.
        /// </summary>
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
        
        /// <summary>
        /// Address3 and Address4 exist only in this table's metadata, not in the customers table.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        public SubSonic.Schema.IColumn Address3 {
            get {
                return this.GetColumn("Address3");
            }
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        public static string Address3Column {
            get {
                return "Address3";
            }
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        public SubSonic.Schema.IColumn Address4 {
            get {
                return this.GetColumn("Address4");
            }
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        public static string Address4Column {
            get {
                return "Address4";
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
        public SubSonic.Schema.IColumn Telephone {
            get {
                return this.GetColumn("Telephone");
            }
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        public static string TelephoneColumn {
            get {
                return "Telephone";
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
        
        /// <summary>
        /// The literal "IsActived" must stay spelled as in the constructor for the lookup to
        /// succeed.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        public SubSonic.Schema.IColumn IsActived {
            get {
                return this.GetColumn("IsActived");
            }
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        public static string IsActivedColumn {
            get {
                return "IsActived";
            }
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        public SubSonic.Schema.IColumn DateCreated {
            get {
                return this.GetColumn("DateCreated");
            }
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        public static string DateCreatedColumn {
            get {
                return "DateCreated";
            }
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        public SubSonic.Schema.IColumn LastLogin {
            get {
                return this.GetColumn("LastLogin");
            }
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        public static string LastLoginColumn {
            get {
                return "LastLogin";
            }
        }
        
        /// <summary>
        /// Returns the last column in the Columns collection.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        public SubSonic.Schema.IColumn ActivationCode {
            get {
                return this.GetColumn("ActivationCode");
            }
        }
        
        /// <summary>
        /// Returns the plain ActivationCode name; like every static accessor here, it returns a
        /// constant string.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        public static string ActivationCodeColumn {
            get {
                return "ActivationCode";
            }
        }
        
    }
}
