/*
 * Sets up a ship visual on Awake by caching its Explosion and Trail children and tinting the Tail
 * Glow Flare and Shine particle renderers with shipColor through property blocks. Reset clears the
 * trail, hides the first child and moves the ship far along negative Z. PlayExplosion moves the
 * explosion to the ship, plays it and hides the first child.
 */
using Bingo;
using Bingo.Talrorex;
using UnityEngine;

public class ReplayShipController : Bingo.Controller
{
    [HideInInspector]
    public Transform leftPivot, rightPivot;
    public Color shipColor;

    private Transform _shipChildTransform, _shipTransform;
    public Transform shipChildTransform
    {
        // Both getters cache on first access; this one needs the object to have at least one
        // child.
        get { return _shipChildTransform ?? (_shipChildTransform = transform.GetChild(0)); }
    }
    public Transform shipTransform
    {
        get { return _shipTransform ?? (_shipTransform = transform); }
    }

    private TrailRenderer trail;
    private MaterialPropertyBlock flareMat;
    private MaterialPropertyBlock ShineMat;
    private ParticleSystem explosion;


    public override void Awake ()
    {
        base.Awake ();

        flareMat = new MaterialPropertyBlock ();
        ShineMat = new MaterialPropertyBlock ();

        explosion = transform.Find ("Explosion").GetComponent<ParticleSystem> ();
        trail = transform.Find("Trail").GetComponent<TrailRenderer>();

        // shipColor is read only here, so changing it after Awake does not retint the glow.
        flareMat.SetColor ("_TintColor", shipColor);
        ShineMat.SetColor ("_TintColor", shipColor);



        transform.GetChild(0).Find("Tail Glow/Flare").gameObject.GetComponent<ParticleSystemRenderer> ().SetPropertyBlock (flareMat);
        transform.GetChild(0).Find("Tail Glow/Shine").gameObject.GetComponent<ParticleSystemRenderer> ().SetPropertyBlock (ShineMat);
    }

    public void ResetTrail (bool reset)
    {
        // A time of 0 drops the existing trail segments, and 5 lets segments last five seconds.
        trail.time = reset ? 0 : 5;
    }


    public void Reset ()
    {
        ResetTrail (true);

        shipChildTransform.gameObject.SetActive (false);
        // Moves the ship to z = -2000 so it sits well away from the origin.
        shipTransform.position = new Vector3 (0, 0, -2000);
    }


    public void PlayExplosion ()
    {
        explosion.transform.position = shipTransform.position;
        explosion.Play ();

        shipChildTransform.gameObject.SetActive (false);
    }
}
