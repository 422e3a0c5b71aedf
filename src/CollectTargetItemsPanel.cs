/*
 * Declares an empty subclass of TargetItemsPanel that adds no members.
 */
using UnityEngine;

public class CollectTargetItemsPanel : TargetItemsPanel {


}
