/// <summary>
/// Constants of the bubble shooter: board sizes, bubble size and speed in world units, effect indices.
/// </summary>
public static class G
{
    public const int rows = 12;
    public const int cols = 11;
    public const int moverows = 7;
    public const int movecols = 7;
    public static int rowsMoveData;
    public const int GameMaxLevel = 5;
    public const float radius = 32f;
    public const float bubbleSpeed = 16f;
    public const int effect_boom2 = 1;
}
