namespace TierGenerator.IDal
{
	/// <summary>
	/// A data access session: its transaction is begun, committed or rolled back through it.
	/// </summary>
	public interface ISession
	{
		void BeginTransaction();

		/// <summary>
		/// Commit and Rollback need a prior BeginTransaction.
		/// </summary>
		void CommitTransaction();

		void RollbackTransaction();
	}
}
