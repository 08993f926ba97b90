namespace TierGenerator.Common.Util.ISql
{
	//*****************************************************************************

	/// <summary>
	/// Dal dialect enumeration.
	/// </summary>
	public enum DalDialectEnum
	{
		/// <summary>
		/// UNDEFINED is zero, so an unset field reads as undefined.
		/// </summary>
		UNDEFINED = 0,
		MS_ACCESS,
		MS_SQL
	}
}
