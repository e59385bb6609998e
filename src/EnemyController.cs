/*
 * Spawns pooled Enemy ships from EnemyModel over time and keeps run counters that the enemies
 * update through Messenger events. Initialize must run before spawning: it fills the pool and
 * finds the in-game state machine and the player's ship transform that each enemy is given.
 * SpawnEnemy(true) raises the sector's enemy quota and starts IShowEnemy, which tries one spawn
 * every 3 to 4 seconds until game over or the sector info is shown. SpawnEnemy(false) stops it and
 * reads the next sector number. ShowEnemy enforces the per-sector quota and the active limit, and
 * it rotates the pool list so the used enemy moves to the end.
 */
using System.Collections;
using UnityEngine;
using Bingo;
using Bingo.Talrorex;
using DG.Tweening;

public class EnemyController : Controller<SonicSurge, EnemyModel, EnemyView>
{
    private float deathTime = 20;
    /// <summary>
    /// Starts at 4, but Initialize sets it to 3 before any spawn.
    /// </summary>
    private float maxActiveEnemy = 4;

    private InGameStateMachineController ingameController;
    private Transform shipTransform;
    private int currentSector;

    private IEnumerator showEnemyCoroutine;
    private bool hasSpawn;

    public float overtakeCount { get; set; }
    public float activeEnemyCount { get; set; }
    public float killedEnemyCount { get; set; }
    public float maxEnemyPerSector { get; set; }
    public float enemyCount { get; set; }

    public override void Awake()
    {
        base.Awake();
        Messenger.AddListener<GameEventTags>(GameEventTags.UPDATEOVERTAKE, OnUpdateOvertake);
        Messenger.AddListener<GameEventTags>(GameEventTags.UPDATEACTIVEENEMY, OnUpdateActiveEnemy);
        Messenger.AddListener<GameEventTags>(GameEventTags.UPDATEKILLEDENEMY, OnUpdateKilledEnemy);
        showEnemyCoroutine = IShowEnemy();
    }

    void OnUpdateOvertake(params object[] args)
    {
        overtakeCount++;
        ingameController.DisplayStatusInfo(PowerupType.Overtake);
    }

    void OnUpdateActiveEnemy(params object[] args)
    {
        // args[0] is +1f from Enemy.Initialize or -1f from Enemy.Kill. The cast requires a boxed
        // float.
        this.activeEnemyCount = this.activeEnemyCount + (float)args[0];
    }

    void OnUpdateKilledEnemy(params object[] args)
    {
        this.killedEnemyCount++;
        // args[0] must be a boxed Vector3, which Enemy.OnHit sends as the enemy's position.
        ingameController.inGameStateController.DisplayEnemyScore((Vector3)args[0]);
    }

    /// <summary>
    /// Resets the run counters. maxEnemyPerSector restarts at 10 and maxActiveEnemy at 3.
    /// </summary>
    public void Initialize()
    {
        this.model.LoadResources();
        ingameController = StateMachineController.current as InGameStateMachineController;
        shipTransform = ingameController.shipController.shipWorld;

        this.killedEnemyCount = 0;
        this.overtakeCount = 0;
        this.activeEnemyCount = 0;
        this.enemyCount = 0;
        this.currentSector = 1;
        this.maxEnemyPerSector = 10;
        this.maxActiveEnemy = 3;
	}

	/// <summary>
	/// The quota grows by the current sector number on each start and is never reset between
	/// sectors. For example, it goes from 10 to 11 in sector 1, then to 13 if the next sector is 2.
	/// After either branch it also speeds enemies up during sector info and disables them all on
	/// game over.
	/// </summary>
	public void SpawnEnemy(bool spawn)
    {  
        if (spawn)
        {
            maxEnemyPerSector += currentSector;
            enemyCount = 0;

            // Started by name so that StopCoroutine with the same string can stop it. Unity only
            // stops coroutines started by string through the string overload.
            StartCoroutine("IShowEnemy");
        }
        else
        {
            StopCoroutine("IShowEnemy");

            currentSector = ingameController.levelController.GetCurrentLevel();
        }
  
             
        if (ingameController.onShowSectorInfo)
        {
            OnSectorEnd();
        }
              
        if(ingameController.IsGameOver)
        {
            DisableEnemy();
        }  
    }


    IEnumerator IShowEnemy()
    {
        float spawnRate = .8f / (maxEnemyPerSector);
        float currentSpawnTime = .1f;

        // The loop ends on its own once the game is over or the sector info is showing, even
        // without SpawnEnemy(false).
        while (!ingameController.IsGameOver && !ingameController.onShowSectorInfo)
        {
            hasSpawn = false;

			yield return new WaitForSeconds(UnityEngine.Random.Range(3f, 4f));

            if (!hasSpawn)
            {
                hasSpawn = true;
                currentSpawnTime += spawnRate;
                ShowEnemy(1);
            }
        }
    }

    /// <summary>
    /// Rejects the whole request if it would pass either limit. For example, with enemyCount 11 and
    /// a quota of 11, or with 3 active and a maximum of 3, nothing spawns. Both counters rise
    /// before the loop. If the head of the list is still active, that rise is undone and the enemy
    /// is moved to the end, and the iteration spawns nothing rather than trying the next one.
    /// </summary>
    private void ShowEnemy(int count) 
    {
        if ((this.enemyCount + count) > this.maxEnemyPerSector)
            return;

        if ((this.activeEnemyCount + count) > this.maxActiveEnemy)
            return;

        GameManager.enemyCount += count;
        this.enemyCount += count;

        for (int i = 0; i < count; i++)
        {
            Enemy tempEnemy = this.model.enemyList[0];

            if (tempEnemy.enemyMesh.activeSelf == true && tempEnemy.gameObject.activeSelf == true) //the first enemy in the list should be non active, dunno why the 1st enemy is in active so put it in the last of the list. Test for spawmmer
            {
                GameManager.enemyCount--;
                this.enemyCount--;
                this.model.enemyList.RemoveAt(0);
                this.model.enemyList.Add(tempEnemy);
                continue;
            }

            // The GameObject is activated before Initialize, so OnEnable has set up the enemy's
            // components first.
            tempEnemy.gameObject.SetActive(true);
            tempEnemy.Initialize(this.shipTransform, this.deathTime, currentSector);

            this.model.enemyList.RemoveAt(0);
            this.model.enemyList.Add(tempEnemy);
        }
    }
 
    /// <summary>
    /// Called on game over. It stops every pooled enemy, whether active or not.
    /// </summary>
    private void DisableEnemy( )
    {
        for (int i = 0; i < this.model.enemyList.Count; i++)
        {
            this.model.enemyList[i].DisableEnemy();
        }
    }

	private void OnSectorEnd()
    {
        for (int i = 0; i < this.model.enemyList.Count; i++)
        {
            this.model.enemyList[i].OnSectorEnd();
        }
    }
}
