/*
 * Keeps a list of leaderboard entries loaded from a text resource, always sorted by descending
 * score after each change. The player has at most one entry, which AddPlayerToLeaderBoard updates
 * in place. RandomizeLeaderBoardScore shuffles the list and gives every other entry a new random
 * score. DetermineRank maps a score to a letter grade.
 */
using System.Collections.Generic;
using UnityEngine;

using System.Linq;

public class LeaderBoardManager : MonoSingleton<LeaderBoardManager>
{
    private DataLoader dataLoader;

    private List<LeaderBoardData> leaderBoardList = new List<LeaderBoardData>();

    public int leaderBoardCount { get { return leaderBoardList.Count; } }
    public List<LeaderBoardData> GetLeaderBoardList { get { return leaderBoardList; } }

    private string[] rank = { "S", "A", "B", "C", "D", "E", "F" };
    /// <summary>
    /// Gives the player's zero-based position in the sorted list, or -1 when no entry is flagged as
    /// the player.
    /// </summary>
    public int GetPlayerRank { get { return leaderBoardList.IndexOf(leaderBoardList.Find(c => c.isplayer)); } }

    #region awake functions

    private void Awake()
    {
        // Each row from the loader is read as a name followed by a score.
        dataLoader = new DataLoader(Resources.Load("Data/LeaderBoardData") as TextAsset);

        LoadLeaderBoardDataToList();
    }

    private void Start()
    {

    }

    private void LoadLeaderBoardDataToList()
    {
        for (int i = 0; i < dataLoader.GetDataList.Count; i++)
        {
            string[] datas = dataLoader.GetDataList[i];
            LeaderBoardData leaderBoard = ParseLeaderBoardData(datas);
            leaderBoardList.Add(leaderBoard);
        }

        leaderBoardList = leaderBoardList.OrderByDescending(c => c.scoreDistance).ToList();
    }



    #endregion

    private LeaderBoardData ParseLeaderBoardData(string[] data)
    {
        // float.Parse uses the current culture, so the score text must match its number format.
        LeaderBoardData leaderBoard = new LeaderBoardData(data[0], float.Parse(data[1]));
        return leaderBoard;
    }

    public void RandomizeLeaderBoardScore()
    {
        leaderBoardList = ShuffleLeaderBoard(leaderBoardList);
        for (int i = 0; i < leaderBoardList.Count; i++)
        {
            if (!leaderBoardList[i].isplayer)
                leaderBoardList[i].scoreDistance = UnityEngine.Random.Range(10000f, 100000000f);
        }
        leaderBoardList = leaderBoardList.OrderByDescending(c => c.scoreDistance).ToList();
    }

    private List<LeaderBoardData> ShuffleLeaderBoard(List<LeaderBoardData> list)
    {
        // i counts down from Count while j counts up, and the loop stops when they meet. With 6
        // entries it swaps at i = 6, 5 and 4, so each of the last three slots takes a random
        // earlier or same element.
        for (int i = list.Count, j = 0; j < i; --i, ++j)
        {
            int r = UnityEngine.Random.Range(0, i) % i;
            LeaderBoardData tempItem = list[r];
            list[r] = list[i - 1];
            list[i - 1] = tempItem;
        }
        return list;
    }

    public void AddPlayerToLeaderBoard(string name, float score, bool isplayer)
    {
        // Calls with isplayer false never find a match here, so each such call adds a new entry.
        bool hasPlayer = leaderBoardList.Exists(c => c.isplayer);
        if (hasPlayer)
        {
            LeaderBoardData leaderboardplayer = leaderBoardList.Find(c => c.isplayer);
            leaderboardplayer.name = name;
            leaderboardplayer.scoreDistance = score;
        }
        else
        {
            LeaderBoardData leaderboardplayer = new LeaderBoardData(name, score, isplayer);
            leaderBoardList.Add(leaderboardplayer);
        }
        leaderBoardList = leaderBoardList.OrderByDescending(c => c.scoreDistance).ToList();
    }

    public string DetermineRank(float score)
    {
        // Bands run as follows: S from 100000000, A from 50000000, B from 10000000, C from
        // 1000000, D from 500000, E from 100000, and F below that. For example, 750000 gives D.
        // "L" is reached only by NaN, which fails every comparison.
        if (score >= 100000000f)
            return rank[0];
        if (score < 100000000f && score >= 50000000)
            return rank[1];
        if (score < 50000000f && score >= 10000000)
            return rank[2];
        if (score < 10000000f && score >= 1000000)
            return rank[3];
        if (score < 1000000f && score >= 500000)
            return rank[4];
        if (score < 500000f && score >= 100000)
            return rank[5];
        if (score < 100000f)
            return rank[6];
        else return "L";
    }
}

/// <summary>
/// A single leaderboard row; isplayer marks the entry that AddPlayerToLeaderBoard updates.
/// </summary>
public class LeaderBoardData
{
    public bool isplayer;

    public string name;

    public float scoreDistance;

    public LeaderBoardData(string _name, float _score, bool _isplayer = false)
    {
        name = _name;
        scoreDistance = _score;
        isplayer = _isplayer;
    }
}
