/*
 * Starts a crossword from a menu using options set in the inspector. CallCrossword activates the
 * game manager object, passes the mode, word pool, direction flags, star time limits and id to the
 * generator, increments a stored game count, then asks the plugins to check for an ad. While
 * navigable, Escape fires the "Out" animation and sets "PlayingLevels" to 0. Subclasses can change
 * the mode and direction flags before the call.
 */
using UnityEngine;

public class Menu : MonoBehaviour
{
	[SerializeField] private int wordPoolIndex;
    [SerializeField] private LocalizationManager localizationManager;
    [SerializeField] private Generator generator;
    [SerializeField] private int mode;
    [SerializeField] private bool generalMode;
    [SerializeField] private bool diagonal;
    [SerializeField] private bool inverse;
    [SerializeField] private Animator anim;
    [SerializeField] private GameObject gameManager;
    [SerializeField] private bool isNavigable;
    [SerializeField] private int timeTo3Stars;
    [SerializeField] private int timeTo2Stars;
    [SerializeField] private int timeTo1Star;
    [SerializeField] private string id;
    [SerializeField] private Plugins plugins;

    public void CallCrossword()
    {
        gameManager.SetActive(true);
        generator.StartGame(mode, localizationManager.GetLevel(wordPoolIndex), generalMode, diagonal, inverse, timeTo3Stars, timeTo2Stars, timeTo1Star, id);
        // The count defaults to 0 when the key is missing, so the first game stores 1, and it is
        // saved before the ad check runs.
        int totalGames = PlayerPrefs.GetInt("TotalGames", 0);
        totalGames++;
        PlayerPrefs.SetInt("TotalGames", totalGames);
        plugins.CheckSkipableAd();
    }

    void Update()
    {
        if (isNavigable && Input.GetKeyDown(KeyCode.Escape))
        {
            anim.SetTrigger("Out");
            PlayerPrefs.SetInt("PlayingLevels", 0);
        }
    }

    public void CloseWindow()
    {
        gameObject.SetActive(false);
    }

    protected void SetMode(int mode)
    {
        this.mode = mode;
    }

    protected void SetDiagonal(bool diagonal)
    {
        this.diagonal = diagonal;
    }

    protected void SetInverse(bool inverse)
    {
        this.inverse = inverse;
    }

    protected string GetId()
    {
        return this.id;
    }

    protected bool IsNavigable()
    {
        return isNavigable;
    }

    protected string GetCategoryName()
    {
        // The category name is the GameObject name of the level chosen by the same word pool index
        // that CallCrossword uses.
        return localizationManager.GetLevel(wordPoolIndex).gameObject.name;
    }
}
