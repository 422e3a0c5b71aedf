// Stand-in for the phone's native bridge: answers the advertising id, the same on this machine.
using System;
using UnityEngine;

public static class GCMBridge
{
    public static void GetGoogleAdId(Action<string> callback)
    {
        callback("ad-" + SystemInfo.deviceUniqueIdentifier);
    }
}
