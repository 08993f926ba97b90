/*
 * Maps type names from the generator's input to C# type spellings and to default-value text.
 * GetCSharpTypeEnum lowercases a name and classifies it. Any name ending in "enum" becomes ENUM,
 * and anything it does not recognise becomes UNDEFINED. The GetCSharpTypeName overloads and
 * GetCSharpNull turn that classification into source text for generated code. IsSimpleType
 * separates built-in and enum types from model types, which GetCSharpTypeName(string) renders with
 * a "Model" suffix. Every member is static and keeps no state.
 */
using System;
using TierGenerator.Common.Exception;
using TierGenerator.Common.Util.Model;

namespace TierGenerator.Common.Util
{
    internal static class CSharpTypeHelper
    {
        #region Public methods

        /// <summary>
        /// There are three outcomes after classifying the name. Non-simple types get "Model"
        /// appended: "Customer" is UNDEFINED, so it gives "CustomerModel". Enum names are returned
        /// verbatim. Other simple types take the canonical spelling, so "Int?" becomes "int?". ENUM
        /// reaches the second branch only because IsSimpleType counts it as simple.
        /// </summary>
        public static string GetCSharpTypeName(string customType)
        {
            CSharpTypeEnum cSharpTypeEnum = GetCSharpTypeEnum(customType);
            if (!IsSimpleType(cSharpTypeEnum))
            {
                return customType + "Model";
            }
            else if (cSharpTypeEnum == CSharpTypeEnum.ENUM)
            {
                return customType;
            }
            else
            {
                return GetCSharpTypeName(cSharpTypeEnum);
            }
        }

        /// <summary>
        /// Values without a case here, such as ENUM, ILIST and UNDEFINED, fall to "object". Enum
        /// names therefore have to go through the string overload to keep their own name.
        /// </summary>
        public static string GetCSharpTypeName(CSharpTypeEnum cSharpTypeEnum)
        {
            switch (cSharpTypeEnum)
            {
                case CSharpTypeEnum.BOOL: return "bool";
                case CSharpTypeEnum.NULLABLE_BOOL: return "bool?";
                case CSharpTypeEnum.BLOB: return "byte[]";
                case CSharpTypeEnum.DATETIME: return "DateTime";
                case CSharpTypeEnum.NULLABLE_DATETIME: return "DateTime?";
                case CSharpTypeEnum.DECIMAL: return "decimal";
                case CSharpTypeEnum.NULLABLE_DECIMAL: return "decimal?";
                case CSharpTypeEnum.FLOAT: return "float";
                case CSharpTypeEnum.NULLABLE_FLOAT: return "float?";
                case CSharpTypeEnum.GUID: return "Guid";
                case CSharpTypeEnum.NULLABLE_GUID: return "Guid?";
                case CSharpTypeEnum.INT: return "int";
                case CSharpTypeEnum.NULLABLE_INT: return "int?";
                case CSharpTypeEnum.LONG: return "long";
                case CSharpTypeEnum.NULLABLE_LONG: return "long?";
                case CSharpTypeEnum.SHORT: return "short";
                case CSharpTypeEnum.NULLABLE_SHORT: return "short?";
                case CSharpTypeEnum.STRING: return "string";
                default:
                    return "object";
            }
        }

        /// <summary>
        /// A non-empty CustomType on the column overrides its Type; null and the empty string are
        /// treated alike.
        /// </summary>
        public static string GetCSharpTypeName(CSharpColumn cSharpColumn)
        {
            if (!string.IsNullOrEmpty(cSharpColumn.CustomType))
            {
                return cSharpColumn.CustomType;
            }
            else
                return GetCSharpTypeName(cSharpColumn.Type);
        }

        /// <summary>
        /// Simple means a built-in value type, string, byte array or enum, nullable or not. List,
        /// page and item kinds are not simple, and neither is any value that reaches the default,
        /// such as UNDEFINED.
        /// </summary>
        public static bool IsSimpleType(CSharpTypeEnum cSharpTypeEnum)
        {
            switch (cSharpTypeEnum)
            {
                case CSharpTypeEnum.BLOB:
                case CSharpTypeEnum.BOOL:
                case CSharpTypeEnum.DATETIME:
                case CSharpTypeEnum.DECIMAL:
                case CSharpTypeEnum.ENUM:
                case CSharpTypeEnum.FLOAT:
                case CSharpTypeEnum.GUID:
                case CSharpTypeEnum.INT:
                case CSharpTypeEnum.LONG:
                case CSharpTypeEnum.SHORT:
                case CSharpTypeEnum.STRING:
                case CSharpTypeEnum.NULLABLE_BOOL:
                case CSharpTypeEnum.NULLABLE_DATETIME:
                case CSharpTypeEnum.NULLABLE_DECIMAL:
                case CSharpTypeEnum.NULLABLE_FLOAT:
                case CSharpTypeEnum.NULLABLE_GUID:
                case CSharpTypeEnum.NULLABLE_INT:
                case CSharpTypeEnum.NULLABLE_LONG:
                case CSharpTypeEnum.NULLABLE_SHORT:
                    return true;
                case CSharpTypeEnum.ITEM_INFO:
                case CSharpTypeEnum.LIST_ITEM:
                case CSharpTypeEnum.ILIST:
                case CSharpTypeEnum.LIST_PAGE:
                    return false;
                default:
                    return false;
            }
        }

