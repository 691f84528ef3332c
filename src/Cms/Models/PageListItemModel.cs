/*
 * Holds one page together with its nesting level, so a list can show each page indented under its
 * parent; both values are plain settable properties.
 */
namespace Britetec.Cms.Models
{
	/// <summary>Represents details of a Pages</summary>
	public class PageListItemModel
	{
		#region Properties
		private Page page;
		private int childLevel;

		public Page Page {
			get { return page; }
			set { page = value; }
		}

		public int ChildLevel {
			get { return childLevel; }
			set { childLevel = value; }
		}
		#endregion

		#region Constructors
		/// <summary>Default constructor</summary>
		public PageListItemModel() { }
		#endregion
	}
}
