/*
 * Property attribute with no members; it only marks the fields it is applied to.
 */
using UnityEngine;

namespace Bingo {
	public class ReadOnlyAttribute : PropertyAttribute {}
}
