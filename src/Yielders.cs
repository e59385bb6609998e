/*
 * Shares cached yield instructions so that coroutines reuse them instead of creating new ones for
 * each wait.
 */
using UnityEngine;
using System.Collections.Generic;

public static class Yielders
{

    static Dictionary<float, WaitForSeconds> _timeInterval = new Dictionary<float, WaitForSeconds>(100);
    static WaitForEndOfFrame _endOfFrame = new WaitForEndOfFrame();
    static WaitForFixedUpdate _fixedUpdate = new WaitForFixedUpdate();

    public static WaitForEndOfFrame EndOfFrame
    {
        get { return _endOfFrame; }
    }
    public static WaitForFixedUpdate FixedUpdate
    {
        get { return _fixedUpdate; }
    }
    /// <summary>
    /// Creates a WaitForSeconds the first time a duration is asked for, then returns that same
    /// instance for every later equal key.
    /// </summary>
    public static WaitForSeconds Get(float seconds)
    {
        if (!_timeInterval.ContainsKey(seconds))
            _timeInterval.Add(seconds, new WaitForSeconds(seconds));
        return _timeInterval[seconds];
    }
}
