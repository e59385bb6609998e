/*
 * A pooled shot: a gun bullet, a laser or a homing missile. FireGun and FireMissile place it
 * relative to the ship, reparent it under the caller, and start a coroutine that moves it each
 * physics step while isActive holds. A layer-20 hit damages that Enemy and counts a hit; layer 21
 * is ignored; any other collider sends a missed-shot message. Both of those cases call Destruct.
 * OnEnable resets the flags each time the pool reactivates the object.
 */
using Bingo;
using DG.Tweening;
using System.Collections;
using UnityEngine;

public class Projectile : EMonoBehaviour
{
    public float damage;
    public ProjectileType type;
    private ParticleSystem particleFX;
    private bool fireMissile;
    private bool isActive; 
    private Transform enemyTransform;
    
    private void Start()
    {
        
    }

    private void OnEnable() {
        // Gun projectiles fetch their ParticleSystem once, while lasers fetch it on every enable.
        if((particleFX == null && type == ProjectileType.GUN) || type == ProjectileType.LASER){
            particleFX = transform.GetComponent<ParticleSystem>();
        }
        fireMissile = false;
        isActive = true;
        transform.localEulerAngles = Vector3.zero;
    }

    private void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.layer == 20)
        {
            col.GetComponent<Enemy>().OnHit(damage);
            GameManager.hits++;
            Destruct();
        }
        else if (col.gameObject.layer == 21)
        {
            return;
        }
        else
        {
            Bingo.Messenger.Send(GameEventTags.UPDATEMISSSHOTS);
            Destruct();
        }
    }


    void Destruct()
    {
        isActive = false;
        rigidbody.velocity = Vector3.zero;
        // Deactivating the object also stops its coroutines, so the movement loops end here.
        gameObject.SetActive(false);
    }

    public void FireGun(Vector3 enemyPos, Transform shipTransform, Transform parent)
    {
        collider.enabled = true;
        // While parented to the ship, the local position below is relative to the ship.
        // Reparenting under parent afterwards keeps the world position.
        transform.parent = shipTransform;
        
        
        // The direction has a small random x within 0.2, no y, and a forward z from 0.5 to 1, so
        // shots spread slightly and always travel toward world +z.
        Vector3 randomPos = Random.insideUnitSphere * 0.2f;

        randomPos.z = Random.Range(0.5f, 1.0f);
        randomPos.y =  0;

        
        // Only enemyPos.x is used, as the side offset the controller sets to 1 or -1. The height
        // of 1.3 and the 2 units forward are fixed.
        transform.localPosition = new Vector3(enemyPos.x, 1.3f, 2f);

        rigidbody.position = transform.position;
        particleFX.Play();
        transform.parent = parent;

        // The direction is not normalized, so the actual speed scales with its random length.
        StartCoroutine(MoveProjectile(randomPos));
    }

    public void FireMissile(Transform enemyTransform, Transform shipTransform, Transform parent)
    {
        if (enemyTransform.gameObject.activeSelf == false) { Destruct(); return; }
        collider.enabled = true;
        fireMissile = true;

        this.enemyTransform = enemyTransform;
        transform.parent = shipTransform;

        transform.localPosition = new Vector3(0, 0, -7);
        rigidbody.position = transform.position;
        
        transform.parent = parent;

        // The initial heading is forward, plus a small upward lift, plus a sideways kick of 0.5 to
        // 1 to a random side, so missiles arc out before homing.
        float randomFwdRot = Random.Range(-1.0f, -0.5f);
        float randomBwdRot = Random.Range(0.5f, 1f);

        float forwardOrBackward = Random.Range(0, 2) == 0 ? randomFwdRot : randomBwdRot;
        Vector3 initialDir = transform.forward + (transform.up * Random.Range(0.1f, 0.3f)) + (transform.right * forwardOrBackward);

        // Speed 200, with steering damping that ramps up to 1 over 0.5 s.
        StartCoroutine(HomingCoroutine(enemyTransform, initialDir,200f, 1f, 0.5f));
    }

    private IEnumerator HomingCoroutine(Transform target, Vector3 initialDirection, float speed, float maxDamp, float dampTime)
    {
        Vector3 direction = initialDirection.normalized;
        float currentDamping = 0.0f;
        float dampTimer = 0.0f;
        

        while (isActive)
        {
            if (target.gameObject.activeSelf)
            {
                // Steering blends the heading toward the target by a factor that grows linearly
                // from 0 and reaches maxDamp after dampTime. Example: at 0.25 s, with dampTime 0.5
                // and maxDamp 1, the factor is 0.5.
                currentDamping = Mathf.Lerp(0.0f, maxDamp, (dampTimer / dampTime));
                dampTimer += Time.fixedDeltaTime;

                transform.Translate(direction * speed * Time.fixedDeltaTime, Space.World);
                    direction = Vector3.Lerp(direction, (target.position - transform.position).normalized, currentDamping);

                Quaternion lookRotation = Quaternion.LookRotation(target.position - transform.position);
                transform.rotation = Quaternion.Slerp(transform.rotation, lookRotation, Time.deltaTime*100);
                rigidbody.rotation = transform.rotation;
                
            }
            else
            {
                // When the target is no longer active, the missile deactivates instead of flying
                // on.
                Destruct();
            }
            yield return new WaitForFixedUpdate();
           
        }
       
    }

    private IEnumerator MoveProjectile(Vector3 direction)
    {
        // 500 units per second for GUN, 700 for any other type.
        var speed = type == ProjectileType.GUN ? 500 : 700;
        while (isActive)
        {
            transform.Translate(direction * speed * Time.fixedDeltaTime, Space.World);
            yield return Yielders.FixedUpdate;
        }
    }
}
