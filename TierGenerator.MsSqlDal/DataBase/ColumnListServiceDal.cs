/*
 * Reads the column metadata of one table from SQL Server's system tables and appends one
 * ColumnListItemModel per column to a list the caller supplies. GetColumnList builds or reuses a
 * cached table-name parameter, runs the query through the Session and passes the reader to
 * GetColumnListFromDataReader. That method maps each row, substitutes defaults for NULL columns
 * and closes the reader.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;

using TierGenerator.Model.DataBase;
using TierGenerator.MsSqlDal.Util;

namespace TierGenerator.MsSqlDal.DataBase
{
    internal class ColumnListServiceDal
    {
        #region Define

        /// <summary>
        /// Joining syscolumns to systypes on xusertype gives each column its type name. The row
        /// filter uses OBJECT_ID of the parameter, so an unknown table name gives a NULL id and
        /// zero rows rather than an error.
        /// </summary>
        private static readonly string GET_ALL_COLUMNS_BY_TABLE_NAME =
@"SELECT
	col.[name] AS ColumnName, 
	type.[name] AS ColumnType, 
	col.isnullable AS IsColumnNullable, 
	col.length AS ColumnLength
FROM syscolumns col
  INNER JOIN systypes type ON col.xusertype = type.xusertype
WHERE [id] = OBJECT_ID(@TableName)";

        #endregion

        #region IColumnListService Members

        /// <summary>
        /// The list is only appended to, never cleared or replaced, so the caller must pass a
        /// non-null list, and any items already in it are kept.
        /// </summary>
        public static void GetColumnList(Session session, ref IList<ColumnListItemModel> list, string tableName)
        {
            SqlParameter param = SqlHelperParameterCacheMy.GetSpParameter(GET_ALL_COLUMNS_BY_TABLE_NAME);
            // The parameter is cached under the query text itself. The first call creates and
            // stores it as NVarChar(128), and later calls reuse the same object and only overwrite
            // its Value.
            if (param == null)
            {
                param = new SqlParameter("TableName", SqlDbType.NVarChar, 128);
                SqlHelperParameterCacheMy.CacheParameter(GET_ALL_COLUMNS_BY_TABLE_NAME, param);
            }

            //new [] && [] for Language key word
            param.Value = "[" + tableName + "]";

            SqlDataReader reader = session.ExecuteReader(CommandType.Text, GET_ALL_COLUMNS_BY_TABLE_NAME, param);
            GetColumnListFromDataReader(reader, ref list);
        }

        #endregion

        #region Private methods

        private static void GetColumnListFromDataReader(SqlDataReader reader, ref IList<ColumnListItemModel> list)
        {
            // A reader that is already closed adds nothing and leaves the list untouched.
            if (!reader.IsClosed)
            {
                ColumnListItemModel item;
                while (reader.Read())
                {
                    item = new ColumnListItemModel();
                    item.Name = reader["ColumnName"] != DBNull.Value ? DataConvertHelper.GetStringValue(reader["ColumnName"]) : string.Empty;
                    item.Type = reader["ColumnType"] != DBNull.Value ? DataConvertHelper.GetStringValue(reader["ColumnType"]) : string.Empty;
                    // isnullable is 0 or 1, and Convert.ToBoolean turns it into false or true.
                    item.IsNullable = reader["IsColumnNullable"] != DBNull.Value ? DataConvertHelper.GetBoolValue(reader["IsColumnNullable"]) : false;
                    // A NULL length becomes int.MinValue, the same sentinel that
                    // DataConvertHelper.GetDbValue(int) turns back into DBNull.
                    item.Length = reader["ColumnLength"] != DBNull.Value ? DataConvertHelper.GetIntValue(reader["ColumnLength"]) : int.MinValue;
                    list.Add(item);
                }
                // Only the reader is closed here; the session's connection stays open for later
                // commands.
                reader.Close();
            }
        }

        #endregion Private methods
    }
}
