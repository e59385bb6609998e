/*
 * Places the level's entry and exit markers far ahead of the ship, past the fog distance, and
 * takes entry markers in rotation from the model's pool. For a few seconds a coroutine keeps a
 * placed marker level with the ship's x. Each placement resets the exit gate's two halves open and
 * hidden; RotateExitPoint swings one closed with a camera shake and a sound.
 */
using Bingo;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class BoxView : View<SonicSurge>
{
    [HideInInspector]
    public GameObject exitPoint;

    [HideInInspector]
    public GameObject obstacleEntry;

    List<GameObject> boxList;

    List<GameObject> obstacleEntryList;

    public void Initialize(BoxModel model, Transform ship)
    {
        model.Initialize();
        obstacleEntryList = model.obstacleEntryList;
    }

    IEnumerator PlaceBoxes(BoxModel model, Transform ship)
    {
        for (int i = 0; i < model.maxBoxCount; i++)
        {
            GameObject box = boxList[i];
            Box b = box.GetComponent<Box>();
            b.Initialize(ship, model.type, model.obstacleType, model.obstacleRadius);

            yield return null;

        }
    }

    public void PlaceEntryPoint(Transform shipTransform, float zOffset, bool asObstacle = false)
    {
        // zOffset becomes 2 × zOffset + 100: a radius of 200 gives 500, so with fog end 2000 the
        // entry sits 6000 ahead, or 2600 ahead when placed as an obstacle.
        zOffset += zOffset + 100;
        Vector3 position = shipTransform.position + shipTransform.forward * ((RenderSettings.fogEndDistance + zOffset) * 2.4f);
        if (asObstacle)
        {
            position = shipTransform.position + shipTransform.forward * (RenderSettings.fogEndDistance + zOffset + 100);
        }
        position.y = 0;
        obstacleEntry = GetObstacleEntry();
        obstacleEntry.transform.position = position;
        obstacleEntry.SetActive(true);

        StartCoroutine(SnapPosition(shipTransform, obstacleEntry, asObstacle, 4.0f));
    }

    GameObject GetObstacleEntry()
    {
        // Takes the oldest entry and moves it to the back, so entries are reused in turn; an empty
        // list makes the index throw.
        GameObject entry = obstacleEntryList[0];
        obstacleEntryList.RemoveAt(0);
        obstacleEntryList.Add(entry);

        return entry;
    }

    IEnumerator SnapPosition(Transform shipTransform, GameObject obstacle, bool asObstacle, float snapTime = 4.0f)
    {
        // Obstacle entries stay where placed; other markers follow the ship's x each frame for
        // snapTime seconds.
        if(asObstacle)
        {
            yield break;
        }

        // actual snap to player
        float time = 0.0f;
        while (time < snapTime)
        {
            time += Time.deltaTime;
            Vector3 pos = obstacle.transform.position;
            pos.x = shipTransform.position.x;
            obstacle.transform.position = pos;
            yield return new WaitForEndOfFrame();
        }
    }

    public void PlaceExitPoint(Transform shipTransform, float zOffset)
    {
        // The same doubling plus 250: radius 200 gives 650, so with fog end 2000 the exit sits
        // 9275 ahead at y -15.
        zOffset += zOffset + 250;
        DisableExitPoint();
        Vector3 position = shipTransform.position + shipTransform.forward * (RenderSettings.fogEndDistance + zOffset) * 3.5f;
        position.y = -15;

        exitPoint.transform.position = position;
        StartCoroutine(SnapPosition(shipTransform, exitPoint, false, 7.0f));

        // Children 0 and 1 are the gate halves, reset to zero rotation at x ∓820 and left hidden
        // by DisableExitPoint.
        Transform left = exitPoint.transform.GetChild(0);
        Transform right = exitPoint.transform.GetChild(1);
        float leftRightXDir = 820;

        left.localEulerAngles = Vector3.zero;
        left.localPosition = new Vector3(-leftRightXDir, 0, 0);

        right.localEulerAngles = Vector3.zero;
        right.localPosition = new Vector3(leftRightXDir, 0, 0);

        exitPoint.SetActive(true);
    }

    public Vector3 GetExitPointPos()
    {
        return exitPoint.transform.position;
    }

    public void DisableExitPoint()
    {
        for(int i = 0; i < 2; i++)
        {
            exitPoint.transform.GetChild(i).gameObject.SetActive(false);
        }
    }

    public void AnimateExitPoint(Transform shipTransform)
    {
    }

    void RotateExitPoint(Transform t, bool rotateRight)
    {
        t.gameObject.SetActive(true);

        // Right-hand halves rotate to -90 degrees about z, left-hand ones to +90.
        float z = rotateRight ? -90 : 90;
        t.DORotate(new Vector3(0, 0, z), 1.5f).SetEase(Ease.Linear).OnComplete(ShakeCamera);
    }

    void ShakeCamera()
    {
        Camera.main.DOShakeRotation(0.5f, new Vector3(5, 5, 0), 10, 90f);
        AudioManager.Play("ObstacleImpact1", "SFX_Battle", false, 0.6f);
    }

    IEnumerator ChangeColor(Color color)
    {
        float lerpTime = 15;
        float time = 0;
        while(time < lerpTime)
        {
            time += Time.deltaTime;
            // time counts total seconds and Lerp clamps it to 1, so after the first second each
            // frame just assigns the targets: white fog and the given ambient colour.
            RenderSettings.fogColor = Color.Lerp(RenderSettings.fogColor, Color.white, time);
            RenderSettings.ambientLight = Color.Lerp(RenderSettings.ambientLight, color, time);
            yield return new WaitForEndOfFrame();
        }
    }
}
