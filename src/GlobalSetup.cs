using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Useful;

/// <summary>
/// The start: fills The on Awake and starts the purchase service found on this object.
/// </summary>
public class GlobalSetup : MonoBehaviour
{
    public static string deviceID = SystemInfo.deviceUniqueIdentifier;

    public string serverUrl;
    public int levelOfStatistic;
    public bool statisticEnabled;
    public bool authEnabled = true;
    public GameConfig config = new GameConfig();
    internal UnibillPurchaseService purchaseService;

    void Awake()
    {
        The.setup = this;
        The.config = config;
    }

    void Start()
    {
        purchaseService = GetComponent<UnibillPurchaseService>();
        purchaseService.Init(deviceID);
    }
}

public class GameConfig
{
    public List<Flag> flags = new List<Flag>();

    public bool HasFlag(Flag flag)
    {
        return flags.Contains(flag);
    }
}

public static class The
{
    public static GlobalSetup setup;
    public static GameConfig config = new GameConfig();
    public static Campaigns campaigns = Campaigns.Load();
    public static LevelConfigAbstract levelAbstract;
    public static GameLogic gameLogic;
    public static EditorGui editorGui;
}

/// <summary>
/// The level editor's window: the level open in it.
/// </summary>
public class EditorGui
{
    public LevelConfigAbstract level;
}

public class ShareObject
{
    public ShareActionTypes type;
}

/// <summary>
/// Base of the store services: signs the player in with the request the store gives.
/// </summary>
public abstract class UnibillPurchaseService : MonoBehaviour
{
    public virtual void Init(string userid)
    {
        Auth(userid);
    }

    public virtual void Auth(string userID)
    {
        StartCoroutine(RequestAuthCoroutine(GetAuthRequest()));
    }

    public abstract AuthRequest GetAuthRequest();

    public virtual string GetClientId()
    {
        return GlobalSetup.deviceID;
    }

    public virtual bool EnabledLeaderboards()
    {
        return false;
    }

    public virtual void ShowLeaderboard(Campaign campaign, int levelIndex)
    {
    }

    public virtual void CallStreamPublish(ShareObject shareObject, bool automatic)
    {
    }

    public virtual bool CanLoginWithGoogle()
    {
        return false;
    }

    /// <summary>
    /// No request: auth is ready at once. Otherwise the answer's login becomes Auth.currentAuth;
    /// an error is logged and auth is ready all the same.
    /// </summary>
    protected IEnumerator RequestAuthCoroutine(AuthRequest request)
    {
        if (request == null)
        {
            global::Auth.SetReady();
            yield break;
        }
        WWWRequest answer = null;
        yield return Server.PostCoroutine(request.url, request.Serialize(), request, delegate(WWWRequest r) { answer = r; });
        if (answer.error != null)
        {
            Debug.LogError("Auth failed: " + answer.error);
            global::Auth.SetReady();
            yield break;
        }
        global::Auth.currentAuth = AuthData.Deserialize(answer.text);
        OnAuthorized();
    }

    protected void OnAuthorized()
    {
        global::Auth.authorized = true;
        global::Auth.SetReady();
    }
}
