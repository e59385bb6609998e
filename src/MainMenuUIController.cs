/*
 * Drives the main menu. Start wires the quest, reward-collect and ship buttons to handlers and
 * fills the profile, quest, mission and daily reward panels. Those panels are refreshed when
 * messages arrive for completed quests, new daily rewards and world seed updates. Singleton
 * managers own the quest, mission, reward, ship and player data. This class reads that data,
 * changes player fields such as orb count and ship index, saves through DataHandler and tells the
 * view what to show. Awake must find the view, the managers and the leaderboard helper before
 * Start uses them.
 */
using UnityEngine;
using Bingo;
using Bingo.Talrorex;
using DG.Tweening;
using System.Collections.Generic;

public class MainMenuUIController : EMonoBehaviour
{
    MainMenuUIView view;

    DataController dataController;
    PlayerData playerData;

    MissionManager missionManager;
    DailyRewardManager dailyRewardManager;
    LeaderBoardManager leaderBoardManager;
    QuestManager questManager;
    GlobalLeaderboardUIHelper globalLeaderboardHelper;
    ShipDataController shipDataController;

    const int MAXDAYS = 7;
    const int MAXQUEST = 7;
    const int MAXMISSION = 3;
    const int MAXLEADERBOARD = 10;

    void Awake()
    {

        view = FindObjectOfType<MainMenuUIView>();

        missionManager = MonoSingleton<MissionManager>.Instance;
        dailyRewardManager = MonoSingleton<DailyRewardManager>.Instance;
        leaderBoardManager = MonoSingleton<LeaderBoardManager>.Instance;
        questManager = MonoSingleton<QuestManager>.Instance;
        dataController = MonoSingleton<DataController>.Instance;
        playerData = dataController.playerData;
        shipDataController = MonoSingleton<ShipDataController>.Instance;
        
        Messenger.AddListener(GameEventTags.ONCOMPLETEDQUEST, OnQuestCompleted);
        Messenger.AddListener(GameEventTags.GETDAILYREWARD, UpdateDailyReward);
        Messenger.AddListener(GameEventTags.ONUPDATEWORLDSEED, OnUpdateWorldSeed);

        // InitializeProfile needs the leaderboard helper to work out the player class, and Start
        // calls InitializeProfile.
        globalLeaderboardHelper = FindObjectOfType<GlobalLeaderboardUIHelper>();
    }

    // Use this for initialization
    void Start()
    {
        //QUEST SELECTION EVENTS
        view.masteryQuestElement.btnSelect.onClick.AddListener(() => { SelectQuest(view.masteryQuestElement.questIndex); });
        // Each lambda reads questIndex when the button is clicked, not when the listener is added,
        // so it follows any later change to that index.
        view.powerQuestElement.btnSelect.onClick.AddListener(() => { SelectQuest(view.powerQuestElement.questIndex); });
        view.destructionQuestElement.btnSelect.onClick.AddListener(() => { SelectQuest(view.destructionQuestElement.questIndex); });

        //QUEST COLLECT EVENTS
        view.masteryQuestElement.btnReward.onClick.AddListener(() => { CollectRewards(view.masteryQuestElement.questIndex); });
        view.powerQuestElement.btnReward.onClick.AddListener(() => { CollectRewards(view.powerQuestElement.questIndex); });
        view.destructionQuestElement.btnReward.onClick.AddListener(() => { CollectRewards(view.destructionQuestElement.questIndex); });

        //SHIP SELECTION
        view.shipSelectionElement.buttonShip0.onClick.AddListener(() => { SelectShipDisplay(0); });
        view.shipSelectionElement.buttonShip1.onClick.AddListener(() => { SelectShipDisplay(1); });
        view.shipSelectionElement.buttonShip2.onClick.AddListener(() => { SelectShipDisplay(2); });
        view.shipSelectionElement.buttonShip3.onClick.AddListener(() => { SelectShipDisplay(3); });
        // Aboard acts on the ship the selection element shows at that moment, and buys it first if
        // its isFinished flag is 1.
        view.shipSelectionElement.buttonAboard.onClick.AddListener(() => { SelectShip(); });
        view.SetClaimRewardCallback(() => ClaimReward(view.rewardElement.claimIndex));

        List<LeaderBoardData> board = leaderBoardManager.GetLeaderBoardList;
        for (int i = 0; i < board.Count; i++)
            view.SetLeaderboardElement(MainMenuUIView.LeaderboardType.Global, i, board[i].name, Mathf.RoundToInt(board[i].scoreDistance), null).gameObject.SetActive(true);

        InitializeProfile();
        InitializeQuestInfo();
        InitializeCurrentMissions();
        InitializeDailyReward();
        // The ship panel opens on the ship saved as the player's current choice.
        view.InitializeShipSelection(shipDataController.GetShipData(dataController.playerData.shipIndex), true);
        Debug.Log("Day of Week " + TimeManager.CurrentDayNumber);
    }

