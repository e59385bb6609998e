/*
 * Takes orbs from the model's pool and lays them out in a line along z.
 */
using System.Collections.Generic;
using UnityEngine;

public class OrbView : Bingo.View
{

    /// <summary>
    /// Round robin: the front orb is activated and moved to the back. The oldest placement is
    /// reused first, even if that orb is still on the track.
    /// </summary>
    public GameObject GetOrb
    {
        get
        {
            if (_orbModel)
            {
                GameObject orb = _orbModel.prefabList[0];
                orb.SetActive(true);
                _orbModel.prefabList.Remove(orb);
                _orbModel.prefabList.Add(orb);
                return orb;
            }
            else
            {
                return null;
            }
        }
    }

    OrbModel _orbModel;

    float _distance = 100;

    public void Initialize(OrbModel model)
    {
        _orbModel = model;
    }
    /// <summary>
    /// Orbs are spaced 100 units apart in z from the start position. Their x is a random value
    /// within 400 of the start x, redrawn after orbs 0, 3, 6 and so on. Example: count 5 puts orb 0
    /// at x A, orbs 1 to 3 at x B and orb 4 at x C.
    /// </summary>
    public void PlaceOrb(Vector3 startPosition, int count)
    {
        float randomX = Random.Range(startPosition.x - 400, startPosition.x + 400);
        for (int i = 0; i < count; i++)
        {

                GameObject orbGo = GetOrb;
                Vector3 orbPos = orbGo.transform.position;
                orbPos.z = startPosition.z + ( i * _distance);
                orbPos.y = startPosition.y;

                orbPos.x = randomX;
                if (i % 3 == 0)
                {
                    randomX = Random.Range(startPosition.x - 400f, startPosition.x + 400);
                }
            orbGo.transform.position = orbPos;

            orbGo.GetComponent<Orb>().Initialize();
            
        }
    }
}
