/*
 * Navigation is either set up automatically or set manually.
 */
using UnityEngine;

namespace UnityEngine.UI.Extensions
{
    public enum NavigationMode
    {
        Auto,
        Manual
    }
}
