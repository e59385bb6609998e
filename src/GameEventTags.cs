/*
 * Names game-wide events such as game over, level and sector changes, score updates, pause and
 * menu actions, which game code raises and listens for by tag.
 */
using UnityEngine;

public enum GameEventTags
{
    GAMEOVER,
    CHANGEOBJECTRADIUS,
    CHANGEOBSTACLE,
    STOPOBJECTRESPAWN,
    SHAKECAMERA,
    ACTIVATEMAGNET,
    CHANGELEVEL,
    SHOWGAMEOVERPANEL,
    ONGAMESTARTED,
    SHOWINGAME,
    PLACEORBS,
    GETDAILYREWARD,
    ONPAUSE,
    ENABLESHIPCONTROL,
    UPDATEMISSSHOTS,
    UPDATEOVERTAKE,
    UPDATEENEMYCOUNT,
    UPDATEKILLEDENEMY,
    UPDATEACTIVEENEMY,
    MAINMENU,
    MAINMENULEADERBOARD,
    ONCOMPLETEDQUEST,
    ONCOMPLETEDMISSION,
    ONOBSTACLEENTRY,
    ONOBSTACLEEXIT,
    ONCHANGESECTOR,
    ONCHANGEPATTERN,
    ONEXITTRIGGER,
    STARTMENUOBSTACLE,
    ONUPDATEWORLDSEED,
    SHOWCONTINUE,
    ONCONTINUEGAME,
    ONUPDATESCORE,
    ONUPDATESCOREGLOBAL,
    /// <summary>
    /// Values are numbered from 0 by position, so inserting a tag in the middle renumbers every
    /// later tag, including DEFAULT.
    /// </summary>
    DEFAULT
}
