/*
 * Exception that carries only a message and is marked serializable.
 */
using System;

namespace TierGenerator.Common.Exception {
	[Serializable]
	public class BaseException : System.Exception {
		public BaseException(String message)
			: base(message) {
		}
	}
}
