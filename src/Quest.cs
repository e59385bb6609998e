/*
 * Tracks one active quest by checking its completion condition against GameManager's static run
 * statistics. Start registers one condition per quest id with repeatingAssert. PlayQuest prepares
 * any flags that quest needs and attaches a callback. That callback marks the quest finished in
 * QuestManager and detaches itself. Update ticks the checks only while a quest is started, and
 * only on every tenth frame.
 */
using System.Collections.Generic;
using UnityEngine;

public class Quest : MonoBehaviour
{
    private QuestManager questManager;

    private bool isQuestStarted = false;

    /// <summary>
    /// Maps each quest id to its registered condition handle; PlayQuest and StopQuest attach and
    /// detach callbacks through it.
    /// </summary>
    private Dictionary<int, RepeatingAssert.AssertInfo> questFunctionDictionary = new Dictionary<int, RepeatingAssert.AssertInfo>();

    private RepeatingAssert repeatingAssert = new RepeatingAssert(30);

    void Start()
    {
        questManager = MonoSingleton<QuestManager>.Instance;
        InitializeQuest();
    }

    private void Update()
    {
        // Checks run once every ten frames, so about six times a second at 60 fps. Because one
        // shared flag gates them, StopQuest for any id pauses checking for every quest.
        if (isQuestStarted && Time.frameCount % 10 == 0)
        {
            repeatingAssert.Update();
        }
    }

    private void InitializeQuest()
    {
        // All 21 conditions are registered here, whatever quest is played later, and they stay
        // registered; a condition with no callback completes nothing.
        questFunctionDictionary.Add(0, FinshedAllTheWay(5000f, true));
        questFunctionDictionary.Add(1, FinshedBoostLess(3, false));
        questFunctionDictionary.Add(2, FinshedMissMe(5, 90f));
        questFunctionDictionary.Add(3, FinshedJumper(500));
        questFunctionDictionary.Add(4, FinshedRunRunRun(250000));
        questFunctionDictionary.Add(5, FinshedThreeByFive(true));
        questFunctionDictionary.Add(6, FinshedLuckySeven(8));
        questFunctionDictionary.Add(7, FinshedFirstBooster(true));
        questFunctionDictionary.Add(8, FinshedOppositeAttract(25));
        questFunctionDictionary.Add(9, FinshedUntouchable(30));
        questFunctionDictionary.Add(10, FinshedTripleTreat(1, 1, 1, 2));
        questFunctionDictionary.Add(11, FinshedThreeInOne(true));
        questFunctionDictionary.Add(12, FinshedAllMine(200));
        questFunctionDictionary.Add(13, FinshedFiveStar(5, 5, 5, 5));
        questFunctionDictionary.Add(14, FinshedFirstBlood(1));
        questFunctionDictionary.Add(15, FinshedQuintaKill(5));
        questFunctionDictionary.Add(16, FinshedThreeTimer(3, 120f));
        questFunctionDictionary.Add(17, FinshedHawkEye(10, 3));
        questFunctionDictionary.Add(18, FinshedHighFive(25, 5));
        questFunctionDictionary.Add(19, FinshedAcrobatKill(true));
        questFunctionDictionary.Add(20, FinshedBloodThirst(true, 8));
    }

    private void UpdateQuestStatus(int id)
    {
        // The quest is recorded as finished before its callback is removed.
        questManager.SetQuestFinished(id);
        StopQuest(id);
    }

    public void StopQuest(int id)
    {
        isQuestStarted = false;

        if (questFunctionDictionary.ContainsKey(id))
        {
            // Only the callback goes: the check stays for the quest's next run.
            questFunctionDictionary[id].OnComplete(null);
        }
    }

    public void PlayQuest(int id)
    {
        isQuestStarted = true;

        switch (id)
        {
            case 0:
                    // Quest 0 sets this flag itself, so its condition reduces to reaching 5000
                    // distance.
                    GameManager.hasCompletedQuest = true;
                break;
            case 1:
                    // Quest 1 clears the boost flag, so it completes at sector 3 only if no boost
                    // has been used since it started.
                    GameManager.hasBoosted = false;
                break;
            case 2: break;
            case 3: break;
            case 4: break;
            case 5:
                // Quests 5, 11 and 19 clear the flag and wait for other code to set it back to
                // true.
                GameManager.hasCompletedQuest = false;
                break;
            case 6: break;
            case 7: break;
            case 8: break;
            case 9: break;
            case 10: break;
            case 11:
                GameManager.hasCompletedQuest = false;
                break;
            case 12: break;
            case 13: break;
            case 14: break;
            case 15: break;
            case 16: break;
            case 17: break;
            case 18: break;
            case 19:
                GameManager.hasCompletedQuest = false;
                break;
            case 20: break;
            default: break;
        }


        if (questFunctionDictionary.ContainsKey(id))
        {
            // The id is captured by the lambda, so the callback reports the quest that was played.
            questFunctionDictionary[id].OnComplete(() => { UpdateQuestStatus(id); });
        }
    }

    //Function for questions
    private RepeatingAssert.AssertInfo FinshedAllTheWay(float distance, bool isFinished)
    {
        return repeatingAssert.AssertUntil(() => GameManager.distance >= distance && GameManager.hasCompletedQuest == isFinished);
    }

