namespace TierGenerator.Common.Util.ISql
{
	//*****************************************************************************

	/// <summary>
	/// IDbTypeColumn interface.
	/// </summary>
	public interface IDbTypeColumn
	{
		//*****************************************************************************
		#region properties

		/// <summary>
		/// Defines the column type.
		/// </summary>
		int Type
		{
			// A plain int, so either dialect's column type enum fits by cast.
			set;
			get;
		}
		#endregion
	}
}
