/// <summary>
/// A serializable pair holding a story's name and its text.
/// </summary>
[System.Serializable]
public class StoryData
{
    public string name;
    public string story;
}
