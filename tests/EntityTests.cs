// R5-R8, R14: orbs, power-ups, boosts, enemies and their shots, and the head start, in runs played from the layout.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class EntityTests : GameTest
{
    /// <summary>
    /// Parses a label's number without commas or a trailing x and spaces: "12,500" gives 12500 and
    /// "2x " gives 2.
    /// </summary>
    static int Number(string path) => int.Parse(Label(path).text.Replace(",", "").TrimEnd('x', ' '));
    /// <summary>
    /// The score left after distance times multiplier: a score of 12,500 at 1000 distance and 2x
    /// leaves 10,500.
    /// </summary>
    static int Bonus => Number("InGamePanel/TextScore") - Mathf.RoundToInt(GameManager.distance * Number("TextMultiplier"));
    static T[] Active<T>(string pool) where T : Component => Layout.Find(pool).GetComponentsInChildren<T>().OrderBy(c => c.transform.position.z).ToArray();

    // Frames with a finger held on the left or right half of the screen (tap steering) that bring the ship to x, until done.
    static void SteerUntil(Func<float> x, Func<bool> done, float seconds)
    {
        var body = Ship.GetComponent<Rigidbody>();
        Until(() =>
        {
            if (done()) return true;
            // Aims at where the ship will be a quarter second on: at x 10 moving at 8, that is 12,
            // so a target at 0 misses by -12.
            float miss = x() - (Ship.position.x + body.velocity.x / 4f);
            // A miss beyond 2 holds a finger 10 px from the edge on the side to go to, at height
            // 500; within 2 no touch is queued.
            if (Mathf.Abs(miss) > 2f) Input.QueueTouches(new Touch { position = new Vector2(miss < 0 ? 10 : Screen.width - 10, 500), phase = TouchPhase.Stationary });
            return false;
        }, seconds);
    }

    [Fact]
    public void OrbsArePlacedInLinesCountedOnceEachAndAMagnetPullsThemInUntilTenRaiseTheMultiplier()
    {
        var run = Play();
        Until(() => Active<Orb>("Orbs").Length > 0, 5f);
        var orbs = Active<Orb>("Orbs");
        // The first line holds 30 orbs, 100 apart in z and all at height 5; orbs 7 and 9 share an
        // x.
        Assert.Equal(30, orbs.Length);
        for (int i = 1; i < 30; i++) Assert.Equal(100f, orbs[i].transform.position.z - orbs[i - 1].transform.position.z, 2);
        Assert.All(orbs, o => Assert.Equal(5f, o.transform.position.y));
        Assert.Equal(orbs[7].transform.position.x, orbs[9].transform.position.x);

        SteerUntil(() => orbs[8].transform.position.x, () => Ship.position.z > orbs[9].transform.position.z + 30f, 3f);
        Engine.Run(0.3f);
        int taken = orbs.Count(o => !o.transform.GetChild(0).gameObject.activeSelf);
        Assert.InRange(taken, 3, 9);
        Assert.Equal(taken + " ORBS", Label("OrbLine/TextOrbCount").text);
        // Destroying orb 8 again must not add to the count, which stays at the number taken, under
        // ten, so the multiplier is still 1x.
        orbs[8].PlayDestruction();
        Assert.Equal(taken, MonoSingleton<DataController>.Instance.levelData.orb);
        Assert.Equal("1x ", Label("TextMultiplier").text);

        // An orb over 300 ahead and over 30 to the side, which only the magnet can bring to the
        // ship.
        var next = orbs.First(o => o.transform.position.z > Ship.position.z + 300f && Mathf.Abs(o.transform.position.x - Ship.position.x) > 30f);
        run.shipController.view.Magnet();
        Assert.Equal("MAGNET!", Label("InGamePanel/TextStatus").text);
        Until(() => next.transform.position.z - Ship.position.z < 20f, 2f);
        // By the time it is within 20 ahead, the magnet has pulled it to within 1 of the ship's x.
        Assert.InRange(next.transform.position.x - Ship.position.x, -1f, 1f);
        Until(() => MonoSingleton<DataController>.Instance.levelData.orb >= 10, 3f);
        Engine.Run(0.5f);
        Assert.True(Number("TextMultiplier") >= 2);
    }

    [Fact]
    public void PowerUpsArePlacedAndPickedUpJumpMagnetAndInvincibleEachWithItsBannerAndTimer()
    {
        var run = Play();
        Until(() => Active<Powerup>("Powerups").Length > 0, 5f);
        var placed = Active<Powerup>("Powerups")[0];
        Assert.True(placed.transform.position.z > Ship.position.z + 1000f);
        // Jump, the last kind, is rolled only once the power quest is finished (0).
        for (int i = 0; i < 30; i++)
        {
            placed.Initialize();
            Assert.NotEqual(PowerupType.Jump, placed.type);
        }
        // Finishing the power quest lets Jump be rolled, so each type below can be rerolled until
        // it comes up.
        MonoSingleton<QuestManager>.Instance.powerQuestFinished = 0;
        var box = Ship.GetComponent<BoxCollider>();
        foreach (var type in new[] { PowerupType.Jump, PowerupType.Magnet, PowerupType.Invincible })
        {
            // Placed 200 ahead on the ship's x, so it is picked up within the half second below.
            run.powerupController.PlacePowerup(new Vector3(Ship.position.x, 0f, Ship.position.z + 200f));
            var powerup = run.powerupController.model.prefabList.Last().GetComponent<Powerup>();
            while (powerup.type != type) powerup.Initialize();
            Assert.True(powerup.transform.GetChild((int)type).gameObject.activeSelf);
            string status = Label("InGamePanel/TextStatus").text;
            Engine.Run(0.5f);
            if (type == PowerupType.Jump)
            {
                // Jump adds one to the count and shows no banner, while Magnet and Invincible each
                // show theirs.
                Assert.Equal("x1", Label("TextJumpCount").text);
                Assert.Equal(status, Label("InGamePanel/TextStatus").text);
            }
            else Assert.Equal(type == PowerupType.Magnet ? "MAGNET!" : "INVINCIBLE!", Label("InGamePanel/TextStatus").text);
        }
        Assert.False(box.enabled);
        Engine.Run(0.5f);
        float left = float.Parse(Label("Invinsible/Timer").text);
        // The timer reads between 4 and 5 seconds left and falls by about 1 per second, and the
        // collider is back within 6 s.
        Assert.InRange(left, 4f, 5f);
        Engine.Run(1f);
        Assert.Equal(left - 1f, float.Parse(Label("Invinsible/Timer").text), 1);
        Until(() => box.enabled, 6f);
    }

    [Fact]
    public void BoostsArePlacedAndFlyingThroughOneSpeedsTheShipUpForItsDurationAndRaisesTheMultiplier()
    {
        var run = Play();
        var model = run.shipController.model;
        run.boostController.PlaceBoost(new Vector3(Ship.position.x, 0f, Ship.position.z + 100f));
        Engine.Run(0.3f);
        Assert.Equal("BOOST!", Label("InGamePanel/TextStatus").text);
        Assert.Equal("2x ", Label("TextMultiplier").text);
        float z = Ship.position.z;
        Engine.Run(1f);
        // Speeds are in units per second, so a second of travel is checked against shipBoostSpeed,
        // then, after the boost, against shipSpeed, each within 20.
        Assert.InRange(Ship.position.z - z, model.shipBoostSpeed - 20f, model.shipBoostSpeed + 20f);
        Engine.Run(model.boostShipDuration - 1f);
        z = Ship.position.z;
        Engine.Run(1f);
        Assert.InRange(Ship.position.z - z, model.shipSpeed - 20f, model.shipSpeed + 20f);
        Until(() => Active<Boost>("Boosts").Length > 1, 3f);
        Assert.True(Active<Boost>("Boosts").Last().transform.position.z > Ship.position.z + 1000f);
    }

    // Steers at the nearest enemy ahead, which the ship's gun then fires at on its own, until one is shot down. Every
    // frame the enemies lose the ship's damage for each hit.
    static Enemy ShootDown(InGameStateMachineController run, float damage, float seconds)
    {
        var enemies = run.enemyController.model.enemyList;
        // Health before each frame, so each frame's loss can be compared with the hits counted in
        // it.
        var health = enemies.ToDictionary(e => e, e => e.health);
        int hits = GameManager.hits;
        // Aims at the nearest shown enemy over 30 ahead, or holds the ship's own x when there is
        // none.
        SteerUntil(() => enemies.Where(e => e.enemyMesh.activeSelf && e.transform.position.z > Ship.position.z + 30f)
            .OrderBy(e => e.transform.position.z).Select(e => e.transform.position.x).DefaultIfEmpty(Ship.position.x).First(), () =>
        {
            // Only drops in health count, so an enemy whose health rises adds nothing: 2 new hits
            // at damage 10 must take 20 in all.
            Assert.Equal((GameManager.hits - hits) * damage, enemies.Sum(e => Mathf.Max(0f, health[e] - e.health)));
            hits = GameManager.hits;
            foreach (var e in enemies) health[e] = e.health;
            return run.enemyController.killedEnemyCount > 0;
        }, seconds);
        return enemies.Single(e => e.health <= 0f);
    }

    // Waits for the first enemy to spawn, then 0.6 s for it to fly in ahead of the ship.
    static Enemy FirstEnemy(InGameStateMachineController run)
    {
        Until(() => run.enemyController.activeEnemyCount == 1, 6f);
        var enemy = run.enemyController.model.enemyList.Last();
        Engine.Run(0.6f);
        return enemy;
    }

    [Fact]
    public void EnemiesSpawnAheadAndTheAutoFiredGunShootsOneDownWithEveryHitTakingTheShipsDamage()
    {
        var run = Play();
        var enemies = run.enemyController;
        var enemy = FirstEnemy(run);
        // The first enemy flies 50 to 200 ahead at the ship's height, within 3, and the ship
        // starts with the gun.
        Assert.InRange(enemy.transform.position.z - Ship.position.z, 50f, 200f);
        Assert.InRange(enemy.transform.position.y, Ship.position.y - 3f, Ship.position.y + 3f);
        Assert.Equal(ProjectileType.GUN, run.projectileController.activeProjectile);
        var killed = ShootDown(run, MonoSingleton<ShipDataController>.Instance.GetShipData(0).damage, 30f);
        Assert.Equal(1, GameManager.kills);
        Assert.False(killed.enemyMesh.activeSelf);
        Engine.Run(2.1f);
        Assert.False(killed.gameObject.activeSelf);
        // The score beyond distance x multiplier, once the status banner is gone: the status bonuses and 500 a kill.
        Until(() => Label("InGamePanel/TextStatus").color.a == 0f, 3f);
        float statuses = enemies.overtakeCount + GameManager.boosterCount + GameManager.magnetCount + GameManager.invincibilityCount;
        // One kill, no near miss and one status give 500 + 10000 = 10500.
        Assert.Equal(500 * enemies.killedEnemyCount + 5000 * GameManager.nearMiss + 10000 * statuses, Bonus);
    }

    [Theory]
    [InlineData(ProjectileType.LASER, 1f)]
    [InlineData(ProjectileType.MISSILE, 1.5f)]
    public void TheDailyRewardWeaponsFireLaserPairsOrHomingMissilesWithTheirDamage(ProjectileType weapon, float times)
    {
        // Reward flags set before Play pick the run's weapon; the missile's damage is 1.5 times
        // the ship's.
        MonoSingleton<DailyRewardManager>.Instance.useLaser = weapon == ProjectileType.LASER;
        MonoSingleton<DailyRewardManager>.Instance.useMissile = weapon == ProjectileType.MISSILE;
        var run = Play();
        Assert.Equal(weapon, run.projectileController.activeProjectile);
        ShootDown(run, MonoSingleton<ShipDataController>.Instance.GetShipData(0).damage * times, 40f);
        Assert.All(Layout.Find("Projectiles").GetComponentsInChildren<Projectile>(), p => Assert.Equal(weapon, p.type));
    }

    [Fact]
    public void BoostingPastAnEnemyOvertakesItWithItsBannerAndBonus()
    {
        var run = Play();
        var enemies = run.enemyController;
        var enemy = FirstEnemy(run);
        // A lane 60 to the enemy's right; the ship moves there only if it is within 40 of the
        // enemy's x.
        float aside = enemy.transform.position.x + 60f;
        if (Mathf.Abs(enemy.transform.position.x - Ship.position.x) < 40f) SteerUntil(() => aside, () => Mathf.Abs(Ship.position.x - aside) < 5f, 2f);
        int bonus = Bonus;
        run.boostController.PlaceBoost(new Vector3(Ship.position.x, 0f, Ship.position.z + 50f));
        Until(() => enemies.overtakeCount == 1, 2f);
        Assert.Equal(0f, enemies.activeEnemyCount);
        Assert.False(enemy.enemyMesh.activeSelf);
        Assert.Equal("OVERTAKE!", Label("InGamePanel/TextStatus").text);
        Engine.Run(1f);
        // Boost and overtake banners are two statuses, worth 10000 each per the bonus formula, so
        // the bonus rises by at least 20000.
        Assert.True(Bonus >= bonus + 20000);
        Assert.Equal(0f, enemies.killedEnemyCount);
    }

    [Fact]
    public void TheHeadStartPerkOfTheSixthDaysRewardStartsTheRunBoostedAndInvincibleForTwiceTheBoostTime()
    {
        Engine.Reset();
        // A streak of 5 claimed a day ago makes the sixth day's reward the one to claim on
        // entering the menu.
        PlayerPrefs.SetInt("DailyRewardStreak", 5);
        PlayerPrefs.SetString("DailyRewardTimestamp", DateTime.Now.AddDays(-1).ToString());
        EnterMenu();
        Click("ButtonRewards");
        Engine.Run(0.5f);
        Click("Day6");
        Click("ButtonRewardsExit");
        Engine.Run(0.5f);
        Assert.True(MonoSingleton<DailyRewardManager>.Instance.useBooster);

        var run = Play();
        var model = run.shipController.model;
        var box = Ship.GetComponent<BoxCollider>();
        Assert.False(box.enabled);
        Engine.Run(0.5f);
        Assert.Equal("INVINCIBLE!", Label("InGamePanel/TextStatus").text);
        // With a boost time of 3 s, speed is measured from 4.5 to 5.5 s after Play returns, still
        // boosted, then from 6.5 to 7.5 s, at normal speed with the collider back on.
        Engine.Run(2 * model.boostShipDuration - 2f);
        float z = Ship.position.z;
        Engine.Run(1f);
        Assert.InRange(Ship.position.z - z, model.shipBoostSpeed - 20f, model.shipBoostSpeed + 20f);
        Assert.False(box.enabled);
        Engine.Run(1f);
        z = Ship.position.z;
        Engine.Run(1f);
        Assert.InRange(Ship.position.z - z, model.shipSpeed - 20f, model.shipSpeed + 20f);
        Assert.True(box.enabled);
    }
}
