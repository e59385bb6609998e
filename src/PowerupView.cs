/*
 * Places one pooled power-up at the given position and rerolls its kind through
 * Powerup.Initialize.
 */
using System.Collections.Generic;
using UnityEngine;

public class PowerupView : Bingo.View
{

    /// <summary>
    /// The front of the pool is activated and moved to the back. With N pooled objects, placement
    /// N+1 reuses the first object wherever it is.
    /// </summary>
    public GameObject GetPowerup
    {
        get
        {
            if (_powerupModel)
            {
                GameObject powerup = _powerupModel.prefabList[0];
                powerup.SetActive(true);
                _powerupModel.prefabList.Remove(powerup);
                _powerupModel.prefabList.Add(powerup);
                return powerup;
            }
            else
            {
                return null;
            }
        }
    }

    PowerupModel _powerupModel;

    float _distance = 100;

    public void Initialize(PowerupModel model)
    {
        _powerupModel = model;
    }
    public void PlacePowerup(Vector3 startPosition)
    {
            GameObject powerupGo = GetPowerup;
            powerupGo.transform.position = startPosition;
            powerupGo.GetComponent<Powerup>().Initialize();
            
        
    }
}
