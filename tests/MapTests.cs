/*
 * Tests level buttons on the campaign map. Each test gets a Map object with CampaignMapUnity and
 * WorldMapLogic and adds buttons through Program.AddLevelButton. Progress is written straight into
 * the static ProgressLogic.levels table, and Host.Step is called before asserting. Look condenses
 * a button into one string, so a single Equal checks its icon, four child objects and collider
 * together. The tests cover the look chosen from progress, clicking, the fly-away tween, friend
 * avatars placed on buttons and searches for the previous or nearest button by campaign, level and
 * sub-level.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class MapTests : SceneTest
{
    /// <summary>
    /// Built in the constructor, which xUnit runs again for every test, so no test sees another's
    /// map.
    /// </summary>
    readonly GameObject map;

    public MapTests()
    {
        map = new GameObject("Map");
        map.AddComponent<CampaignMapUnity>();
        map.AddComponent<WorldMapLogic>();
    }

    LevelButtonNewNGUI Button(Campaign campaign, int level, int sub = 0)
    {
        return Program.AddLevelButton(map, campaign, level, sub);
    }

    static void Complete(Campaign campaign, int index, int score)
    {
        // Replaces any entry for that campaign and level in the static progress table.
        ProgressLogic.levels[(campaign, index)] = new LevelProgress { score = score, completionTime = 1000 };
    }

    /// <summary>Icon sprite, then which of stars, label, current, locked are shown and whether it takes clicks.</summary>
    static string Look(LevelButtonNewNGUI b)
    {
        // Order is stars, label, current, locked, so "-++- click" means label and current marker
        // shown, stars and lock hidden, and the collider enabled.
        var shown = new[] { b.stars.gameObject, b.levelLabel.gameObject, b.currentGameObject, b.lockedObject }.Select(g => g.activeSelf ? "+" : "-");
        return b.icon.spriteName + " " + string.Concat(shown) + (b.GetComponent<Collider>().enabled ? " click" : "");
    }

    [Fact]
    public void ButtonShowsItsLevelState()
    {
        Complete(Campaign.Meadow, 1, 2000);
        Complete(Campaign.Meadow, 3, 100);
        ProgressLogic.levels[(Campaign.Desert, 3)] = new LevelProgress { unlocked = true };
        var done = Button(Campaign.Meadow, 1);
        var current = Button(Campaign.Meadow, 2);
        var requirementsLocked = Button(Campaign.Desert, 1);
        var locked = Button(Campaign.Desert, 2);
        var unlocked = Button(Campaign.Desert, 3);
        var pastTheEnd = Button(Campaign.Meadow, 4);
        var subLevel = Button(Campaign.Meadow, 1, 1);
        Host.Step();

        // Names carry campaign and level, with the sub-level appended after an underscore.
        Assert.Equal("LevelButtonLoaderUnity1-1", done.name);
        Assert.Equal("LevelButtonLoaderUnity1-1_1", subLevel.name);
        // Desert 1 is labelled 4 because numbering runs across campaigns after Meadow's three
        // levels; Meadow 1's score of 2000 gives the two-star sprite.
        Assert.Equal(("4", "stars-2"), (requirementsLocked.levelLabel.text, done.stars.spriteName));
        // A completed level and one only marked unlocked look the same; Meadow 2, after the
        // completed Meadow 1, is current and gets the auto-focus; Desert 2 is locked with no
        // clicks; Desert 1 shows the locked icon yet keeps stars, label and clicks; Meadow 4 and
        // the sub-level button are hidden.
        Assert.Equal("level-map-done ++-- click", Look(done));
        Assert.Equal("level-map-done ++-- click", Look(unlocked));
        Assert.Equal("level-map-current -++- click", Look(current));
        Assert.Same(current.gameObject, AutoFocusButton.target);
        Assert.Equal("level-map-locked ---+", Look(locked));
        Assert.Equal("level-map-locked ++-+ click", Look(requirementsLocked));
        Assert.Equal("level-map-hidden ----", Look(pastTheEnd));
        Assert.Equal("level-map-hidden ----", Look(subLevel));
        // Desert 2 is 3 + 2 = 5 in the running count; a level past the campaign's end gives 0.
        Assert.Equal(5, locked.GetComponent<LevelButtonNewLoaderUnity>().GetTotalLevelIndex());
        Assert.Equal(0, pastTheEnd.GetComponent<LevelButtonNewLoaderUnity>().GetTotalLevelIndex());
    }

    [Fact]
    public void ClickChoosesTheLevelAndShowsTheSelector()
    {
        // Reset first because the flag is static and may still be true from an earlier test.
        GuiBase.difficultySelectorShown = false;
        var button = Button(Campaign.Desert, 2);
        Host.Step();
        // Delivers the click by name through SendMessage, as the UI would.
        button.gameObject.SendMessage("OnClick");
        Assert.Equal("Desert 2", The.levelAbstract.name);
        Assert.True(GuiBase.difficultySelectorShown);
    }

    [Fact]
    public void ButtonFliesAwayAndBackWithTheNewLevel()
    {
        var button = Button(Campaign.Meadow, 1);
        Host.Step();
        var pos = new Vector3(5f, 7f, 0f);
        button.PreSetCampaignAndLevelIndex(Campaign.Meadow, 3, 0);
        // PreSetCampaignAndLevelIndex only stores Meadow 3; the label still reads 1 right after
        // FlyAway and changes on the way back.
        button.FlyAway(pos);
        Assert.Equal("1", button.levelLabel.text);
        // Starts at 0 and keeps the furthest-left x seen over 100 frames.
        float least = 0f;
        for (int frame = 0; frame < 100; frame++)
        {
            Host.Step();
            least = System.Math.Min(least, button.transform.localPosition.x);
        }
        // The button went out to x = -1000 with y unchanged at 7, and came back in from x = 1000.
        Assert.Equal((-1000f, 7f), (least, button.transform.localPosition.y));
        Assert.Equal(1000f, button.GetComponent<TweenPosition>().from.x);
        // Compared as strings so that float noise below the two-decimal format does not fail the
        // test.
        Assert.Equal(pos.ToString(), button.transform.localPosition.ToString());
        Assert.Equal("3", button.levelLabel.text);
    }

    [Fact]
    public void FriendsAreLaidOutMovedAndCleared()
    {
        CampaignMapUnity settings = CampaignMapUnity.GetInstance();
        settings.maxFriendsPerLevelCount = 3;
        settings.maxFriendsRow = 2;
        settings.maxFriendsResize = 2;
        var prefab = new GameObject("FriendPrefab");
        var prefabButton = prefab.AddComponent<FriendButtonUnity>();
        prefabButton.loading = Program.Child(prefab, "Loading");
        prefabButton.photo = Program.Child(prefab, "Photo");
        prefabButton.photo.AddComponent<UITexture>();
        var first = Button(Campaign.Meadow, 1);
        var second = Button(Campaign.Meadow, 2);
        var friends = Enumerable.Range(0, 4).Select(i => new FriendInfo { uid = "f" + i, name = "F" + i }).ToList();
        // Cleared first because the friend-to-button lookups are static and can outlive a test.
        LevelButtonNew.ClearFriendsOnMap();
        friends.ForEach(f => first.AddFriend(prefabButton, f, true, false));

        FriendButtonUnity[] avatars = first.GetComponentsInChildren<FriendButtonUnity>();
        Assert.Equal(3, avatars.Length);
        Assert.NotSame(prefabButton.photo, avatars[0].photo);
        Assert.Same(avatars[0].gameObject, avatars[0].photo.transform.parent.gameObject);
        Assert.NotNull(avatars[0].photo.GetComponent<UITexture>().mainTexture);
        // With 3 friends per level and 2 per row, the fourth friend is not shown; the first two
        // sit side by side at x = -0.4 and 0.4, and the third starts a second row at y = 1.87,
        // scaled to 2/3.
        Assert.Equal(new[] { "(-0.4, 1.0, 0.0)", "(0.4, 1.0, 0.0)", "(-0.4, 1.87, 0.0)" }, avatars.Select(a => a.transform.localPosition.ToString()));
        Assert.Equal(2f / 3f, avatars[2].transform.localScale.x, 3);

        // Placing friend 0 on the second button is expected to move the existing avatar there over
        // 30 frames rather than make a new one, leaving it alone and centred at x = 0.
        second.AddFriend(prefabButton, friends[0], false, false);
        Host.Step(30);
        Assert.Equal(2, first.GetComponentsInChildren<FriendButtonUnity>().Length);
        Assert.Same(avatars[0], second.GetComponentsInChildren<FriendButtonUnity>().Single());
        Assert.Same(second, LevelButtonNew.GetLevelButton(friends[0]));
        Assert.Equal("(0.0, 1.0, 0.0)", avatars[0].transform.localPosition.ToString());

        // Clearing empties both lookups, by friend to avatar and by friend to button.
        LevelButtonNew.ClearFriendsOnMap();
        Assert.Null(LevelButtonNew.GetFriendButton(friends[1]));
        Assert.Null(LevelButtonNew.GetLevelButton(friends[0]));
    }

    [Fact]
    public void PreviousButtonWithAndWithoutTheWorldMap()
    {
        var meadow2 = Button(Campaign.Meadow, 2);
        var meadow3 = Button(Campaign.Meadow, 3);
        var meadow3Sub1 = Button(Campaign.Meadow, 3, 1);
        var meadow3Sub2 = Button(Campaign.Meadow, 3, 2);
        var desert1 = Button(Campaign.Desert, 1);
        Host.Step();
        // The same checks run twice, the second pass after Destroy on WorldMapLogic; each pass
        // expects the previous main level to skip sub-levels, a sub-level to give the one before
        // it, and Desert 1 to give Meadow 3's last sub-level.
        for (int pass = 0; pass < 2; pass++)
        {
            Assert.Same(meadow3Sub1, meadow3Sub2.GetPrevLevelButtonIndex());
            Assert.Same(meadow3Sub2, desert1.GetPrevLevelButtonIndex());
            Assert.Same(meadow2, meadow3.GetPrevLevelButtonIndex());
            Object.Destroy(map.GetComponent<WorldMapLogic>());
        }
    }

    [Fact]
    public void ClosestIndexRules()
    {
        var sub1 = Button(Campaign.Meadow, 3, 1);
        var sub3 = Button(Campaign.Meadow, 3, 3);
        Host.Step();
        // The null entry must be skipped and order must not matter.
        var buttons = new List<LevelButtonNew> { null, sub3, sub1 };
        var meadow3 = new CampaignLevelIndex(Campaign.Meadow, 3);
        // Sub-levels 1 and 3 are equally near 2, and sub1 is expected; 4 gives sub3.
        Assert.Same(sub1, LevelButtonNew.FindButtonByClosestIndex(meadow3, 2, buttons));
        Assert.Same(sub3, LevelButtonNew.FindButtonByClosestIndex(meadow3, 4, buttons));
        // An index of 0 or below, a null level or a level of another campaign finds no button.
        Assert.Null(LevelButtonNew.FindButtonByClosestIndex(meadow3, 0, buttons));
        Assert.Null(LevelButtonNew.FindButtonByClosestIndex(meadow3, -1, buttons));
        Assert.Null(LevelButtonNew.FindButtonByClosestIndex(null, 1, buttons));
        Assert.Null(LevelButtonNew.FindButtonByClosestIndex(new CampaignLevelIndex(Campaign.Desert, 3), 1, buttons));
    }
}
