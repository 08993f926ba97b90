/*
 * Serializable exception that carries only a message, which it passes to BaseException.
 */
using System;

namespace TierGenerator.Common.Exception {
	[Serializable]
	public class ObjectNotFoundException : BaseException {
		public ObjectNotFoundException(String message)
			: base(message) {
		}
	}
}
