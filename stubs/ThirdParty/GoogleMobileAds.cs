// Stand-in for the GoogleMobileAds.Api types that the game's ad client interfaces name.
using System;

namespace GoogleMobileAds.Api
{
    public class AdRequest { }
    public class AdFailedToLoadEventArgs : EventArgs { public string Message { get; set; } }
    public class CustomNativeEventArgs : EventArgs { }
}

namespace SWS
{
    // Simple Waypoint System is only imported (GameOverStateView); a namespace needs a type to be importable.
    internal static class Imported { }
}
