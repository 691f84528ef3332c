/*
 * Describes the dbo.tblCurrencyUnits table to SubSonic as schema metadata, with no data access of
 * its own. The constructor registers the three columns on the base DatabaseTable, and each
 * instance property then fetches one of those registered columns by name through GetColumn. The
 * static ...Column properties return only the bare name strings, so a caller can refer to a column
 * without building a table object.
 */
namespace Britetec
{
    public class CurrencyUnitsTable : SubSonic.Schema.DatabaseTable
    {
        /// <summary>
        /// The provider and the physical table name go straight to the base constructor. The
        /// columns must be added here before any property below can find them, because GetColumn
        /// can only search the Columns collection filled in this constructor.
        /// </summary>
        public CurrencyUnitsTable(SubSonic.DataProviders.IDataProvider provider) : base("tblCurrencyUnits", provider) {
            ClassName = "CurrencyUnit";
            SchemaName = @"dbo";
            // MaxLength 0 is used for every non-string column in these tables, while string
            // columns carry their character limit.
            Columns.Add(new SubSonic.Schema.DatabaseColumn("Id", this) { IsPrimaryKey = true, DataType = System.Data.DbType.Int32, IsNullable = false, AutoIncrement = true, IsForeignKey = true, MaxLength = 0 });
            Columns.Add(new SubSonic.Schema.DatabaseColumn("Name", this) { IsPrimaryKey = false, DataType = System.Data.DbType.String, IsNullable = true, AutoIncrement = false, IsForeignKey = false, MaxLength = 50 });
            // Symbol is capped at five characters and, like Name, is declared nullable, so a unit
            // may have neither.
            Columns.Add(new SubSonic.Schema.DatabaseColumn("Symbol", this) { IsPrimaryKey = false, DataType = System.Data.DbType.String, IsNullable = true, AutoIncrement = false, IsForeignKey = false, MaxLength = 5 });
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
        
        [System.Diagnostics.DebuggerNonUserCode()]
        public SubSonic.Schema.IColumn Symbol {
            get {
                return this.GetColumn("Symbol");
            }
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        public static string SymbolColumn {
            get {
                return "Symbol";
            }
        }
        
    }
}
