/*
 * Empty menu obstacle view typed on SonicSurge, declaring no members.
 */
using Bingo;
using UnityEngine;

public class MainMenuBoxView : View<SonicSurge>
{
}
