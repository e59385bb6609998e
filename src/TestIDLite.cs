/*
 * Sample registry record with list and dictionary properties for CSV parsing and JSON saving.
 */
using UnityEngine;
using System.Collections.Generic;
using Bingo.Talrorex;

public class TestIDLite : BasicData
{
    public List<string> names { get; set; }
    public List<int> numbers { get; set; }

    public Dictionary<string, float> floatMap { get; set; }
}
