using System;
using System.Collections.Generic;
using Useful;
using UnityEngine;

/// <summary>
/// The campaign map: how friend avatars are laid out on its buttons.
/// </summary>
public class CampaignMapUnity : MonoBehaviour
{
    static CampaignMapUnity instance;

    public int maxFriendsPerLevelCount = 5;
    public float faceScale = 1f;
    public int maxFriendsResize = 4;
    public int maxFriendsRow = 3;
    public float faceOffset = 1f;

    void Awake()
    {
        instance = this;
    }

    public static CampaignMapUnity GetInstance()
    {
        return instance;
    }

    /// <summary>
    /// The map takes clicks again once a button's texture changed.
    /// </summary>
    public void SetCollider()
    {
        Collider mapCollider = GetComponent<Collider>();
        if (mapCollider != null)
        {
            mapCollider.enabled = true;
        }
    }

    /// <summary>
    /// The engine sizes the map to its textures; nothing to compute off-engine.
    /// </summary>
    public void Resize()
    {
    }
}

public class WorldMapLogic : MonoBehaviour
{
    static WorldMapLogic instance;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Null when there is no map.
    /// </summary>
    public static WorldMapLogic GetInstance()
    {
        return instance;
    }

    public LevelButtonNew GetLevelButton(CampaignLevelIndex campaignLevelIndex, int subIndex)
    {
        return LevelButtonNew.FindButtonByClosestIndex(campaignLevelIndex, subIndex, new List<LevelButtonNew>(GetComponentsInChildren<LevelButtonNew>()));
    }
}

/// <summary>
/// Sets up the level button beside it when the scene starts.
/// </summary>
public abstract class LevelButtonLoaderUnityAbstract : MonoBehaviour
{
    public int subLevelIndex;
    public LevelButtonNew levelButton;

    protected abstract string GenerateDesiredButtonName();
    public abstract void SetLevelToInternalLevelButton();
    public abstract int GetTotalLevelIndex();

    void Start()
    {
        levelButton.name = GenerateDesiredButtonName();
        SetLevelToInternalLevelButton();
    }
}

public static class GuiBase
{
    public static bool difficultySelectorShown;

    /// <summary>
    /// Makes the level the one to play and shows the difficulty selector.
    /// </summary>
    public static bool TryShowDifficultySelectorPopup(CampaignLevelIndex campaignLevelIndex, bool fromGame)
    {
        The.levelAbstract = The.campaigns.GetLevelByIndex(campaignLevelIndex.campaign, campaignLevelIndex.levelIndex);
        difficultySelectorShown = true;
        return true;
    }
}

public static class StarsWidget
{
    /// <summary>
    /// Shows the stars won on the level, "stars-0" to "stars-3".
    /// </summary>
    public static void SetStarCount(LevelConfigAbstract level, UISprite sprite)
    {
        LevelProgress progress = ProgressLogic.GetLevelProgress(level.Campaign, level.Index);
        sprite.spriteName = "stars-" + ProgressLogic.GetStars(level, progress != null ? progress.score : 0);
    }
}

public static class AutoFocusButton
{
    public static GameObject target;

    public static void Set(GameObject button)
    {
        target = button;
    }
}

public static class UnityExtensions
{
    /// <summary>
    /// Whether the object takes clicks: its collider is switched on or off.
    /// </summary>
    public static void SetEnabled(this Transform transform, bool enabled)
    {
        Collider collider = transform.GetComponent<Collider>();
        if (collider != null)
        {
            collider.enabled = enabled;
        }
    }

    public static void SetSpriteName(this GameObject gameObject, string spriteName)
    {
        gameObject.GetComponent<UISprite>().spriteName = spriteName;
    }
}

/// <summary>
/// A friend's avatar: the photo with its loading marker.
/// </summary>
public class FriendButtonUnity : MonoBehaviour
{
    public FriendInfo friendInfo;
    public GameObject loading;
    public GameObject photo;
    MonsterKind face;
    int width = 100;
    int height = 100;

    public void SetFriendInfo(FriendInfo info, MonsterKind fallBackFace, int w, int h)
    {
        face = fallBackFace;
        width = w;
        height = h;
        Sync(info);
    }

    public void Sync(FriendInfo info)
    {
        friendInfo = info;
        info.GetPhoto(loading, photo, face, width, height);
    }
}

public static class Friends
{
    public static FriendInfo myInfo;

    /// <summary>
    /// Asks the server for the friend's profile; an error calls back null.
    /// </summary>
    public static void GetFriendInfoResponse(FriendInfo friend, Action<FriendInfoResponse, bool> callback, bool debug)
    {
        Server.SendPostRequest(Server.WrapRequest(new FriendInfoRequest { uid = friend.uid }), delegate(WWWRequest answer)
        {
            callback(answer.error == null ? FriendInfoResponse.Deserialize(answer.text) : null, debug);
        });
    }

    public static FriendInfo GetMyInfo()
    {
        return myInfo;
    }
}

public static class BigConfirmPopup
{
    public static void ShowPopup(string text)
    {
        Debug.Log("Popup: " + text);
    }
}

public static class UIUtils
{
    /// <summary>
    /// An absolute http or https address.
    /// </summary>
    public static bool CorrectUrl(string url)
    {
        Uri uri;
        return Uri.TryCreate(url, UriKind.Absolute, out uri) && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);
    }
}

public static class PrefabLibrary
{
    public static Texture2D GetFace(string name)
    {
        return Resources.Load<Texture2D>("Faces/" + name);
    }
}
