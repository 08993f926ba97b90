/*
 * Translates between Access type names, MsAccessColumnTypeEnum and CSharpTypeEnum, and writes C#
 * source expressions that read a column value through DataConvertHelper. Overloads that take a
 * type string first parse it with GetMsAccessColumnTypeEnum and then hand off to the enum version.
 * Overloads that take an IDbTypeColumn cast its integer Type straight to the enum, which matches
 * what GetMsAccessTypeColumn stores. Unknown inputs end in UNDEFINED, an empty string or the
 * unchanged source expression rather than an exception.
 */
using System;

namespace TierGenerator.Common.Util.MsAccess
{
    internal static class MsAccessColumnHelper
    {
        /// <summary>
        /// Several Access types collapse into one C# type: all four fractional or money types
        /// become FLOAT, NUMBER_BYTE becomes SHORT, and TEXT and MEMO both become STRING.
        /// </summary>
        public static CSharpTypeEnum GetCSharpTypeEnum(MsAccessColumnTypeEnum msAccessColumnTypeEnum)
        {
            switch (msAccessColumnTypeEnum)
            {
                case MsAccessColumnTypeEnum.NUMBER_SINGLE:
                case MsAccessColumnTypeEnum.NUMBER_DOUBLE:
                case MsAccessColumnTypeEnum.NUMBER_DECIMAL:
                case MsAccessColumnTypeEnum.CURRENCY:
                    return CSharpTypeEnum.FLOAT;
                case MsAccessColumnTypeEnum.DATETIME:
                    return CSharpTypeEnum.DATETIME;
                case MsAccessColumnTypeEnum.TEXT:
                case MsAccessColumnTypeEnum.MEMO:
                    return CSharpTypeEnum.STRING;
                case MsAccessColumnTypeEnum.NUMBER_BYTE:
                    return CSharpTypeEnum.SHORT;
                case MsAccessColumnTypeEnum.NUMBER_INTEGER:
                    return CSharpTypeEnum.INT;
                case MsAccessColumnTypeEnum.NUMBER_LONG_INTEGER:
                    return CSharpTypeEnum.LONG;
                case MsAccessColumnTypeEnum.YES_NO:
                    return CSharpTypeEnum.BOOL;
                default:
                    return CSharpTypeEnum.UNDEFINED;
            }
        }

        /// <summary>
        /// Goes the other way, picking one Access type per C# type, so round trips lose detail:
        /// CURRENCY goes to FLOAT and comes back as NUMBER_DOUBLE, and MEMO comes back as TEXT. C#
        /// types without a case here, such as BLOB or ENUM, give UNDEFINED.
        /// </summary>
        public static MsAccessColumnTypeEnum GetMsAccessColumnTypeEnum(CSharpTypeEnum cSharpTypeEnum)
        {
            switch (cSharpTypeEnum)
            {
                case CSharpTypeEnum.BOOL:
                    return MsAccessColumnTypeEnum.YES_NO;
                case CSharpTypeEnum.DATETIME:
                    return MsAccessColumnTypeEnum.DATETIME;
                case CSharpTypeEnum.FLOAT:
                    return MsAccessColumnTypeEnum.NUMBER_DOUBLE;
                case CSharpTypeEnum.INT:
                    return MsAccessColumnTypeEnum.NUMBER_INTEGER;
                case CSharpTypeEnum.LONG:
                    return MsAccessColumnTypeEnum.NUMBER_LONG_INTEGER;
                case CSharpTypeEnum.SHORT:
                    return MsAccessColumnTypeEnum.NUMBER_BYTE;
                case CSharpTypeEnum.STRING:
                    return MsAccessColumnTypeEnum.TEXT;
                default:
                    return MsAccessColumnTypeEnum.UNDEFINED;
            }
        }

        /// <summary>
        /// Matches Access type names exactly and with case. SmallInt maps to NUMBER_INTEGER and
        /// Integer to NUMBER_LONG_INTEGER, matching the names GetSqlDbTypeString writes. No name
        /// yields MEMO, and anything not listed, including null, yields UNDEFINED.
        /// </summary>
        public static MsAccessColumnTypeEnum GetMsAccessColumnTypeEnum(string type)
        {
            switch (type)
            {
                case "Currency":
                    return MsAccessColumnTypeEnum.CURRENCY;
                case "Date":
                    return MsAccessColumnTypeEnum.DATETIME;
                case "WChar":
                    return MsAccessColumnTypeEnum.TEXT;
                case "SmallInt":
                    return MsAccessColumnTypeEnum.NUMBER_INTEGER;
                case "Integer":
                    return MsAccessColumnTypeEnum.NUMBER_LONG_INTEGER;
                case "Single":
                    return MsAccessColumnTypeEnum.NUMBER_SINGLE;
                case "Double":
                    return MsAccessColumnTypeEnum.NUMBER_DOUBLE;
                case "Numeric":
                    return MsAccessColumnTypeEnum.NUMBER_DECIMAL;
                case "UnsignedTinyInt":
                    return MsAccessColumnTypeEnum.NUMBER_BYTE;
                case "Boolean":
                    return MsAccessColumnTypeEnum.YES_NO;
                default:
                    return MsAccessColumnTypeEnum.UNDEFINED;
            }
        }

