/// <summary>
/// The garage's screens: browsing cars, upgrades, paint, tuning categories and choosing a part.
/// </summary>
public enum Mode {
  carMode,
  configMode,
  paintMode,
  tuningMode,
  selectTuneMode
  }
