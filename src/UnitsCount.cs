/*
 * Holds two inspector-set integers for the car-mode and tuning-mode panels, with no logic.
 */
using UnityEngine;

public class UnitsCount : MonoBehaviour
{
    public int carModePanelUnits;
    public int tuningModePanelUnits;
}
