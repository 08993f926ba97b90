// Stand-in for SqlHelper of Microsoft's Data Access Application Block, which no package registry
// serves: the six ExecuteReader overloads that the DAL's Session calls, over System.Data.SqlClient.
using System.Data;
using System.Data.SqlClient;

namespace TierGenerator.MsSqlDal
{
    public static class SqlHelper
    {
        public static SqlDataReader ExecuteReader(SqlConnection connection, CommandType commandType, string commandText)
        {
            return ExecuteReader(connection, null, commandType, commandText, null);
        }

        public static SqlDataReader ExecuteReader(SqlTransaction transaction, CommandType commandType, string commandText)
        {
            return ExecuteReader(transaction.Connection, transaction, commandType, commandText, null);
        }

        public static SqlDataReader ExecuteReader(SqlConnection connection, CommandType commandType, string commandText, params SqlParameter[] commandParameters)
        {
            return ExecuteReader(connection, null, commandType, commandText, commandParameters);
        }

        public static SqlDataReader ExecuteReader(SqlTransaction transaction, CommandType commandType, string commandText, params SqlParameter[] commandParameters)
        {
            return ExecuteReader(transaction.Connection, transaction, commandType, commandText, commandParameters);
        }

        public static SqlDataReader ExecuteReader(SqlConnection connection, string spName, params object[] parameterValues)
        {
            // Parameters are derived from the server on each call with no cache, and a count of
            // values that differs from the parameter count is not an error: extra values are
            // dropped and missing ones leave parameters unset. The Application Block caches
            // derived parameters and throws ArgumentException when the counts differ.
            return ExecuteReader(connection, null, CommandType.StoredProcedure, spName, GetSpParameters(connection, null, spName, parameterValues));
        }

        public static SqlDataReader ExecuteReader(SqlTransaction transaction, string spName, params object[] parameterValues)
        {
            return ExecuteReader(transaction.Connection, transaction, CommandType.StoredProcedure, spName, GetSpParameters(transaction.Connection, transaction, spName, parameterValues));
        }

        /// <summary>
        /// Runs the command; its parameters are let go once it has run, so that a caller may hand them in again.
        /// </summary>
        private static SqlDataReader ExecuteReader(SqlConnection connection, SqlTransaction transaction, CommandType commandType, string commandText, SqlParameter[] commandParameters)
        {
            // The connection is not opened here, so a closed one makes SqlCommand throw; the
            // Application Block opens it first.
            using (SqlCommand command = new SqlCommand(commandText, connection, transaction))
            {
                command.CommandType = commandType;
                if (commandParameters != null)
                {
                    command.Parameters.AddRange(commandParameters);
                }
                try
                {
                    return command.ExecuteReader();
                }
                finally
                {
                    command.Parameters.Clear();
                }
            }
        }

        /// <summary>
        /// Asks the server for the stored procedure's parameters and gives them the values in order.
        /// </summary>
        private static SqlParameter[] GetSpParameters(SqlConnection connection, SqlTransaction transaction, string spName, object[] parameterValues)
        {
            using (SqlCommand command = new SqlCommand(spName, connection, transaction))
            {
                command.CommandType = CommandType.StoredProcedure;
                SqlCommandBuilder.DeriveParameters(command);
                command.Parameters.RemoveAt(0);
                SqlParameter[] parameters = new SqlParameter[command.Parameters.Count];
                command.Parameters.CopyTo(parameters, 0);
                command.Parameters.Clear();
                for (int i = 0; i < parameters.Length && parameterValues != null && i < parameterValues.Length; i++)
                {
                    parameters[i].Value = parameterValues[i] ?? System.DBNull.Value;
                }
                return parameters;
            }
        }
    }
}
