namespace TierGenerator.BusinessLogic.Util
{
	/// <summary>
	/// 所有服务对象的基类
	/// </summary>
	public abstract class BaseService
	{
		
		/// <summary>
		/// Null means the service owns its sessions: it takes them from SessionManager and disposes
		/// them itself.
		/// </summary>
		private Session current_session = null;
		
		/// <summary>
		/// 无参构造
		/// </summary>
		protected BaseService()
		{
		}
		
		/// <summary>
		/// 指定当前Session的构造
		/// </summary>
		/// <param name="session">指定Session</param>
		protected BaseService(Session session)
		{
			current_session = session;
		}
		
		/// <summary>
		/// 获取当前Session
		/// 如果构造指定Session,直接返回
		/// 否则,通过Session管理器取得当前线程的Session
		/// </summary>
		/// <returns>当前Session</returns>
		protected Session OpenSession()
		{
			if (current_session == null)
			{
				return SessionManager.Session;
			}
			else
				return current_session;

		}

		/// <summary>
		/// 释放当前Session
		/// 构造指定的Session由调用者释放,此处不释放
		/// </summary>
		/// <param name="session">OpenSession取得的Session</param>
		protected void CloseSession(Session session)
		{
			if (current_session == null)
			{
				// Only owned sessions are disposed here. A session supplied to the constructor is
				// left for its owner.
				session.Dispose();
			}
		}
		
	}
}
