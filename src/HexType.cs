/// <summary>
/// The kind of a map tile: the scene map marks two tiles Obstacle and all the others Default.
/// </summary>
public enum HexType
{
    Default,
    Obstacle
}
