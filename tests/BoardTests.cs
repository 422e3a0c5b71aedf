/*
 * Checks three pieces of board behaviour. The first is the goal panels that show how many
 * pyramids, changelings, glass and moving jelly are left: they count first from the chosen level's
 * goals and then from a running GameLogic's totals. The second is a three-layer jelly that loses
 * one layer per candy killed, and the third an editor Section whose values live in the level open
 * in The.editorGui. Panel wires each panel by hand with Count, Icon and Left children. The tests
 * set shared statics such as The.levelAbstract and The.gameLogic before calling Host.Step.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class BoardTests : SceneTest
{
    static (TargetItem panel, UILabel left) Panel<T>() where T : TargetItem, new()
    {
        var go = new GameObject(typeof(T).Name);
        T panel = go.AddComponent<T>();
        panel.count = Program.Child(go, "Count").AddComponent<UILabel>();
        panel.icon = Program.Child(go, "Icon").AddComponent<UISprite>();
        var left = Program.Child(go, "Left").AddComponent<UILabel>();
        // Puts the Left label into the one public UILabel field other than count, whatever it is
        // called; Single throws if a panel type has none or several such fields, so the helper
        // fails loudly when a panel's fields change.
        typeof(T).GetFields().Single(f => f.FieldType == typeof(UILabel) && f.Name != "count").SetValue(panel, left);
        return (panel, left);
    }

    [Fact]
    public void GoalPanelsCountFromTheLevelThenFromTheGame()
    {
        The.levelAbstract = The.campaigns.GetLevelByIndex(Campaign.Meadow, 1);
        var panels = new[] { Panel<DestroyAllCakeCandyPanel>(), Panel<DestroyAllChangelingPanel>(), Panel<DestroyAllCremePanel>(), Panel<DestroyAllMovingJellyPanel>() };
        Host.Step();
        // With only the level chosen, the Left texts read the level's own goals, and every Left
        // label takes colorMany.
        Assert.Equal(new[] { "Pyramids left: 2", "Changelings left: 1", "Glass left: 2", "Glass left: 1" }, panels.Select(p => p.left.text));
        Assert.Equal(new[] { "item-Cake-Random", "item-AnyChangeling-Random", "item-Creme1-Random", "cell-MovingJelly-Random" }, panels.Select(p => p.panel.icon.spriteName));
        Assert.All(panels, p => Assert.Equal(p.panel.colorMany, p.left.color));

        The.gameLogic = new GameLogic { TotalNoOfCakes = 5, TotalNoOfChangelings = 0, TotalNoOfCreme = -1, TotalNoOfMovingJellies = 3 };
        panels[0].panel.icon.spriteName = "kept";
        Host.Step();
        Assert.Equal(new[] { "5", "0", "-1", "3" }, panels.Select(p => p.panel.count.text));
        // Per panel, the totals 5 and 3 are above zero, so count and Left take colorMany; 0 and -1
        // are not, and for the changeling panel's 0, Left takes colorZero instead.
        Assert.Equal(new[] { true, false, false, true }, panels.Select(p => p.panel.count.color.Equals(p.panel.colorMany) && p.left.color.Equals(p.panel.colorMany)));
        Assert.Equal(panels[1].panel.colorZero, panels[1].left.color);
        // Once counting from the game, the panel no longer rewrites its icon, so the value set by
        // hand survives the step.
        Assert.Equal("kept", panels[0].panel.icon.spriteName);
        // The moving-jelly panel gives as many virtual items as TotalNoOfMovingJellies, 3 here.
        Assert.Equal(3, panels[3].panel.GetVirtualItemCount().Count);
    }

    [Fact]
    public void LayeredJellyPeelsOneLayerAtATime()
    {
        The.levelAbstract = The.campaigns.GetLevelByIndex(Campaign.Meadow, 1);
        The.gameLogic = new GameLogic();
        Cell cell = new GameObject("Cell").AddComponent<Cell>();
        var jelly = new GameObject("Jelly").AddComponent<Jelly>();
        // Three layers: each OnCandyKilled is expected to remove the Jelly it is called on and
        // leave a thinner one in cell.jelly, until the third call leaves none; jellyLeft reads 1
        // after the first peel and 0 after the last.
        jelly.ManualStart(cell, 3);

        jelly.OnCandyKilled();
        // Compared with == rather than Assert.Null, because the old reference still exists and is
        // expected to equal null only through the overloaded == once destroyed.
        Assert.True(jelly == null);
        Assert.NotNull(cell.jelly);
        Assert.Equal(1, The.gameLogic.jellyLeft);
        cell.jelly.OnCandyKilled();
        Assert.NotNull(cell.jelly);
        cell.jelly.OnCandyKilled();
        Assert.True(cell.jelly == null);
        Assert.Equal(0, The.gameLogic.jellyLeft);
    }

    [Fact]
    public void EditorSectionEditsTheOpenLevel()
    {
        // The rows = { ... } form adds one Row to the list LevelConfig already holds, rather than
        // assigning a new list.
        var level = new LevelConfig { numberOfColumns = 4, rows = { new Row() } };
        The.editorGui = new EditorGui { level = level };
        var section = new Section { offsetX = 2, offsetY = -1, numberOfRows = 6 };
        // Setting the Section's properties wrote straight into the open level, numberOfColumns
        // came from the level's 4, and rows is the very same list object.
        Assert.Equal((2, -1, 6), (level.offsetX, level.offsetY, level.numberOfRows));
        Assert.Equal((2, -1, 6, 4), (section.offsetX, section.offsetY, section.numberOfRows, section.numberOfColumns));
        Assert.Same(level.rows, section.rows);

        The.editorGui.level = The.campaigns.GetLevelByIndex(Campaign.Meadow, 2);
        // After The.editorGui.level is switched, the same Section reads the new level's values, so
        // it keeps no copy of its own.
        Assert.Equal((1, 2, 3), (section.offsetX, section.numberOfRows, section.numberOfColumns));
    }
}
