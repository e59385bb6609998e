/*
 * Keeps the mission catalog and the daily set of missions. On Awake it reads mission rows from a
 * text resource, builds a DataMission for each row, which loads or creates that mission's saved
 * record, and groups the missions by type. It then restores the daily set from missions flagged
 * current. If none is flagged, it flags and takes one unfinished mission from each of the first
 * three shuffled types that still have one. Gameplay reports progress through
 * CheckMissionCompletion, which adds to matching daily missions and saves after every change.
 */
using System.Collections.Generic;
using Bingo.Talrorex;
using UnityEngine;
using System;

public class MissionManager :MonoSingleton<MissionManager>
{
    #region Private Variables
    DataLoader missionDataLoader;
    /// <summary>
    /// Filled at the end of LoadDataMissionToList with the same list instances as the per-type
    /// fields below, so GetMission sees exactly what SetDictionaryForMissionType added.
    /// </summary>
    Dictionary<MissionType, List<DataMission>> missionDictionary = new Dictionary<MissionType, List<DataMission>>();
    List<DataMission> allMissions = new List<DataMission>();
    List<DataMission> distanceMission = new List<DataMission>();
    List<DataMission> sectorMission = new List<DataMission>();
    List<DataMission> orbsMission = new List<DataMission>();
    List<DataMission> nearmissMission = new List<DataMission>();
    List<DataMission> multiplierMission = new List<DataMission>();
    List<DataMission> jumpMission = new List<DataMission>();

    List<DataMission> dailyMission = new List<DataMission>();
    /// <summary>
    /// SetDailyMission draws this many missions. The array below is the pool of values cast to
    /// MissionType; ShuffleInt reorders it in place.
    /// </summary>
    int maxMission =3;
    int[] missionTypeValues = {0,1,2,3,4,5};
    #endregion

    public int dailyMissionCount{
        get{return dailyMission.Count;}
    }
    public int allMissionCount{
        get{return allMissions.Count;}
    }

    public List<DataMission> AllMissionList{
        get{return allMissions;}
    }

    void Awake()
    {
        missionDataLoader = new DataLoader(Resources.Load("Data/MissionData")as TextAsset);
        LoadDataMissionToList();
        
        SetDailyMission();
    }

    /// <summary>
    /// An index outside the daily list throws. Null comes back only when the stored entry itself is
    /// null.
    /// </summary>
    public DataMission GetDailyMission(int index){
      if(dailyMission[index] !=null){
          return dailyMission[index];
      }
      return null;
    }

    public List<DataMission> GetDailyMissions(){
        Debug.LogWarning("Mission Count " +dailyMission.Count);
        return dailyMission;
    }

    /// <summary>
    /// Appends to the daily list without clearing it first. Awake calls it after the catalog is
    /// loaded.
    /// </summary>
    public void SetDailyMission(){
        for (int i = 0; i < allMissions.Count; i++)
       {
           DataMission data = allMissions[i];
           if(data.data.isCurrent == 1){
                dailyMission.Add(data);
           }
       }
       
       // No mission was flagged current, so shuffle the type values and take the first three that
       // still have a mission. GetMission returns null when a type has no unfinished, non-current
       // mission; that type is passed over for the next one.
       if(dailyMission.Count <=0){
            int[] preAssignedMission = ShuffleInt(missionTypeValues);
            for (int i = 0; i < preAssignedMission.Length && dailyMission.Count < maxMission; i++)
            {
            MissionType type = (MissionType)preAssignedMission[i];
            DataMission mission = GetMission(type);
            if(mission != null) dailyMission.Add(mission);
            }
       }
    }

    /// <summary>
    /// Clears only the saved current flags. The in-memory daily list is not emptied here.
    /// </summary>
    public void ResetMissions(){
        for (int i = 0; i < allMissions.Count; i++)
       {
           DataMission data = allMissions[i];
           if(data.data.isCurrent == 1){
               data.data.isCurrent = 0;
               DataHandler.Save<MissionData>(data.data);
           }
       }
    }

