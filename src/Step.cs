/// <summary>
/// Tutorial steps; Zero matches no button, so presses between steps are ignored.
/// </summary>
public enum Step {
  Zero,
  Hi,
  Accel,
  Brake,
  Handling
  }
