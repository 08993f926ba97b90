/*
 * Lists the user tables, views or both, taken from sysobjects with objects shipped with SQL Server
 * left out and sorted by name. Each public method picks one of three query strings, runs it
 * without parameters through the Session and passes the reader to GetTableListFromDataReader. That
 * method appends one TableListItemModel per row and closes the reader. All three queries return
 * the same four columns, so a single mapping method serves them all.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;

using TierGenerator.Model.DataBase;
using TierGenerator.MsSqlDal.Util;

namespace TierGenerator.MsSqlDal.DataBase
{
    public class TableListServiceDal
    {
        #region Define

        /// <summary>
        /// OBJECTPROPERTY returns 1 or 0. Both flags are selected so that items in this combined
        /// list can still be told apart as tables or views. The IsMSShipped = 0 filter drops system
        /// objects.
        /// </summary>
        private static readonly string GET_ALL_TABLES_AND_VIEWS =
            @"SELECT [name], [id], OBJECTPROPERTY([id], N'IsUserTable') AS IsUserTable,
	        OBJECTPROPERTY([id], N'IsView') AS IsView
        FROM sysobjects
        WHERE 
          OBJECTPROPERTY([id], N'IsMSShipped')=0
          AND ( OBJECTPROPERTY([id], N'IsUserTable') = 1 OR OBJECTPROPERTY([id], N'IsView') = 1 )
        ORDER BY [name]";

        /// <summary>
        /// Returns the same columns as the combined query but keeps only rows where IsUserTable is
        /// 1.
        /// </summary>
        private static readonly string GET_ALL_TABLES =
            @"SELECT [name], [id], OBJECTPROPERTY([id], N'IsUserTable') AS IsUserTable,
	        OBJECTPROPERTY([id], N'IsView') AS IsView
        FROM sysobjects
        WHERE 
          OBJECTPROPERTY([id], N'IsMSShipped')=0
          AND OBJECTPROPERTY([id], N'IsUserTable') = 1
        ORDER BY [name]";

        /// <summary>
        /// Returns the same columns again, keeping only rows where IsView is 1.
        /// </summary>
        private static readonly string GET_ALL_VIEWS =
            @"SELECT [name], [id], OBJECTPROPERTY([id], N'IsUserTable') AS IsUserTable,
	        OBJECTPROPERTY([id], N'IsView') AS IsView
        FROM sysobjects
        WHERE 
          OBJECTPROPERTY([id], N'IsMSShipped')=0
          AND OBJECTPROPERTY([id], N'IsView') = 1
        ORDER BY [name]";
        #endregion

        #region ITableStructureListService Members

        /// <summary>
        /// Results are appended to the existing list. Calling two of these methods on one list, for
        /// example GetTableList and then GetViewList, collects both sets.
        /// </summary>
        public static void GetTableAndViewList(Session session, ref IList<TableListItemModel> list)
        {
            SqlDataReader reader = session.ExecuteReader(CommandType.Text, GET_ALL_TABLES_AND_VIEWS);
            GetTableListFromDataReader(reader, ref list);
        }

        public static void  GetTableList(Session session, ref IList<TableListItemModel> list)
        {
            SqlDataReader reader = session.ExecuteReader(CommandType.Text, GET_ALL_TABLES);
            GetTableListFromDataReader(reader, ref list);
        }

        public static void GetViewList(Session session, ref IList<TableListItemModel> list)
        {
            SqlDataReader reader = session.ExecuteReader(CommandType.Text, GET_ALL_VIEWS);
            GetTableListFromDataReader(reader, ref list);
        }

        #endregion

        #region Private methods

        private static void GetTableListFromDataReader(SqlDataReader reader, ref IList<TableListItemModel> list)
        {
            if (!reader.IsClosed)
            {
                TableListItemModel item;
                while (reader.Read())
                {
                    item = new TableListItemModel();
                    // Unlike the flags, name and id are unboxed with direct casts, so their stored
                    // types must be string and int. A DBNull falls back to string.Empty or
                    // int.MinValue.
                    item.Name = (string)(reader["name"] != DBNull.Value ? reader["name"] : string.Empty);
                    item.Id = (int)(reader["id"] != DBNull.Value ? reader["id"] : int.MinValue);
                    // A flag value of 1 becomes true and 0 becomes false.
                    item.IsTable = reader["IsUserTable"] != DBNull.Value ? DataConvertHelper.GetBoolValue(reader["IsUserTable"]) : false;
                    item.IsView = reader["IsView"] != DBNull.Value ? DataConvertHelper.GetBoolValue(reader["IsView"]) : false;
                    list.Add(item);
                }
                reader.Close();
            }
        }

        #endregion Private methods
    }
}
