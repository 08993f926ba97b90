/*
 * Describes a list model backed by a database view: a class name, a view name and columns, with
 * the key column found by its primary-key flag. Unlike ItemInfo, it has no standard methods,
 * Parent starts null, and history and equality are fixed off.
 */
using System.Collections.Generic;

namespace TierGenerator.Common.Util.Model
{
	public class ListItem : IItem
	{
		#region Fields

		IList<ColumnInfo> columnList;

        string parent;
		
        string comment;
        
        string className;
		string dbViewName;	

		#endregion

		#region Constructors

		public ListItem()
		{
			columnList = new List<ColumnInfo>();
		}

		#endregion

		#region Properties

        public ItemTypeEnum ItemType
        {
            get { return ItemTypeEnum.LIST_ITEM; }
        }

		/// <summary>
		/// Same rule as ItemInfo.KeyColumn: the first column flagged as primary key, or null when
		/// none is flagged.
		/// </summary>
		public ColumnInfo KeyColumn
		{
			get
			{
				foreach (ColumnInfo columnInfo in ColumnList)
				{
					if (columnInfo.IsPrimaryKey)
					{
						return columnInfo;
					}
				}

				return null;
			}
		}

		public IList<ColumnInfo> ColumnList
		{
			get { return columnList; }
			set { columnList = value; }
		}

        public string Parent
        {
            get { return parent; }
            set { parent = value; }
        }

        /// <summary>
        /// The setter discards the value, so this always reports false. Equatable below behaves the
        /// same way.
        /// </summary>
        public bool AllowHistory
        {
            get { return false; }
            set { }
        }

        public bool Equatable
        {
            get { return false; }
            set { }
        }

        public string Comment
		{
			get { return comment; }
			set { comment = value; }
		}

		public string ClassName
		{
			get { return className; }
			set { className = value; }
		}

		public string DbViewName
		{
			get { return dbViewName; }
			set { dbViewName = value; }
		}	

		#endregion
	}
}
