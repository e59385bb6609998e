/*
 * Commands for recording and playback: start, stop, pause and resume.
 */
using UnityEngine;


    public enum RecordEvent
    {
        STARTRECORD,
        STOPRECORD,
        STARTPLAYBACK,
        STOPPLAYBACK,
        PAUSERECORD,
        RESUMERECORD,
        DEFAULT
    }