    #region MissionUpdate Function
    /// <summary>
    /// Every daily mission of the given type receives the same progress amount.
    /// </summary>
    public void CheckMissionCompletion(MissionType type,float progress){
       for (int i = 0; i < dailyMission.Count; i++)
       {
           DataMission data = dailyMission[i];
           if(data.type == type){
                UpdateMission(data,progress);
           }
       }
    }
    /// <summary>
    /// Progress accumulates and is saved on every call. Once it reaches the target, the finished
    /// flag is set and saved again, and later calls do nothing. Example: target 500 and progress
    /// 480, plus 30, gives 510 and finishes the mission.
    /// </summary>
    public void UpdateMission(DataMission data,float progress){
        if(data.data.isFinished == 0){
            data.data.progress+=progress;

            DataHandler.Save<MissionData>(data.data);

            if(data.data.progress>= data.target){
                Debug.Log("Finished Mission " + data.id);
                data.data.isFinished = 1;
                DataHandler.Save<MissionData>(data.data);
            }
        }
    }
    #endregion

    #region Mission Assignment

     /// <summary>
     /// Returns the first mission of the type, in file order, that is neither finished nor current.
     /// It marks that mission current and saves it, so later draws skip it.
     /// </summary>
     DataMission GetMission(MissionType type)
    {
        if (missionDictionary.ContainsKey(type))
        {
            List<DataMission> list = missionDictionary[type];
            for (int i = 0; i < list.Count; i++)
            {
                DataMission mission = list[i];
                if(mission.data.isFinished == 0 && mission.data.isCurrent == 0){
                    mission.data.isCurrent = 1;
                    DataHandler.Save<MissionData>(mission.data);
                    return mission;
                }
            }
        }

        return null;
    }
    #endregion
    /// <summary>
    /// Each row is added to allMissions inside ParseDataMission and to its per-type list. The
    /// dictionary is keyed only after all rows are read.
    /// </summary>
    void LoadDataMissionToList()
    {
        DataMission mission;
        for (int i = 0; i < missionDataLoader.GetDataList.Count; i++)
        {
            string[] data = missionDataLoader.GetDataList[i];
            mission = ParseDataMission(data);
            SetDictionaryForMissionType(mission);
        }
        missionDictionary.Add(MissionType.Distance, distanceMission);
        missionDictionary.Add(MissionType.Orbs, orbsMission);
        missionDictionary.Add(MissionType.NearMiss, nearmissMission);
        missionDictionary.Add(MissionType.Sector, sectorMission);
        missionDictionary.Add(MissionType.Multiplier, multiplierMission);
        missionDictionary.Add(MissionType.Jump, jumpMission);
    }

    DataMission ParseDataMission(string[] data)
    {
        // Row columns are: id, the type as its enum name, description format, finished flag,
        // starting progress and target. Malformed rows throw from the parses, and float.Parse
        // follows the current culture's decimal separator.
        DataMission mission = new DataMission(int.Parse(data[0]), (MissionType)Enum.Parse(typeof(MissionType), data[1]), data[2], int.Parse(data[3]), float.Parse(data[4]), float.Parse(data[5]));
        allMissions.Add(mission);
        return mission;
    }

    void SetDictionaryForMissionType(DataMission data)
    {
        // A type with no case here stays only in allMissions and is never drawn as a daily
        // mission.
        switch (data.type)
        {
            case MissionType.Distance:
                distanceMission.Add(data);
                break;
            case MissionType.Orbs:
                orbsMission.Add(data);
                break;
            case MissionType.NearMiss:
                nearmissMission.Add(data);
                break;
            case MissionType.Jump:
                jumpMission.Add(data);
                break;
            case MissionType.Sector:
                sectorMission.Add(data);
                break;
            case MissionType.Multiplier:
                multiplierMission.Add(data);
                break;
        }
    }


    /// <summary>
    /// Moves a window inward from both ends. Each pass swaps a random element from the first last
    /// slots into slot last-1. For six entries that is three passes, filling slots 5, 4 and 3 with
    /// random picks. Slots 0 to 2, which SetDailyMission reads first, hold what the swaps left
    /// there. The array is changed in place.
    /// </summary>
    private int[] ShuffleInt(int[] array)
    {
        int max = array.Length;
        int min = 0;
        for (int last = max; min < last; last--, min++)
        {
            int i = UnityEngine.Random.Range(0, last) % last;
            var temp = array[i];
            array[i] = array[last - 1];
            array[last - 1] = temp;
        }
        return array;
    }
}
