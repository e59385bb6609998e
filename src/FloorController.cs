/*
 * Keeps the floor and dome positioned around the ship. Initialize loads the model's prefabs, hands
 * the model to the view and caches the ship's world transform. From then on, Update compares the
 * ship against the view's centre floor tile each frame and calls RecyleFloor toward the front,
 * right or left as needed.
 */
using Bingo;
using UnityEngine;

public class FloorController : Controller<SonicSurge, FloorModel, FloorView>
{
    private FloorModel floorModel;
    private FloorView floorView;

    private Transform shipTransform;

    void Awake()
    {
    }

    void Start()
    {

    }

    public void Initialize()
    {
        floorModel = model;
        floorView = view;

        floorModel.LoadResources();

        floorView.Initialize(floorModel);

        shipTransform = (Bingo.Talrorex.StateMachineController.current as InGameStateMachineController).shipController.shipWorld;

        Debug.Log("Floor Initialized");
    }

    void Update()
    {
        // Unity's implicit bool check stays false until Initialize has set the transform, so no
        // floor work runs before then.
        if (shipTransform)
        {
            if (shipTransform.position.z > floorView.CenterFloorTransform.position.z)
            {
                floorView.RecyleFloor(Direction.Front);
            }

            // Sideways recycling uses a 1600-unit margin. For example, with the centre tile at x =
            // 0, the ship must pass x = 1600 or x = -1600.
            if (shipTransform.position.x > floorView.CenterFloorTransform.position.x + 1600)
            {
                floorView.RecyleFloor(Direction.Right);
            }

            if (shipTransform.position.x < floorView.CenterFloorTransform.position.x - 1600)
            {
                floorView.RecyleFloor(Direction.Left);
            }

            if (floorView.dome)
            {
                // The dome is kept 800 units ahead of the ship at ground height.
                floorView.dome.transform.position = new Vector3(shipTransform.position.x, 0, shipTransform.position.z + 800);
            }
        }
    }
}
