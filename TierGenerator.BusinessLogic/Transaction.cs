/*
 * Controls one transaction on a data-layer session: the constructor starts it, Commit or Rollback
 * ends it, and Dispose rolls back if neither was called.
 */
using System;
using TierGenerator.IDal;

namespace TierGenerator.BusinessLogic
{
	public class Transaction : IDisposable
	{
		private ISession session;
		private bool _isRolledBack;
		private bool _isCommitted;

		public Transaction(Session session)
		{
			this.session = session.Current;
			session.Current.BeginTransaction();
			_isRolledBack = false;
			_isCommitted = false;
		}

		~Transaction()
		{
			Dispose(true);
		}

		/// <summary>
		/// 回滚事务
		/// </summary>
		public void Rollback()
		{
			session.RollbackTransaction();
			_isRolledBack = true;
		}

		/// <summary>
		/// 确认事务
		/// </summary>
		public void Commit()
		{
			session.CommitTransaction();
			_isCommitted = true;
		}

		/// <summary>
		/// 清除事务实例
		/// </summary>
		public void Dispose()
		{
			// A Transaction in a using block therefore undoes all work unless Commit ran first.
			if (!_isCommitted && !_isRolledBack)
			{
				Rollback();
			}
			Dispose(true);
		}

		public void Dispose(bool _isDisposing)
		{
			if (!_isDisposing)
				return;
			GC.SuppressFinalize(this);
		}
	}
}
