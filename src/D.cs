using System.Diagnostics;

/// <summary>
/// Debug logger of the level loaders. log is the debug level: its calls are compiled only where
/// DEBUG_LEVEL_LOG is defined (LevelDataMove.cs sets the warning level, DEBUG_LEVEL_WARN).
/// </summary>
public static class D
{
    [Conditional("DEBUG_LEVEL_LOG")]
    public static void log(string format, params object[] args)
    {
        UnityEngine.Debug.Log(args.Length == 0 ? format : string.Format(format, args));
    }
}
