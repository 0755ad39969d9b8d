/*
 * Holds one indexed word list for a language or level; GetWordByIndex throws for an index outside
 * the array.
 */
using UnityEngine;

public class WordPool : MonoBehaviour
{
    [SerializeField]
    private string[] words;

    public string[] GetWords()
    {
        return words;
    }

    public void SetWords(string[] words)
    {
        this.words = words;
    }

    public string GetWordByIndex(int index)
    {
        return words[index];
    }
}
