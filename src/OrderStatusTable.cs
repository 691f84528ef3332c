/*
 * Describes the two-column dbo.tblOrderStatus table to SubSonic. The constructor registers Id and
 * Name, the instance properties fetch them by name through GetColumn, and the static properties
 * return the same names as strings.
 */
namespace Britetec
{
    public class OrderStatusTable : SubSonic.Schema.DatabaseTable
    {
        /// <summary>
        /// Forwards the table name and provider to DatabaseTable, then adds both columns before any
        /// property can look them up.
        /// </summary>
        public OrderStatusTable(SubSonic.DataProviders.IDataProvider provider) : base("tblOrderStatus", provider) {
            ClassName = "OrderStatus";
            SchemaName = @"dbo";
            Columns.Add(new SubSonic.Schema.DatabaseColumn("Id", this) { IsPrimaryKey = true, DataType = System.Data.DbType.Int32, IsNullable = false, AutoIncrement = true, IsForeignKey = true, MaxLength = 0 });
            // Name is required and limited to 50 characters.
            Columns.Add(new SubSonic.Schema.DatabaseColumn("Name", this) { IsPrimaryKey = false, DataType = System.Data.DbType.String, IsNullable = false, AutoIncrement = false, IsForeignKey = false, MaxLength = 50 });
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
        public SubSonic.Schema.IColumn Name {
            get {
                return this.GetColumn("Name");
            }
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        public static string NameColumn {
            get {
                return "Name";
            }
        }
        
    }
}
