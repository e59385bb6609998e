/*
 * Prepares the boost pool through the model, gives it to the view, and forwards placement calls.
 */
using UnityEngine;

public class BoostController : Bingo.Controller<SonicSurge, BoostModel, BoostView>
{
    public void Initialize()
    {
        model.LoadResources();
        view.Initialize(model);
    }

    public void PlaceBoost(Vector3 position)
    {
        view.PlaceBoost(position);
    }
}
