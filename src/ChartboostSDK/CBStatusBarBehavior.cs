#if !(UNITY_WINRT && !WINDOWS_PHONE8)

using System;
using UnityEngine;
using Uri = System.Uri;

namespace ChartboostSDK
{
    public enum CBStatusBarBehavior
    {
        Ignore,
        RespectButtons,
        Respect
    }
}

#endif
