/*
 * Describes one table-backed item model: its columns, settings for the four standard select,
 * insert, update and delete methods, and flags for caching, history and equality. The key column,
 * blob presence and updatable column count are recomputed from ColumnList on every read. The
 * select-by-id constant name is computed once and then cached.
 */
using System.Collections.Generic;
using TierGenerator.Common.Util.Generate;

namespace TierGenerator.Common.Util.Model
{
	public class ItemInfo : IItem
	{
        #region Constants

        /// <summary>
        /// The Parent value every new instance starts with, until a caller sets another.
        /// </summary>
        public const string DEFAULT_PARENT = "BusinessEntity";

        #endregion

        #region Fields

        IList<ColumnInfo> columnList;

		ItemMethod selectMethod;
		ItemMethod insertMethod;
		ItemMethod updateMethod;
		ItemMethod deleteMethod;

        /// <summary>
        /// Defaults used when the model omits the attribute: caching off, history on, equality off.
        /// </summary>
        bool allowCaching = false;
        bool allowHistory = true;

        bool equatable = false;

		string comment;
        string parent;
		
        string className;
		string dbTableName;
		string dbViewName;

        /// <summary>
        /// Cache for GetItemByIdConstant, which stays null until the first call.
        /// </summary>
        string getItemByIdConstant;

		#endregion

		#region Constructors

		/// <summary>
		/// All four standard methods exist from construction, so the parser can set their flags
		/// directly.
		/// </summary>
		public ItemInfo()
		{
			columnList = new List<ColumnInfo>();

			selectMethod = new ItemMethod();
			insertMethod = new ItemMethod();
			updateMethod = new ItemMethod();
			deleteMethod = new ItemMethod();

            parent = DEFAULT_PARENT;
		}

		#endregion

		#region Properties

        public ItemTypeEnum ItemType
        {
            get { return ItemTypeEnum.ITEM; }
        }

		/// <summary>
		/// Scans the columns in list order and returns the first one flagged as primary key, or
		/// null when none is flagged.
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

		public ItemMethod SelectMethod
		{
			get { return selectMethod; }
			set { selectMethod = value; }
		}

		public ItemMethod InsertMethod
		{
			get { return insertMethod; }
			set { insertMethod = value; }
		}

		public ItemMethod UpdateMethod
		{
			get { return updateMethod; }
			set { updateMethod = value; }
		}

		public ItemMethod DeleteMethod
		{
			get { return deleteMethod; }
			set { deleteMethod = value; }
		}

        public bool AllowCaching
        {
            get { return allowCaching; }
            set { allowCaching = value; }
        }

        public bool AllowHistory
        {
            get { return allowHistory; }
            set { allowHistory = value; }
        }

        public bool Equatable
        {
            get { return equatable; }
            set { equatable = value; }
        }

        public string Parent
        {
            get { return parent; }
            set { parent = value; }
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

        public string DbTableName
        {
            get { return dbTableName; }
            set { dbTableName = value; }
        }

        public string DbViewName
		{
			get { return dbViewName; }
			set { dbViewName = value; }
		}

		public bool HasBlob
		{
			get
			{
				foreach (ColumnInfo columnInfo in ColumnList)
				{
					if (columnInfo.IsBlob)
					{
						return true;
					}
				}

				return false;
			}
		}

		/// <summary>
		/// Counts columns not marked read-only. For example, three columns with one read-only give
		/// 2.
		/// </summary>
		public int UpdatableColumnsCount
		{
			get
			{
				int count = 0;
				foreach (ColumnInfo columnInfo in ColumnList)
				{
					if (!columnInfo.IsReadOnly)
					{
						count++;
					}
				}

				return count;
			}
		}

        #endregion

        #region Methods

        /// <summary>
        /// Built on first use from ClassName and the key column's C# name, then reused. Later
        /// changes to either are not reflected in the cached value. Throws a NullReferenceException
        /// when there is no key column.
        /// </summary>
        public string GetItemByIdConstant()
        {
            if (string.IsNullOrEmpty(getItemByIdConstant))
            {
                getItemByIdConstant = ServiceBuilderHelper.GetSelectDalQueryConstantName(
                    ClassName, KeyColumn.CSharpColumn.Name);
            }

            return getItemByIdConstant;
        }

        #endregion
    }
}
