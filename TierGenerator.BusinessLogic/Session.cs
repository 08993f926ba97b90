/*
 * Wraps a data-layer session created by DalManager and starts transactions on it; disposing puts
 * the wrapper back into SessionManager's pool instead of closing the inner session.
 */
using System;
using TierGenerator.DalFactory;
using TierGenerator.IDal;

namespace TierGenerator.BusinessLogic
{
	public class Session:IDisposable
	{
		private ISession _session;

		public ISession Current
		{
			get { return _session; }
		}

		/// <summary>
		/// 创建一个新的Session实例
		/// </summary>
		public Session()
		{
			_session = (ISession)DalManager.CreateInstance("Session");
		}

		/// <summary>
		/// 开始新的事务
		/// </summary>
		/// <returns>开始的事务</returns>
		public Transaction BeginTransaction()
		{
			// The Transaction constructor starts the transaction on Current immediately.
			return new Transaction(this);
		}

		~Session()
		{
			Dispose(true);
		}

		public void Dispose()
		{
			Dispose(false);
			SessionManager.ReleaseSession(this);
		}

		private void Dispose(bool _isDisposing)
		{
			if (!_isDisposing)
				return;
			GC.SuppressFinalize(this);
		}
	}
}
