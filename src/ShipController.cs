/*
 * Connects ship commands and collisions to the ShipView and ShipModel. Awake caches the view and
 * model and initializes the view with true. Initialize initializes the view again with false and
 * takes the current in-game state machine controller, which Fire and the trigger handling use, so
 * Initialize must run before those. Fire asks the projectile controller to launch toward a target
 * from the ship's local transform and picks a muzzle effect from DailyRewardManager's weapon
 * flags. OnTriggerEnter sorts what the ship touches by layer into orbs, boosts, powerups and two
 * Messenger events.
 */
using Bingo;
using Bingo.Talrorex;
using UnityEngine;

public class ShipController : Controller<SonicSurge, ShipModel, ShipView>
{
    ShipView shipView;
    ShipModel shipModel;
    InGameStateMachineController ingameController;
    int status;
    public bool hasShip = true;

    [Inject]
    Camera cam { get; set; }

    /// <summary>
    /// Both accessors return null while no view is set; Unity's bool check also treats a destroyed
    /// view as absent.
    /// </summary>
    public Transform shipLocal
    {
        get
        {
            if (shipView)
                return shipView.shipTransform;
            return null;
        }
    }
    public Transform shipWorld
    {
        get
        {
            if (shipView)
                return shipView.shipRigidBody.transform;
            return null;
        }
    }

    public override void Awake ()
    {
        base.Awake ();
        shipView = view;
        shipModel = model;
        shipView.Initialize (shipModel, true);
    }


    void Start ()
    {


    }


    public void Initialize ()
    {
        shipView.Initialize (shipModel, false);
        // The cast gives null when the current state machine is another type, and later uses of
        // ingameController would then fail.
        ingameController = Bingo.Talrorex.StateMachineController.current as InGameStateMachineController;
    }

    void Update ()
    {
    }

    public void EnableControl ()
    {
        view.enableControl = true;
    }

    public bool IsControlEnabled ()
    {
        return view.enableControl;
    }

    public void Turn (float direction, int status)
    {
        // The turn speed always comes from the model, so IncreaseShipSpeed changes turning only
        // through the view's own state.
        shipView.Turn (direction, shipModel.shipTurnSpeed,status);
    }

    /// <summary>
    /// This only sets the control flag, so passing false disables control and true re-enables it.
    /// </summary>
    public void StopTurn (bool status)
    {
        view.enableControl = status;
    }
    public void Jump ()
    {
        shipView.Jump ();
    }

    public void Boost ()
    {
        shipView.Boost ();
    }

    public void PlayHeadStart ()
    {
        view.PerformHeadStart ();
    }

    public void Fire (Transform enemyPos)
    {

        // While control is disabled, firing does nothing at all, including the muzzle effect.
        if (!view.enableControl) {
            return;
        }

        ingameController.projectileController.FireProjectile (enemyPos, shipLocal);

        // The laser flag wins and plays muzzle2; without either flag muzzle1 plays; with only the
        // missile flag no muzzle plays.
        if (MonoSingleton<DailyRewardManager>.Instance.useLaser) {
            view.muzzle2.Play ();

        } else if (!MonoSingleton<DailyRewardManager>.Instance.useMissile) {
            view.muzzle1.Play ();
        }
    }

    public void IncreaseShipSpeed (float value)
    {

        view.IncreaseSpeed (value);
        // Turn speed gets the value plus 15, so a value of 10 raises speed by 10 and turn speed by
        // 25.
        view.IncreaseTurnSpeed (value+15);
    }

    void ShowpowerupInfo (PowerupType powerupInfo, float duration)
    {
        ingameController.inGameStateController.ShowPowerupInfo (powerupInfo, duration);

    }

    public void OnGameContinue ()
    {
        view.ContinueGame ();
    }

    void OnTriggerEnter (Collider collider)
    {
        // Layers 13, 14, 15, 23 and 22 are tested in that order; colliders on any other layer are
        // ignored.
        if (collider.gameObject.layer == 13) {
            collider.gameObject.GetComponent<Orb> ().PlayDestruction ();
            view.PlayOrbExplosion ();
        } else if (collider.gameObject.layer == 14) {
            Boost ();
            collider.gameObject.GetComponent<Boost> ().PlayBoostAudio ();
            ShowpowerupInfo (PowerupType.Boost, model.boostShipDuration);
            ingameController.inGameStateController.IncreaseMultiplier();

        } else if (collider.gameObject.layer == 15) {
            // The collider must carry a Powerup component; a type other than Invincible, Magnet or
            // Jump applies no effect but still plays its audio.
            Powerup powerup = collider.gameObject.GetComponent<Powerup> ();
            PowerupType type = powerup.type;
            switch (type) {
            case PowerupType.Invincible:
                shipView.Invincible ();
                ShowpowerupInfo (type, model.invincibleDuration);

                break;
            case PowerupType.Magnet:
                shipView.Magnet ();
                ShowpowerupInfo (type, model.magnetDuration);

                break;
            case PowerupType.Jump:
                shipView.JumpPowerUp ();
                ShowpowerupInfo (type, model.magnetDuration);

                break;

            }
            powerup.PlayPowerupAudio ();
        } else if (collider.gameObject.layer == 23) {
            // Layers 23 and 22 only broadcast game events, and the handlers decide what changes.
            Messenger.Send<GameEventTags> (GameEventTags.ONCHANGEPATTERN);
        }else if (collider.gameObject.layer == 22) {
            Messenger.Send<GameEventTags> (GameEventTags.ONEXITTRIGGER);
        }
    }


}
