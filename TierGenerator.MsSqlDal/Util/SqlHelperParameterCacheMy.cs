using System.Collections;
using System.Data.SqlClient;

namespace TierGenerator.MsSqlDal.Util
{
    /// <summary>
    /// Keeps one SqlParameter per query, so that a query's parameter is made once.
    /// </summary>
    internal static class SqlHelperParameterCacheMy
    {
        /// <summary>
        /// Keyed by query text. Single reads and writes are synchronized, but callers'
        /// get-then-cache is not atomic, so two threads may each create a parameter and the last
        /// write wins.
        /// </summary>
        private static readonly Hashtable _parameterCache = Hashtable.Synchronized(new Hashtable());

        public static SqlParameter GetSpParameter(string query)
        {
            // A missing key gives null.
            return _parameterCache[query] as SqlParameter;
        }

        public static void CacheParameter(string query, SqlParameter parameter)
        {
            _parameterCache[query] = parameter;
        }
    }
}
