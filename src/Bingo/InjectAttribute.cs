/*
 * Marks a property to be filled by Bingo.Inject.Injector with a component of its type: from the
 * owner's own object and children, or with hierachyLookUp from the nearest ancestor's subtree.
 */
using System;

namespace Bingo {
	[AttributeUsage(AttributeTargets.Property)]
	public class InjectAttribute : Attribute {
		public bool hierachyLookUp { get; private set; }

		public InjectAttribute(bool hierachyLookUp = false) {
			this.hierachyLookUp = hierachyLookUp;
		}
	}
}
