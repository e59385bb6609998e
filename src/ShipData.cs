/*
 * Holds one ship's stats and loads its saved MissionData under the key "ShipData" plus the index,
 * creating and saving a default record when loading fails.
 */
using Bingo.Talrorex;
using UnityEngine;

public class ShipData
{
    public int index;
    public string name;
    public float handling;
    public float power;
    public float damage;
    public int price;

    public MissionData data;

    public ShipData(int _index, string _name, float _handling, float _power, float _damage, int _price, int _unlocked)
    {
        data = new MissionData();

        bool state = DataHandler.Load<MissionData>(data, "ShipData" + _index);
        Debug.Log("test data" + state);

        // On a failed load the partly filled object is replaced, so ship 2 gets a record with
        // isFinished = 1 and progress = 50000.
        if (!state)
        {
            data = new MissionData();
            data.name = "ShipData" + _index;

            data.isFinished = _unlocked;
            data.progress = _price;

            DataHandler.Save<MissionData>(data);

            Debug.Log("Isfinished " + data.isFinished);
        }

        // The stat fields are set the same way whether the record loaded or was created.
        index = _index;
        name = _name;
        handling = _handling;
        power = _power;
        damage = _damage;
        price = _price;
    }
}
