/*
 * A power-up pickup whose prefab holds one child per power-up kind. Initialize shows one random
 * child and sets type from its index, so the child order must match PowerupType. CheckBoxPosition
 * then pushes it away from colliders on layers 10, 14 and 15 until a check finds none.
 * PlayPowerupAudio plays the sound for its type.
 */
using Bingo;
using UnityEngine;

public class Powerup : EMonoBehaviour
{
    private float _range = 20f;
    public PowerupType type;
    Transform powerup;
    Transform activePowerup;
    AudioSource powerupAsrc;

    bool onPosition;
    float yPos;

    private void Awake() {
        powerup = transform;
        yPos = powerup.GetChild(0).localPosition.y+15;
    }

    public void Initialize()
    {
        for(int i = 0; i < powerup.childCount; i++)
        {
            powerup.GetChild(i).gameObject.SetActive(false);
        }
        // Random.Range with ints excludes its upper bound. While QuestManager's powerQuestFinished
        // is 0, every child can be chosen; otherwise the last child is left out. Example: with
        // four children, the index is 0-3 or 0-2.
        int randomIndex = Random.Range(0, MonoSingleton<QuestManager>.Instance.powerQuestFinished == 0 ? powerup.childCount: powerup.childCount -1);
        activePowerup = powerup.GetChild(randomIndex);
        activePowerup.gameObject.SetActive(true);
        type = (PowerupType)randomIndex;
        AnimatePowerup();
        powerup.gameObject.SetActive(true);
        // Resetting this lets the next CheckBoxPosition calls move the new placement again.
        onPosition = false;
    }
    static Collider[] colliderCache = new Collider[30];
    private int layermask = (1 << 10) | (1 << 14) | (1 << 15);
    /// <summary>
    /// Pushes the power-up away from the mean hit position on the horizontal plane, 1000 units per
    /// second of frame time per call.
    /// </summary>
    public void CheckBoxPosition()
    {
        if (onPosition == true)
        {
            return;
        }
        
        int numOfColliders = Physics.OverlapSphereNonAlloc(powerup.position, _range, colliderCache,layermask);
        if (numOfColliders > 0)
        {
            Vector3 avgPosition = new Vector3();
            int averageCollidersCounter = 0;
            for (int i = 0; i < numOfColliders; ++i)
            {
                avgPosition += colliderCache[i].transform.position;
                ++averageCollidersCounter;
            }

            if (averageCollidersCounter > 0)
            {
                avgPosition /= averageCollidersCounter;
                
            }
            avgPosition.y = powerup.position.y;
            var dirToMove = ((powerup.position - avgPosition).normalized) * Time.deltaTime * 1000f;
            powerup.position += dirToMove;
        }
        else
        {
            onPosition = true;
        }
    }

    void AnimatePowerup()
    {
    }

    public void PlayPowerupAudio()
    {
        string name = string.Empty;
        // Only Magnet, Invincible and Jump have sound names here.
        switch (type)
        {
            case PowerupType.Magnet:
                name = "Magnet";
                break;
            case PowerupType.Invincible:
                name = "Shield";
                break;
            case PowerupType.Jump:
                name = "Jump";
                break;
        }
        AudioManager.Play(name,"SFX_Battle",false,0.7f);

    }
}
