/*
 * Converts values in both directions between database fields and .NET types. The reading methods
 * use System.Convert. The writing methods turn sentinel values (an empty or null string,
 * int.MinValue, float.MinValue, Guid.Empty, DateTime.MinValue and an empty array) into
 * DBNull.Value. These match the defaults that the readers store in place of NULLs. Binary values
 * can also be passed through GZipHelper.
 */
using System;
using System.Data;

using TierGenerator.Common.Util;
namespace TierGenerator.MsSqlDal.Util
{
    /// <summary>
    /// Helper class for type converter
    /// </summary>
    internal static class DataConvertHelper
    {
        #region Database -> .NET type convert
        /// <summary>
        /// Numeric flags map nonzero to true. Convert.ToBoolean throws on DBNull, so callers check
        /// for DBNull first.
        /// </summary>
        public static bool GetBoolValue(object val)
        {
            return Convert.ToBoolean(val);
        }

        public static DateTime GetDateTimeValue(object val)
        {
            return Convert.ToDateTime(val);
        }

        public static float GetFloatValue(object val)
        {
            // The value is read as a double and then narrowed, so precision beyond float is lost.
            return (float)Convert.ToDouble(val);
        }

        public static Guid GetGuidValue(object val)
        {
            // Going through the string form accepts both a stored uniqueidentifier and its text
            // representation.
            return new Guid(Convert.ToString(val));
        }

        public static int GetIntValue(object val)
        {
            return Convert.ToInt32(val);
        }

        /// <summary>
        /// Convert.ToString returns an empty string for DBNull.
        /// </summary>
        public static string GetStringValue(object val)
        {
            return Convert.ToString(val);
        }

        /// <summary>
        /// A NULL becomes an empty array, which GetDbValue(byte[]) turns back into DBNull.
        /// </summary>
        public static byte[] GetBinaryValue(object val)
        {
            if(!Convert.IsDBNull(val))
                return (byte[])val;
            else
                return new byte[0];
        }

        /// <summary>
        /// The isGZipped flag must match how the bytes were written by GetDbValue(byte[], bool), or
        /// the decompression gets raw bytes.
        /// </summary>
        public static byte[] GetBinaryValue(object val, bool isGZipped)
        {
            if (!Convert.IsDBNull(val))
            {
                if (!isGZipped)
                    return (byte[])val;
                else
                    return GZipHelper.Decompress((byte[])val);
            }
            else
                return new byte[0];
        }
        #endregion

        #region .Net type -> Database convert

        /// <summary>
        /// bool has no sentinel, so false is stored as false and never as NULL.
        /// </summary>
        public static object GetDbValue(bool val)
        {
            return val;
        }

        /// <summary>
        /// Both null and "" are written as NULL, so an empty string reads back as string.Empty
        /// through GetStringValue.
        /// </summary>
        public static object GetDbValue(string val)
        {
            if (string.IsNullOrEmpty(val))
                return DBNull.Value;
            else
                return val;
        }

        /// <summary>
        /// An int read back from a NULL column holds int.MinValue and is written as NULL again. For
        /// example, a NULL ColumnLength survives a round trip.
        /// </summary>
        public static object GetDbValue(int val)
        {
            if (val == int.MinValue)
                return DBNull.Value;
            else
                return val;
        }

        public static object GetDbValue(float val)
        {
            if (val == float.MinValue)
                return DBNull.Value;
            else
                return val;
        }

        public static object GetDbValue(Guid val)
        {
            if (val == Guid.Empty)
                return DBNull.Value;
            else
                return val;
        }

        public static object GetDbValue(DateTime val)
        {
            if (val == DateTime.MinValue)
                return DBNull.Value;
            else
                return val;
        }

        public static object GetDbValue(byte[] val)
        {
            if (val.Length == 0)
                return DBNull.Value;
            else
                return val;
        }

        /// <summary>
        /// Compression applies only to non-empty arrays; an empty array is still stored as NULL.
        /// </summary>
        public static object GetDbValue(byte[] val, bool isGZipped)
        {
            if (val.Length == 0)
                return DBNull.Value;
            else if (!isGZipped)
                return val;
            else
                return GZipHelper.Compress(val);
        }

        #endregion
    }
}
