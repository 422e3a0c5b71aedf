/*
 * Tracks the cakes still to be destroyed. SetNewCount takes the total from the running game logic,
 * or from the level data when no game is in progress, and copies it into a lazily built ItemCount
 * of kind Cake. SyncLabels shows currentCount, which this class reads but never assigns.
 */
using UnityEngine;

public class DestroyAllCakeCandyPanel : TargetItem {

	public UILabel leftPyramids;
	
	int GetTotalNoOfPyramids() {
		// Outside a game, the level's own cake total is used and a warning is logged.
		if (! GameLogicAbstract.GameInProgress() ) {
			Debug.LogWarning("no The.gameLogic found for TotalNoOfPyramids item");
			return currentLevel.GetTotalNoOfCakes();
		}
		return The.gameLogic.TotalNoOfCakes;
	}
	
	public override void SetNewCount() {
		newCount = GetTotalNoOfPyramids();
		GetVirtualItemCount().Count = newCount;
	}

	public override ItemCount GetVirtualItemCount () {
		if (virtualItemCount == null) {
			virtualItemCount = new ItemCount();
			virtualItemCount.ItemKind = ItemKind.Cake;
			SetSprite(GameLogic.GetSprite( ItemKind.Cake, ColorKind.Random));
		}
		return virtualItemCount;
	}

	public override void SyncLabels() {
		if (leftPyramids != null) {
			leftPyramids.text = string.Format(Localization.Get
											("PyramidsLeft"), currentCount);
			if (currentCount <= 0) {
				leftPyramids.color = colorZero;
			} else {
				leftPyramids.color = colorMany;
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
