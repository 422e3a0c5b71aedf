/*
 * Counts the creme still to clear. The total comes from the running game logic or, outside a game,
 * from the current level, and is copied into a virtual ItemCount of kind Creme1 whose sprite is
 * set when it is first created.
 */
using UnityEngine;

public class DestroyAllCremePanel : TargetItem {

	public UILabel leftCream;
	
	int GetTotalNoOfCream() {
		if (! GameLogicAbstract.GameInProgress() ) {
			Debug.LogWarning("no The.gameLogic found for jelly item");
			return currentLevel.GetTotalNoOfCreme();
		}
		return The.gameLogic.TotalNoOfCreme;
	}
	
	public override void SetNewCount() {
		newCount = GetTotalNoOfCream();
		GetVirtualItemCount().Count = newCount;
	}
	
	public override ItemCount GetVirtualItemCount() {
		if (virtualItemCount == null) {
			virtualItemCount = new ItemCount();
			virtualItemCount.ItemKind = ItemKind.Creme1;
			SetSprite(GameLogic.GetSprite( ItemKind.Creme1, ColorKind.Random));
		}
		return virtualItemCount;
	}

	public override void SyncLabels() {
		if (leftCream != null) {
			leftCream.text = 
				string.Format(Localization.Get("GlassLeft"), currentCount);
			if (currentCount <= 0) {
				leftCream.color = colorZero;
			} else {
				leftCream.color = colorMany;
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
