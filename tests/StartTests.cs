/*
 * Builds the whole map scene through Program.BuildScene, steps it once and clicks the first level
 * button. The scene must sign in with a single device-auth request, and the button must select
 * Meadow 1. Parallel test runs are disabled for the assembly because tests share static state.
 */
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class StartTests : SceneTest
{
    [Fact]
    public void SceneSignsInAndFirstButtonShowsItsLevel()
    {
        server.Answer("account/deviceauth", "{\"loginToken\":\"t1\"}");
        GameObject map = Program.BuildScene(server.url);
        Host.Step();
        var first = map.GetComponentsInChildren<LevelButtonNewNGUI>()[0];
        // SendMessage calls the button's OnClick handler the way a click would.
        first.gameObject.SendMessage("OnClick");

        Assert.Equal("account/deviceauth", server.Requests.Single().path);
        Assert.Equal("t1", Auth.currentAuth.loginToken);
        Assert.Equal("LevelButtonLoaderUnity1-1", first.name);
        Assert.Equal("1", first.levelLabel.text);
        Assert.Equal("Meadow 1", The.levelAbstract.name);
    }
}
