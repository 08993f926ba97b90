/*
 * Wraps one open SqlConnection and an optional SqlTransaction, giving the DAL classes a single
 * object to run commands through. The constructor opens the connection from the
 * "DatabaseConnection" application setting. BeginTransaction makes each later ExecuteReader call
 * run inside the transaction until CommitTransaction or RollbackTransaction clears it. Dispose, or
 * ReleaseSession, disposes the connection. The session also builds the two-statement batch used
 * for paged list queries.
 */
using System;
using System.Data;
using System.Data.SqlClient;

using TierGenerator.Common.Data;
using TierGenerator.IDal;
using TierGenerator.Config;

using TierGenerator.Common.Exception;

namespace TierGenerator.MsSqlDal
{
    public class Session : ISession, IDisposable
    {
        #region Members and Constructors

        private SqlConnection _connection;
        private SqlTransaction _transaction;
        private Guid uid = Guid.NewGuid();

        public Session()
        {
            // The connection is opened at once, so every method can assume an open connection for
            // the life of the session.
            _connection = new SqlConnection(ApplicationSettingHandler.GetApplicationSetting("DatabaseConnection"));
            try
            {
                _connection.Open();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        #endregion Members and Constructors

        #region Database Methods

        /// <summary>
        /// The cast uses as, so null or an ISession of another implementation comes back as null.
        /// </summary>
        public static Session GetSqlSession(ISession session)
        {
            try
            {
               return session as Session;
            }
            catch
            {
                throw new InvalidDataException("Invalid session argument.");
            }
        }

        public void BeginTransaction()
        {
            // The single _transaction field holds at most one transaction, which runs at
            // ReadCommitted. CommitTransaction and RollbackTransaction both need this call first,
            // because they use the field directly.
            _transaction = _connection.BeginTransaction(IsolationLevel.ReadCommitted);
        }

        public void CommitTransaction()
        {
            // Clearing the field after the commit sends later ExecuteReader calls back to the
            // plain connection.
            _transaction.Commit();
            GC.SuppressFinalize(_transaction);
            _transaction = null;
        }

        public void RollbackTransaction()
        {
            _transaction.Rollback();
            GC.SuppressFinalize(_transaction);
            _transaction = null;
        }


        public void ReleaseSession()
        {
            this.Dispose();
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
              // After this call the connection is gone and the session cannot run further
              // commands.
              _connection.Dispose();
              GC.SuppressFinalize(_connection);
              GC.SuppressFinalize(this);
        }

        #endregion 

        #region SQLHelper

        //ExecuteReader override
        public SqlDataReader ExecuteReader(CommandType commandType, string commandText)
        {
            // While a local transaction is pending, SqlClient requires every command on the
            // connection to be enlisted in it. That is why each overload prefers _transaction
            // whenever it is set.
            if (_transaction != null)
            {
                return SqlHelper.ExecuteReader(_transaction, commandType, commandText);
            }
            else
                return SqlHelper.ExecuteReader(_connection, commandType, commandText);
        }

        public SqlDataReader ExecuteReader(CommandType commandType, string commandText, params SqlParameter[] commandParameters)
        {
            if (_transaction != null)
            {
                return SqlHelper.ExecuteReader(_transaction, commandType, commandText, commandParameters);
            }
            else
                return SqlHelper.ExecuteReader(_connection, commandType, commandText, commandParameters);
        }

        /// <summary>
        /// Runs a stored procedure by name with positional parameter values, enlisted in the same
        /// transaction as the other overloads.
        /// </summary>
        public SqlDataReader ExecuteReader(string spName, params object[] parameterValues)
        {
            if (_transaction != null)
            {
                return SqlHelper.ExecuteReader(_transaction, spName, parameterValues);
            }
            else
                return SqlHelper.ExecuteReader(_connection, spName, parameterValues);
        }

        #endregion

        #region Utility

        public string GetListCommandText(ListQuery listQuery)
        {
            string strRet = string.Empty;
            // TOP is page times page size. For example, CurrentPage 3 with RowsPerPage 20 gives
            // TOP 60, which covers every row up to the end of page 3.
            string keyWord = "SELECT TOP " + (listQuery.CurrentPage * listQuery.RowsPerPage).ToString() + " ";
            
            // Builds a batch with two result sets: first the total row count of the wrapped query,
            // then the top rows. For example, "SELECT * FROM T" with page 2 and size 10 gives
            // "SELECT COUNT(*) FROM (SELECT * FROM T) AS ListQuery;SELECT TOP 20 * FROM T;".
            strRet += string.Format("SELECT COUNT(*) FROM ({0}) AS ListQuery;", listQuery.Query);
            strRet += string.Format("{0};", listQuery.Query.Replace("SELECT ", keyWord));

            return strRet;
        }

        #endregion
    }
}
