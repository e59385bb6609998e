/*
 * Holds the utility layer's version as a compile-time string constant.
 */
using UnityEngine;

namespace Bingo.Utility {
	public class InternalConstants {
		public const string UTILITY_VERSION = "1";
	}
}
