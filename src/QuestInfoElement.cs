/*
 * Draws one quest path panel: seven quest nodes placed on a grid, coloured by path, joined by
 * guide lines, with title, description, a done count and a reward button. UpdateQuestStatus takes
 * the path's list from QuestManager using questIndex as the quest type. SetCurrentQuestInfo zeroes
 * every line width, picks and saves the current quest (the first one not yet done), then lays out
 * each node and its outgoing line. Throughout, a quest whose isFinished is 0 counts as done.
 */
using System.Collections.Generic;
using Bingo;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using DataHandler = Bingo.Talrorex.DataHandler;

public class QuestInfoElement : MonoBehaviour
{
    /// <summary>
    /// A negative value skips loading on Start; the panel is then filled by callers of SetQuestInfo
    /// and reports the current quest id to QuestManager.
    /// </summary>
    public int questIndex = -1;

    public Image imgGrid;
    public GameObject mainQuest;
    public GameObject[] questArray;
    public Text textPath;
    public Text textTitle;
    public Text textDescription;
    public Text textQuestCount;
    public Button btnReward;
    public Button btnSelect;


    /// <summary>
    /// Both path names and questTypeColor are indexed by the currentIndex passed in, so it must be
    /// 0 to 2.
    /// </summary>
    private string[] path = {"MASTERY", "POWER", "DESTRUCTION"};
    private Color[] questTypeColor;
    /// <summary>
    /// Names of the line children under each node; quest direction values must be one of these
    /// names to be found.
    /// </summary>
    private string[] line = {"BottomLine", "TopLine", "RightLine", "TopSideLine", "BottomSideLine"};
    /// <summary>
    /// The data list and questArray must each have at least seven entries, or the loops throw.
    /// </summary>
    private const int MAXQUEST = 7;
    private int selectedIndex;

    private void Awake()
    {
        questTypeColor = new Color[3];
        questTypeColor[0] = new Color(1f, 0.27f, 0f, 1f);
        questTypeColor[1] = new Color(0f, 0.67f, 1f, 1f);
        questTypeColor[2] = new Color(0.95f, 1f, 0f, 1f);
    }

    private void Start()
    {
        UpdateQuestStatus();
    }

    public void UpdateQuestStatus()
    {
        if (questIndex >= 0) SetQuestInfo(MonoSingleton<QuestManager>.Instance.GetDataQuest((QuestType) questIndex), questIndex);
    }

    public void SetQuestInfo(List<QuestData> data, int currentIndex)
    {
        SetCurrentQuestInfo(data, currentIndex);
    }

    public void SetCurrentQuestInfo(List<QuestData> data, int currentIndex)
    {
        ResetCurrentQuestDisplay(data);
        string nextLineDirection = string.Empty;
        int questsDone = 0;
        int currentQuestIndex = CurrentQuestIndex(data);
        // Only a panel without its own questIndex sets QuestManager.questID, which
        // PlayCurrentQuest later uses.
        if (questIndex < 0) MonoSingleton<QuestManager>.Instance.questID = data[currentQuestIndex].id;
        selectedIndex = currentIndex;
        Debug.Log("Has reward to claimed " + HasRewardNotClaimed(data));
        if (btnReward != null) btnReward.gameObject.SetActive(HasRewardNotClaimed(data));
        imgGrid.color = questTypeColor[currentIndex];
        mainQuest.transform.Find("QuestStatus").GetComponent<Image>().color = questTypeColor[currentIndex];
        // The main node's line uses the first quest's direction with the shorter main widths from
        // GetLineWidth.
        SetRectWidth(mainQuest.transform.Find(data[0].direction).GetComponent<RectTransform>(), GetLineWidth(data[0].direction, true));
        for (int i = 0; i < MAXQUEST; i++)
        {
            // isFinished 0 means done, so this counts completed quests.
            if (data[i].data.isFinished == 0) questsDone++;
            questArray[i].transform.Find("QuestStatus").GetComponent<Image>().DOKill();
            // Each node draws its line toward the next quest's direction; the seventh has no next
            // and draws none.
            nextLineDirection = i < MAXQUEST - 1 ? data[i + 1].direction : string.Empty;
            SetQuestStatus(i, data[i].data.isFinished, data[i].data.isCurrent, data[i].position, data[i].index);
            SetQuestLineGuide(i, data[i].data.isFinished, nextLineDirection);
        }

        // For example, "3/7" when three quests are done.
        if (textQuestCount != null) textQuestCount.text = string.Format("{0}/{1}", questsDone, MAXQUEST);

        if (textTitle != null)
        {
            textPath.color = questTypeColor[currentIndex];
            // All seven done: shows the path's unlocked bonus and hides the select button.
            if (questsDone == MAXQUEST)
            {
                textTitle.text = "QUEST FINISHED!";
                textDescription.text = GetFinishedDescription(data[currentQuestIndex]);
                btnSelect.gameObject.SetActive(false);
            }
            else
            {
                textTitle.text = data[currentQuestIndex].title.ToUpper();
                textDescription.text = data[currentQuestIndex].description.ToUpper();
            }
        }

        if (textPath != null) textPath.text = string.Format("PATH OF {0}", path[currentIndex]);
    }

