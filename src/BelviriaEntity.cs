/*
 * Plain data component for a placeable entity; BelviriaBlock.SetItem keeps block up to date.
 */
using UnityEngine;

public class BelviriaEntity : MonoBehaviour {

  public bool IsActive = true;
  public BelviriaBlock block;
  public string id;
  public string entName;
  public string desc;
  public string type;
  
}
