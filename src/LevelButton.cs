/*
 * Runs the level buttons on a campaign map. Each button stores a campaign, a level index and a
 * sub-level index, and the NGUI subclass turns these into a level config and a visual state read
 * from progress data. Friend avatars are tracked in two static maps keyed by uid, so each friend
 * has one avatar object that moves between level buttons. Each button also keeps its own maps of
 * the friends it holds, which drive the row layout in RepositionAllButtons. Button lookup goes
 * through WorldMapLogic when an instance exists and otherwise scans the scene for the closest
 * sub-level. FlyAway and FlyIn chain two tweens that slide a button off screen and back,
 * refreshing its level in between.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;


/// <summary>
/// Base level button. SetLevelIndex here only logs; the NGUI subclass overrides it to resolve the
/// level and set the visuals.
/// </summary>
public class LevelButtonNew : MonoBehaviour
{
    /// <summary>
    /// Together with campaign and subLevelIndex this identifies the button;
    /// FindButtonByClosestIndex matches on all three.
    /// </summary>
    internal int levelIndex;

    internal Campaign campaign;

    public int subLevelIndex;
    public GameObject textureOnCompleted;
    public GameObject textureOnActive;

    public GameObject currentGameObject;
    /// <summary>
    /// Set by the subclass SetLevelIndex and null when the campaign has no level at levelIndex;
    /// OnClick passes it on.
    /// </summary>
    internal LevelConfigAbstract currentLevel;

    /// <summary>
    /// Per-button map of the friends shown on this level, keyed by uid. It is kept in step with
    /// friendButtonsOnThisLevel, and AddFriend caps its size at maxFriendsPerLevelCount.
    /// </summary>
    private Dictionary<string,FriendInfo> friendsOnThisLevel = new Dictionary<string, FriendInfo>();
    private Dictionary<string, FriendButtonUnity> friendButtonsOnThisLevel = new Dictionary<string, FriendButtonUnity>();
    /// <summary>
    /// Shared by every button: uid to the single avatar button for that friend, so moving a friend
    /// reuses the avatar instead of creating another one.
    /// </summary>
    private static Dictionary<string, FriendButtonUnity> friendsOnLevelsButtons = new Dictionary<string, FriendButtonUnity>();
    /// <summary>
    /// Shared by every button: uid to the level button that currently holds that friend.
    /// </summary>
    private static Dictionary<string, LevelButtonNew> friendsOnLevels = new Dictionary<string, LevelButtonNew>();

    /// <summary>
    /// Reapplies the stored index so the visuals are rebuilt from current progress data.
    /// </summary>
    public void ResetLevelIndex()
    {
        SetLevelIndex(levelIndex);
    }

    internal enum LevelSprite
    {
        LevelMapDone,
        LevelMapCurrent,
        LevelMapLocked,
        LevelMapRequirementsLocked,
        LevelMapRequirementsLockedMet,
        LevelMapRequirementsCurrentLocked,
        LevelMapRequirementsCurrentMet,
        LevelMapRequirementsCurrentUnlocked,
        LevelMapRequirementsDone,
        Hidden,
    }
    internal virtual void SetLevelIndex(int index)
    {
        Debug.Log("Setting level index for button" + index);
    }

    /// <summary>
    /// The fields are assigned before SetLevelIndex because the override reads campaign and
    /// subLevelIndex.
    /// </summary>
    internal void SetCampaignAndLevelIndex(Campaign campaign, int levelIndex, int subLevelIndex)
    {
        this.levelIndex = levelIndex;
        this.campaign = campaign;
        this.subLevelIndex = subLevelIndex;
        SetLevelIndex(levelIndex);
    }

    /// <summary>
    /// With sub-level 2 this asks for sub-level 1 of the same level. With sub-level 0 it asks for
    /// sub-level 5 of the previous level; when the scene scan is used, that returns the highest
    /// sub-level at or below 5 that exists.
    /// </summary>
    internal LevelButtonNew GetPrevLevelButtonIndex()
    {
        if (subLevelIndex > 0)
        {
            CampaignLevelIndex index = CampaignLevelIndex.ConstructCorrectLevelIndex(campaign, levelIndex);
            return GetLevelButtonIndex(index, subLevelIndex - 1);
        }
        else
        {
            CampaignLevelIndex index = CampaignLevelIndex.GetPrevLevelIndex(campaign,levelIndex);
            int sublevel = 5;
            return GetLevelButtonIndex(index, sublevel);
        }
    }

    /// <summary>
    /// FindObjectsOfType returns only active, loaded objects, so the fallback scan cannot find
    /// inactive buttons.
    /// </summary>
    private static LevelButtonNew GetLevelButtonIndex(CampaignLevelIndex campaignLevelIndex, int subIndex = 0)
    {
        if (WorldMapLogic.GetInstance()!=null)
        {
            return WorldMapLogic.GetInstance().GetLevelButton(campaignLevelIndex, subIndex);
        }
        else
        {
            LevelButtonNew[] levelButtons = FindObjectsOfType(typeof(LevelButtonNew)) as LevelButtonNew[];
            return FindButtonByClosestIndex(campaignLevelIndex, subIndex, new List<LevelButtonNew>(levelButtons));
        }
    }

    /// <summary>
    /// Returns the button with the same campaign and level and an exact sub-level match. Failing
    /// that, and only when subIndex is above 0, it returns the one with the largest sub-level below
    /// subIndex. Example: with buttons at sub-levels 0, 1 and 3 and a request for 2, sub-levels 0
    /// and 1 qualify and 1 wins. A request for 0 with no sub-level 0 button returns null.
    /// </summary>
    public static LevelButtonNew FindButtonByClosestIndex(CampaignLevelIndex campaignLevelIndex, int subIndex, List<LevelButtonNew> levelButtons)
    {
        // A null index, a negative level index, a negative subIndex, a null list or no match all
        // give null.
        if (campaignLevelIndex == null || campaignLevelIndex.levelIndex < 0)
        {
            return null;
        }
        if (subIndex < 0)
        {
            return null;
        }
        if (levelButtons != null)
        {
            LevelButtonNew bestLevelButton = null;
            foreach (LevelButtonNew levelButton in levelButtons)
            {
                // Destroyed or null entries are logged and skipped, so one bad entry does not stop
                // the search.
                if (levelButton == null)
                {
                    Debug.LogError("Null levelbutton in list!");
                    continue;
                }
                if (levelButton.levelIndex == campaignLevelIndex.levelIndex && levelButton.campaign == campaignLevelIndex.campaign)
                {
                    if (levelButton.subLevelIndex == subIndex)
                    {
                        bestLevelButton = levelButton;
                        // An exact match ends the scan at once.
                        break;
                    }
                    else
                    {
                        if (subIndex > 0 && levelButton.subLevelIndex <= subIndex)
                        {
                            if (bestLevelButton == null)
                            {
                                bestLevelButton = levelButton;
                            }
                            else
                            {
                                if (bestLevelButton.subLevelIndex < levelButton.subLevelIndex)
                                {
                                    bestLevelButton = levelButton;
                                }
                            }
                        }
                    }
                }
            }
            return bestLevelButton;
        }
        return null;
    }

    /// <summary>
    /// Reads friendInfo.uid, so friendInfo must not be null; returns null for a friend with no
    /// avatar yet.
    /// </summary>
    public static FriendButtonUnity GetFriendButton(FriendInfo friendInfo)
    {
        if (friendsOnLevelsButtons.ContainsKey(friendInfo.uid))
        {
            return friendsOnLevelsButtons[friendInfo.uid];
        }
        else
        {
            return null;
        }
    }

    public static LevelButtonNew GetLevelButton(FriendInfo friendInfo)
    {
        if (friendsOnLevels.ContainsKey(friendInfo.uid))
        {
            return friendsOnLevels[friendInfo.uid];
        }
        else
        {
            return null;
        }
    }
    /// <summary>
    /// Clears only the two static maps. The per-button maps and the avatar objects are left as they
    /// are.
    /// </summary>
    public static void ClearFriendsOnMap()
    {
        if (The.config.HasFlag(Flag.MapLog))
        {
            Debug.Log("ClearFriendsOnMap");
        }

        friendsOnLevelsButtons.Clear();
        friendsOnLevels.Clear();
        
    }

    /// <summary>
    /// If the friend is not yet on this level and there is room, AddFriend reuses or creates the
    /// avatar, takes it from its old button and registers it here. Otherwise it only syncs the
    /// existing avatar with the new info. Both paths end with a tweened re-layout.
    /// </summary>
    internal void AddFriend(FriendButtonUnity friendButtonPrefab, FriendInfo friendInfo, bool instant, bool thisIsMe)
    {
        if (friendButtonPrefab == null)
        {
            Debug.LogError("FriendButtonPrefab is null: "+friendInfo.GetName());
            return;
        }
        // Both a duplicate friend and a full level take the else branch, so a friend over the cap
        // is not placed here.
        if (!friendsOnThisLevel.ContainsKey(friendInfo.uid) && friendsOnThisLevel.Count < CampaignMapUnity.GetInstance().maxFriendsPerLevelCount)
        {
            if (The.config.HasFlag(Flag.MapLog))
            {
                Debug.LogError("Adding friend " + friendInfo.GetName() + " to level: before was: "
                               + friendsOnThisLevel.Count);
            }
            FriendButtonUnity foundFriendButton = GetFriendButton(friendInfo);
            if (foundFriendButton == null)
            {
                // A new avatar becomes a child of this button at local zero with faceScale, and
                // the layout below then moves it into place.
                foundFriendButton = NGUITools.AddChild(FriendsParent(), friendButtonPrefab.gameObject).GetComponent<FriendButtonUnity>();
                Debug.Log("Adding "+friendInfo.uid+":"+foundFriendButton);
                friendsOnLevelsButtons.Add(friendInfo.uid, foundFriendButton);
                foundFriendButton.SetFriendInfo(friendInfo, MonsterKind.None, 48, 48);
                foundFriendButton.transform.localScale = Vector3.one * CampaignMapUnity.GetInstance().faceScale;
                foundFriendButton.transform.localPosition = Vector3.zero;
            }
            else
            {
                // Setting transform.parent keeps the world transform, which changes localScale.
                // Restoring the saved scale keeps the avatar the same size.
                Vector3 oldTransformScale = foundFriendButton.transform.localScale;
                LevelButtonNew levelButton = GetLevelButton(friendInfo);
                if (levelButton != this)
                {
                    // Drops the friend from the old button's own maps and tweens that button's
                    // remaining avatars into their new layout.
                    levelButton.RemoveFriend(friendInfo, foundFriendButton);
                    levelButton.RepositionAllButtons(false, string.Empty);
                }
                foundFriendButton.transform.parent = FriendsParent().transform;
                foundFriendButton.transform.localScale = oldTransformScale;
            }
            // Replaces any old entry so the uid maps to this button.
            if (friendsOnLevels.ContainsKey(friendInfo.uid))
            {
                friendsOnLevels.Remove(friendInfo.uid);
            }
            friendsOnLevels.Add(friendInfo.uid, this);
            friendsOnThisLevel.Add(friendInfo.uid,friendInfo);
            friendButtonsOnThisLevel.Add(friendInfo.uid,foundFriendButton);
            // Snaps every avatar into place. The final call below still starts tweens toward the
            // same targets.
            if (instant)
            {
                RepositionAllButtons(true);
            }
        }
        else
        {
            FriendButtonUnity friendButton = GetFriendButton(friendInfo);
            if (friendButton!=null)
            {
                friendButton.Sync(friendInfo);
            }
            else
            {
                Debug.LogError("Friend button not found for:" + friendInfo);
            }
            if (The.config.HasFlag(Flag.MapLog))
            {
                Debug.LogWarning("Friend already found on this level:" + levelIndex + " :" + friendInfo.name + " :" + friendInfo.photo);
            }
        }
        RepositionAllButtons(false);
    }

    /// <summary>
    /// Avatars are children of the button itself, so their positions are local to it.
    /// </summary>
    private GameObject FriendsParent()
    {
        return gameObject;
    }

    /// <summary>
    /// Rows hold maxInRow avatars, which must be positive, and each row is centred on the button.
    /// The scale is min(faceScale, maxResize / total). Example: faceScale 1, maxResize 4 and 8
    /// avatars give scale 0.5, offsetX 0.6 and offsetY 0.65. With maxInRow 3, horizontalOffsetX =
    /// (3-1)*0.6/2 = 0.6, so avatar 4 lands in row 1, column 1 at x = 0.6 - 0.6 = 0 and y =
    /// faceOffset + 0.65.
    /// </summary>
    internal void RepositionAllButtons(bool instant, string instantUid="")
    {
        if (friendButtonsOnThisLevel != null)
        {
            if (friendButtonsOnThisLevel.Count > 0)
            {
                int counter = 0;
                int total = friendButtonsOnThisLevel.Count;
                int maxResize = CampaignMapUnity.GetInstance().maxFriendsResize;
                int maxInRow = CampaignMapUnity.GetInstance().maxFriendsRow;

                float scale = Math.Min(CampaignMapUnity.GetInstance().faceScale, 1f * maxResize / total);
                float offsetX = 1.2f*scale;
                float offsetY = 1.3f*scale;

                float bottomOffsetY =CampaignMapUnity.GetInstance().faceOffset;
                // The centring uses the width of a full row, so a shorter last row starts at the
                // left edge of the rows above.
                float horizontalOffsetX = (Math.Min(maxInRow, total) - 1) * offsetX / 2;
                foreach (KeyValuePair<string, FriendButtonUnity> keyValuePair in friendButtonsOnThisLevel)
                {
                    FriendButtonUnity friendButton = keyValuePair.Value;
                    // The player's own avatar tweens over 3.5 s and every other avatar over 0.5 s.
                    float delay = 0.5f;
                    FriendInfo myInfo = Friends.GetMyInfo();
                    if (myInfo != null)
                    {
                        if (friendButton.friendInfo.uid == myInfo.uid)
                        {
                            delay = 3.5f;
                        }
                    }
                    // counter / maxInRow is integer division, so this gives the row index before
                    // it is scaled by offsetY.
                    float verticalPosition = counter / maxInRow * offsetY;
                    int horizontalPosition = counter % maxInRow;
                    counter++;
                    Vector2 position = new Vector2(offsetX* horizontalPosition- horizontalOffsetX, bottomOffsetY+ verticalPosition);
                    if (instant)
                    {
                        // An empty instantUid snaps every avatar; otherwise only that uid snaps
                        // and the rest still tween.
                        if (friendButton.friendInfo.uid == instantUid || instantUid == String.Empty)
                        {
                            // Running tweens are disabled so they do not overwrite the snapped
                            // position and scale on later frames.
                            TweenPosition tweenPosition = friendButton.GetComponent<TweenPosition>();
                            if (tweenPosition)
                            {
                                tweenPosition.enabled = false;
                            }
                            TweenScale tweenScale = friendButton.GetComponent<TweenScale>();
                            if (tweenScale)
                            {
                                tweenScale.enabled = false;
                            }
                            friendButton.transform.localPosition = position;
                            friendButton.transform.localScale = scale * Vector3.one;
                            continue;
                        }
                    }
                    // Position uses the per-avatar delay as its duration, and scale always takes
                    // 0.5 s.
                    TweenPosition tp = TweenPosition.Begin(friendButton.gameObject, delay, position);
                    tp.method = UITweener.Method.EaseOut;
                    TweenScale.Begin(friendButton.gameObject, 0.5f, scale * Vector3.one);
                }

            }
        }
    }

    /// <summary>
    /// Removes the friend only from this button's own maps. AddFriend then reparents the avatar and
    /// updates the static maps.
    /// </summary>
    private void RemoveFriend(FriendInfo friendInfo, FriendButtonUnity friendButton)
    {
        if (friendsOnThisLevel.ContainsKey(friendInfo.uid))
        {
            friendsOnThisLevel.Remove(friendInfo.uid);
            friendButtonsOnThisLevel.Remove(friendInfo.uid);
        }

    }
}


/// <summary>
/// NGUI view of a level button. It maps progress state to the icon, stars, label, locked and
/// current objects.
/// </summary>
public class LevelButtonNewNGUI : LevelButtonNew  {
    public UISprite icon;
    public UILabel levelLabel;
    public UISprite stars;
    public GameObject lockedObject;

    private const string LevelMapDone = "level-map-done";

    /// <summary>
    /// NGUI sends OnClick to the collider's object. It opens the difficulty selector for the level
    /// this button shows.
    /// </summary>
    void OnClick()
    {
        GuiBase.TryShowDifficultySelectorPopup(CampaignLevelIndex.ConvertLevelConfig(currentLevel), false);
    }
    void DisableStars () {
        NGUITools.SetActiveSelf(stars.gameObject,false);
    }
    void EnableStars()
    {
        NGUITools.SetActiveSelf(stars.gameObject, true);
    }
    void DisableCurrentObject()
    {
        NGUITools.SetActiveSelf(currentGameObject, false);
    }
    void EnableCurrentObject()
    {
        NGUITools.SetActiveSelf(currentGameObject, true);
    }
    void DisableLockedObject()
    {
        NGUITools.SetActiveSelf(lockedObject, false);
    }
    void EnableLockedObject()
    {
        NGUITools.SetActiveSelf(lockedObject, true);
    }
    void DisableLabel()
    {
        NGUITools.SetActiveSelf(levelLabel.gameObject, false);
    }
    void EnableLabel()
    {
        NGUITools.SetActiveSelf(levelLabel.gameObject, true);
    }
    /// <summary>
    /// Both textures are hidden first, so only the branch chosen below shows one again. A missing
    /// level and every sub-level above 0 show the Hidden look. For sub-level 0 the checks go in
    /// this order: current, then completed or unlocked (Done look), then the detailed unlock state.
    /// </summary>
    internal override void SetLevelIndex(int index)
    {
        if (textureOnActive != null)
        {
            NGUITools.SetActiveSelf(textureOnActive, false);
        }
        if (textureOnCompleted != null)
        {
            NGUITools.SetActiveSelf(textureOnCompleted, false);
        }
        levelIndex = index;
        currentLevel = The.campaigns.GetLevelByIndex(campaign, levelIndex, false);
        if (currentLevel == null)
        {
            SetSprite(LevelSprite.Hidden);
            return;
        }
        // The label shows the level's IndexTotal, not levelIndex.
        levelLabel.text = currentLevel.IndexTotal.ToString();
        StarsWidget.SetStarCount(currentLevel,stars);
        EnableLabel();
        if (subLevelIndex == 0)
        {
            if (ProgressLogic.IsLevelCurrent(currentLevel))
            {
                SetSprite(LevelSprite.LevelMapCurrent);
            }
            else
            {
                if (ProgressLogic.IsLevelCompleted(currentLevel) || ProgressLogic.IsLevelUnlocked(currentLevel))
                    {
                        SetSprite(LevelSprite.LevelMapDone);
                    }
                else
                {
                    // Both Unlocked and RequirementsMetUnlocked get the Current look.
                    UnlockState unlockState = ProgressLogic.GetLevelUnlockState(currentLevel);
                    switch (unlockState)
                    {
                        case UnlockState.Unlocked:
                            SetSprite(LevelSprite.LevelMapCurrent);
                            break;
                        case UnlockState.RequirementsMetUnlocked:
                            SetSprite(LevelSprite.LevelMapCurrent);
                            break;
                        case UnlockState.RequirementsNotMet:
                            SetSprite(LevelSprite.LevelMapRequirementsLocked);
                            break;
                        case UnlockState.RequirementsMet:
                            SetSprite(LevelSprite.LevelMapRequirementsLockedMet);
                            break;
                        case UnlockState.Locked:
                            SetSprite(LevelSprite.LevelMapLocked);
                            break;
                    }
                }
            }
        }
        else
        {
            SetSprite(LevelSprite.Hidden);
        }
    }


    private void EnableButton()
    {
        transform.SetEnabled(true);
    }

    private void DisableButton()
    {
        transform.SetEnabled(false);
    }

   /// <summary>
   /// Each case sets the icon sprite and makes it pixel-perfect, then toggles the stars, label,
   /// current marker, locked marker and button. The Done and locked looks show textureOnCompleted
   /// and ask the campaign map to refresh its collider and size. The Current look registers this
   /// button with AutoFocusButton.
   /// </summary>
   private void SetSprite(LevelSprite levelSprite)
   {
       switch (levelSprite)
       {
           case LevelSprite.LevelMapDone:
               NGUITools.SetActiveSelf(icon.gameObject, true);
               icon.gameObject.SetSpriteName(LevelMapDone);
               icon.MakePixelPerfect();
               if (textureOnCompleted != null)
               {
                   NGUITools.SetActiveSelf(textureOnCompleted.gameObject, true);
                   CampaignMapUnity.GetInstance().SetCollider();
                   CampaignMapUnity.GetInstance().Resize();
               }
               EnableStars();
               EnableLabel();
               DisableCurrentObject();
               DisableLockedObject();
               EnableButton();
               break;
           case LevelSprite.LevelMapCurrent:
               NGUITools.SetActiveSelf(icon.gameObject, true);
               icon.gameObject.SetSpriteName(LevelMapCurrent);
               icon.MakePixelPerfect();
               DisableStars();
               EnableLabel();
               if (textureOnActive != null)
               {
                   NGUITools.SetActiveSelf(textureOnActive.gameObject, true);
               }
               AutoFocusButton.Set(gameObject);
               EnableCurrentObject();
               DisableLockedObject();
               EnableButton();
               break;
           case LevelSprite.LevelMapLocked:
               NGUITools.SetActiveSelf(icon.gameObject, true);
               icon.gameObject.SetSpriteName(LevelMapLocked);
               icon.MakePixelPerfect();
               if (textureOnCompleted != null)
               {
                   NGUITools.SetActiveSelf(textureOnCompleted.gameObject, true);
                   CampaignMapUnity.GetInstance().SetCollider();
                   CampaignMapUnity.GetInstance().Resize();
               }
               DisableStars();
               DisableLabel();
               DisableCurrentObject();
               EnableLockedObject();
               DisableButton();
               break;
           // Uses the same locked icon as LevelMapLocked but keeps the stars, label and button on.
           case LevelSprite.LevelMapRequirementsLocked:
               NGUITools.SetActiveSelf(icon.gameObject, true);
               icon.gameObject.SetSpriteName(LevelMapLocked);
               icon.MakePixelPerfect();
               if (textureOnCompleted != null)
               {
                   NGUITools.SetActiveSelf(textureOnCompleted.gameObject, true);
                   CampaignMapUnity.GetInstance().SetCollider();
                   CampaignMapUnity.GetInstance().Resize();
               }
               EnableStars();
               EnableLabel();
               DisableCurrentObject();
               EnableLockedObject();
               EnableButton();
               break;
           // The icon stays active and switches to the hidden sprite, while everything else is
           // turned off along with the button.
           case LevelSprite.Hidden:
               NGUITools.SetActiveSelf(icon.gameObject, true);
               icon.gameObject.SetSpriteName(LevelMapHidden);
               icon.MakePixelPerfect();
               DisableCurrentObject();
               DisableLockedObject();
               DisableStars();
               DisableLabel();
               DisableButton();
               break;
           default:
               break;
       }
    }

    private const string LevelMapLocked = "level-map-locked";
    private const string LevelMapCurrent = "level-map-current";
    private const string LevelMapRequirements = "level-map-locked";
    private const string LevelMapHidden = "level-map-hidden";
    
   /// <summary>
   /// The duration is 0.5 times a random 0.7–1.5, so 0.35–0.75 s. The tween slides to x = -1000 at
   /// the same y and z. Old finish handlers are cleared so only the FlyIn chain runs when it ends.
   /// </summary>
   public void FlyAway(Vector3 pos)
    {
        float time = 0.5f * Random.Range(0.7f, 1.5f);

        TweenPosition tp = TweenPosition.Begin(gameObject,time,new Vector3(-1000f,pos.y,pos.z));
        tp.method = UITweener.Method.EaseIn;
        tp.onFinished.Clear();
        EventDelegate.Set(tp.onFinished, delegate { FlyIn(pos); }, true);
    }

    /// <summary>
    /// Rebuilds the visuals from the stored fields, which PreSetCampaignAndLevelIndex may have
    /// changed. It then slides in from x = 1000 to pos over 0.35–0.5 s. Clearing onFinished stops
    /// the FlyIn handler set by FlyAway from running at the end of this tween.
    /// </summary>
    public void FlyIn(Vector3 pos)
    {
        SetCampaignAndLevelIndex(campaign, levelIndex, subLevelIndex);
        float time = 0.5f * Random.Range(0.7f, 1.0f);
        TweenPosition tp = TweenPosition.Begin(gameObject, time, pos);
        tp.from = new Vector3(1000f, pos.y, pos.z);
        tp.method = UITweener.Method.EaseOut;
        tp.onFinished.Clear();
    }

    /// <summary>
    /// Stores the campaign and indices without touching the visuals; a following FlyIn or
    /// ResetLevelIndex applies them.
    /// </summary>
    public void PreSetCampaignAndLevelIndex(Campaign campaign, int levelIndex, int subLevelIndex)
    {
        this.campaign = campaign;
        this.levelIndex = levelIndex;
        this.subLevelIndex = subLevelIndex;
    }
    
}