        /// <summary>
        /// Looks up in two steps: for example, Integer parses to NUMBER_LONG_INTEGER, which maps to
        /// LONG.
        /// </summary>
        public static CSharpTypeEnum GetCSharpTypeEnum(string type)
        {
            MsAccessColumnTypeEnum msAccessColumnTypeEnum = MsAccessColumnHelper.GetMsAccessColumnTypeEnum(type);

            return MsAccessColumnHelper.GetCSharpTypeEnum(msAccessColumnTypeEnum);
        }

        /// <summary>
        /// Always 1.0, whatever the type, so lengths pass through unscaled: a length of 50 stays
        /// 50.
        /// </summary>
        public static double GetLengthDivider(MsAccessColumnTypeEnum msAccessColumnTypeEnum)
        {
            return 1.0;
        }

        /// <summary>
        /// Returns true for each Access type listed here, so a type string that parses to any of
        /// them counts as binary; UNDEFINED and any type not listed return false.
        /// </summary>
        public static bool IsBlob(MsAccessColumnTypeEnum msAccessColumnTypeEnum)
        {
            switch (msAccessColumnTypeEnum)
            {
                case MsAccessColumnTypeEnum.TEXT:
                case MsAccessColumnTypeEnum.MEMO:
                case MsAccessColumnTypeEnum.NUMBER_BYTE:
                case MsAccessColumnTypeEnum.NUMBER_INTEGER:
                case MsAccessColumnTypeEnum.NUMBER_LONG_INTEGER:
                case MsAccessColumnTypeEnum.NUMBER_SINGLE:
                case MsAccessColumnTypeEnum.NUMBER_DOUBLE:
                case MsAccessColumnTypeEnum.NUMBER_DECIMAL:
                case MsAccessColumnTypeEnum.DATETIME:
                case MsAccessColumnTypeEnum.CURRENCY:
                case MsAccessColumnTypeEnum.YES_NO:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Only TEXT counts as fixed-length; MEMO does not.
        /// </summary>
        public static bool IsFixedLengthString(MsAccessColumnTypeEnum msAccessColumnTypeEnum)
        {
            switch (msAccessColumnTypeEnum)
            {
                case MsAccessColumnTypeEnum.TEXT:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Parses the type name and reuses the enum overload: type Boolean with source r[0] gives
        /// DataConvertHelper.GetBoolValue(r[0]).
        /// </summary>
        public static string GetMsAccessValue(string type, string source)
        {
            MsAccessColumnTypeEnum msAccessColumnTypeEnum = MsAccessColumnHelper.GetMsAccessColumnTypeEnum(type);
            return MsAccessColumnHelper.GetMsAccessValue(msAccessColumnTypeEnum, source);
        }

        /// <summary>
        /// Wraps source in the DataConvertHelper reader that matches the C# type GetCSharpTypeEnum
        /// picks for the same Access type. UNDEFINED returns source unchanged.
        /// </summary>
        [Obsolete("This method is obsolete")]
        public static string GetMsAccessValue(MsAccessColumnTypeEnum msAccessColumnTypeEnum, string source)
        {
            switch (msAccessColumnTypeEnum)
            {
                case MsAccessColumnTypeEnum.TEXT:
                case MsAccessColumnTypeEnum.MEMO:
                    return "DataConvertHelper.GetStringValue(" + source + ")";
                case MsAccessColumnTypeEnum.YES_NO:
                    return "DataConvertHelper.GetBoolValue(" + source + ")";
                case MsAccessColumnTypeEnum.NUMBER_LONG_INTEGER:
                    return "DataConvertHelper.GetInt64Value(" + source + ")";
                case MsAccessColumnTypeEnum.NUMBER_INTEGER:
                    return "DataConvertHelper.GetInt32Value(" + source + ")";
                case MsAccessColumnTypeEnum.NUMBER_BYTE:
                    return "DataConvertHelper.GetInt16Value(" + source + ")";
                case MsAccessColumnTypeEnum.DATETIME:
                    return "DataConvertHelper.GetDateTimeValue(" + source + ")";
                case MsAccessColumnTypeEnum.NUMBER_SINGLE:
                case MsAccessColumnTypeEnum.NUMBER_DOUBLE:
                case MsAccessColumnTypeEnum.NUMBER_DECIMAL:
                case MsAccessColumnTypeEnum.CURRENCY:
                    return "DataConvertHelper.GetFloatValue(" + source + ")";
                default:
                    return source;
            }
        }

        /// <summary>
        /// Expects dbTypeColumn.Type to hold an MsAccessColumnTypeEnum value; an integer outside
        /// the enum falls to the default case and returns source unchanged.
        /// </summary>
        public static string GetMsAccessValue(Util.ISql.IDbTypeColumn dbTypeColumn, string source)
        {
            MsAccessColumnTypeEnum msAccessColumnTypeEnum = (MsAccessColumnTypeEnum)dbTypeColumn.Type;

            return MsAccessColumnHelper.GetMsAccessValue(msAccessColumnTypeEnum, source);
        }

        /// <summary>
        /// Requires column.DbColumn.Type and column.CSharpColumn to be set. An ENUM C# type wins
        /// over the database type: with CustomType Status and source r[0], the result is
        /// DataConvertHelper.GetEnumValue(typeof(Status), r[0]). Every other column follows the
        /// same table as the enum overload.
        /// </summary>
        public static string GetMsAccessValue(Model.ColumnInfo column, string source)
        {
            MsAccessColumnTypeEnum msAccessColumnTypeEnum = (MsAccessColumnTypeEnum)column.DbColumn.Type.Type;
            switch (column.CSharpColumn.Type)
            {
                case CSharpTypeEnum.ENUM:
                    return "DataConvertHelper.GetEnumValue(typeof(" + column.CSharpColumn.CustomType + "), " + source + ")";
            }

            switch (msAccessColumnTypeEnum)
            {
                case MsAccessColumnTypeEnum.TEXT:
                case MsAccessColumnTypeEnum.MEMO:
                    return "DataConvertHelper.GetStringValue(" + source + ")";
                case MsAccessColumnTypeEnum.YES_NO:
                    return "DataConvertHelper.GetBoolValue(" + source + ")";
                case MsAccessColumnTypeEnum.NUMBER_LONG_INTEGER:
                    return "DataConvertHelper.GetInt64Value(" + source + ")";
                case MsAccessColumnTypeEnum.NUMBER_INTEGER:
                    return "DataConvertHelper.GetInt32Value(" + source + ")";
                case MsAccessColumnTypeEnum.NUMBER_BYTE:
                    return "DataConvertHelper.GetInt16Value(" + source + ")";
                case MsAccessColumnTypeEnum.DATETIME:
                    return "DataConvertHelper.GetDateTimeValue(" + source + ")";
                case MsAccessColumnTypeEnum.NUMBER_SINGLE:
                case MsAccessColumnTypeEnum.NUMBER_DOUBLE:
                case MsAccessColumnTypeEnum.NUMBER_DECIMAL:
                case MsAccessColumnTypeEnum.CURRENCY:
                    return "DataConvertHelper.GetFloatValue(" + source + ")";
                default:
                    return source;
            }
        }

        /// <summary>
        /// Reverses the string parser: each name written here parses back to the same enum value,
        /// except MEMO, which is written as WChar and parses back as TEXT. UNDEFINED gives an empty
        /// string.
        /// </summary>
        public static string GetSqlDbTypeString(MsAccessColumnTypeEnum msAccessColumnTypeEnum)
        {
            switch (msAccessColumnTypeEnum)
            {
                case MsAccessColumnTypeEnum.CURRENCY:
                    return "Currency";
                case MsAccessColumnTypeEnum.DATETIME:
                    return "Date";
                case MsAccessColumnTypeEnum.TEXT:
                case MsAccessColumnTypeEnum.MEMO:
                    return "WChar";
                case MsAccessColumnTypeEnum.NUMBER_INTEGER:
                    return "SmallInt";
                case MsAccessColumnTypeEnum.NUMBER_LONG_INTEGER:
                    return "Integer";
                case MsAccessColumnTypeEnum.NUMBER_SINGLE:
                    return "Single";
                case MsAccessColumnTypeEnum.NUMBER_DOUBLE:
                    return "Double";
                case MsAccessColumnTypeEnum.NUMBER_DECIMAL:
                    return "Numeric";
                case MsAccessColumnTypeEnum.NUMBER_BYTE:
                    return "UnsignedTinyInt";
                case MsAccessColumnTypeEnum.YES_NO:
                    return "Boolean";
                default:
                    return string.Empty;
            }
        }

        public static string GetSqlDbTypeString(string msAccessType)
        {
            MsAccessColumnTypeEnum msAccessColumnTypeEnum = MsAccessColumnHelper.GetMsAccessColumnTypeEnum(msAccessType);
            return MsAccessColumnHelper.GetSqlDbTypeString(msAccessColumnTypeEnum);
        }

        public static string GetSqlDbTypeString(ISql.IDbTypeColumn dbTypeColumn)
        {
            MsAccessColumnTypeEnum msAccessColumnTypeEnum = (MsAccessColumnTypeEnum)dbTypeColumn.Type;
            return GetSqlDbTypeString(msAccessColumnTypeEnum);
        }

        /// <summary>
        /// Wraps a parsed type name in a new MsAccessTypeColumn, storing the enum as its integer
        /// value, which the IDbTypeColumn overloads above cast back.
        /// </summary>
        public static ISql.IDbTypeColumn GetMsAccessTypeColumn(string msAccessType)
        {
            ISql.IDbTypeColumn msAccessTypeColumn=new MsAccessTypeColumn();
            msAccessTypeColumn.Type = (int)GetMsAccessColumnTypeEnum(msAccessType);
            return msAccessTypeColumn;
        }
    }
}
