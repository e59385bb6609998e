/*
 * Names this state "GameOver" and sets its `isAllButtonDelegate` flag to true.
 */
using Bingo.Talrorex;
using UnityEngine;

public class GameOverStateModel : StateModel
{
    public override string stateName
    {
        get
        {
            return "GameOver";
        }
    }
    public override bool isAllButtonDelegate
    {
        get
        {
            return true;
        }
    }
}
