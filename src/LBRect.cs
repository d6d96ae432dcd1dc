/// <summary>
/// Bounds of the play field in world units: the side walls and the top of the board.
/// </summary>
[System.Serializable]
public class LBRect
{
    public float left;
    public float right;
    public float top;
}
