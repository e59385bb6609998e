/*
 * Records based on BasicData. DataController loads and saves three of them: level values, the
 * player profile and lifetime stats, and three integer donate fields. MissionData and
 * DailyRewardData are also declared here. Most values are floats, including counters such as orbs
 * collected and ships destroyed.
 */
using Bingo.Talrorex;
using UnityEngine;

public class LevelData : BasicData
{
    public float orb { get; set; }

    public float distance { get; set; }

    public float multiplier { get; set; }

    public float orbBestScore { get; set; }

    public float distanceBestScore { get; set; }

    public float multiplierBestScore { get; set; }
}

public class PlayerData : BasicData
{
    public string playerName { get; set; }

    public float lastRunScore { get; set; }

    public float shipLastPosition { get; set; }

    public float shipBestDistance { get; set; }

    public float totalTimePlayed { get; set; }

    public float farthestSector { get; set; }

    /// <summary>
    /// The setter floors the value, so 123.9 is stored as 123 and -0.5 as -1. Writing the public
    /// _highestScore directly skips the floor.
    /// </summary>
    public float highestScore
    {
        get
        {
            return _highestScore;
        }

        set 
        {
            _highestScore = Mathf.Floor(value);
        }
    }

    public float maxNearMiss { get; set; }

    public float maxMultiplier { get; set; }

    public float orbCollected { get; set; }

    public float shipDestroyed { get; set; }

    public float magnetDuration { get; set; }

    public float invincibleDuration { get; set; }

    public float totalJumps { get; set; }

    /// <summary>
    /// Kept as an int, unlike the other float stats. It defaults to 0 in DataController.
    /// </summary>
    public int shipIndex { get; set; }

    public float _highestScore;
}


public class MissionData : BasicData
{
    public int isFinished { get; set; }

    public int isCurrent { get; set; }

    public float progress { get; set; }
}

public class DailyRewardData : BasicData
{
    public int id { get; set; }

    public int isClaimed { get; set; }
}

public class DonateData : BasicData
{
    public int d1 { get; set; }

    public int d2 { get; set; }
    
    public int d3 { get; set; }
}
