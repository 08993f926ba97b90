/*
 * Declares the item kinds and the members a generated model item exposes: its column list, a key
 * column, class and parent names, its kind, and flags for history and equality support.
 */
namespace TierGenerator.Common.Util.Model
{
	using System.Collections.Generic;
	//*****************************************************************************

	/// <summary>
	/// Item/List item types
	/// </summary>
	public enum ItemTypeEnum
	{
		UNDEFINED = 0,
		ITEM,
		LIST_ITEM
	}

	/// <summary>
	/// IItem interface.
	/// </summary>
	public interface IItem
	{
		//*****************************************************************************
		#region Properties

		ColumnInfo KeyColumn
		{
			get;
		}

		IList<ColumnInfo> ColumnList
		{
			set;
			get;
		}

		string ClassName
		{
			set;
			get;
		}

		string Parent
		{
			set;
			get;
		}

		/// <summary>
		/// Read-only, like KeyColumn, so each implementation fixes its own kind.
		/// </summary>
		ItemTypeEnum ItemType
		{
			get;
		}

		bool AllowHistory { get; set; }
		bool Equatable { get; set; }
		#endregion
	}
}