        public static CSharpTypeEnum GetCSharpTypeEnum(string type)
        {
            return GetCSharpTypeEnum(type, false);
        }

        public static CSharpTypeEnum GetCSharpTypeEnum(string type, bool isNullable)
        {
            // The suffix test runs before the switch, so any name ending in "enum" in any casing,
            // such as "OrderStatusEnum", is an ENUM. type must not be null, since ToLower is
            // called on it.
            if (type.ToLower().EndsWith("enum"))
            {
                return CSharpTypeEnum.ENUM;
            }

            // Matching is case-insensitive, so "DateTime" and "datetime" both give DATETIME.
            // "list" and "ilist" share ILIST, and unlisted names, including class names, give
            // UNDEFINED.
            switch (type.ToLower())
            {
                case "byte[]": return CSharpTypeEnum.BLOB;
                case "bool": return CSharpTypeEnum.BOOL;
                case "bool?": return CSharpTypeEnum.NULLABLE_BOOL;
                case "datetime": return CSharpTypeEnum.DATETIME;
                case "datetime?": return CSharpTypeEnum.NULLABLE_DATETIME;
                case "decimal": return CSharpTypeEnum.DECIMAL;
                case "decimal?": return CSharpTypeEnum.NULLABLE_DECIMAL;
                case "float": return CSharpTypeEnum.FLOAT;
                case "float?": return CSharpTypeEnum.NULLABLE_FLOAT;
                case "guid": return CSharpTypeEnum.GUID;
                case "guid?": return CSharpTypeEnum.NULLABLE_GUID;
                case "int": return CSharpTypeEnum.INT;
                case "int?": return CSharpTypeEnum.NULLABLE_INT;
                case "long": return CSharpTypeEnum.LONG;
                case "long?": return CSharpTypeEnum.NULLABLE_LONG;
                case "short": return CSharpTypeEnum.SHORT;
                case "short?": return CSharpTypeEnum.NULLABLE_SHORT;
                case "string": return CSharpTypeEnum.STRING;
                case "ilist":
                case "list": return CSharpTypeEnum.ILIST;
                case "listpage": return CSharpTypeEnum.LIST_PAGE;
                default:
                    return CSharpTypeEnum.UNDEFINED;
            }
        }

        /// <summary>
        /// Only "rowguid", in any casing, is renamed to "id"; every other name is returned
        /// unchanged with its original casing.
        /// </summary>
        public static string GetCSharpPropertyName(string sqlPropertyName)
        {
            switch (sqlPropertyName.ToLower())
            {
                case "rowguid": return "id";
                default:
                    return sqlPropertyName;
            }
        }

        /// <summary>
        /// Classifies the name first, keeping the original name for the enum case, where the type
        /// itself must appear in the generated text.
        /// </summary>
        public static string GetCSharpNull(string type)
        {
            CSharpTypeEnum cSharpTypeEnum = CSharpTypeHelper.GetCSharpTypeEnum(type);
            return GetCSharpNull(cSharpTypeEnum, type);
        }

        /// <summary>
        /// Returns C# source text for the value used when data is absent: non-nullable numbers use
        /// their MinValue, bool uses false and Guid uses Guid.Empty. Nullable kinds, lists and
        /// UNDEFINED fall to "null", so "int" gives "Int32.MinValue" but "int?" gives "null". For
        /// "StatusEnum" the result is
        /// "(StatusEnum)DataConvertHelper.GetEnumValue(typeof(StatusEnum), null)".
        /// </summary>
        public static string GetCSharpNull(CSharpTypeEnum cSharpTypeEnum, string type)
        {
            switch (cSharpTypeEnum)
            {
                case CSharpTypeEnum.BLOB: return "null";
                case CSharpTypeEnum.BOOL: return "false";
                case CSharpTypeEnum.DATETIME: return "DateTime.MinValue";
                case CSharpTypeEnum.DECIMAL: return "Decimal.MinValue";
                case CSharpTypeEnum.ENUM: return String.Format("({0})DataConvertHelper.GetEnumValue(typeof({0}), null)", type);
                case CSharpTypeEnum.FLOAT: return "Single.MinValue";
                case CSharpTypeEnum.GUID: return "Guid.Empty";
                case CSharpTypeEnum.INT: return "Int32.MinValue";
                case CSharpTypeEnum.LONG: return "Int64.MinValue";
                case CSharpTypeEnum.SHORT: return "Int16.MinValue";
                case CSharpTypeEnum.STRING: return "null";
                default:
                    return "null";
            }
        }
        #endregion
    }

}
