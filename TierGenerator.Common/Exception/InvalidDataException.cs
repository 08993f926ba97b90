/*
 * Serializable BaseException subtype that only forwards its message to the base constructor.
 */
using System;

namespace TierGenerator.Common.Exception {
	[Serializable]
	public class InvalidDataException : BaseException {
		public InvalidDataException(String message)
			: base(message) {
		}
	}
}
