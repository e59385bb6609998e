/*
 * Gives the pause state its name, "Pause", and sets isAllButtonDelegate to true.
 */
using Bingo;
using UnityEngine;
using UnityEngine.UI;

public class PauseStateModel : Bingo.Talrorex.StateModel
{
    #region Overrides
    public override string stateName
    {
        get
        {
            return "Pause";
        }
    }

    public override bool isAllButtonDelegate
    {
        get
        {
            return true;
        }
    }
    #endregion
}
