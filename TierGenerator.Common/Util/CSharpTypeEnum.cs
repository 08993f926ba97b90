namespace TierGenerator.Common.Util
{
	//*****************************************************************************

	/// <summary>
	/// Data categories
	/// </summary>
	public enum CSharpTypeEnum
	{
		/// <summary>
		/// Undefined data type
		/// </summary>
		UNDEFINED = 0,
		/// <summary>
		/// Custom data type
		/// </summary>
		CUSTOM = UNDEFINED,
		/// <summary>
		/// Blob data type
		/// </summary>
		BLOB = 1,
		/// <summary>
		/// Bool data type
		/// </summary>
		BOOL = 2,
		/// <summary>
		/// Datetime data type
		/// </summary>
		DATETIME = 3,
		/// <summary>
		/// Decimal data type
		/// </summary>
		DECIMAL = 4,
		/// <summary>
		/// Enum data type
		/// </summary>
		ENUM = 5,
		/// <summary>
		/// Float data type
		/// </summary>
		FLOAT = 6,
		/// <summary>
		/// Guid data type
		/// </summary>
		GUID = 7,
		/// <summary>
		/// Int data type
		/// </summary>
		INT = 8,
		/// <summary>
		/// Long data type
		/// </summary>
		LONG = 9,
		/// <summary>
		/// Short data type
		/// </summary>
		SHORT = 10,
		/// <summary>
		/// String data type
		/// </summary>
		STRING = 11,
		/// <summary>
		/// IList interface
		/// </summary>
		ILIST = 12,
		/// <summary>
		/// ItemInfo class
		/// </summary>
		ITEM_INFO = 13,
		/// <summary>
		/// ListItem class
		/// </summary>
		LIST_ITEM = 14,
		/// <summary>
		/// ListPage class
		/// </summary>
		LIST_PAGE = 15,
		/// <summary>
		/// NullableBool data type
		/// </summary>
		NULLABLE_BOOL = 16,
		/// <summary>
		/// NullableDatetime data type
		/// </summary>
		NULLABLE_DATETIME = 17,
		/// <summary>
		/// NullableDecimal data type
		/// </summary>
		NULLABLE_DECIMAL = 18,
		/// <summary>
		/// NullableFloat data type
		/// </summary>
		NULLABLE_FLOAT = 19,
		/// <summary>
		/// NullableGuid data type
		/// </summary>
		NULLABLE_GUID = 20,
		/// <summary>
		/// NullableInt data type
		/// </summary>
		NULLABLE_INT = 21,
		/// <summary>
		/// NullableLong data type
		/// </summary>
		NULLABLE_LONG = 22,
		/// <summary>
		/// NullableShort data type
		/// </summary>
		NULLABLE_SHORT = 23
	}
}
