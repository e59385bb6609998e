/*
 * Sets up the orb pool through the model, hands the model to the view, and forwards placement
 * requests to the view.
 */
using UnityEngine;

public class OrbController : Bingo.Controller<SonicSurge, OrbModel, OrbView>
{
    public void Initialize()
    {
        model.LoadResources();
        view.Initialize(model);
        Debug.Log("orb Initialized");

    }

    public void PlaceOrb(Vector3 position, int count)
    {
      view.PlaceOrb(position, count);
    }
}
