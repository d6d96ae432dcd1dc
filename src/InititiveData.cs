/// <summary>
/// A serializable record carrying one prompt string and nothing else.
/// </summary>
[System.Serializable]
public class InititiveData
{
    public string prompt;
}
