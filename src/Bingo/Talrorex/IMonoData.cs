/*
 * Holder of one IData, with Load and Save operations.
 */
using UnityEngine;

namespace Bingo.Talrorex
{
    public interface IMonoData
    {
        IData data { get; set; }

        void Load();
        void Save();
    }
}
