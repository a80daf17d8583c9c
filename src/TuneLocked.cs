/*
 * Plain per-tune data: an id, a lock flag and a price.
 */
using UnityEngine;

public class TuneLocked: MonoBehaviour {

  public string tuneId;
  public bool tuneLocked;
  public int tunePrice;
  }
