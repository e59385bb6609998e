/*
 * Loads quest definitions from the Data/QuestData text resource, builds a QuestData object for
 * each row, and groups them by type for the UI panels. It tracks the current path index and three
 * path-completion flags in PlayerPrefs. It also finishes, selects and runs quests by id through
 * the Quest component. Initialize runs from Awake, so the lists are filled and the reward flags
 * are checked before other scripts query GetDataQuest.
 */
using System.Collections.Generic;
using Bingo;
using DG.Tweening;
using UnityEngine;
using DataHandler = Bingo.Talrorex.DataHandler;

public class QuestManager : MonoSingleton<QuestManager>
{
    private int _currentQuestTypeIndex;

    /// <summary>
    /// The completion flags default to 1, written to PlayerPrefs on first run; CheckReward sets a
    /// flag to 0 when that path's final quest has no progress left.
    /// </summary>
    private int _masteryQuestFinished = 1;
    private int _powerQuestFinished = 1;
    private int _destructionQuestFinished = 1;
    public bool isQuestStarted;

    private DataLoader questDataLoader;
    private Quest quest;
    private Dictionary<QuestType, List<QuestData>> questDataDictionary = new Dictionary<QuestType, List<QuestData>>();
    private List<QuestData> questAbilityList = new List<QuestData>();
    private List<QuestData> questUpgradeList = new List<QuestData>();
    private List<QuestData> questPartsList = new List<QuestData>();
    private List<QuestData> allQuestData = new List<QuestData>();

    public int questID { get; set; }

    /// <summary>
    /// Each getter re-reads PlayerPrefs, so the backing field is only a cache and writes from
    /// elsewhere are picked up.
    /// </summary>
    public int currentQuestTypeIndex
    {
        get
        {
            _currentQuestTypeIndex = PlayerPrefs.GetInt("CurrentQuestIndex");
            return _currentQuestTypeIndex;
        }
        set
        {
            _currentQuestTypeIndex = value;
            PlayerPrefs.SetInt("CurrentQuestIndex", _currentQuestTypeIndex);
        }
    }

    public int masteryQuestFinished
    {
        get
        {
            _masteryQuestFinished = PlayerPrefs.GetInt("MasteryQuestFinished");
            return _masteryQuestFinished;
        }
        set
        {
            _masteryQuestFinished = value;
            PlayerPrefs.SetInt("MasteryQuestFinished", _masteryQuestFinished);
        }
    }

    public int powerQuestFinished
    {
        get
        {
            _powerQuestFinished = PlayerPrefs.GetInt("PowerQuestFinished");
            return _powerQuestFinished;
        }
        set
        {
            _powerQuestFinished = value;
            PlayerPrefs.SetInt("PowerQuestFinished", _powerQuestFinished);
        }
    }

    public int destructionQuestFinished
    {
        get
        {
            _destructionQuestFinished = PlayerPrefs.GetInt("DestructionQuestFinished");
            return _destructionQuestFinished;
        }
        set
        {
            _destructionQuestFinished = value;
            PlayerPrefs.SetInt("DestructionQuestFinished", _destructionQuestFinished);
        }
    }

    private void Awake()
    {
        Initialize();
    }

    private void Initialize()
    {
        // "as" gives null when the resource is missing or not text.
        questDataLoader = new DataLoader(Resources.Load("Data/QuestData") as TextAsset);
        quest = GetComponent<Quest>();
        LoadQuestData();

        // Seeds each key on first run only, so saved values survive later launches.
        if (!PlayerPrefs.HasKey("CurrentQuestIndex"))
            PlayerPrefs.SetInt("CurrentQuestIndex", _currentQuestTypeIndex);
        _currentQuestTypeIndex = PlayerPrefs.GetInt("CurrentQuestIndex");

        if (!PlayerPrefs.HasKey("MasteryQuestFinished"))
            PlayerPrefs.SetInt("MasteryQuestFinished", _masteryQuestFinished);
        _masteryQuestFinished = PlayerPrefs.GetInt("MasteryQuestFinished");

        if (!PlayerPrefs.HasKey("PowerQuestFinished"))
            PlayerPrefs.SetInt("PowerQuestFinished", _powerQuestFinished);
        _powerQuestFinished = PlayerPrefs.GetInt("PowerQuestFinished");

        if (!PlayerPrefs.HasKey("DestructionQuestFinished"))
            PlayerPrefs.SetInt("DestructionQuestFinished", _destructionQuestFinished);
        _destructionQuestFinished = PlayerPrefs.GetInt("DestructionQuestFinished");

        // CheckReward indexes the last entry of each type's list, so every type needs at least one
        // quest row or it throws.
        CheckReward();
    }

