/*
 * Serializable holder for a query string and two paging values, rows per page and current page;
 * the properties store whatever they are given with no checks.
 */
using System;


namespace TierGenerator.Common.Data
{
	[Serializable]
	public class ListQuery
	{
		private string query;
		private int rowsPerPage;
		private int currentPage;

		#region Public Methods, Function

		public string Query
		{
			get { return query; }
			set { query = value; }
		}

		public int RowsPerPage
		{
			get { return rowsPerPage; }
			set { rowsPerPage = value; }
		}

		public int CurrentPage
		{
			get { return currentPage; }
			set { currentPage = value; }
		}

		#endregion Public Methods, Function
	}
}
