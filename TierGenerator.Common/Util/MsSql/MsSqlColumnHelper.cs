/*
 * Translates SQL Server column types between three forms: the type name from a table definition,
 * MsSqlColumnTypeEnum and CSharpTypeEnum. It also builds C# source text for generated data-access
 * code. GetMsSqlColumnTypeEnum(string) turns schema names into the SQL enum, and that result feeds
 * GetCSharpTypeEnum, GetSqlDbTypeString and GetMsSqlTypeColumn. The GetMsSqlValue overloads and
 * GetMsSqlValueV2 return expressions or statements as strings that call DataConvertHelper methods
 * or methods of a variable named reader. The class is static and declares no fields, so calls
 * share no state and can come in any order. Several overloads cast an int Type back to
 * MsSqlColumnTypeEnum, so they rely on that int having been stored from this enum, as
 * GetMsSqlTypeColumn does.
 */
using System;
using System.Text;
using TierGenerator.Model.DataBase;
using TierGenerator.Common.Util.Model;
using TierGenerator.Common.Util.ISql;

namespace TierGenerator.Common.Util.MsSql
{
    /// <summary>MS SQL Serverのテーブルの列に関するユーティリティクラスです。</summary>
    internal static class MsSqlColumnHelper
    {
        #region メソッド (15)

        // 静的メソッド (15)

        public static CSharpTypeEnum GetCSharpTypeEnum(ColumnListItemModel column)
        {
            // The schema name is first turned into the SQL enum, so a name missing from that
            // string switch (for example "smallint" or "money") reaches default and yields
            // UNDEFINED. IsNullable only chooses between the plain and NULLABLE_ variants. For
            // example, "bit" with IsNullable true gives BIT and then NULLABLE_BOOL.
            switch (MsSqlColumnHelper.GetMsSqlColumnTypeEnum(column.Type))
            {
                case MsSqlColumnTypeEnum.BIG_INT:
                    return column.IsNullable ? CSharpTypeEnum.NULLABLE_LONG : CSharpTypeEnum.LONG;
                case MsSqlColumnTypeEnum.BIT:
                    return column.IsNullable ? CSharpTypeEnum.NULLABLE_BOOL : CSharpTypeEnum.BOOL;
                case MsSqlColumnTypeEnum.DATETIME:
                    return column.IsNullable ? CSharpTypeEnum.NULLABLE_DATETIME : CSharpTypeEnum.DATETIME;
                case MsSqlColumnTypeEnum.DECIMAL:
                case MsSqlColumnTypeEnum.NUMERIC:
                    return column.IsNullable ? CSharpTypeEnum.NULLABLE_DECIMAL : CSharpTypeEnum.DECIMAL;
                case MsSqlColumnTypeEnum.FLOAT:
                    return column.IsNullable ? CSharpTypeEnum.NULLABLE_FLOAT : CSharpTypeEnum.FLOAT;
                // The binary and text groups return BLOB or STRING whatever IsNullable says,
                // because this mapping offers no nullable variant for them.
                case MsSqlColumnTypeEnum.BINARY:
                case MsSqlColumnTypeEnum.IMAGE:
                case MsSqlColumnTypeEnum.VARBINARY:
                    return CSharpTypeEnum.BLOB;
                case MsSqlColumnTypeEnum.INT:
                    return column.IsNullable ? CSharpTypeEnum.NULLABLE_INT : CSharpTypeEnum.INT;
                case MsSqlColumnTypeEnum.CHAR:
                case MsSqlColumnTypeEnum.NCHAR:
                case MsSqlColumnTypeEnum.NVARCHAR:
                case MsSqlColumnTypeEnum.NTEXT:
                case MsSqlColumnTypeEnum.TEXT:
                case MsSqlColumnTypeEnum.VARCHAR:
                case MsSqlColumnTypeEnum.XML:
                    return CSharpTypeEnum.STRING;
                // tinyint becomes SHORT rather than a byte type. The reverse mapping below sends
                // SHORT and NULLABLE_SHORT back to TINY_INT.
                case MsSqlColumnTypeEnum.TINY_INT:
                    return column.IsNullable ? CSharpTypeEnum.NULLABLE_SHORT : CSharpTypeEnum.SHORT;
                case MsSqlColumnTypeEnum.UNIQUEIDENTIFIER:
                    return column.IsNullable ? CSharpTypeEnum.NULLABLE_GUID : CSharpTypeEnum.GUID;
                default:
                    return CSharpTypeEnum.UNDEFINED;
            }
        }

