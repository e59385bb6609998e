/*
 * Keeps the tuning values for level progression and finds the three marker lines among its
 * children by name in Awake. InitEndLine parks all three lines at local z -2000, and
 * GetSectorColor maps any sector index onto the colour array.
 */
using UnityEngine;

public class LevelModel : Bingo.Model
{
    [HideInInspector]
    public GameObject sectorEndLine;
	[HideInInspector]
	public GameObject LastRunLine;
	[HideInInspector]
	public GameObject HighScoreLine;

    public Color[] levelColors;

    /// <summary>
    /// First distance threshold and starting step for LevelController.
    /// </summary>
    public float distanceValue = 3000;
    public float shipSpeedRate = 20;

    public int sector = 1;
    public int maxSector = 10;

    private void Awake()
    {
        sectorEndLine = transform.Find("EndLine").gameObject;
		LastRunLine = transform.Find("LastRunLine").gameObject;
		HighScoreLine = transform.Find("HighScoreLine").gameObject;
    }

    public void InitEndLine()
    {
        sectorEndLine.transform.localPosition = new Vector3(0, 2, -2000);
		LastRunLine.transform.localPosition = new Vector3(0, 2, -2000);
		HighScoreLine.transform.localPosition = new Vector3(0, 2, -2000);
        Debug.LogWarning("Reset Endline");
    }

    /// <summary>
    /// Wraps indices past the end, the same as sector % length. With 4 colours, sector 9 gives 9 /
    /// 4 = 2 and 9 − 8 = 1. Negative indices are not wrapped, and an empty array throws on the
    /// division.
    /// </summary>
    public Color GetSectorColor(int sector)
    {
        if (sector >= levelColors.Length)
        {
            int mod = sector / levelColors.Length;
            sector -= (levelColors.Length * mod);
        }

        return levelColors[sector];
    }

}
