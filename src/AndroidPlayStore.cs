/*
 * Authenticates the player on Android in one of two ways, chosen by a config flag: through the
 * leaderboard service, or by reporting authorization success at once and then authenticating with
 * the Google advertising ID. The chosen identifier is stored in userId, which GetClientId returns
 * and GetAuthRequest sends. Leaderboard display and score publishing also go through the
 * leaderboard service.
 */
using System;
using System.Collections;

using UnityEngine;

public class AndroidPlayStore : UnibillPurchaseService {
    string userId;
    public AndroidPlayStore() {
    }

    public override void Auth (string userID) {
        Debug.Log ("AndroidPlayStore auth");
        // With the flag set, auth waits for OnSocialReady; otherwise authorization is reported
        // before the ad ID even arrives.
        if (The.config.HasFlag (Flag.AUTHORIZE_BY_GOOGLE)) {
            LeaderboardAchievementService.Init (OnSocialReady);
        } else {
            Integration.OnAuthorizationSuccessSaveReady();
            OnAuthorized ();
            GCMBridge.GetGoogleAdId (AuthorizeWithGoogleAdId);
        }
    }

    public void AuthorizeWithGoogleAdId (string googleAdId) {
        userId = googleAdId;
        // userId is set even when a partner login skips the server request.
        if (!global::Auth.HasLogedInWithPartner()) {
            StartCoroutine (GoogleAdIdAuthCoroutine (googleAdId));
        }
    }

    public override string GetClientId () {
        return userId;
    }

    IEnumerator GoogleAdIdAuthCoroutine (string googleAdId) {
        // Online saves are reinitialized only after the auth request coroutine finishes.
        yield return StartCoroutine (RequestAuthCoroutine (new AuthRequest (googleAdId, "googleadid")));
        OnlineSaves.Reinit();
    }

    public override bool EnabledLeaderboards () {
        return LeaderboardAchievementService.IsAuthenticated ();
    }

    public override void ShowLeaderboard (Campaign campaign, int levelIndex) {
        LeaderboardAchievementService.ShowLeaderboard (LeaderboardAchievementService.instance.GetLeaderboardId (campaign.ToString (), levelIndex));
    }

    public override void CallStreamPublish (ShareObject shareObject, bool automatic) {
        if (shareObject.type == ShareActionTypes.Win) {
            LeaderboardAchievementService.PublishScore (The.levelAbstract.Campaign.ToString (), The.levelAbstract.Index, ProgressLogic.GetLeaderboardScore ());
        }
    }

    public override bool CanLoginWithGoogle () {
        return false;
    }

    void OnSocialReady (bool success) {
        if (success) {
            userId = LeaderboardAchievementService.GetUserId ();
            this.StartCoroutine (RequestAuthCoroutine (GetAuthRequest ()));
        } else {
            // On failure, auth is marked ready without any request being sent.
            global::Auth.SetReady ();
        }
    }

    public override AuthRequest GetAuthRequest () {
        // Returns null when auth is disabled or the leaderboard service is unauthenticated.
        if (!global::Auth.IsAuthEnabled ()) {
            return null;
        }

        if (!LeaderboardAchievementService.IsAuthenticated ())
            return null;
        return new DeviceAuthRequest (this.userId, "ANDROID", string.Empty);
    }
}
