/*
 * Splits text into lowercase runs of letters, digits and apostrophes, then either scores two
 * phrases by the cosine of their word counts or strips a fixed set of filler words.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

/// <summary>
/// Text similarity of two phrases, and removal of common words.
/// </summary>
[System.Serializable]
public class vectorizer
{
    private static readonly HashSet<string> commonWords = new HashSet<string>
    {
        "a", "an", "the", "is", "are", "was", "were", "be", "what", "who", "which", "where", "me", "about", "tell",
        "please", "do", "does", "you", "know", "of", "to", "and", "or", "in", "on", "at", "for", "it", "this", "that", "i", "my", "your"
    };

    private static List<string> Words(string text)
    {
        List<string> words = new List<string>();
        // Null becomes empty and yields no words; "co-op" splits into "co" and "op", while "don't"
        // stays one word.
        foreach (Match m in Regex.Matches((text ?? string.Empty).ToLowerInvariant(), @"[\p{L}\p{N}']+"))
        {
            words.Add(m.Value);
        }
        return words;
    }

    private static Dictionary<string, int> Counts(string text)
    {
        Dictionary<string, int> counts = new Dictionary<string, int>();
        foreach (string w in Words(text))
        {
            int n;
            // TryGetValue leaves n at 0 for a new word, so its first count is 1.
            counts.TryGetValue(w, out n);
            counts[w] = n + 1;
        }
        return counts;
    }

    /// <summary>
    /// The cosine of the two phrases' word counts: 1 for the same words, 0 for none in common.
    /// </summary>
    public float compare_texts(string text1, string text2)
    {
        Dictionary<string, int> a = Counts(text1);
        Dictionary<string, int> b = Counts(text2);
        double dot = 0, na = 0, nb = 0;
        foreach (KeyValuePair<string, int> p in a)
        {
            int n;
            na += p.Value * p.Value;
            if (b.TryGetValue(p.Key, out n))
            {
                dot += p.Value * n;
            }
        }
        foreach (KeyValuePair<string, int> p in b)
        {
            nb += p.Value * p.Value;
        }
        // Example: "red red blue" against "red" gives dot 2, na 5 and nb 1, so 2/√5 ≈ 0.894. An
        // empty or punctuation-only phrase gives 0 rather than dividing by zero.
        return na == 0 || nb == 0 ? 0f : (float)(dot / Math.Sqrt(na * nb));
    }

    public string remove_common_words(string text)
    {
        // Repeats are kept and order is preserved, so "Tell me about the Moon!" becomes "moon".
        return string.Join(" ", Words(text).FindAll(w => !commonWords.Contains(w)));
    }
}