    /// <summary>
    /// Sorts the missions that are not current into finished and unfinished lists by their
    /// isFinished flag. Missions with isCurrent set are left out; UpdateCurrentMissionUI shows
    /// those.
    /// </summary>
    void GetMissions()
    {
        List<DataMission> allMissionList = missionManager.AllMissionList;
        var completed = new List<DataMission>();
        var notCompleted = new List<DataMission>();
        for (int index = 0; index < allMissionList.Count; index++)
        {
            DataMission data = allMissionList[index];
            if (data.data.isCurrent == 0)
            {
                if (data.data.isFinished != 0)
                {
                    completed.Add(data);
                }
                else
                {
                    notCompleted.Add(data);
                }
            }
        }

        view.PopulateMissionsList(notCompleted, completed);
    }

    void Update()
    {
        // The remaining ticks are passed every frame, so the countdown keeps moving while the menu
        // is open.
        view.SetTimer(dailyRewardManager.GetDailyRewardTimeRemainingTicks());
    }

    public void InitializeProfile()
    {
        string playerName = string.Format("{0}", playerData.playerName.ToUpper());
        string debugInfo = string.Format("{0}\n{1}M\n{2}\n{3}\n{4}\n{5}\n{6}\n{7}\n{8}S\n{9}S", GetTotalTimePlayed(), Mathf.RoundToInt(playerData.shipBestDistance),
                                         playerData.farthestSector, Mathf.RoundToInt(playerData.highestScore),
                                         playerData.maxMultiplier, playerData.maxNearMiss, playerData.orbCollected,
                                         playerData.shipDestroyed, playerData.magnetDuration, playerData.invincibleDuration);
        view.SetPlayerStats(Mathf.RoundToInt(playerData.highestScore), Mathf.RoundToInt(playerData.shipBestDistance), Mathf.RoundToInt(playerData.orbCollected));
        view.SetExpandedPlayerStats(Mathf.RoundToInt(playerData.highestScore), Mathf.RoundToInt(playerData.shipBestDistance),
                                    Mathf.RoundToInt(playerData.orbCollected),
                                    (int)playerData.farthestSector, (int)playerData.maxMultiplier, (int)playerData.maxNearMiss, (int)playerData.shipDestroyed,
                                    (int)playerData.totalJumps, GetTotalTimePlayed());

        // The highest score is cut to a long and run through the rank thresholds to get a class
        // letter; for example, 750,000 becomes D.
        int rankIndex = globalLeaderboardHelper.GetRankIndex((long)playerData.highestScore);
        view.SetPlayerClass(globalLeaderboardHelper.GetClass(rankIndex));
        view.SetWorldIndicator(TimeManager.CurrentDayNumber, true);
    }

    void InitializeQuestInfo()
    {
        SetCurrentQuest(questManager.GetDataQuest((QuestType)questManager.currentQuestTypeIndex), questManager.currentQuestTypeIndex);
    }

    /// <summary>
    /// Uses the largest unit the seconds fit under and rounds to it: 45 gives "45 s", 150 gives "2
    /// m" and 7200 gives "2 h".
    /// </summary>
    string GetTotalTimePlayed()
    {
        string returnValue;
        if (playerData.totalTimePlayed < 60)
        {
            returnValue = string.Format("{0} s", Mathf.RoundToInt(playerData.totalTimePlayed));
        }
        else if (playerData.totalTimePlayed < 60 * 60)
        {
            returnValue = string.Format("{0} m", Mathf.RoundToInt(playerData.totalTimePlayed / 60));
        }
        else
        {
            returnValue = string.Format("{0} h", Mathf.RoundToInt(playerData.totalTimePlayed / 3600));
        }
        return returnValue;
    }

    public void OnQuestCompleted(params object[] args)
    {
        SetCurrentQuest(questManager.GetDataQuest((QuestType)questManager.currentQuestTypeIndex), questManager.currentQuestTypeIndex);
    }

    /// <summary>
    /// The view reads the quest list and index straight from the manager's currentQuestTypeIndex,
    /// so callers must set that index first. ResetQuest then applies the manager's questID again.
    /// </summary>
    public void SetCurrentQuest(List<QuestData> data, int index)
    {
        view.UpdateQuest(questManager.GetDataQuest((QuestType)questManager.currentQuestTypeIndex), questManager.currentQuestTypeIndex);
        ResetQuest();
        Debug.Log("Current Quest " + questManager.questID);
    }

    public void SelectQuest(int index)
    {
        // Must be stored before SetCurrentQuest, which reads the index from the manager.
        questManager.currentQuestTypeIndex = index;
        SetCurrentQuest(questManager.GetDataQuest((QuestType)index), index);
        SetSelectedQuest(index);
        view.SetQuestsExpandState(false);
    }

    public void ResetQuest()
    {
        questManager.SetCurrentQuest(questManager.questID);
    }

