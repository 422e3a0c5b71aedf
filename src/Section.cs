/*
 * Every property reads or writes through to the editor's current level, so a section holds no
 * state of its own.
 */
using System.Collections.Generic;

public class Section
{
    public int offsetX { get { return level.offsetX; } set { level.offsetX = value; } }
    /// <summary>
    /// Fetched on each access, so the properties follow whichever level the editor holds.
    /// </summary>
    private static LevelConfig level {
        get { return The.editorGui.level as LevelConfig; }
    }
    public int offsetY { get { return level.offsetY; } set { level.offsetY = value; } }
    public int numberOfColumns { get { return level.numberOfColumns; } }
    public int numberOfRows { get { return level.numberOfRows; } set { level.numberOfRows = value; } }

    public List<Row> rows { get { return level.rows; } }
}
