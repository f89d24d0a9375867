using UnityEngine;

// This script iterates through its array of sprites in order
// and gives each the next sorting order from a count shared by all instances,
// so sprites later in the array (and in instances started later) draw on top

public class SpriteOrderBehaviour : MonoBehaviour {
  /// <summary>
  /// Static, so it keeps counting across scene loads and is never reset by this class.
  /// </summary>
  public static int SpriteCount = 0;
  public SpriteRenderer[] SpritesInOrder;

  void Start() {
    for (int i = 0; i < SpritesInOrder.Length; i++) {
      SpriteCount++;
      SpritesInOrder[i].sortingOrder = SpriteCount;
    }
  }
}
