/*
 * Lists tables, views, or both through three methods that share one pattern: open a session, hand
 * the data layer the inner session and an empty list, let the named data-layer method add items to
 * it, close the session in finally, and return the list.
 */
using System.Collections;
using System.Collections.Generic;

using TierGenerator.DalFactory;
using TierGenerator.Model.DataBase;
using TierGenerator.BusinessLogic.Util;

namespace TierGenerator.BusinessLogic.DataBase
{
	public class TableListService : BaseService
	{
		
		private static readonly string dalName = "DataBase.TableListServiceDal";
		
		#region 构造函数

		/// <summary>
		/// 无参构造,不指定Session
		/// </summary>
		public TableListService() {
		}

		
		/// <summary>
		/// 有参构造,构造时制定Session
		/// </summary>
		/// <param name="session">指定的Session.当不为空时,使用该Session</param>
		public TableListService(Session session) : base(session) {
		}

		#endregion

		public IList<TableListItemModel>  GetTableAndViewList()
		{
			IList<TableListItemModel> returnValue = new List<TableListItemModel>();
			
			//检索并返回DAL执行结果
			Session session = OpenSession();
			try
			{
				// The list is passed in rather than read from the return value, so the caller sees
				// only what the data layer added.
				object[] parameters = new object[] { session.Current, returnValue };
				DalManager.ExecuteMethod(dalName, "GetTableAndViewList", ref parameters);
			}
			finally
			{
				CloseSession(session);
			}
			return returnValue;
		}
		public IList<TableListItemModel>  GetTableList()
		{
			IList<TableListItemModel> returnValue = new List<TableListItemModel>();
			
			//检索并返回DAL执行结果
			Session session = OpenSession();
			try
			{
				object[] parameters = new object[] { session.Current, returnValue };
				// Same call shape as above; only the data-layer method name changes, selecting
				// tables alone.
				DalManager.ExecuteMethod(dalName, "GetTableList", ref parameters);
			}
			finally
			{
				CloseSession(session);
			}
			return returnValue;
		}
		public IList<TableListItemModel>  GetViewList()
		{
			IList<TableListItemModel> returnValue = new List<TableListItemModel>();
			
			//检索并返回DAL执行结果
			Session session = OpenSession();
			try
			{
				object[] parameters = new object[] { session.Current, returnValue };
				// Only this name string differs from the two methods above; it selects views.
				DalManager.ExecuteMethod(dalName, "GetViewList", ref parameters);
			}
			finally
			{
				CloseSession(session);
			}
			return returnValue;
		}

	}
}
