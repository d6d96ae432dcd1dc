/// <summary>
/// What the room UI covers: the pointer over the UI, the fact panel, the furniture state.
/// </summary>
public class UIMaskEvent
{
    public static bool IsMouseOverUI;
    public static bool IsCognizeUIShow;

    public static void SetFurnitureState(int state)
    {
        throw new System.NotImplementedException();
    }

    public static void SetCognizeState(int state)
    {
        throw new System.NotImplementedException();
    }
}
