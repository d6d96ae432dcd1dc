/// <summary>
/// Text similarity of two phrases, and removal of common words.
/// </summary>
[System.Serializable]
public class vectorizer
{
    public float compare_texts(string text1, string text2)
    {
        throw new System.NotImplementedException();
    }

    public string remove_common_words(string text)
    {
        throw new System.NotImplementedException();
    }
}
