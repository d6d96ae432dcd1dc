/// <summary>
/// One step of a flying bubble: its new position and direction, and whether it has to park there.
/// </summary>
public class ParkingStateInfo
{
    public float x;
    public float y;
    public float dx;
    public float dy;
    public bool final;
}
