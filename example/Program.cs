using System;
using UnityEngine;

/// <summary>
/// The host's part of the start, which Unity does for the game: the stand-in server is started,
/// the first scene is built as the editor saved it, frames are stepped and a level button clicked.
/// </summary>
public static class Program
{
    public static int Main()
    {
        using (var server = new GameServerStub())
        {
            server.Answer("account/deviceauth", "{\"loginToken\":\"token-" + Guid.NewGuid().ToString("N").Substring(0, 8) + "\"}");
            GameObject map = BuildScene(server.url);
            Host.Step(3);
            LevelButtonNewNGUI[] buttons = map.GetComponentsInChildren<LevelButtonNewNGUI>();
            buttons[0].gameObject.SendMessage("OnClick");

            Console.WriteLine("Login token: " + Auth.currentAuth.loginToken);
            foreach (var button in buttons)
            {
                Console.WriteLine("Button " + button.name + ": label " + button.levelLabel.text + ", icon " + button.icon.spriteName);
            }
            Console.WriteLine("Clicked level: " + The.levelAbstract.name + " (" + The.levelAbstract.Campaign + " " + The.levelAbstract.Index + ")");
        }
        return 0;
    }

    /// <summary>
    /// The first scene: the start with its purchase service, and the map with three level buttons.
    /// </summary>
    public static GameObject BuildScene(string serverUrl)
    {
        var setup = new GameObject("GlobalSetup");
        setup.AddComponent<GlobalSetup>().serverUrl = serverUrl;
        setup.AddComponent<AndroidPlayStoreLegacy>();

        var map = new GameObject("Map");
        map.AddComponent<CampaignMapUnity>();
        map.AddComponent<WorldMapLogic>();
        for (int level = 1; level <= 3; level++)
        {
            AddLevelButton(map, Campaign.Meadow, level, 0);
        }
        return map;
    }

    /// <summary>
    /// A level button as the map prefab holds it: the loader beside a LevelButtonNewNGUI with its
    /// icon, label, stars, locked and current parts.
    /// </summary>
    public static LevelButtonNewNGUI AddLevelButton(GameObject map, Campaign campaign, int levelIndex, int subLevelIndex)
    {
        var go = new GameObject("LevelButton");
        go.transform.parent = map.transform;
        go.AddComponent<Collider>();
        var button = go.AddComponent<LevelButtonNewNGUI>();
        button.icon = Child(go, "Icon").AddComponent<UISprite>();
        button.levelLabel = Child(go, "Label").AddComponent<UILabel>();
        button.stars = Child(go, "Stars").AddComponent<UISprite>();
        button.lockedObject = Child(go, "Locked");
        button.currentGameObject = Child(go, "Current");
        var loader = go.AddComponent<LevelButtonNewLoaderUnity>();
        loader.campaign = campaign;
        loader.levelIndex = levelIndex;
        loader.subLevelIndex = subLevelIndex;
        loader.levelButton = button;
        return button;
    }

    public static GameObject Child(GameObject parent, string name)
    {
        var go = new GameObject(name);
        go.transform.parent = parent.transform;
        return go;
    }
}