    private void LoadQuestData()
    {
        for (int i = 0; i < questDataLoader.GetDataList.Count; i++)
        {
            string[] stringArray = questDataLoader.GetDataList[i];
            QuestData questData = ParseQuestData(stringArray);
            allQuestData.Add(questData);
            SetQuestDataToList(questData);
        }

        // Dictionary.Add throws if a key is added twice, so LoadQuestData must run only once per
        // instance.
        questDataDictionary.Add(QuestType.Ability, questAbilityList);
        questDataDictionary.Add(QuestType.Upgrades, questUpgradeList);
        questDataDictionary.Add(QuestType.Parts, questPartsList);
    }

    private void SetQuestDataToList(QuestData data)
    {
        switch (data.type)
        {
            case QuestType.Ability:
                questAbilityList.Add(data);
                break;
            case QuestType.Upgrades:
                questUpgradeList.Add(data);
                break;
            case QuestType.Parts:
                questPartsList.Add(data);
                break;
        }
    }

    /// <summary>
    /// Column order: id, difficulty, isFinished, title, description, type name, reward points,
    /// position, direction, index. int.Parse and Enum.Parse (case-sensitive) throw on malformed or
    /// unknown values.
    /// </summary>
    private QuestData ParseQuestData(string[] data)
    {
        QuestData questdata = new QuestData(int.Parse(data[0]), int.Parse(data[1]), int.Parse(data[2]), data[3], data[4],
            (QuestType) System.Enum.Parse(typeof(QuestType), data[5]), int.Parse(data[6]), int.Parse(data[7]), data[8], int.Parse(data[9]));
        return questdata;
    }

    public List<QuestData> GetDataQuest(QuestType type)
    {
        // Returns null for a type with no list; callers such as QuestInfoElement index the result
        // directly.
        return questDataDictionary.ContainsKey(type) ? questDataDictionary[type] : null;
    }

    public void SetQuestFinished(int id)
    {
        // Find returns null for an unknown id, which makes the next line throw
        // NullReferenceException.
        var data = allQuestData.Find(c => c.id == id);
        // Setting isFinished to 0 marks the quest done. The record is saved and ONCOMPLETEDQUEST
        // is broadcast so listeners can refresh.
        data.data.isFinished = 0;
        DataHandler.Save(data.data);
        Messenger.Send(GameEventTags.ONCOMPLETEDQUEST);
        Debug.Log("Quest ID " + id + " ID " + data.id + " Quest Finished ");
    }

    public void SetCurrentQuest(int id)
    {
        // Clears the current mark on every other quest and saves each change; the quest with the
        // given id is left as it is.
        for (int i = 0; i < allQuestData.Count; i++)
        {
            if (allQuestData[i].data.isCurrent == 1 && allQuestData[i].id != id)
            {
                allQuestData[i].data.isCurrent = 0;
                DataHandler.Save(allQuestData[i].data);
            }
        }
    }

    public void PlayCurrentQuest()
    {
        Debug.Log("play quest id" + questID);
        QuestData data = allQuestData.Find(c => c.id == questID);
        // Runs only a quest not yet done (isFinished 1) with the id set by QuestInfoElement.
        if (data.data.isFinished == 1)
        {
            quest.PlayQuest(questID);
        }
    }

    public void StopCurrentQuest()
    {
        Debug.Log("stop quest id" + questID);
        quest.StopQuest(questID);
    }

    // Set reward to player from every quest finished
    public void CheckReward()
    {
        // A final quest with progress 0 marks its path finished; finishing the Parts path also
        // turns on the laser in DailyRewardManager.
        if (questAbilityList[questAbilityList.Count - 1].data.progress == 0)
            masteryQuestFinished = 0;

        if (questUpgradeList[questUpgradeList.Count - 1].data.progress == 0)
            powerQuestFinished = 0;

        if (questPartsList[questPartsList.Count - 1].data.progress == 0)
        {
            destructionQuestFinished = 0;

            MonoSingleton<DailyRewardManager>.Instance.useLaser = true;
        }
        Debug.LogWarning("_powerQuestFinished" + powerQuestFinished);
    }
}
