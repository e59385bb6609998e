/*
 * A collectible orb placed on the track. While a magnet broadcast is active, it is pulled sideways
 * to the ship's x. Two helpers separate it from nearby objects: one moves the orb away from
 * layer-10 colliders, and the other pushes layer-13 colliders away from the orb, one frame's worth
 * per call. PlayDestruction counts the pickup, plays a sound and hides the visual child.
 * Initialize restores the collider, the visual and the flags when the pool reuses the orb.
 */
using DG.Tweening;
using UnityEngine;

public class Orb : MonoBehaviour
{
    private float _range = 20f;
    private float magnetDuration = 3f;
    /// <summary>
    /// Shared by all orbs. OverlapSphereNonAlloc fills at most 30 entries, so any further overlaps
    /// are ignored.
    /// </summary>
    static Collider[] colliderCache = new Collider[30];
    private Transform orb;
    private ParticleSystem destructionfx;
    private BoxCollider col;
    private Transform _shipTransform;
    private float magnetTime;
    private bool startMagnet;
    private bool isAnimating;
    private InGameStateController ingameController;
    private AudioSource orbAsource;
    private bool isDone;
    private bool isDoneChecking;


    private void Awake()
    {
        // Child 1 must carry a ParticleSystem. Child 0 is the visible orb that Initialize and
        // PlayDestruction toggle.
        destructionfx = this.transform.GetChild(1).GetComponent<ParticleSystem>();
        col = GetComponent<BoxCollider>();
    }
    private void Start()
    {
        orb = this.transform;
        // Requires the current state machine to be the in-game one, since the cast is dereferenced
        // right away.
        _shipTransform = (Bingo.Talrorex.StateMachineController.current as InGameStateMachineController).shipController.shipWorld;
        ingameController = (Bingo.Talrorex.StateMachineController.current as InGameStateMachineController).inGameStateController;
        orbAsource = GetComponent<AudioSource>();

        // Every orb subscribes, so one magnet message starts the timer on all of them at once.
        Bingo.Messenger.AddListener<GameEventTags>(GameEventTags.ACTIVATEMAGNET, OnActiveMagnet);
    }

    public void Initialize()
    {
        col.enabled = true;
        transform.GetChild(0).gameObject.SetActive(true);
        isAnimating = false;
        isDone = false;
        isDoneChecking = false;
    }
    /// <summary>
    /// args[0] turns the magnet on or off, and args[1] is its duration in seconds. The start time
    /// is recorded only when turning it on.
    /// </summary>
    void OnActiveMagnet(params object[] args){

        magnetDuration = (float)args[1];
        startMagnet = (bool)args[0];
        isAnimating = false;
        if(startMagnet){
            magnetTime = Time.time;
        }
    }

private void FixedUpdate() {
    if(startMagnet){
        ActivateMagnet();
        // Example: a magnet started at 10 s with duration 3 keeps pulling until Time.time passes
        // 13.
        if((magnetTime + magnetDuration) < Time.time){
            startMagnet = false;
        }
    }
}
    /// <summary>
    /// Moves the orb straight away from the mean position of the layer-10 colliders in range. Once
    /// a check finds none, isDone stops further checks until Initialize runs.
    /// </summary>
    public void CheckBoxPosition()
    {
        if (isAnimating == true)
        {
            return;
        }

        if (isDone == true)
        {
            return;
        }

        int numOfColliders = Physics.OverlapSphereNonAlloc(orb.position, _range, colliderCache, 1 << 10);
        
        if (isDone == false)
        {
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
                avgPosition.y = orb.position.y;
                // Copying the orb's height keeps the push horizontal. It moves 1000 units per
                // second of frame time; example: 20 units at 0.02 s per frame.
                var dirToMove = (orb.position - avgPosition).normalized * Time.deltaTime * 1000f;
                orb.position += dirToMove;
            }
            else
            {
                isDone = true;
            }
        }
    }
    /// <summary>
    /// Pushes every other layer-13 collider in range directly away from the orb's position, at the
    /// same 1000 units per second of frame time.
    /// </summary>
    public void CheckOrbPosition()
    {
        if (isAnimating == true)
        {
            return;
        }
        if(isDoneChecking == true){
            return;
        }
        int numOfColliders = Physics.OverlapSphereNonAlloc(orb.position, _range, colliderCache, 1<<13);
        Vector3 avgPosition = new Vector3();
        // AVERAGE POSITION METHOD - OBSTACLE POSITION TAKEN, RELATIVE TO ORB
        if (isDoneChecking == false)
        {
            if (numOfColliders> 0)
            {
                for (int i = 0; i < numOfColliders; ++i)
                {
                    if (colliderCache[i].transform != orb)
                    {
                        avgPosition = orb.position;
                        Vector3 dirToMove = ((colliderCache[i].transform.position - avgPosition).normalized) * Time.deltaTime * 1000f;
                        colliderCache[i].transform.position += dirToMove;
                    }
                    
                }
            }
            else
            {
                isDoneChecking = false;
            }
        }
    }

    void ActivateMagnet(){
        // Pulls only when the orb's z minus the ship's z is 30 or less, which includes orbs
        // already behind the ship. Only x changes, and isAnimating then blocks both push helpers.
        if (this.transform.position.z - _shipTransform.transform.position.z <= 30)
        {
            var shipPos = orb.position;
            shipPos.x = _shipTransform.position.x;
            // Inside FixedUpdate, Time.deltaTime is the fixed step. At 0.02 s the factor is 1, so
            // the orb reaches the ship's x in a single step.
            orb.position = Vector3.Lerp(orb.position, shipPos, Time.deltaTime * 50f);
            isAnimating = true;
            
        }
    }

    public void PlayDestruction()
    {
        // The collider acts as the collected flag. After the first pickup it is off, so repeat
        // calls return early until Initialize turns it on again.
        if (col.enabled == false) return;
        ingameController.UpdateCollectedOrbs();
       
        AudioManager.Play3DAudio("GetOrb","SFX_Battle",orbAsource,false, 1f);
        col.enabled = false;
        transform.GetChild(0).gameObject.SetActive(false);

        startMagnet = false;
        isAnimating = false;
    }
    
    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.blue;
        Gizmos.DrawWireSphere(orb.position, _range);
    }
}
