/*
 * Serializable holder for one row of UI Text cells, returned as-is by GetLine.
 */
using UnityEngine.UI;

[System.Serializable]
public class Matrix
{
    public Text[] line;

    public Text[] GetLine()
    {
        return line;
    }
}
