/*
 * Holds at most one BelviriaEntity and keeps the link in both directions. SetItem unhooks the
 * entity from its previous block, replaces any current item and places it at itemPos.
 */
using UnityEngine;

public class BelviriaBlock : BelviriaMonoBehaviour {

  public const int ITEM         = 0;
  public const int SKILL        = 1;
  
  protected tk2dSprite bg;
  
  public BelviriaEntity item; 

  public bool disabled;

  Vector3 itemPos = Vector3.zero;

  public void RemoveItem() {
    if (item != null) {
      GameObject.Destroy(item.gameObject);
      item = null;
    }
  }
  
  public void ReviveItem() {
    if (item != null) {
      item.transform.position = this.itemPos;
    }
  }

  /// <summary>
  /// _item must be non-null, because its block is read first.
  /// </summary>
  public virtual void SetItem(BelviriaEntity _item)
  {
    if (item != null)
    {
      GameObject.Destroy(item.gameObject);
    }
    
    if (_item.block != null)
    {
      _item.block.item = null;
    }
    
    item = _item;
    item.block = this;
    item.transform.position = this.itemPos;
  }
}
