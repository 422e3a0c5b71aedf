/*
 * Legacy Android store service: Init forwards to Auth, and auth requests identify the player by
 * the device's unique identifier.
 */
using UnityEngine;

public class AndroidPlayStoreLegacy : UnibillPurchaseService {

    public AndroidPlayStoreLegacy() {
    }

    public override void Init (string userid) {
        Auth (userid);
    }

    public override AuthRequest GetAuthRequest() {
        return new DeviceAuthRequest (SystemInfo.deviceUniqueIdentifier, "ANDROID", string.Empty);
    }

}