        /// <summary>
        /// Both the plain and the nullable variant of each C# type collapse to one SQL type, so
        /// nullability has to be carried separately. The round trip is not exact: STRING always
        /// gives NVARCHAR, BLOB always gives VARBINARY, and DECIMAL never gives NUMERIC. ENUM,
        /// UNDEFINED and any other value give UNDEFINED.
        /// </summary>
        public static MsSqlColumnTypeEnum GetMsSqlColumnTypeEnum(CSharpTypeEnum cSharpTypeEnum)
        {
            switch (cSharpTypeEnum)
            {
                case CSharpTypeEnum.BLOB:
                    return MsSqlColumnTypeEnum.VARBINARY;
                case CSharpTypeEnum.BOOL:
                case CSharpTypeEnum.NULLABLE_BOOL:
                    return MsSqlColumnTypeEnum.BIT;
                case CSharpTypeEnum.DATETIME:
                case CSharpTypeEnum.NULLABLE_DATETIME:
                    return MsSqlColumnTypeEnum.DATETIME;
                case CSharpTypeEnum.DECIMAL:
                case CSharpTypeEnum.NULLABLE_DECIMAL:
                    return MsSqlColumnTypeEnum.DECIMAL;
                case CSharpTypeEnum.FLOAT:
                case CSharpTypeEnum.NULLABLE_FLOAT:
                    return MsSqlColumnTypeEnum.FLOAT;
                case CSharpTypeEnum.GUID:
                case CSharpTypeEnum.NULLABLE_GUID:
                    return MsSqlColumnTypeEnum.UNIQUEIDENTIFIER;
                case CSharpTypeEnum.INT:
                case CSharpTypeEnum.NULLABLE_INT:
                    return MsSqlColumnTypeEnum.INT;
                case CSharpTypeEnum.LONG:
                case CSharpTypeEnum.NULLABLE_LONG:
                    return MsSqlColumnTypeEnum.BIG_INT;
                case CSharpTypeEnum.SHORT:
                case CSharpTypeEnum.NULLABLE_SHORT:
                    return MsSqlColumnTypeEnum.TINY_INT;
                case CSharpTypeEnum.STRING:
                    return MsSqlColumnTypeEnum.NVARCHAR;
                default:
                    return MsSqlColumnTypeEnum.UNDEFINED;
            }
        }

        /// <summary>テーブル定義から取得した型に応じたMS SQL Serverの列の型の値を返します。</summary>
        /// <param name="type">テーブル定義から取得した型名</param>
        /// <returns>MS SQL Serverの列の型の値</returns>
        public static MsSqlColumnTypeEnum GetMsSqlColumnTypeEnum(string type)
        {
            // A C# string switch compares exactly and case-sensitively, so "INT" or "nvarchar(50)"
            // falls to default. A null type also reaches default without throwing.
            switch (type) {
                case "bigint":
                    return MsSqlColumnTypeEnum.BIG_INT;
                case "binary":
                    return MsSqlColumnTypeEnum.BINARY;
                case "bit":
                    return MsSqlColumnTypeEnum.BIT;
                case "char":
                    return MsSqlColumnTypeEnum.CHAR;
                case "datetime":
                    return MsSqlColumnTypeEnum.DATETIME;
                case "decimal":
                    return MsSqlColumnTypeEnum.DECIMAL;
                case "float":
                    return MsSqlColumnTypeEnum.FLOAT;
                case "image":
                    return MsSqlColumnTypeEnum.IMAGE;
                case "int":
                    return MsSqlColumnTypeEnum.INT;
                case "nchar":
                    return MsSqlColumnTypeEnum.NCHAR;
                case "ntext":
                    return MsSqlColumnTypeEnum.NTEXT;
                case "numeric":
                    return MsSqlColumnTypeEnum.NUMERIC;
                case "nvarchar":
                    return MsSqlColumnTypeEnum.NVARCHAR;
                case "tinyint":
                    return MsSqlColumnTypeEnum.TINY_INT;
                case "text":
                    return MsSqlColumnTypeEnum.TEXT;
                case "uniqueidentifier":
                    return MsSqlColumnTypeEnum.UNIQUEIDENTIFIER;
                case "varbinary":
                    return MsSqlColumnTypeEnum.VARBINARY;
                case "varchar":
                    return MsSqlColumnTypeEnum.VARCHAR;
                case "xml":
                    return MsSqlColumnTypeEnum.XML;
                default:
                    break;
            }
            // Any name not listed above ends here as UNDEFINED, which the other helpers treat as
            // unknown: string, binary and value builders return the source unchanged, and
            // GetSqlDbTypeString returns an empty string.
            return MsSqlColumnTypeEnum.UNDEFINED;
        }

