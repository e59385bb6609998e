/*
 * A boost pickup on Prefabs/Boost (layer 14). Initialize readies it when the pool places it;
 * PlayBoostAudio plays the pickup sound when the ship flies through it.
 */
using UnityEngine;

public class Boost : MonoBehaviour
{
    public void Initialize()
    {
        gameObject.SetActive(true);
    }

    public void PlayBoostAudio()
    {
        AudioManager.Play("Boost", "SFX_Battle", false, 0.7f);
    }
}
