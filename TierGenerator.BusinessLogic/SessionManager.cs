/*
 * Pools Session objects in a synchronized stack: reading Session pops the last released one or
 * builds a new one, and ReleaseSession pushes one back.
 */
using System.Collections;

namespace TierGenerator.BusinessLogic
{
	public class SessionManager
	{
		private static Stack _sessionStack;

		static readonly SessionManager instance = new SessionManager();

		public static Session Session
		{
			get { return GetSession(); }
		}

		private SessionManager()
		{
			// The static instance field runs this constructor, so the stack exists before any
			// static member uses it.
			_sessionStack = Stack.Synchronized(new Stack());
		}

		private static Session GetSession()
		{
			lock (_sessionStack.SyncRoot)
			{
				if (_sessionStack.Count > 0)
				{
					return _sessionStack.Pop() as Session;
				}
			}
			return CreateSession();
		}

		private static Session CreateSession()
		{
			return new Session();
		}

		public static void ReleaseSession(Session session)
		{
			_sessionStack.Push(session);
		}
	}
}
