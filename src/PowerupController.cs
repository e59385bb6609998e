/*
 * Prepares the power-up pool through the model, gives it to the view, and forwards placement
 * calls.
 */
using UnityEngine;

public class PowerupController : Bingo.Controller<SonicSurge, PowerupModel, PowerupView>
{
    public void Initialize()
    {
        model.LoadResources();
        view.Initialize(model);

    }
    public void PlacePowerup(Vector3 position)
    {
        view.PlacePowerup(position);
    }
}
