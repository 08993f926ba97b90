/*
 * Holds one page of list rows together with the row count of the whole result. AddRow appends to
 * the same list that Items returns, and TotalRowCount stays -1 until a caller sets it.
 */
using System;
using System.Collections.Generic;
using System.Collections;

namespace TierGenerator.Common.Data
{
	[Serializable]
	public class ListPage
	{
		#region Fields

		IList<ListRow> rows;

		/// <summary>
		/// Starts at -1 rather than 0, so an unset count can be told apart from an empty result.
		/// Nothing here derives it from the rows.
		/// </summary>
		int totalRowCount = -1;

		#endregion

		#region Constructors

		public ListPage()
		{
			rows = new List<ListRow>();
		}

		#endregion

		#region Properties

		public int TotalRowCount
		{
			get { return totalRowCount; }
			set { totalRowCount = value; }
		}

		public IList<ListRow> Items
		{
			get { return rows; }
		}

		#endregion

		#region Methods

		public void AddRow(ListRow row)
		{
			rows.Add(row);
		}

		#endregion
	}
}
