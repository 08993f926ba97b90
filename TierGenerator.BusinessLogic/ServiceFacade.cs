/*
 * Hands out service objects: the public properties build a new service with no session, so each
 * service call takes and releases a pooled session itself, while the internal methods let one
 * service pass its own session to another.
 */
using TierGenerator.BusinessLogic.DataBase;

namespace TierGenerator.BusinessLogic
{
	public class ServiceFacade
	{
		static readonly ServiceFacade instance = new ServiceFacade();
		private ServiceFacade()
		{
		}

		#region 处理新会话的服务引用
		public static ColumnListService ColumnListService
		{
			get { return new ColumnListService(null); }
		}

		public static TableInfoService TableInfoService
		{
			get { return new TableInfoService(null); }
		}

		public static TableListService TableListService
		{
			get { return new TableListService(null); }
		}
		#endregion

		#region 由其他Service引用的获取新的Service的方法
		/// <summary>
		/// The caller keeps ownership of this session, and the service will not dispose it.
		/// </summary>
		internal static ColumnListService GetColumnListService(Session session)
		{
			return new ColumnListService(session);
		}

		internal static TableInfoService GetTableInfoService(Session session)
		{
			return new TableInfoService(session);
		}

		internal static TableListService GetTableListService(Session session)
		{
			return new TableListService(session);
		}
		#endregion
	}
}
