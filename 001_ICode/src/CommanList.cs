using System.Collections.Generic;

[System.Serializable]
public class CommanList
{
    /// <summary>
    /// The commands the controller matches; PlayerListenCommands fills it on Awake.
    /// </summary>
    public static List<CommandData> commands = new List<CommandData>();

    public void PrintText()
    {
        throw new System.NotImplementedException();
    }
}
