/*
 * Spawn and despawn hooks for objects kept in a pool.
 */
using UnityEngine;

namespace Bingo.Utility{
    public interface IPoolable
    {
        void OnSpawn();
        void OnDespawn();
    }
}
