/*
 * Drives the in-game HUD texts, the panel tilt and the power-up countdown. Awake caches the child
 * transforms so that Start can find the texts and the panel by name. Initialize uses powerupInfo,
 * so it must come after Start. The score is kept as a running total inside the view.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;

public class InGameView : BasicView
{
    const string stringDistance = "TextDistance";
    const string stringScore = "TextScore";
    const string stringIngame = "IngamePanel";
    const string stringPowerupType = "PowerupTypeText";
    const string stringTime = "TimeText";

    Text txtDistance;
    Text txtScore;
    Text txtpowerupType;
    Text txtTime;
    GameObject powerupInfo;
    RectTransform ingameRect;
    float totalScore;

    void Awake()
    {
        base.Initialize();
    }

    void Start()
    {
        txtDistance = GetUIObject<Text>(stringDistance);
        txtScore = GetUIObject<Text>(stringScore);
        txtpowerupType = GetUIObject<Text>(stringPowerupType);
        txtTime = GetUIObject<Text>(stringTime);
        ingameRect = GetUIObject<RectTransform>(stringIngame);
        // The power-up panel is the parent of the type label and is shown and hidden as a whole.
        powerupInfo = txtpowerupType.transform.parent.gameObject;
        SetScore(totalScore);
    }

    public void Initialize()
    {
        totalScore = 0;
        SetScore(totalScore);
        powerupInfo.SetActive(false);
    }

    public void SetDistance(float distance)
    {
        txtDistance.text = string.Format("{0:n0} ", Mathf.RoundToInt(distance));
    }

    /// <summary>
    /// Adds the score to the running total instead of replacing it. For example, calls with 10 and
    /// then 15.4 show 25 after rounding.
    /// </summary>
    public void SetScore(float score)
    {
        totalScore += score;
        txtScore.text = string.Format("{0:n0} ", Mathf.RoundToInt(totalScore));
    }

    public void RotateInGamePanel(float rotation)
    {
        // Eases toward a yaw of rotation * -5 degrees, so a rotation of 1 aims at -5 degrees,
        // moving a fraction fixedDeltaTime * 5 of the way per call.
        ingameRect.localRotation = Quaternion.Lerp(ingameRect.localRotation, Quaternion.Euler(new Vector3(0, rotation * -5, 0)), Time.fixedDeltaTime * 5);
    }

    public void ShowPowerupInfo(string powerupType, float duration)
    {
        powerupInfo.SetActive(true);
        txtpowerupType.text = powerupType;
        StopAllCoroutines();
        StartCoroutine(StartTimer(duration));
    }

    /// <summary>
    /// Counts down once per frame, shown with two decimals, then hides the panel. A new call stops
    /// the earlier countdown.
    /// </summary>
    IEnumerator StartTimer(float duration)
    {
        while (duration > 0)
        {
            duration -= Time.deltaTime;
            txtTime.text = string.Format("{0:0.00} ", duration);
            yield return new WaitForEndOfFrame();
        }

        powerupInfo.SetActive(false);
    }
}
