/*
 * Info that converts to and from a string-keyed object map and carries an rID.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Bingo.Talrorex
{
    public interface IData : IInfo
    {
        string rID { get; set; }
        Dictionary<string, object> Serialize();
        void Deserialize(Dictionary<string, object> idliteMap);
    }
}
