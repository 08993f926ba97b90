/*
 * Fetches the columns of one table: OpenSession supplies a session, the data layer's GetColumnList
 * receives that session's inner session, an empty list and the table name, and the same list
 * object is returned after CloseSession.
 */
using System.Collections;
using System.Collections.Generic;

using TierGenerator.DalFactory;
using TierGenerator.Model.DataBase;
using TierGenerator.BusinessLogic.Util;

namespace TierGenerator.BusinessLogic.DataBase
{
	public class ColumnListService : BaseService
	{
		
		private static readonly string dalName = "DataBase.ColumnListServiceDal";
		
		#region 构造函数

		/// <summary>
		/// 无参构造,不指定Session
		/// </summary>
		public ColumnListService() {
		}

		
		/// <summary>
		/// 有参构造,构造时制定Session
		/// </summary>
		/// <param name="session">指定的Session.当不为空时,使用该Session</param>
		public ColumnListService(Session session) : base(session) {
		}

		#endregion

		public IList<ColumnListItemModel> GetColumnList(string tableName)
		{
			IList<ColumnListItemModel> returnValue = new List<ColumnListItemModel> ();
			//检索并返回DAL执行结果
			Session session = OpenSession();
			try
			{
				object[] parameters = new object[] { session.Current, returnValue, tableName };
				// Results come back only through the list passed in, so an empty list means the
				// call added nothing.
				DalManager.ExecuteMethod(dalName, "GetColumnList", ref parameters);
			}
			finally
			{
				CloseSession(session);
			}
			return returnValue;
		}

	}
}
