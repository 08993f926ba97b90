/*
 * Looks up one sysobjects row by id and turns it into a TableInfoModel that says whether the
 * object is a user table or a view. GetTableViewInfoById reuses one cached Id parameter per query
 * text and runs the query on the caller's session. It hands the reader to
 * GetTableInfoFromDataReader, which reads at most one row and closes the reader.
 */
using System;
using System.Data.SqlClient;
using System.Data;

using TierGenerator.Model.DataBase;
using TierGenerator.MsSqlDal.Util;

namespace TierGenerator.MsSqlDal.DataBase
{
    public class TableInfoServiceDal
    {
        #region Define

        /// <summary>
        /// OBJECTPROPERTY yields 1, 0 or NULL, so both flag columns are read through a DBNull
        /// check.
        /// </summary>
        private static readonly string GET_TABLE_VIEW_INFO_BY_ID =
            @"SELECT [name], [id], OBJECTPROPERTY([id], N'IsUserTable') AS IsUserTable,
	        OBJECTPROPERTY([id], N'IsView') AS IsView
        FROM sysobjects
        WHERE [id] = @Id";

        #endregion

        #region ITableInfoService Members

        public static TableInfoModel GetTableViewInfoById(Session session, int id)
        {
            SqlParameter param = SqlHelperParameterCacheMy.GetSpParameter(GET_TABLE_VIEW_INFO_BY_ID);
            if (param == null)
            {
                param = new SqlParameter("Id", SqlDbType.Int);
                SqlHelperParameterCacheMy.CacheParameter(GET_TABLE_VIEW_INFO_BY_ID, param);
            }
            // The cached parameter object is reused, so its value is overwritten on each call.
            param.Value = id;

            SqlDataReader reader = session.ExecuteReader(CommandType.Text, GET_TABLE_VIEW_INFO_BY_ID, param);
            return GetTableInfoFromDataReader(reader);
        }

        #endregion

        #region Private methods

        private static TableInfoModel GetTableInfoFromDataReader(SqlDataReader reader)
        {
            TableInfoModel item = null;
            if (!reader.IsClosed)
            {
                // When no row matches, as for id -1, the reader is still closed and item stays
                // null.
                if (reader.Read())
                {
                    item = new TableInfoModel();
                    item.Name = (string)(reader["name"] != DBNull.Value ? reader["name"] : string.Empty);
                    item.Id = (int)(reader["id"] != DBNull.Value ? reader["id"] : int.MinValue);
                    item.IsTable = reader["IsUserTable"] != DBNull.Value ? DataConvertHelper.GetBoolValue(reader["IsUserTable"]) : false;
                    item.IsView = reader["IsView"] != DBNull.Value ? DataConvertHelper.GetBoolValue(reader["IsView"]) : false;
                }
                reader.Close();
            }
            return item;
        }

        #endregion Private methods
    }
}
