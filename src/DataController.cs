/*
 * Holds the three saved records (level, player and donate) for the whole game as a singleton. In
 * Awake it tries to load each one from DataHandler under a fixed key. When a load fails, it
 * replaces that record with a new one filled with defaults and saves it at once. Other code reads
 * the records through the read-only properties and changes their fields in place. Save writes all
 * three back, and ResetLevelData clears only the current-run level values.
 */
using Bingo.Talrorex;
using UnityEngine;

public class DataController : MonoSingleton<DataController>
{
    private LevelData _levelData;
    private PlayerData _playerData;
    private DonateData _donateData;

    public LevelData levelData
    {
        get
        {
            return this._levelData;
        }
    }

    public PlayerData playerData
    {
        get
        {
            return this._playerData;
        }
    }

    public DonateData donateData
    {
        get
        {
            return this._donateData;
        }
    }

    /// <summary>
    /// Each record is created before its Load call because Load is handed an existing instance
    /// together with the key, and it returns whether loading succeeded.
    /// </summary>
    private void Awake()
    {
        this._levelData = new LevelData();
        this._playerData = new PlayerData();
        this._donateData = new DonateData();

        // load 
        bool levelLoaded = DataHandler.Load<LevelData>(this._levelData, "Level");
        if (!levelLoaded)
        {
            // On a failed load the passed instance is dropped for a new one, and name is set to
            // the same string that was given to Load as its key.
            this._levelData = new LevelData();
            this._levelData.name = "Level";
            this._levelData.orb = 0.0f;
            this._levelData.distance = 0.0f;
            this._levelData.multiplier = 0.0f;
            this._levelData.orbBestScore = 0.0f;
            this._levelData.distanceBestScore = 0.0f;
            this._levelData.multiplierBestScore = 0.0f;
            DataHandler.Save<LevelData>(this._levelData);
            
        }

        bool playerLoaded = DataHandler.Load<PlayerData>(this._playerData, "Player");
        if (!playerLoaded)
        {
            this._playerData = new PlayerData();
            this._playerData.name = "Player";
            this._playerData.playerName = "Pilot";
            this._playerData.lastRunScore = 0.0f;
            this._playerData.shipLastPosition = 0.0f;
            this._playerData.shipBestDistance = 0.0f;
            this._playerData.totalTimePlayed = 0.0f;
            this._playerData.farthestSector = 0.0f;
            this._playerData.highestScore = 0.0f;
            this._playerData.maxNearMiss = 0.0f;
            // Unlike the other numeric stats, maxMultiplier starts at 1, and both power-up
            // durations start at 3.
            this._playerData.maxMultiplier = 1f;
            this._playerData.orbCollected = 0.0f;
            this._playerData.shipDestroyed = 0.0f;
            this._playerData.magnetDuration = 3f;
            this._playerData.invincibleDuration = 3f;
            this._playerData.totalJumps = 0;
            this._playerData.shipIndex = 0;
            DataHandler.Save<PlayerData>(this._playerData);
        }

        bool donateLoaded = DataHandler.Load<DonateData>(this._donateData, "Donate");
        if (!donateLoaded)
        { 
            // All three integer fields default to 1 rather than 0.
            this._donateData = new DonateData();
            this._donateData.name = "Donate";
            this._donateData.d1 = 1;
            this._donateData.d2 = 1;
            this._donateData.d3 = 1;
            DataHandler.Save<DonateData>(this._donateData);
        }

         
    }

    /// <summary>
    /// Saves in a fixed order: level, then player, then donate. No record is checked for changes
    /// first.
    /// </summary>
    public void Save()
    {
        DataHandler.Save<LevelData>(this._levelData);
        DataHandler.Save<PlayerData>(this._playerData);
        DataHandler.Save<DonateData>(this._donateData);
    }

    /// <summary>
    /// Zeroes the current orb, distance and multiplier but keeps the three best-score fields.
    /// Nothing is saved here; the cleared values only reach storage on the next Save.
    /// </summary>
    public void ResetLevelData()
    {
        this._levelData.orb = 0.0f;
        this._levelData.distance = 0.0f;
        this._levelData.multiplier = 0.0f;
    }
}
