/*
 * Model of a state: its name (the object's name unless overridden) and whether every uButton of
 * its view is routed to the controller's OnUButtonClicked.
 */
namespace Bingo.Talrorex {
	public class StateModel : Model {
		public virtual string stateName { get { return gameObject.name; } }

		public virtual bool isAllButtonDelegate { get { return false; } }
	}
}
