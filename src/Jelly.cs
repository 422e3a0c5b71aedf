/// <summary>
/// Layered jelly on a cell: clearing it, directly or when a candy dies, kills this object, re-adds
/// a jelly one layer thinner, then has game logic recheck jelly.
/// </summary>
public class Jelly : AbstractJelly
{
    private int layers;

    public virtual void ManualStart(Cell cell, int layers)
    {
        this.layers = layers;

        base.ManualStart(cell);
    }

    public override void OnCandyKilled()
    {
        ClearContent();
    }

    public override void ClearContent()
    {
		Kill();

        // Example: 3 layers leaves a 2-layer jelly, and 1 layer leaves none.
        if (layers > 1)
        {
            cell.AddJelly(layers - 1);
        }

		The.gameLogic.CheckJelly();
    }

    public override int GetEstimatedScore()
    {
        return 200;
    }

    public override int GetNeighbourEstimatedScore()
    {
        return 0;
    }

    public override bool CanMove()
    {
        return true;
    }

    public override void OnNeighbourKilled(int comboId)
    {
    }
}
