/*
 * Holds one quest's definition plus its persisted MissionData record. The constructor loads the
 * record saved under "Quest" + id. Only when no save exists does it build a new record from the
 * given finished flag, with current set to 0 and reward points stored as progress, and save it. An
 * existing save therefore overrides the values passed in.
 */
using Bingo.Talrorex;

public class QuestData
{
    public int id;
    public int difficulty;
    public MissionData data;
    public string title;
    public string description;
    public QuestType type;
    public int position;
    public string direction;
    public int index;

    public QuestData(int _id, int _difficulty, int _isFinished, string _title, string _description, QuestType _type, int _rewardPoints, int _position, string _direction,
        int _index)
    {
        id = _id;
        difficulty = _difficulty;
        data = new MissionData();
        var loaded = DataHandler.Load(data, "Quest" + _id);
        if (!loaded)
        {
            data = new MissionData();
            data.name = "Quest" + _id;
            data.isFinished = _isFinished;
            data.isCurrent = 0;
            data.progress = _rewardPoints;
            DataHandler.Save(data);
        }

        title = _title;
        description = _description;
        type = _type;
        position = _position;
        direction = _direction;
        index = _index;
    }
}
