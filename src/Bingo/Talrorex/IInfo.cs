/*
 * Basic info contract: a settable name and a default CSV file name.
 */
using UnityEngine;

namespace Bingo.Talrorex
{
    public interface IInfo
    {
        string name { get; set; }
        string defaultCsvFileName { get; set; }
    }
}
