/*
 * Application root that joins the SonicSurge model, view and controller.
 */
using UnityEngine;
using Bingo;

public class SonicSurge : BaseApplication<SonicSurgeModel, SonicSurgeView, SonicSurgeController>
{}
