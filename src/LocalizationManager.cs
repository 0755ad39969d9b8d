/*
 * Chooses the active word pool and per-level word pools from the language code stored in
 * PlayerPrefs under "LANG". The serialized canarias flag decides whether the normal or the
 * Canarias level arrays are used. Awake applies the stored language and switches the matching
 * scene objects on and off, while SwitchMode saves a new choice and applies it again. Each switch
 * raises the static onChangeLanguage event so listeners can re-read words through GetWord and
 * GetLevel, which read the state the switch methods leave behind. Both modes share the same word
 * pool for each language; only the level arrays and the category menus differ.
 */
using UnityEngine;

public class LocalizationManager : MonoBehaviour
{
    /// <summary>
    /// When true, the Canarias level arrays, objects and category menus are used instead of the
    /// default ones; the mode is set in the inspector and is not stored in PlayerPrefs.
    /// </summary>
    [SerializeField]
    private bool canarias;
    [SerializeField]
    private WordPool engLocalization;
    [SerializeField]
    private WordPool spaLocalization;
    [SerializeField]
    private WordPool itaLocalization;
    [SerializeField]
    private WordPool gerLocalization;
    [SerializeField]
    private WordPool frLocalization;

    /// <summary>
    /// Level pools indexed by level number; GetLevel indexes whichever array the current language
    /// selected, so each array must hold every index callers ask for.
    /// </summary>
    [SerializeField]
    private WordPool[] engLevels;
    [SerializeField]
    private WordPool[] spaLevels;
    [SerializeField]
    private WordPool[] itaLevels;
    [SerializeField]
    private WordPool[] gerLevels;
    [SerializeField]
    private WordPool[] frLevels;

    [SerializeField]
    private WordPool[] engLevelsCanarias;
    [SerializeField]
    private WordPool[] spaLevelsCanarias;
    [SerializeField]
    private WordPool[] itaLevelsCanarias;
    [SerializeField]
    private WordPool[] gerLevelsCanarias;
    [SerializeField]
    private WordPool[] frLevelsCanarias;
    
    [SerializeField]
    private GameObject languagePopup;

    [SerializeField]
    private GameObject[] canariasElements;
    [SerializeField]
    private GameObject[] defaultElements;

    [SerializeField]
    private CategoriesMenu[] categoriesNormal;
    [SerializeField]
    private CategoriesMenu[] categoriesCanarias;

    /// <summary>
    /// Assigned only by SetLanguage or SetLanguageCanarias and null until one of them matches a
    /// known code; GetWord checks for null, GetLevel does not.
    /// </summary>
    private WordPool actualLocalization;
    private WordPool[] actualLevels;

    public delegate void ChangeLanguage();
    public static event ChangeLanguage onChangeLanguage;

    void Awake()
    {
        // "ENG" is the fallback when no language has been saved yet.
        string lang = PlayerPrefs.GetString("LANG", "ENG");

        if (canarias)
        {
            SetLanguageCanarias(lang);
            ActivateObjects(canariasElements, defaultElements);
        }     
        else
        {
            ActivateObjects(defaultElements, canariasElements);
            SetLanguage(lang);
        }          
    }

    /// <summary>
    /// Deactivation runs before activation, so an object listed in both arrays ends up active.
    /// </summary>
    private void ActivateObjects(GameObject[] objectsToActivate, GameObject[] objectsToDeactivate) 
    {
        for (int i = 0; i < objectsToDeactivate.Length; i++)
        {
            objectsToDeactivate[i].SetActive(false);
        }
        for (int i = 0; i < objectsToActivate.Length; i++)
        {
            objectsToActivate[i].SetActive(true);
        }
    }

    /// <summary>
    /// Takes a code such as "ENG", "SPA", "GER", "ITA" or "FRA". It stores the code and sets
    /// FirstTime to 1, which stops Plugins from showing the language popup on later runs. Then it
    /// applies the code for the current mode and closes the popup.
    /// </summary>
    public void SwitchMode(string lang)
    {
        PlayerPrefs.SetString("LANG", lang);
        PlayerPrefs.SetInt("FirstTime", 1);

        if (!canarias)
            SetLanguage(lang);
        else
            SetLanguageCanarias(lang);

        languagePopup.SetActive(false);
    }

    /// <summary>
    /// A code that matches no case leaves the previous pools in place, and onChangeLanguage is
    /// still raised.
    /// </summary>
    public void SetLanguage(string lang)
    {
        switch (lang)
        {
            case "ENG":
                actualLocalization = engLocalization;
                actualLevels = engLevels;
                break;
            case "SPA":
                actualLocalization = spaLocalization;
                actualLevels = spaLevels;
                break;
            case "GER":
                actualLocalization = gerLocalization;
                actualLevels = gerLevels;
                break;
            case "ITA":
                actualLocalization = itaLocalization;
                actualLevels = itaLevels;
                break;
            case "FRA":
                actualLocalization = frLocalization;
                actualLevels = frLevels;
                break;
        }
        // The null check skips raising the event when nothing has subscribed.
        if (onChangeLanguage != null) onChangeLanguage();
    }

    /// <summary>
    /// Same mapping as SetLanguage, except that the level arrays come from the Canarias set.
    /// </summary>
    public void SetLanguageCanarias(string lang)
    {
        switch (lang)
        {
            case "ENG":
                actualLocalization = engLocalization;
                actualLevels = engLevelsCanarias;
                break;
            case "SPA":
                actualLocalization = spaLocalization;
                actualLevels = spaLevelsCanarias;
                break;
            case "GER":
                actualLocalization = gerLocalization;
                actualLevels = gerLevelsCanarias;
                break;
            case "ITA":
                actualLocalization = itaLocalization;
                actualLevels = itaLevelsCanarias;
                break;
            case "FRA":
                actualLocalization = frLocalization;
                actualLevels = frLevelsCanarias;
                break;
        }
        if (onChangeLanguage != null) onChangeLanguage();
    }
    /// <summary>
    /// Throws if no language has been applied yet (actualLevels is null) or if index falls outside
    /// the selected array.
    /// </summary>
    public WordPool GetLevel(int index)
    {
        return actualLevels[index];
    }

    /// <summary>
    /// Returns the placeholder "ERROR" until a language is applied; an out-of-range index still
    /// throws inside WordPool.
    /// </summary>
    public string GetWord(int index)
    {
        if(actualLocalization != null)
            return actualLocalization.GetWordByIndex(index);
        return "ERROR";
    }

    /// <summary>
    /// The mode chooses the category menus, and Plugins sums their stars for its star counter.
    /// </summary>
    public CategoriesMenu[] GetCategories()
    {
        if (canarias)
            return categoriesCanarias;
        return categoriesNormal;
    }
}
