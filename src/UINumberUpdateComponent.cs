/*
 * Mirrors an integer PlayerPrefs key ("Coins" by default) into a Text, polling every frame and
 * rewriting the text only when the value changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class UINumberUpdateComponent : MonoBehaviour
{
    public Text UpdateText;
    public string NameVariable = "Coins";

    private int lastValue;

    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (UpdateText == null)
            return;

        int value = PlayerPrefs.GetInt(NameVariable);

        if (value != lastValue)
        {
            lastValue = value;
            UpdateText.text = lastValue.ToString();
        }
    }
}
