/*
 * Groups a car's tunable parts under one category with its index.
 */
using UnityEngine;

public class CarPartCategory: MonoBehaviour {

  public CarPartCategories carPartCategoryName;
  public int carPartCategoryIndex;
  public CommonPart[] parts;
  }
