/// <summary>
/// The direction a traffic car drives: Right along +z with the player, Left towards the player.
/// </summary>
public enum RoadLine {
    Left,
    Right
}
