/// <summary>
/// What the room UI covers: the pointer over the UI, the fact panel, the furniture state.
/// A state of 0 means the panel is open, 1 closed.
/// </summary>
public class UIMaskEvent
{
    public static bool IsMouseOverUI;
    public static bool IsCognizeUIShow;

    /// <summary>
    /// While the furniture panel is open it covers the room, so taps count as over the UI.
    /// </summary>
    public static void SetFurnitureState(int state)
    {
        IsMouseOverUI = state == 0;
    }

    public static void SetCognizeState(int state)
    {
        IsCognizeUIShow = state == 0;
    }
}
