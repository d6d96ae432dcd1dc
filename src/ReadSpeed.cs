/// <summary>
/// Three reading speeds; an unset value means slow.
/// </summary>
public enum ReadSpeed
{
    slow,
    middle,
    fast
}
