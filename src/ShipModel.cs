/*
 * Holds the ship's tuning values as public fields, covering speed, turning, hover, jump, boost and
 * slowdown figures and powerup durations, which ShipController reads and passes to ShipView.
 */
using Bingo;
using Bingo.Talrorex;
using UnityEngine;
using Talrorex.Extensions;

public class ShipModel : Model {

	public float shipSpeed;
	public float shipTurnSpeed;
    public float shipHoverFroce;
    public float shipHoverHeight;
    public float shipRotateSpeed;
    public float shipJumpForce;
    public float shipJumpHeight;
	public float boostShipDuration;
	public float invincibleDuration;
	public float magnetDuration;
	public float shipBoostSpeed;
	public float slowDownSpeed;

	void Awake () {
		
	}
	
	void Start () {
		
	}



}
