/*
 * Returns its inspector-set letter array itself, not a copy.
 */
using UnityEngine;

public class LanguageLetters : MonoBehaviour
{
    [SerializeField]
    private char[] letters;

    public char[] GetLetters()
    {
        return this.letters;
    }


}
