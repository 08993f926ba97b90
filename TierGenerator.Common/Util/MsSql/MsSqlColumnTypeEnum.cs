/*
 * Internal list of Microsoft SQL Server column types, each with an explicit code from 1 to 19, and
 * 0 reserved as UNDEFINED.
 */
namespace TierGenerator.Common.Util.MsSql
{
	/// <summary>
	/// Microsoft sql data types
	/// </summary>
	enum MsSqlColumnTypeEnum
	{
		UNDEFINED = 0,
		BIG_INT = 1,
		BINARY = 2,
		BIT = 3,
		CHAR = 4,
		DATETIME = 5,
		DECIMAL = 6,
		FLOAT = 7,
		IMAGE = 8,
		INT = 9,
		NCHAR = 10,
		NVARCHAR = 11,
		NTEXT = 12,
		NUMERIC = 13,
		TEXT = 14,
		TINY_INT = 15,
		UNIQUEIDENTIFIER = 16,
		VARBINARY = 17,
		VARCHAR = 18,
		XML = 19
	}
}
