/*
 * Forwards exit and entry point placement to BoxView, using the model's obstacle radius as the
 * distance offset, and reports when the ship has reached those points.
 */
using Bingo;
using UnityEngine;

public class BoxController : Controller
{

    BoxView boxView;
    BoxModel boxModel;

    Transform shipTransform;

    bool rotateOnce = true;

    void Start ()
    {
		
	}

    public void Initialize()
    {
        Debug.Log("Box Initialized");
    }

    public Vector3 GetExitPointPos()
    {
        return boxView.GetExitPointPos();
    }

    public void OnPlaceExitPoint()
    {
        boxView.PlaceExitPoint(shipTransform, boxModel.obstacleRadius);
        rotateOnce = false;
    }

    public void OnPlaceObstacleEntry(bool asObstacle = false)
    {
        boxView.PlaceEntryPoint(shipTransform, boxModel.obstacleRadius, asObstacle);
    }

    public bool OnNextLevel()
    {
        // Also true once the ship has passed the exit point, since any negative gap is below 20.
        float pos = boxView.exitPoint.transform.position.z - shipTransform.position.z;
        if (pos <= 20.0f)
        {
            return  true;
        }

        return false;
    }

    public bool OnNextObstacle()
    {
        // True only while the entry is 0 to 50 units ahead; once the ship passes it, this returns
        // false again.
        float dist = boxView.obstacleEntry.transform.position.z - shipTransform.position.z;
        if (dist <= 50)
        {
            if (dist >= 0)
                return true;
        }

        return false;
    }
}
