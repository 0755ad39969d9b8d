/*
 * Sets its Text to localized entry item when enabled and again on each onChangeLanguage event,
 * subscribing only while enabled, so a disabled object isn't updated.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocalizationItem : MonoBehaviour
{
    [SerializeField]
    private int item;
    [SerializeField]
    private LocalizationManager localizationManager;
    [SerializeField]
    private Text text;

    private void OnEnable()
    {
        LocalizationManager.onChangeLanguage += ReloadText;
        text.text = localizationManager.GetWord(item);
    }

    private void OnDisable()
    {
        LocalizationManager.onChangeLanguage -= ReloadText;
    }

    private void ReloadText()
    {
        text.text = localizationManager.GetWord(item);
    }
}
