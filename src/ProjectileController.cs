/*
 * Fires the player's shots from pooled Projectile objects held by the model. Initialize loads the
 * pools, zeroes the miss counter, and reads damage from the selected ship's data. It then picks
 * missile, laser or gun from DailyRewardManager flags, with missile taking precedence.
 * FireProjectile takes from the front of the matching pool and rotates the object to the back;
 * guns and lasers fire a pair, missiles fire one.
 */
using UnityEngine;

public class ProjectileController : Bingo.Controller<SonicSurge, ProjectileModel, Bingo.View>
{

    public ProjectileType activeProjectile;
    public float missShots { get; set; }
    ShipData shipData;
    

    public override void Awake() {
        base.Awake();
        Bingo.Messenger.AddListener<GameEventTags>(GameEventTags.UPDATEMISSSHOTS, OnUpdateMissShots);
    }
    /// <summary>
    /// Called once for each Projectile that hits something other than an enemy or layer 21.
    /// Initialize resets the count to 0.
    /// </summary>
    public void OnUpdateMissShots(params object[] args){

        missShots+=1;
    }
    public void Initialize()
    {
        model.LoadResources();
        missShots = 0;
        // Requires the ShipDataController, DataController and DailyRewardManager singletons to be
        // ready before Initialize.
        shipData = MonoSingleton<ShipDataController>.Instance.GetShipData(MonoSingleton<DataController>.Instance.playerData.shipIndex);

        if (MonoSingleton<DailyRewardManager>.Instance.useMissile)
        {
            activeProjectile = ProjectileType.MISSILE;
           
        }
        else if (MonoSingleton<DailyRewardManager>.Instance.useLaser)
        {
            activeProjectile = ProjectileType.LASER;
        }
        else
        {
            activeProjectile = ProjectileType.GUN;
        }
        Debug.Log("Projectile Initialize");
    }

    public void FireProjectile(Transform enemyTransform, Transform shipTransform)
    {
        // FireGun uses only the x of this copy, set to 1 and then -1 to place the two shots on
        // either side.
        Vector3 gunPos = enemyTransform.position;
        Projectile projectile;
        
            if (activeProjectile == ProjectileType.GUN)
            {
                projectile = model.projectileList[0];
                projectile.damage = shipData.damage;
                projectile.gameObject.SetActive(true);
                
                gunPos.x = 1;
                projectile.FireGun(gunPos, shipTransform, transform);
                // Moving the fired object to the back makes the pool cycle. With N objects, a shot
                // object is reused after N more are taken.
                model.projectileList.RemoveAt(0);
                model.projectileList.Add(projectile);
                
                projectile = model.projectileList[0];
                projectile.damage = shipData.damage;
                projectile.gameObject.SetActive(true);
                gunPos.x = -1;
                projectile.FireGun(gunPos, shipTransform, transform);
                model.projectileList.RemoveAt(0);
                model.projectileList.Add(projectile);

                AudioManager.Play("Laser Gun","SFX_Battle",false,0.8f);
            }
            else if(activeProjectile == ProjectileType.LASER){
                projectile = model.laserList[0];
                projectile.damage = shipData.damage;
                projectile.gameObject.SetActive(true);
                
                gunPos.x = 1;
                projectile.FireGun(gunPos, shipTransform, transform);
                model.laserList.RemoveAt(0);
                model.laserList.Add(projectile);
                
                projectile = model.laserList[0];
                projectile.damage = shipData.damage;
                projectile.gameObject.SetActive(true);
                gunPos.x = -1;
                projectile.FireGun(gunPos, shipTransform, transform);
                model.laserList.RemoveAt(0);
                model.laserList.Add(projectile);

                AudioManager.Play("Laser Gun 4","SFX_Battle",false,0.8f);
            }
            else
            {
                projectile = model.missileList[0];
                // Missiles deal 1.5 times the ship's damage; for example, 20 becomes 30.
                projectile.damage = shipData.damage * 1.5f;
                projectile.gameObject.SetActive(true);
                projectile.FireMissile(enemyTransform, shipTransform, transform);
                model.missileList.RemoveAt(0);
                model.missileList.Add(projectile);

                AudioManager.Play("Missile","SFX_Battle",false,0.8f);
            }
    }

    public void UpdatePosition(Vector3 pos)
    {
        // Keeps the firing origin at local x and y of 0 and follows only the given z.
        transform.localPosition = new Vector3(0, 0, pos.z);
    }
}
