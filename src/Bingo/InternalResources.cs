/*
 * Loads the framework badge texture from Resources on first access, then reuses it.
 */
using UnityEngine;

namespace Bingo {
	public class InternalResources {
		// cached only on demand
		static Texture2D _bingoIcon;
		public static Texture2D bingoIcon { get { return _bingoIcon ?? (_bingoIcon = Resources.Load<Texture2D>("bingo-icon-badge")); } }
	}
}
