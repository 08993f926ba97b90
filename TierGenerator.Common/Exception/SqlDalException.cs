/*
 * Serializable exception that carries only a message, passed straight to BaseException.
 */
using System;

namespace TierGenerator.Common.Exception
{
    [Serializable]
    public class SqlDalException : BaseException
    {
        public SqlDalException(string message) : base(message)  {  /*empty*/  }
    }
}
