/*
 * Internal list of Microsoft Access column types, numbered explicitly from 1 to 11 with 0 as
 * UNDEFINED.
 */
namespace TierGenerator.Common.Util.MsAccess
{
	/// <summary>
	/// Microsoft access data types
	/// </summary>
	enum MsAccessColumnTypeEnum
	{
		UNDEFINED = 0,
		TEXT = 1,
		MEMO = 2,
		NUMBER_BYTE = 3,
		NUMBER_INTEGER = 4,
		NUMBER_LONG_INTEGER = 5,
		NUMBER_SINGLE = 6,
		NUMBER_DOUBLE = 7,
		NUMBER_DECIMAL = 8,
		DATETIME = 9,
		CURRENCY = 10,
		YES_NO = 11
	}
}