        /// <summary>
        /// Only the three N-prefixed types give 0.5; every other type, UNDEFINED included, gives 1.
        /// SQL Server stores these national types at two bytes per character, so scaling a byte
        /// length of 100 by this factor gives 50.
        /// </summary>
        public static double GetLengthDivider(MsSqlColumnTypeEnum msSqlColumnTypeEnum)
        {
            switch (msSqlColumnTypeEnum)
            {
                case MsSqlColumnTypeEnum.NCHAR:
                case MsSqlColumnTypeEnum.NTEXT:
                case MsSqlColumnTypeEnum.NVARCHAR:
                    return 0.5;
                default:
                    return 1;
            }
        }

        /// <summary>
        /// True for the same three binary types that GetCSharpTypeEnum maps to BLOB, and false for
        /// everything else.
        /// </summary>
        public static bool IsBlob(MsSqlColumnTypeEnum msSqlColumnTypeEnum)
        {
            switch (msSqlColumnTypeEnum)
            {
                case MsSqlColumnTypeEnum.BINARY:
                case MsSqlColumnTypeEnum.IMAGE:
                case MsSqlColumnTypeEnum.VARBINARY:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// True for CHAR, NCHAR, NVARCHAR and VARCHAR, the four character types that take a
        /// declared length. TEXT, NTEXT, XML and every non-character type return false.
        /// </summary>
        public static bool IsFixedLengthString(MsSqlColumnTypeEnum msSqlColumnTypeEnum)
        {
            switch (msSqlColumnTypeEnum)
            {
                case MsSqlColumnTypeEnum.CHAR:
                case MsSqlColumnTypeEnum.NCHAR:
                case MsSqlColumnTypeEnum.NVARCHAR:
                case MsSqlColumnTypeEnum.VARCHAR:
                    return true;
                default:
                    return false;
            }
        }

        public static string GetMsSqlValue(IDbTypeColumn dbTypeColumn, string source)
        {
            // The int stored in Type is cast straight to the enum and handed to the obsolete
            // overload. A number that is not a member of the enum still casts without error and
            // reaches that overload's default, which returns source unchanged.
            MsSqlColumnTypeEnum msSqlColumnTypeEnum = (MsSqlColumnTypeEnum)dbTypeColumn.Type;
            return GetMsSqlValue(msSqlColumnTypeEnum, source);
        }

        /// <summary>カラム情報を元に特定形式のC#の値を返します。</summary>
        /// <param name="column">カラム情報</param>
        /// <param name="source">対象のC#の変数名</param>
        /// <returns>特定形式のC#の値</returns>
        public static string GetMsSqlValueV2(ColumnInfo column, string source, string target, string sourceOrdinal)
        {
            // The generated text reads a column by position from a variable named reader, so the
            // generated code must declare reader with IsDBNull and the typed Get methods.
            // sourceOrdinal and target are pasted in verbatim, so they may be a literal or a
            // variable name.
            MsSqlColumnTypeEnum msSqlColumnTypeEnum = (MsSqlColumnTypeEnum)column.DbColumn.Type.Type;

            // The nullable branch returns a statement that assigns target only when the value is
            // not DBNull, so target keeps its earlier value otherwise. The non-nullable branch
            // returns a conditional expression that substitutes a placeholder value. Neither
            // string ends in a semicolon; the caller has to supply it.
            if (column.DbColumn.IsNullable)
            {
                // NULL許可

                switch (msSqlColumnTypeEnum)
                {
					case MsSqlColumnTypeEnum.CHAR:
					case MsSqlColumnTypeEnum.NCHAR:
					case MsSqlColumnTypeEnum.NVARCHAR:
					case MsSqlColumnTypeEnum.NTEXT:
					case MsSqlColumnTypeEnum.TEXT:
					case MsSqlColumnTypeEnum.VARCHAR:
					case MsSqlColumnTypeEnum.XML:
						// For example, target "item.Name" and sourceOrdinal "3" give "if
						// (!reader.IsDBNull(3)) item.Name = reader.GetString(3)".
						return "if (!reader.IsDBNull(" + sourceOrdinal + ")) " + target + " = reader.GetString(" + sourceOrdinal + ")";
					case MsSqlColumnTypeEnum.BINARY:
					case MsSqlColumnTypeEnum.IMAGE:
					case MsSqlColumnTypeEnum.VARBINARY:
                        // Binary types ignore reader, target and sourceOrdinal and wrap source in
                        // GetBinaryValue, adding ", true" when the C# column is marked IsGZipped.
                        // This case returns an expression, unlike its statement-form neighbours in
                        // this branch.
                        return "DataConvertHelper.GetBinaryValue(" + source + (column.CSharpColumn.IsGZipped ? ", true" : "") + ")";
					case MsSqlColumnTypeEnum.BIT:
						return "if (!reader.IsDBNull(" + sourceOrdinal + ")) " + target + " = reader.GetBoolean(" + sourceOrdinal + ")";                            
					case MsSqlColumnTypeEnum.BIG_INT:
						return "if (!reader.IsDBNull(" + sourceOrdinal + ")) " + target + " = reader.GetInt64(" + sourceOrdinal + ")";
					case MsSqlColumnTypeEnum.INT:
						return "if (!reader.IsDBNull(" + sourceOrdinal + ")) " + target + " = reader.GetInt32(" + sourceOrdinal + ")";
					case MsSqlColumnTypeEnum.TINY_INT:
						// The reader returns a byte here, while GetCSharpTypeEnum maps tinyint to
						// SHORT; assigning a byte to a short widens implicitly in C#.
						return "if (!reader.IsDBNull(" + sourceOrdinal + ")) " + target + " = reader.GetByte(" + sourceOrdinal + ")";
					case MsSqlColumnTypeEnum.DATETIME:
						return "if (!reader.IsDBNull(" + sourceOrdinal + ")) " + target + " = reader.GetDateTime(" + sourceOrdinal + ")";
					case MsSqlColumnTypeEnum.DECIMAL:
					case MsSqlColumnTypeEnum.NUMERIC:
						return "if (!reader.IsDBNull(" + sourceOrdinal + ")) " + target + " = reader.GetDecimal(" + sourceOrdinal + ")";
					case MsSqlColumnTypeEnum.FLOAT:
						// SQL Server float is read as a double and then cast to float, which
						// narrows its precision.
						return "if (!reader.IsDBNull(" + sourceOrdinal + ")) " + target + " = (float)reader.GetDouble(" + sourceOrdinal + ")";
					case MsSqlColumnTypeEnum.UNIQUEIDENTIFIER:
						return "if (!reader.IsDBNull(" + sourceOrdinal + ")) " + target + " = reader.GetGuid(" + sourceOrdinal + ")";
					default:
						// This method throws BaseException for any type outside the listed cases,
						// UNDEFINED included, in both branches. The other value builders return
						// source unchanged instead.
						throw new TierGenerator.Common.Exception.BaseException("Unknown DB type is used.");
                }
            }
            else
            {
                // NULL不許可
                switch (msSqlColumnTypeEnum)
                {
                    case MsSqlColumnTypeEnum.CHAR:
                    case MsSqlColumnTypeEnum.NCHAR:
                    case MsSqlColumnTypeEnum.NVARCHAR:
                    case MsSqlColumnTypeEnum.NTEXT:
                    case MsSqlColumnTypeEnum.TEXT:
                    case MsSqlColumnTypeEnum.VARCHAR:
                    case MsSqlColumnTypeEnum.XML:
                        // A DBNull in a non-nullable column becomes String.Empty, false, the
                        // type's MinValue or Guid.Empty. For example, INT with ordinal "0" gives
                        // "reader.IsDBNull(0) ? Int32.MinValue : reader.GetInt32(0)". In the
                        // generated code a real MinValue cannot be told apart from a null.
                        return "reader.IsDBNull(" + sourceOrdinal + ") ? String.Empty : reader.GetString(" + sourceOrdinal + ")";
                    case MsSqlColumnTypeEnum.BINARY:
                    case MsSqlColumnTypeEnum.IMAGE:
                    case MsSqlColumnTypeEnum.VARBINARY:
                        // As in the nullable branch, binary types use source and the GZip flag,
                        // not the reader ordinal.
                        return "DataConvertHelper.GetBinaryValue(" + source + (column.CSharpColumn.IsGZipped ? ", true" : "") + ")";
                    case MsSqlColumnTypeEnum.BIT:
                        return "reader.IsDBNull(" + sourceOrdinal + ") ? false : reader.GetBoolean(" + sourceOrdinal + ")";
                    case MsSqlColumnTypeEnum.BIG_INT:
                        return "reader.IsDBNull(" + sourceOrdinal + ") ? Int64.MinValue : reader.GetInt64(" + sourceOrdinal + ")";
                    case MsSqlColumnTypeEnum.INT:
                        return "reader.IsDBNull(" + sourceOrdinal + ") ? Int32.MinValue : reader.GetInt32(" + sourceOrdinal + ")";
                    case MsSqlColumnTypeEnum.TINY_INT:
                        return "reader.IsDBNull(" + sourceOrdinal + ") ? Byte.MinValue : reader.GetByte(" + sourceOrdinal + ")";
                    case MsSqlColumnTypeEnum.DATETIME:
                        return "reader.IsDBNull(" + sourceOrdinal + ") ? DateTime.MinValue : reader.GetDateTime(" + sourceOrdinal + ")";
                    case MsSqlColumnTypeEnum.DECIMAL:
                    case MsSqlColumnTypeEnum.NUMERIC:
                        return "reader.IsDBNull(" + sourceOrdinal + ") ? Decimal.MinValue : reader.GetDecimal(" + sourceOrdinal + ")";
                    case MsSqlColumnTypeEnum.FLOAT:
                        return "reader.IsDBNull(" + sourceOrdinal + ") ? Single.MinValue : (float)reader.GetDouble(" + sourceOrdinal + ")";
                    case MsSqlColumnTypeEnum.UNIQUEIDENTIFIER:
                        return "reader.IsDBNull(" + sourceOrdinal + ") ? Guid.Empty : reader.GetGuid(" + sourceOrdinal + ")";
                    default:
                        throw new TierGenerator.Common.Exception.BaseException("Unknown DB type is used.");
                }
            }            
        }


        /// <summary>カラム情報を元に特定形式のC#の値を返します。</summary>
        /// <param name="column">カラム情報</param>
        /// <param name="source">対象のC#の変数名</param>
        /// <returns>特定形式のC#の値</returns>
        public static string GetMsSqlValue(ColumnInfo column, string source)
        {
            // The C# type is checked first: ENUM wraps source in GetEnumValue with CustomType as
            // the type argument, whatever the SQL type is. All other C# types fall through to the
            // switch on the SQL type.
            MsSqlColumnTypeEnum msSqlColumnTypeEnum = (MsSqlColumnTypeEnum)column.DbColumn.Type.Type;
            CSharpTypeEnum cSharpTypeEnum = column.CSharpColumn.Type;

            switch (cSharpTypeEnum)
            {
                case CSharpTypeEnum.ENUM:
                    return "DataConvertHelper.GetEnumValue<" + column.CSharpColumn.CustomType + ">(" + source + ")";
                default:
                    break;
            }

            // Here the prefix comes from the database column's IsNullable. For example, a nullable
            // INT with source x gives "DataConvertHelper.GetNullableInt32Value(x)".
            string nullable = column.DbColumn.IsNullable ? "Nullable" : string.Empty;

            switch (msSqlColumnTypeEnum)
            {
                case MsSqlColumnTypeEnum.CHAR:
                case MsSqlColumnTypeEnum.NCHAR:
                case MsSqlColumnTypeEnum.NVARCHAR:
                case MsSqlColumnTypeEnum.NTEXT:
                case MsSqlColumnTypeEnum.TEXT:
                case MsSqlColumnTypeEnum.VARCHAR:
                case MsSqlColumnTypeEnum.XML:
                    // String and binary types never take the Nullable prefix, so both nullable and
                    // non-nullable columns call the same converter.
                    return "DataConvertHelper.GetStringValue(" + source + ")";
                case MsSqlColumnTypeEnum.BINARY:
                case MsSqlColumnTypeEnum.IMAGE:
                case MsSqlColumnTypeEnum.VARBINARY:
                    return "DataConvertHelper.GetBinaryValue(" + source  + (column.CSharpColumn.IsGZipped ? ", true" : "")+ ")";
                case MsSqlColumnTypeEnum.BIT:
                    return string.Format("DataConvertHelper.Get{0}BoolValue({1})", nullable, source);
                case MsSqlColumnTypeEnum.BIG_INT:
                    return string.Format("DataConvertHelper.Get{0}Int64Value({1})", nullable, source);
                case MsSqlColumnTypeEnum.INT:
                    return string.Format("DataConvertHelper.Get{0}Int32Value({1})", nullable, source);
                case MsSqlColumnTypeEnum.TINY_INT:
                    // tinyint uses the Int16 converter, which agrees with the SHORT mapping in
                    // GetCSharpTypeEnum.
                    return string.Format("DataConvertHelper.Get{0}Int16Value({1})", nullable, source);
                case MsSqlColumnTypeEnum.DATETIME:
                    return string.Format("DataConvertHelper.Get{0}DateTimeValue({1})", nullable, source);
                case MsSqlColumnTypeEnum.DECIMAL:
                case MsSqlColumnTypeEnum.NUMERIC:
                    return string.Format("DataConvertHelper.Get{0}DecimalValue({1})", nullable, source);
                case MsSqlColumnTypeEnum.FLOAT:
                    return string.Format("DataConvertHelper.Get{0}FloatValue({1})", nullable, source);
                case MsSqlColumnTypeEnum.UNIQUEIDENTIFIER:
                    return string.Format("DataConvertHelper.Get{0}GuidValue({1})", nullable, source);
                default:
                    // An unknown SQL type returns source unchanged, with no conversion call
                    // wrapped around it.
                    return source;
            }
        }

        /// <summary>
        /// This works like the ColumnInfo overload, but the Nullable prefix is chosen from the
        /// NULLABLE_ C# variants rather than from a database flag. There is also no GZip option, so
        /// binary types always call GetBinaryValue with one argument.
        /// </summary>
        public static string GetMsSqlValue(CSharpTypeEnum cSharpTypeEnum, string customType, MsSqlColumnTypeEnum msSqlColumnTypeEnum, string source)
        {
            string nullable;

            switch (cSharpTypeEnum)
            {
		        // ENUM returns before nullable is assigned. Every other path assigns nullable
		        // before the second switch reads it, which is what C#'s definite-assignment rule
		        // requires.
		        case CSharpTypeEnum.ENUM:
                    return "DataConvertHelper.GetEnumValue<" + customType + ">(" + source + ")";
                case CSharpTypeEnum.NULLABLE_BOOL: 
                case CSharpTypeEnum.NULLABLE_DATETIME: 
                case CSharpTypeEnum.NULLABLE_DECIMAL: 
                case CSharpTypeEnum.NULLABLE_FLOAT: 
                case CSharpTypeEnum.NULLABLE_GUID: 
                case CSharpTypeEnum.NULLABLE_INT: 
                case CSharpTypeEnum.NULLABLE_LONG: 
                case CSharpTypeEnum.NULLABLE_SHORT:
                    nullable = "Nullable";
                    break;
                // STRING, BLOB, UNDEFINED and every non-nullable C# type get an empty prefix,
                // which selects the plain converters.
                default:
                    nullable = string.Empty;
                    break;
            }

            switch (msSqlColumnTypeEnum)
            {
                case MsSqlColumnTypeEnum.CHAR:
                case MsSqlColumnTypeEnum.NCHAR:
                case MsSqlColumnTypeEnum.NVARCHAR:
                case MsSqlColumnTypeEnum.NTEXT:
                case MsSqlColumnTypeEnum.TEXT:
                case MsSqlColumnTypeEnum.VARCHAR:
                case MsSqlColumnTypeEnum.XML:
                    return "DataConvertHelper.GetStringValue(" + source + ")";
                case MsSqlColumnTypeEnum.BINARY:
                case MsSqlColumnTypeEnum.IMAGE:
                case MsSqlColumnTypeEnum.VARBINARY:
                    // Because the GZip flag is dropped here, compressed columns only get the extra
                    // argument from the ColumnInfo-based builders.
                    return "DataConvertHelper.GetBinaryValue(" + source + ")";
                case MsSqlColumnTypeEnum.BIT:
                    return string.Format("DataConvertHelper.Get{0}BoolValue({1})", nullable, source);
                case MsSqlColumnTypeEnum.BIG_INT:
                    return string.Format("DataConvertHelper.Get{0}Int64Value({1})", nullable, source);
                case MsSqlColumnTypeEnum.INT:
                    return string.Format("DataConvertHelper.Get{0}Int32Value({1})", nullable, source);
                case MsSqlColumnTypeEnum.TINY_INT:
                    return string.Format("DataConvertHelper.Get{0}Int16Value({1})", nullable, source);
                case MsSqlColumnTypeEnum.DATETIME:
                    return string.Format("DataConvertHelper.Get{0}DateTimeValue({1})", nullable, source);
                case MsSqlColumnTypeEnum.DECIMAL:
                case MsSqlColumnTypeEnum.NUMERIC:
                    return string.Format("DataConvertHelper.Get{0}DecimalValue({1})", nullable, source);
                case MsSqlColumnTypeEnum.FLOAT:
                    return string.Format("DataConvertHelper.Get{0}FloatValue({1})", nullable, source);
                case MsSqlColumnTypeEnum.UNIQUEIDENTIFIER:
                    return string.Format("DataConvertHelper.Get{0}GuidValue({1})", nullable, source);
                default:
                    return source;
            }
        }
		
        /// <summary>
        /// This overload takes no nullability, enum or GZip input, so every value type gets the
        /// plain non-nullable converter and binary types get the one-argument form.
        /// GetMsSqlValue(IDbTypeColumn, string) still delegates here.
        /// </summary>
        [Obsolete("This method is obsolete")]
		public static string GetMsSqlValue(MsSqlColumnTypeEnum msSqlColumnTypeEnum, string source)
		{
			switch(msSqlColumnTypeEnum)
			{
				case MsSqlColumnTypeEnum.CHAR:
				case MsSqlColumnTypeEnum.NCHAR:
				case MsSqlColumnTypeEnum.NVARCHAR:
				case MsSqlColumnTypeEnum.NTEXT:
				case MsSqlColumnTypeEnum.TEXT:
				case MsSqlColumnTypeEnum.VARCHAR:
				case MsSqlColumnTypeEnum.XML:
					return "DataConvertHelper.GetStringValue("+ source +")";
				case MsSqlColumnTypeEnum.BINARY:
				case MsSqlColumnTypeEnum.IMAGE:
				case MsSqlColumnTypeEnum.VARBINARY:
					return "DataConvertHelper.GetBinaryValue("+ source +")";
				case MsSqlColumnTypeEnum.BIT:
					return "DataConvertHelper.GetBoolValue(" + source + ")";
				case MsSqlColumnTypeEnum.BIG_INT:
					return "DataConvertHelper.GetInt64Value(" + source + ")";
				case MsSqlColumnTypeEnum.INT:
					return "DataConvertHelper.GetInt32Value(" + source + ")";
				case MsSqlColumnTypeEnum.TINY_INT:
					return "DataConvertHelper.GetInt16Value(" + source + ")";
				case MsSqlColumnTypeEnum.DATETIME:
					return "DataConvertHelper.GetDateTimeValue(" + source + ")";
				case MsSqlColumnTypeEnum.DECIMAL:
				case MsSqlColumnTypeEnum.NUMERIC:
					return "DataConvertHelper.GetDecimalValue(" + source + ")";
				case MsSqlColumnTypeEnum.FLOAT:
					return "DataConvertHelper.GetFloatValue(" + source + ")";
				case MsSqlColumnTypeEnum.UNIQUEIDENTIFIER:
					return "DataConvertHelper.GetGuidValue(" + source + ")";
				default:
					// An unknown type returns source as is, the same as in the newer overloads.
					return source;
			}
		}
		
		/// <summary>
		/// The returned strings match member names of System.Data.SqlDbType, for example BIG_INT
		/// gives "BigInt". IMAGE shares "VarBinary" with VARBINARY, NUMERIC shares "Decimal" with
		/// DECIMAL, and UNDEFINED or any unlisted value gives an empty string.
		/// </summary>
		public static string GetSqlDbTypeString(MsSqlColumnTypeEnum msSqlColumnTypeEnum)
		{
			switch(msSqlColumnTypeEnum)
			{
				case MsSqlColumnTypeEnum.BIG_INT:
					return "BigInt";
				case MsSqlColumnTypeEnum.BINARY:
					return "Binary";
				case MsSqlColumnTypeEnum.IMAGE:
				case MsSqlColumnTypeEnum.VARBINARY:
					return "VarBinary";
				case MsSqlColumnTypeEnum.BIT:
					return "Bit";
				case MsSqlColumnTypeEnum.CHAR:
					return "Char";
				case MsSqlColumnTypeEnum.DATETIME:
					return "DateTime";
				case MsSqlColumnTypeEnum.DECIMAL:
					return "Decimal";
				case MsSqlColumnTypeEnum.FLOAT:
					return "Float";
				case MsSqlColumnTypeEnum.INT:
					return "Int";
				case MsSqlColumnTypeEnum.NCHAR:
					return "NChar";
				case MsSqlColumnTypeEnum.NTEXT:
					return "NText";
				case MsSqlColumnTypeEnum.NUMERIC:
					return "Decimal";
				case MsSqlColumnTypeEnum.NVARCHAR:
					return "NVarChar";
				case MsSqlColumnTypeEnum.TEXT:
					return "Text";
				case MsSqlColumnTypeEnum.TINY_INT:
					return "TinyInt";
				case MsSqlColumnTypeEnum.UNIQUEIDENTIFIER:
					return "UniqueIdentifier";
				case MsSqlColumnTypeEnum.VARCHAR:
					return "VarChar";
				case MsSqlColumnTypeEnum.XML:
					return "Xml";
				default:
					return string.Empty;
			}
		}

        /// <summary>テーブルの列定義から取得した型に応じたGetSqlDbType()の設定値文字列を返します。</summary>
        /// <param name="msSqlType">テーブル定義から取得した型名</param>
        /// <returns>GetSqlDbType()の設定値文字列</returns>
        public static string GetSqlDbTypeString(string msSqlType)
        {
            // An unknown name becomes UNDEFINED and then an empty string. For example, "numeric"
            // gives NUMERIC and then "Decimal".
            MsSqlColumnTypeEnum msSqlColumnTypeEnum = GetMsSqlColumnTypeEnum(msSqlType);
            return GetSqlDbTypeString(msSqlColumnTypeEnum);
        }

        public static string GetSqlDbTypeString(IDbTypeColumn dbTypeColumn)
        {
            // This has the same cast rule as GetMsSqlValue(IDbTypeColumn, string): the int in Type
            // must have been stored from MsSqlColumnTypeEnum for the result to mean anything.
            MsSqlColumnTypeEnum msSqlColumnTypeEnum = (MsSqlColumnTypeEnum)dbTypeColumn.Type;
            return GetSqlDbTypeString(msSqlColumnTypeEnum);
        }

        public static IDbTypeColumn GetMsSqlTypeColumn(string msSqlType)
        {
            // Each call creates a new MsSqlTypeColumn, so callers never share an instance.
            IDbTypeColumn typeColumn = new MsSqlTypeColumn();

            // The enum is stored as its int value; the IDbTypeColumn overloads above cast it back.
            // An unrecognised name stores the int value of UNDEFINED.
            typeColumn.Type = (int)GetMsSqlColumnTypeEnum(msSqlType);
            return typeColumn;
        }

        #endregion メソッド

    } // class MsSqlColumnHelper
}
