/// <summary>
/// The eight tuning categories, one digit each in the saved InstalledParts string.
/// </summary>
public enum CarPartCategories {
  FrontBumper,
  RearBumper,
  SideSkirts,
  Spoiler,
  Hood,
  Wheels,
  Exhaust,
  Roof
  }
