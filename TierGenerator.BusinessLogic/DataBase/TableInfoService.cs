/*
 * Loads one table or view description by numeric id by calling the data layer's
 * GetTableViewInfoById with the current inner session and the id, closing the session in a finally
 * block even when the call throws.
 */
using TierGenerator.DalFactory;
using TierGenerator.Model.DataBase;
using TierGenerator.BusinessLogic.Util;

namespace TierGenerator.BusinessLogic.DataBase
{
	public class TableInfoService : BaseService
	{
		
		private static readonly string dalName = "DataBase.TableInfoServiceDal";
		
		#region 构造函数

		/// <summary>
		/// 无参构造,不指定Session
		/// </summary>
		public TableInfoService() {
		}

		
		/// <summary>
		/// 有参构造,构造时制定Session
		/// </summary>
		/// <param name="session">指定的Session.当不为空时,使用该Session</param>
		public TableInfoService(Session session) : base(session) {
		}

		#endregion

		public TableInfoModel GetTableViewInfoById(int id)
		{
			TableInfoModel returnValue;
			
			//检索并返回DAL执行结果
			Session session = OpenSession();
			try
			{
				object[] parameters = new object[] { session.Current, id };
				// A null result passes through the cast, while any other returned type throws
				// InvalidCastException.
				returnValue = (TableInfoModel)DalManager.ExecuteMethod(dalName, "GetTableViewInfoById", ref parameters);
			}
			finally
			{
				CloseSession(session);
			}
			return returnValue;
		}

	}
}
