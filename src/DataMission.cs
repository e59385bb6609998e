/*
 * Pairs a mission's fixed definition with its saved progress record. The constructor loads the
 * record named "Mission" plus the id. If no record exists, it creates one from the row's starting
 * values and saves it. The description is a format string filled in with the target.
 */
using UnityEngine;
using Bingo.Talrorex;

public class DataMission
{
    public MissionData data;
    public int id;
    public MissionType type;
    public string description;
    public float target;

    public DataMission(int _id, MissionType _type, string _description, int _isfinished, float _progress, float _target)
    {
        id = _id;
        type = _type;
        
        data = new MissionData();

        bool hasdata = DataHandler.Load<MissionData>(data, "Mission" + _id );
        if(hasdata == false)
        {
            // A fresh record always starts with isCurrent at 0, whatever the row says.
            data = new MissionData();
            data.name = "Mission" + _id;
            data.isFinished = _isfinished;
            data.isCurrent = 0;
            data.progress   =_progress;

            DataHandler.Save<MissionData>(data);
        }
        

        target = _target;
        // Example: "Travel {0} meters" with target 500 gives "Travel 500 meters".
        description = string.Format(_description, _target);
    }

    /// <summary>
    /// Saves only when a stored record already exists under this mission's name.
    /// </summary>
    public void Save(){
        bool hasdata = PlayerPrefs.HasKey("Mission" + id);
        if(hasdata){
            DataHandler.Save<MissionData>(data);
        }
    }

    public void Reset(){
    }
}
