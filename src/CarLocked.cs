/*
 * Per-car garage data: lock state, purchase price and a sport flag.
 */
using UnityEngine;

public class CarLocked: MonoBehaviour {

  public bool carLocked;
  public int carPrice;
  public bool sport;
  }
