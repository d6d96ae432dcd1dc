/// <summary>
/// Eight statuses; Idle is first, so a default value is Idle.
/// </summary>
public enum PlayerListenStatus
{
    Idle,
    Chat,
    Singing,
    TallStory,
    Dancing,
    Cognize,
    Repeat,
    PlayerAction
}
