/*
 * Acts as the main-menu hub. On Awake it applies the sound pref, shows the language popup on first
 * run, and shows the rate menu once GamesPlayed reaches 5, as long as the app is not rated and
 * rate-later is not set. It also displays the coin and star totals, shares and opens the store
 * link, and shows interstitial and rewarded ads through AdsManager. A rewarded ad's result goes to
 * one of two end-game menus, chosen by the stars flag set in ShowRewardedAd. The "RateLater" pref
 * is cleared in OnApplicationPause and OnApplicationQuit.
 */
using UnityEngine;
using UnityEngine.UI;

public class Plugins : MonoBehaviour
{
    [SerializeField]
    private string url;
    [SerializeField]
    private EndGameMenu endGameMenu;
    [SerializeField]
    private EndGameMenu endGameMenuGeneral;
    [SerializeField]
    private AudioSource[] sounds;
    [SerializeField]
    private GameObject RateMenu;
    [SerializeField]
    private Text coinsText;
    [SerializeField]
    private Text starsText;
    [SerializeField]
    private LocalizationManager LocalizationManager;
    [SerializeField]
    private int shareTextIndex;
    [SerializeField]
    private GameObject languagePopup;
    private bool laterRate;

    /// <summary>
    /// Records which end-game menu the pending rewarded ad belongs to; both result handlers read
    /// it.
    /// </summary>
    private bool stars;

    private CategoriesMenu[] categories;

    private void Awake()
    {
        CheckSounds();
        if (PlayerPrefs.GetInt("FirstTime", 0) == 0)
        {
            languagePopup.SetActive(true);
        }
        // Example: GamesPlayed 5, AppRated 0 and RateLater 0 show the menu; GamesPlayed 4, or
        // AppRated 1, keeps it hidden.
        if (PlayerPrefs.GetInt("AppRated", 0) == 0 && PlayerPrefs.GetInt("RateLater", 0) != 1 && PlayerPrefs.GetInt("GamesPlayed", 0) >= 5)
        {
            RateMenu.SetActive(true);
        }
    }

    /// <summary>
    /// Shows an interstitial when both GamesPlayed and TotalGames are at least 3, then resets only
    /// TotalGames, so an ad follows each time TotalGames reaches 3 again.
    /// </summary>
    public void CheckSkipableAd()
    {
        int gamesPlayed = PlayerPrefs.GetInt("GamesPlayed", 0);
        if (gamesPlayed >= 3)
        {
            int totalGames = PlayerPrefs.GetInt("TotalGames", 0);
            if (totalGames >= 3)
            {
                AdsManager.instance.ShowInterstitial();
                PlayerPrefs.SetInt("TotalGames", 0);
            }
        }
    }

    private void Start()
    {
        Screen.fullScreen = false;

        UpdateCoinsText();
        UpdateStarsText();
    }

    private void OnApplicationPause()
    {
        PlayerPrefs.SetInt("RateLater", 0);
    }

    private void OnApplicationQuit()
    {
        PlayerPrefs.SetInt("RateLater", 0);
    }

    public void UpdateCoinsText()
    {
        coinsText.text = PlayerPrefs.GetInt("Coins", 0) + "";
    }
    /// <summary>
    /// Recomputes the total from scratch by summing CheckStars over the current mode's category
    /// menus; the local stars hides the stars field here.
    /// </summary>
    private void UpdateStarsText()
    {
        categories = LocalizationManager.GetCategories();
        int stars = 0;

        for (int i = 0; i < categories.Length; i++)
        {
            stars += categories[i].CheckStars();
        }
        starsText.text = stars + "";
    }
    public void GenerateNotification()
    {
        NativeShare share = new NativeShare();
        share.SetSubject("Sopa de Letras");
        share.SetTitle("Sopa de letras");
        // The share text is the localized word at shareTextIndex followed by the store url.
        share.SetText(LocalizationManager.GetWord(shareTextIndex) + " " + url);
        share.Share();
    }

    public void OpenLinkToAppStore()
    {
        Application.OpenURL(url);
    }

    public void ShowAd()
    {
        AdsManager.instance.ShowInterstitial();
    }

    /// <summary>
    /// With no rewarded ad loaded, it goes straight to NoAds on the chosen menu; otherwise the
    /// listeners are attached before ShowRewarded so that a result raised during that call still
    /// reaches them.
    /// </summary>
    public void ShowRewardedAd(bool stars)
    {
        this.stars = stars;

        if (AdsManager.instance.IsRewardedAdLoaded())
        {
            AdsManager.instance.RewardedAdComplete.AddListener(OnRewardedComplete);
            AdsManager.instance.RewardedAdSkipped.AddListener(OnRewardedSkipped);
            AdsManager.instance.ShowRewarded();
        }
        else
        {
            if (stars)
                endGameMenu.NoAds();
            else
                endGameMenuGeneral.NoAds();
        }
    }

    /// <summary>
    /// Both handlers detach both listeners first, so a later ad shown elsewhere does not call these
    /// menus and subscriptions do not pile up across repeated ads.
    /// </summary>
    private void OnRewardedComplete()
    {
        AdsManager.instance.RewardedAdComplete.RemoveListener(OnRewardedComplete);
        AdsManager.instance.RewardedAdSkipped.RemoveListener(OnRewardedSkipped);
        if (stars)
            endGameMenu.AddCoins();
        else
            endGameMenuGeneral.AddCoins();
    }

    private void OnRewardedSkipped()
    {
        AdsManager.instance.RewardedAdComplete.RemoveListener(OnRewardedComplete);
        AdsManager.instance.RewardedAdSkipped.RemoveListener(OnRewardedSkipped);
        if (stars)
            endGameMenu.NoAds();
        else
            endGameMenuGeneral.NoAds();
    }

    public void CheckSounds()
    {
        // A Sound pref of 1 means muted, so every source is disabled; any other value enables them
        // all.
        if (PlayerPrefs.GetInt("Sound", 0) == 1)
        {
            for (int i = 0; i < sounds.Length; i++)
            {
                sounds[i].enabled = false;
            }
        }
        else
        {
            for (int i = 0; i < sounds.Length; i++)
            {
                sounds[i].enabled = true;
            }
        }
    }
    /// <summary>
    /// Setting RateLater to 1 keeps Awake from showing the rate menu until the pref is cleared on
    /// pause or quit.
    /// </summary>
    public void RateLater()
    {
        laterRate = false;
        PlayerPrefs.SetInt("RateLater", 1);
    }
}
