/*
 * Names the state "InGame" and holds a settable time, with all-button delegation enabled.
 */
using Bingo.Talrorex;
using UnityEngine;

public class InGameStateModel : StateModel
{
	public override string stateName => "InGame";

	public float time
	{
		get;
		set;
	}

	public override bool isAllButtonDelegate => true;
}