    public void InitializeCurrentMissions()
    {
        var currentMissions = missionManager.GetDailyMissions().ToArray();
        view.UpdateCurrentMissionUI(currentMissions, false);
        view.UpdateCurrentMissionUI(currentMissions, true);

        GetMissions();
        view.SetMissionsExpandState(false);
    }

    /// <summary>
    /// Turns the progress of every unfinished quest of this type into orbs, then zeroes and saves
    /// each one. For example, progress of 30 and 20 on two open quests adds 50 orbs.
    /// </summary>
    public void CollectRewards(int index)
    {
        List<QuestData> quests = questManager.GetDataQuest((QuestType)index);
        float orbAmount = 0;

        for (int i = 0; i < quests.Count; i++)
        {
            if (quests[i].data.isFinished == 0 && quests[i].data.progress > 0)
            {
                orbAmount += quests[i].data.progress;
                quests[i].data.progress = 0;
                DataHandler.Save(quests[i].data);
            }
        }

        // True once the last quest of the type is done (a done quest's isFinished is 0). The list
        // must not be empty, because its last element is read.
        bool finished = quests[quests.Count - 1].data.isFinished == 0 ? true : false;

        dataController.playerData.orbCollected += orbAmount;
        DataHandler.Save(dataController.playerData);

        view.ShowQuestClaimedReward(orbAmount, index, finished);
        // CheckReward runs after the orbs are saved, and InitializeProfile then redraws the stats
        // with the new orb count.
        questManager.CheckReward();
        InitializeProfile();
    }

    public void SetSelectedQuest(int index)
    {
        view.SetQuestSelection(index);
    }
    //DAILY REWARD
    public void InitializeDailyReward()
    {
        Debug.Log("INITIALIZE REWARD");
        // The streak counts from 1, so a streak of 3 highlights reward index 2. With no streak
        // nothing is drawn.
        if (dailyRewardManager.dailyRewardStreak > 0)
        {
            int index = dailyRewardManager.dailyRewardStreak - 1;
            view.UpdateDailyReward(index);
        }
    }

    /// <summary>
    /// Runs when a new daily reward arrives. It redraws the reward panel, then clears and rolls new
    /// daily missions before redrawing the mission panels, so they show the new set.
    /// </summary>
    public void UpdateDailyReward(params object[] args)
    {
        InitializeDailyReward();
        missionManager.ResetMissions();
        missionManager.GetDailyMissions().Clear();
        missionManager.SetDailyMission();
        InitializeCurrentMissions();
    }

    public void ClaimReward(int index)
    {
        DailyRewardData data = dailyRewardManager.GetDailyRewardData(index);

        // A reward is granted only if it is unclaimed and its index is below the streak. For
        // example, with a streak of 3, indexes 0 to 2 can each be claimed once.
        if (data.isClaimed == 0 && index < dailyRewardManager.dailyRewardStreak)
        {
            data.isClaimed = 1;
            // The claim flag is saved before the orbs are added.
            DataHandler.Save(data);

            if (index < 4) dataController.playerData.orbCollected += dailyRewardManager.Reward(index);
            DataHandler.Save(dataController.playerData);

            dailyRewardManager.VerifyDailyReward();
            view.ShowClaimedDailyReward(index);
            InitializeDailyReward();
        }

        // The profile is redrawn even when nothing was claimed.
        InitializeProfile();
    }

    void OnUpdateWorldSeed(params object[] args)
    {
        view.UpdateWorldUI();
    }

    void SelectShipDisplay(int index)
    {
        // Only previews the ship; nothing is saved.
        ShipData data = shipDataController.GetShipData(index);
        view.SelectShipDisplay(data);
    }

    void SelectShip()
    {
        ShipData data = shipDataController.GetShipData(view.shipSelectionElement.currentIndex);
        view.SelectShipDisplay(data);

        // An isFinished of 1 marks a ship that still has to be bought. Buying takes the price,
        // saves the player, then sets the flag to 0, so later boarding is free.
        if (data.data.isFinished == 1)
        {
            // A price equal to the orb count is enough: 500 orbs buy a 500-orb ship and leave 0.
            if (data.price <= dataController.playerData.orbCollected)
            {
                dataController.playerData.shipIndex = view.shipSelectionElement.currentIndex;
                dataController.playerData.orbCollected -= data.price;
                DataHandler.Save(dataController.playerData);

                data.data.isFinished = 0;
                DataHandler.Save(data.data);
                view.SetShipSelectionState(false);
            }
            else
            {
                view.ShowInfsufficientFunds();
            }
        }
        else
        {
            dataController.playerData.shipIndex = view.shipSelectionElement.currentIndex;
            DataHandler.Save(dataController.playerData);
            view.SetShipSelectionState(false);
        }

        // The stats are redrawn on every path, so the orb count shows any purchase.
        view.SetPlayerStats(Mathf.RoundToInt(playerData.highestScore), Mathf.RoundToInt(playerData.shipBestDistance), Mathf.RoundToInt(playerData.orbCollected));
    }
}
