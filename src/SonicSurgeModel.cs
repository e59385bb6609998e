/*
 * Application model that holds the injected ship, level and box models. UpdateBoxModel reads a box
 * type and then an obstacle type from its arguments, in that order.
 */
using UnityEngine;
using Bingo;

public class SonicSurgeModel : Model<SonicSurge>
{
    [Inject]
    public ShipModel shipModel { get; private set; }

    [Inject]
    public LevelModel levelModel { get; private set; }

    [Inject]
    public BoxModel boxModel { get; private set; }

    private void Start()
    {
    }

    public void UpdateBoxModel(params object[] args)
    {
        boxModel.type = (BoxType)args[0];
        boxModel.obstacleType = (ObstacleType)args[1];
    }

}
