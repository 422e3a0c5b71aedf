/*
 * Counts the moving jellies left to destroy. SetNewCount reads the total from the running game or,
 * without one, from the current level, and stores it in a virtual ItemCount of kind MovingJelly.
 */
using UnityEngine;

public class DestroyAllMovingJellyPanel : TargetItem {

	public UILabel leftJellies;
	
	int GetTotalNoOfMovingJellies() {
		if (! GameLogicAbstract.GameInProgress() ) {
			Debug.LogWarning("no The.gameLogic found for TotalNoOfMovingJellies item");
			return currentLevel.GetTotalNoOfMovingJellies();
		}
		return The.gameLogic.TotalNoOfMovingJellies;
	}
	
	public override void SetNewCount() {
		newCount = GetTotalNoOfMovingJellies();
		GetVirtualItemCount().Count = newCount;
	}
	
	public override ItemCount GetVirtualItemCount() {
		if (virtualItemCount == null) {
			virtualItemCount = new ItemCount();
			virtualItemCount.ItemKind = ItemKind.MovingJelly;
			// Unlike the other panels, the icon comes from the cell sprite for
			// CellKind.MovingJelly rather than an item sprite.
			SetSprite(GameLogic.GetSpriteCell( CellKind.MovingJelly, ColorKind.Random));
		}
		return virtualItemCount;
	}

	public override void SyncLabels() {
		if (leftJellies != null) {
			leftJellies.text = 
				string.Format(Localization.Get("GlassLeft"), currentCount);
			// At 0 or below the label turns colorZero, and from 1 upward it uses colorMany.
			if (currentCount <= 0) {
				leftJellies.color = colorZero;
			} else {
				leftJellies.color = colorMany;
			}
		}
		if (count != null) {
			count.text = "" + currentCount;
			if (currentCount <= 0) {
				count.color = colorZero;
			} else {
				count.color = colorMany;
			}
		}
	}
}
