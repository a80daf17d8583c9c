/*
 * Marks a tuning part. At Start, a locked part is unlocked if PlayerPrefs stores 1 under carId,
 * category name and index joined together, for example "car1" + name + "2".
 */
using UnityEngine;

public class CommonPart: MonoBehaviour {

  public CarPartCategories carPartCategoryName;

  public int carPartIndex;
  public string carId;
  public bool tuneLocked;
  public bool installed;
  public int tunePrice;

  void Start() {
    if (tuneLocked) {
      int open = 0;
      if (PlayerPrefs.HasKey(carId + "" + carPartCategoryName + "" + carPartIndex))
        { open = PlayerPrefs.GetInt(carId + "" + carPartCategoryName + "" + carPartIndex); }
      if (open == 1) { tuneLocked = false; }
    }
  }
  }
