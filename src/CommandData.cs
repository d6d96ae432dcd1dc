/// <summary>
/// Serializable command entry: instruction, action type, target object name, replies and reaction.
/// </summary>
[System.Serializable]
public class CommandData
{
    public string instruction;
    public PlayerListenStatus actionType;
    public string scriptGameObject;
    public string[] reply;
    public string ReactionName;
}
