/// <summary>
/// Names the state "Main" and sets isAllButtonDelegate to true.
/// </summary>
public class MainStateModel : Bingo.Talrorex.StateModel
{
	public override string stateName {
		get {
			return "Main";
		}
	}

	public override bool isAllButtonDelegate {
		get {
			return true;
		}
	}
}
