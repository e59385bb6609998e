/*
 * Sealed component whose single instance Singleton finds or creates on first access.
 */
using UnityEngine;

namespace Bingo {
	public sealed class GlobalMonoBehaviour : Singleton<GlobalMonoBehaviour> {}
}