    /// <summary>
    /// Returns the bonus text for the quest's type, or an empty string for any type not listed.
    /// </summary>
    private string GetFinishedDescription(QuestData data)
    {
        string description = string.Empty;
        switch (data.type)
        {
            case QuestType.Ability:
                description = "TURN SPEED INCREASED TO 25%";
                break;
            case QuestType.Parts:
                description = "WEAPON HAS BEEN UPGRADED TO LASER";
                break;
            case QuestType.Upgrades:
                description = "JUMP POWERUP UNLOCKED";
                break;
        }

        return description;
    }

    public void ResetCurrentQuestDisplay(List<QuestData> data)
    {
        string nextLineDirection = string.Empty;
        for (int i = 0; i < MAXQUEST; i++)
        {
            for (int j = 0; j < line.Length; j++)
            {
                // Every line starts at zero width so lines from an earlier display do not stay
                // visible.
                SetRectWidth(questArray[i].transform.Find(line[j]).GetComponent<RectTransform>(), 0);
            }
        }
    }

    void SetQuestStatus(int index, int isfinished, int current, int position, int posindex)
    {
        questArray[index].SetActive(true);
        // Grid step is 103 units with x offset by -208, e.g. index 2 and position 1 place the node
        // at (-2, 103).
        questArray[index].GetComponent<RectTransform>().anchoredPosition = new Vector2(posindex * 103f - 208f, 103 * position);
        // Since && binds tighter than ||, the node gets the path colour when it is done, or when
        // it is marked both not done and current; otherwise it is gray.
        questArray[index].transform.Find("QuestStatus").GetComponent<Image>().color = isfinished == 1 && current == 1|| isfinished == 0 ? questTypeColor[selectedIndex] : Color.gray;
    }

    private void SetRectWidth(RectTransform rect, float size)
    {
        rect.sizeDelta = new Vector2(size, rect.sizeDelta.y);
    }

    void SetQuestLineGuide(int index, int finished, string direction)
    {
        // Lines are drawn only from done nodes, so the guide stops at the first unfinished quest.
        if (finished == 0 && direction != string.Empty)
            SetRectWidth(questArray[index].transform.Find(direction).GetComponent<RectTransform>(), GetLineWidth(direction));
    }

    bool HasRewardNotClaimed(List<QuestData> data)
    {
        for (int i = 0; i < data.Count; i++)
        {
            // A reward is waiting when a quest is done but its progress, which holds reward
            // points, is still above zero.
            if (data[i].data.isFinished == 0 && data[i].data.progress > 0)
                return true;
        }

        return false;
    }

    /// <summary>
    /// Pixel widths per line name; the main node uses shorter right and side lines. Unknown names
    /// fall back to 65.
    /// </summary>
    float GetLineWidth(string direction, bool isMain = false)
    {
        switch (direction)
        {
            case "BottomLine":
                return 65.0f;
            case "TopLine":
                return 65.0f;
            case "RightLine":
                return isMain ? 44.0f : 65.0f;
            case "TopSideLine":
                return isMain ? 102.0f : 116.0f;
            case "BottomSideLine":
                return isMain ? 102.0f : 116.0f;
            default:
                return 65.0f;
        }
    }

    int CurrentQuestIndex(List<QuestData> data)
    {
        for (int i = 0; i < MAXQUEST; i++)
        {
            // The first quest not yet done is marked current and saved. If all are done, index 0
            // is returned without saving.
            if (data[i].data.isFinished == 1)
            {
                data[i].data.isCurrent = 1;
                DataHandler.Save(data[i].data);
                return i;
            }
        }

        return 0;
    }
}
