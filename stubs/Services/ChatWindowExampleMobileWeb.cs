// Stand-in for the chat-bot service component ChatWindowExampleMobileWeb: replies made from the question, ELIZA style.
using System;
using System.Collections.Generic;
using UnityEngine;

public class ChatWindowExampleMobileWeb : MonoBehaviour
{
    static readonly Dictionary<string, string> swaps = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
    {
        { "i", "you" }, { "me", "you" }, { "my", "your" }, { "mine", "yours" }, { "am", "are" }, { "myself", "yourself" },
        { "you", "I" }, { "your", "my" }, { "yours", "mine" }, { "yourself", "myself" }
    };
    static readonly string[] questionWords = { "what", "why", "how", "who", "where", "when", "which", "can", "do", "does", "is", "are" };

    public void InitBot()
    {
        Debug.Log("[Chat] bot ready");
    }

    /// <summary>Answers by turning the question back to the asker (I/you, my/your swapped).</summary>
    public string SendQuestionToRobot(string question)
    {
        string[] words = (question ?? "").Trim().TrimEnd('?', '!', '.').Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
            return "Say something and I will answer.";
        bool asks = question.Trim().EndsWith("?") || Array.IndexOf(questionWords, words[0].ToLowerInvariant()) >= 0;
        for (int i = 0; i < words.Length; i++)
        {
            string w;
            if (words[i].Equals("are", StringComparison.OrdinalIgnoreCase) && i > 0 && words[i - 1] == "I")
                words[i] = "am";
            else if (i + 1 < words.Length && words[i].Equals("are", StringComparison.OrdinalIgnoreCase) && words[i + 1].Equals("you", StringComparison.OrdinalIgnoreCase))
                words[i] = "am";
            else if (swaps.TryGetValue(words[i], out w))
                words[i] = w;
        }
        string reflected = string.Join(" ", words);
        return asks ? "Why do you want to know " + reflected + "?" : "Why do you say " + reflected + "?";
    }
}
