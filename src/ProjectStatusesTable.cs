/*
 * Describes the two-column dbo.tblProjectStatuses table to SubSonic. The constructor registers Id
 * and Name, each instance property looks one up by name with GetColumn, and the static properties
 * return the name strings alone.
 */
namespace Britetec
{
    public class ProjectStatusesTable : SubSonic.Schema.DatabaseTable
    {
        /// <summary>
        /// Base construction receives the physical table name; ClassName holds the singular entity
        /// name separately.
        /// </summary>
        public ProjectStatusesTable(SubSonic.DataProviders.IDataProvider provider) : base("tblProjectStatuses", provider) {
            ClassName = "ProjectStatus";
            SchemaName = @"dbo";
            Columns.Add(new SubSonic.Schema.DatabaseColumn("Id", this) { IsPrimaryKey = true, DataType = System.Data.DbType.Int32, IsNullable = false, AutoIncrement = true, IsForeignKey = false, MaxLength = 0 });
            // Name is a required string of up to 50 characters.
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
