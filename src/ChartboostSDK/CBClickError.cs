#if !(UNITY_WINRT && !WINDOWS_PHONE8)

using System;
using UnityEngine;
using ChartboostSDK;

namespace ChartboostSDK
{
	public enum CBClickError
	{
			UriInvalid,					// Uri is nil, zero-length
			UriUnrecognized,			// Uri is not an http(s) URL and no delegate responded YES to cb:wonUriClick
			AgeGateFailure,				// Age gate failed to validate the user's age (age <= 13)
			Internal,					// Some internal error caused a failure to open the specified url.
	};

}

#endif
