using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class CommanList
{
    /// <summary>
    /// The commands the controller matches; PlayerListenCommands fills it on Awake.
    /// </summary>
    public static List<CommandData> commands = new List<CommandData>();

    /// <summary>
    /// The commands of Command.json, as JsonTest.LoadJsonFromFile reads them.
    /// </summary>
    public CommandData[] commandList;

    public void PrintText()
    {
        foreach (CommandData item in commandList)
        {
            Debug.Log("[Command] \"" + item.instruction + "\" " + item.actionType + " on " + item.scriptGameObject
                + (string.IsNullOrEmpty(item.ReactionName) ? "" : "." + item.ReactionName) + ": " + string.Join(" / ", item.reply));
        }
    }
}