    private RepeatingAssert.AssertInfo FinshedBoostLess(int sector, bool useBoost)
    {
        return repeatingAssert.AssertUntil(() => GameManager.sector >= sector && GameManager.hasBoosted == useBoost);
    }

    private RepeatingAssert.AssertInfo FinshedMissMe(int nearMiss, float time)
    {
        // Five near misses while ingameTimer is still at most 90.
        return repeatingAssert.AssertUntil(() => GameManager.nearMiss >= nearMiss && GameManager.ingameTimer <= time);
    }

    private RepeatingAssert.AssertInfo FinshedJumper(float jumpHeight)
    {
        return repeatingAssert.AssertUntil(() => GameManager.jumpHeight >= jumpHeight);
    }

    private RepeatingAssert.AssertInfo FinshedRunRunRun(float distance)
    {
        return repeatingAssert.AssertUntil(() => GameManager.distance >= distance);
    }

    private RepeatingAssert.AssertInfo FinshedThreeByFive(bool isFinished)
    {
        return repeatingAssert.AssertUntil(() => GameManager.hasCompletedQuest == isFinished);
    }

    private RepeatingAssert.AssertInfo FinshedLuckySeven(int sector)
    {
        // Equality is used here, so this condition holds only while the run is in sector 8.
        return repeatingAssert.AssertUntil(() => GameManager.sector == sector);
    }

    private RepeatingAssert.AssertInfo FinshedFirstBooster(bool hasCompleted)
    {
        // This relies on hasBoosted being false when the quest starts, which GameManager.Reset
        // ensures and PlayQuest does not.
        return repeatingAssert.AssertUntil(() => GameManager.hasBoosted == hasCompleted);
    }

    private RepeatingAssert.AssertInfo FinshedOppositeAttract(int orbs)
    {
        return repeatingAssert.AssertUntil(() => GameManager.orbs >= orbs);
    }

    private RepeatingAssert.AssertInfo FinshedUntouchable(int inviTime)
    {
        return repeatingAssert.AssertUntil(() => GameManager.invincibilityTime >= inviTime);
    }

    private RepeatingAssert.AssertInfo FinshedTripleTreat(int inviCount, int boosterCount, int magnetCount, int sector)
    {
        // sector < 2 means all three power-ups must be collected while still in sector 1, since
        // Reset starts runs at sector 1.
        return repeatingAssert.AssertUntil(() =>
                GameManager.invincibilityCount >= inviCount &&
                GameManager.boosterCount >= boosterCount &&
                GameManager.magnetCount >= magnetCount &&
                GameManager.sector < sector
        );
    }

    private RepeatingAssert.AssertInfo FinshedThreeInOne(bool isFinished)
    {
        return repeatingAssert.AssertUntil(() => GameManager.hasCompletedQuest == isFinished);
    }

    private RepeatingAssert.AssertInfo FinshedAllMine(int orbs)
    {
        // Counts orbsWithRestriction rather than orbs.
        return repeatingAssert.AssertUntil(() => GameManager.orbsWithRestriction >= orbs);
    }

    private RepeatingAssert.AssertInfo FinshedFiveStar(int inviCount, int boosterCount, int magnetCount, int sector)
    {
        return repeatingAssert.AssertUntil(() =>
                GameManager.invincibilityCount >= inviCount &&
                GameManager.boosterCount >= boosterCount &&
                GameManager.magnetCount >= magnetCount &&
                GameManager.sector < sector
        );
    }

    private RepeatingAssert.AssertInfo FinshedFirstBlood(int kills)
    {
        return repeatingAssert.AssertUntil(() => GameManager.kills >= kills);
    }

    private RepeatingAssert.AssertInfo FinshedQuintaKill(int kills)
    {
        return repeatingAssert.AssertUntil(() => GameManager.kills >= kills);
    }

    private RepeatingAssert.AssertInfo FinshedThreeTimer(int kills, float time)
    {
        // Three kills while ingameTimer is still at most 120.
        return repeatingAssert.AssertUntil(() =>
            GameManager.kills >= kills &&
            GameManager.ingameTimer <= time
        );
    }

    private RepeatingAssert.AssertInfo FinshedHawkEye(int kills, int sector)
    {
        // Ten kills while the run is in sector 3 or earlier; HighFive below uses 25 kills by
        // sector 5.
        return repeatingAssert.AssertUntil(() =>
            GameManager.kills >= kills &&
            GameManager.sector <= sector
        );
    }

    private RepeatingAssert.AssertInfo FinshedHighFive(int kills, int sector)
    {
        return repeatingAssert.AssertUntil(() =>
            GameManager.kills >= kills &&
            GameManager.sector <= sector
        );
    }

    private RepeatingAssert.AssertInfo FinshedAcrobatKill(bool isFinished)
    {
        return repeatingAssert.AssertUntil(() => GameManager.hasCompletedQuest == isFinished);
    }

    private RepeatingAssert.AssertInfo FinshedBloodThirst(bool isFinished, int sector)
    {
        // Besides the shared completion flag, this also needs sector 8 or later.
        return repeatingAssert.AssertUntil(() => GameManager.hasCompletedQuest == isFinished && GameManager.sector >= sector);
    }
}
