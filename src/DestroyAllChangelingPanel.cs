/*
 * Tracks the changelings that remain. SetNewCount reads the total from the running game, or from
 * the current level when no game is in progress, and copies it into a virtual ItemCount of kind
 * AnyChangeling.
 */
using UnityEngine;

public class DestroyAllChangelingPanel : TargetItem {

	public UILabel leftChangelings;
	
	int GetTotalNoOfChangelings() {
		if (! GameLogicAbstract.GameInProgress() ) {
			Debug.LogWarning("no The.gameLogic found for jelly item");
			return currentLevel.GetTotalNoOfChangelings();
		}
		return The.gameLogic.TotalNoOfChangelings;
	}
	
	public override void SetNewCount() {
		newCount = GetTotalNoOfChangelings();
		GetVirtualItemCount().Count = newCount;
	}
	
	public override ItemCount GetVirtualItemCount() {
		// The ItemCount is created on first use only, so the sprite is set once and later calls
		// return the same object.
		if (virtualItemCount == null) {
			virtualItemCount = new ItemCount();
			virtualItemCount.ItemKind = ItemKind.AnyChangeling;
			SetSprite(GameLogic.GetSprite( ItemKind.AnyChangeling, ColorKind.Random));
		}
		return virtualItemCount;
	}

	public override void SyncLabels() {
		if (leftChangelings != null) {
			leftChangelings.text = 
				string.Format(Localization.Get("ChangelingsLeft"), currentCount);
			if (currentCount <= 0) {
				leftChangelings.color = colorZero;
			} else {
				leftChangelings.color = colorMany;
			}
		}
		// Both labels are optional, and a null one is skipped.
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
