/*
 * Application-level view for SonicSurge; its Start does nothing.
 */
using UnityEngine;
using Bingo;

public class SonicSurgeView : View<SonicSurge>
{
	// Use this for initialization
	private void Start ()
    {}
}
