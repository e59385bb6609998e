/*
 * Shows one mission on screen: its upper-cased description, a whole-number percentage and a fill
 * bar whose color changes once the stored finished flag is set. The percentage text and the bar
 * are optional and are skipped when unassigned.
 */
using UnityEngine;
using UnityEngine.UI;

public class MissionElement : MonoBehaviour
{
    public int rank;
    public Text textTitle;
    public Text textPercentage;
    public Image imageSlider;
    [SerializeField] Color inProgressColor;
    [SerializeField] Color completeColor;

    public void SetMissionValue(DataMission data)
    {
        textTitle.text = data.description.ToUpper();
        if (textPercentage != null)
        {
            // Progress over target as a whole percent. Example: progress 45 with target 60 gives
            // 0.75, so "75 %"; any overshoot is clamped to 100.
            int percentage = Mathf.Clamp(Mathf.RoundToInt((data.data.progress / data.target) * 100), 0, 100);
            textPercentage.text = string.Format("{0} %", percentage);
        }
        if (imageSlider != null)
        {
            imageSlider.fillAmount = data.data.progress / data.target;
            imageSlider.color = data.data.isFinished == 0 ? inProgressColor : completeColor;
        }
    }
}
