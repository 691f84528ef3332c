/*
 * Describes the dbo.tblOrderItems table to SubSonic: seven columns, of which two are flagged as
 * foreign keys. The constructor registers the columns on the base DatabaseTable, and each instance
 * property then fetches one of them by exact name through GetColumn. The static ...Column
 * properties return the same names as plain strings for use without an instance.
 */
namespace Britetec
{
    public class OrderItemsTable : SubSonic.Schema.DatabaseTable
    {
        
        /// <summary>
        /// Passes the table name and provider to the base class, then records the entity name and
        /// schema, and finally adds the columns in order.
        /// </summary>
        public OrderItemsTable(SubSonic.DataProviders.IDataProvider provider) : base("tblOrderItems", provider) {
            ClassName = "OrderItem";
            SchemaName = @"dbo";
            // Id is the auto-incremented primary key and, in this table, is not flagged as a
            // foreign key.
            Columns.Add(new SubSonic.Schema.DatabaseColumn("Id", this) { IsPrimaryKey = true, DataType = System.Data.DbType.Int32, IsNullable = false, AutoIncrement = true, IsForeignKey = false, MaxLength = 0 });
            // ProductId and OrderID are the two columns flagged IsForeignKey, and both are
            // required Int32 values, so each item row references one product and one order.
            Columns.Add(new SubSonic.Schema.DatabaseColumn("ProductId", this) { IsPrimaryKey = false, DataType = System.Data.DbType.Int32, IsNullable = false, AutoIncrement = false, IsForeignKey = true, MaxLength = 0 });
            // The name is spelled "OrderID" with a capital D, unlike "ProductId"; the property
            // lookups below use the same spelling.
            Columns.Add(new SubSonic.Schema.DatabaseColumn("OrderID", this) { IsPrimaryKey = false, DataType = System.Data.DbType.Int32, IsNullable = false, AutoIncrement = false, IsForeignKey = true, MaxLength = 0 });
            // Price uses DbType.Currency rather than a floating type, which keeps monetary amounts
            // as decimals.
            Columns.Add(new SubSonic.Schema.DatabaseColumn("Price", this) { IsPrimaryKey = false, DataType = System.Data.DbType.Currency, IsNullable = false, AutoIncrement = false, IsForeignKey = false, MaxLength = 0 });
            // Status is the only nullable Int32 here; every other numeric column is required.
            Columns.Add(new SubSonic.Schema.DatabaseColumn("Status", this) { IsPrimaryKey = false, DataType = System.Data.DbType.Int32, IsNullable = true, AutoIncrement = false, IsForeignKey = false, MaxLength = 0 });
            Columns.Add(new SubSonic.Schema.DatabaseColumn("Quantity", this) { IsPrimaryKey = false, DataType = System.Data.DbType.Int32, IsNullable = false, AutoIncrement = false, IsForeignKey = false, MaxLength = 0 });
            // ProductName is a nullable 50-character string stored on the item row alongside
            // ProductId.
            Columns.Add(new SubSonic.Schema.DatabaseColumn("ProductName", this) { IsPrimaryKey = false, DataType = System.Data.DbType.String, IsNullable = true, AutoIncrement = false, IsForeignKey = false, MaxLength = 50 });
        }

        [System.Diagnostics.DebuggerNonUserCode()]
        public SubSonic.Schema.IColumn Id {
            get {
                return this.GetColumn("Id");
            }
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        public static string IdColumn {
            get {
                return "Id";
            }
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        public SubSonic.Schema.IColumn ProductId {
            get {
                return this.GetColumn("ProductId");
            }
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        public static string ProductIdColumn {
            get {
                return "ProductId";
            }
        }
        
        /// <summary>
        /// The literal "OrderID" must match the constructor exactly, capital D included, for
        /// GetColumn to find it.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        public SubSonic.Schema.IColumn OrderID {
            get {
                return this.GetColumn("OrderID");
            }
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        public static string OrderIDColumn {
            get {
                return "OrderID";
            }
        }
        
        /// <summary>
        /// Returns the Price column, whose DataType is DbType.Currency.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        public SubSonic.Schema.IColumn Price {
            get {
                return this.GetColumn("Price");
            }
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        public static string PriceColumn {
            get {
                return "Price";
            }
        }
        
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
        
        /// <summary>
        /// Returns the Quantity column, a required Int32.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        public SubSonic.Schema.IColumn Quantity {
            get {
                return this.GetColumn("Quantity");
            }
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        public static string QuantityColumn {
            get {
                return "Quantity";
            }
        }

        /// <summary>
        /// Returns the last column added in the constructor.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        public SubSonic.Schema.IColumn ProductName {
            get {
                return this.GetColumn("ProductName");
            }
        }
        
        /// <summary>
        /// Returns the plain name of the ProductName column without needing a table instance.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        public static string ProductNameColumn {
            get {
                return "ProductName";
            }
        }
        
    }
}
