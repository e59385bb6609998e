/*
 * Builds the four ship entries in Awake, which also loads or creates each ship's saved record, and
 * returns them by index.
 */
using System.Collections.Generic;
using Bingo.Talrorex;
using UnityEngine;


public class ShipDataController : MonoSingleton<ShipDataController> {

	List<ShipData> shipList = new List<ShipData> ();

    void Awake ()
    {
        ShipData data0 = new ShipData(0, "STEALTH - 02", 450, 3, 40, 0, 0);
        ShipData data1 = new ShipData(1, "ENDLESS - 73", 550, 3.5f, 50, 10000, 1);
        ShipData data2 = new ShipData(2, "WILD WING - 024", 600, 3.5f, 70, 50000, 1);
        ShipData data3 = new ShipData(3, "DARK FALCON - 08", 700, 4, 100, 100000, 1);

        shipList.Add(data0);
        shipList.Add(data1);
        shipList.Add(data2);
        shipList.Add(data3);
    }

    public ShipData GetShipData(int index)
    {
        // An index outside 0 to 3, or any call made before Awake fills the list, throws
        // ArgumentOutOfRangeException.
        return shipList[index];
    }
}
