using UnityEngine;

/// <summary>
/// A goal panel: each frame takes the new count and shows it.
/// </summary>
public abstract class TargetItem : MonoBehaviour
{
    public UILabel count;
    public UISprite icon;
    public Color colorZero = new Color(1f, 0f, 0f);
    public Color colorMany = Color.white;
    public int newCount;
    public int currentCount;
    protected ItemCount virtualItemCount;

    /// <summary>
    /// The level being played.
    /// </summary>
    public LevelConfigAbstract currentLevel
    {
        get { return The.levelAbstract; }
    }

    public abstract void SetNewCount();

    public virtual ItemCount GetVirtualItemCount()
    {
        return virtualItemCount;
    }

    public virtual void SyncLabels()
    {
    }

    public void SetSprite(string spriteName)
    {
        icon.spriteName = spriteName;
    }

    void Update()
    {
        SetNewCount();
        currentCount = newCount;
        SyncLabels();
    }
}

public class TargetItemsPanel : MonoBehaviour
{
}

public class ItemCount
{
    public ItemKind ItemKind;
    public int Count;
}

public class GameLogicAbstract
{
    public static bool GameInProgress()
    {
        return The.gameLogic != null;
    }
}

/// <summary>
/// A running game: the goal counts left, starting from the level's totals.
/// </summary>
public class GameLogic : GameLogicAbstract
{
    public int TotalNoOfCreme;
    public int TotalNoOfMovingJellies;
    public int TotalNoOfCakes;
    public int TotalNoOfChangelings;
    public int jellyLeft;

    public GameLogic()
    {
        TotalNoOfCreme = The.levelAbstract.GetTotalNoOfCreme();
        TotalNoOfMovingJellies = The.levelAbstract.GetTotalNoOfMovingJellies();
        TotalNoOfCakes = The.levelAbstract.GetTotalNoOfCakes();
        TotalNoOfChangelings = The.levelAbstract.GetTotalNoOfChangelings();
    }

    /// <summary>
    /// Counts the jellies left on the board.
    /// </summary>
    public void CheckJelly()
    {
        jellyLeft = Object.FindObjectsOfType(typeof (AbstractJelly)).Length;
    }

    public static string GetSprite(ItemKind itemKind, ColorKind colorKind)
    {
        return "item-" + itemKind + "-" + colorKind;
    }

    public static string GetSpriteCell(CellKind cellKind, ColorKind colorKind)
    {
        return "cell-" + cellKind + "-" + colorKind;
    }
}

public abstract class AbstractJelly : MonoBehaviour
{
    public Cell cell;

    public virtual void ManualStart(Cell cell)
    {
        this.cell = cell;
        cell.jelly = this;
    }

    /// <summary>
    /// Takes the jelly off its cell and destroys it; cell stays set for the caller.
    /// </summary>
    public void Kill()
    {
        if (cell.jelly == this)
        {
            cell.jelly = null;
        }
        Destroy(gameObject);
    }

    public abstract void OnCandyKilled();
    public abstract void ClearContent();
    public abstract int GetEstimatedScore();
    public abstract int GetNeighbourEstimatedScore();
    public abstract bool CanMove();
    public abstract void OnNeighbourKilled(int comboId);
}

public class Cell : MonoBehaviour
{
    public AbstractJelly jelly;

    /// <summary>
    /// Puts a new jelly of that many layers on the cell.
    /// </summary>
    public void AddJelly(int layers)
    {
        var go = new GameObject("Jelly");
        go.transform.parent = transform;
        go.AddComponent<Jelly>().ManualStart(this, layers);
    }
}
