/*
 * Grants coins for a watched rewarded ad and tells the scene when such an ad becomes available. A
 * coroutine polls AdsManager every frame and fires AdReady or AdNotReady only when availability
 * changes. StartAd attaches completion and skip listeners, and each of them detaches both. On
 * completion it fires AdCompleted, adds CoinsReward coins to the "Coins" pref, plays the reward
 * sound unless muted, and fires HideReward RewardShow seconds later.
 */
using GoogleMobileAds.Api;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class RewardedAd_Coins : MonoBehaviour
{
    [SerializeField]
    private CoinUpdater coinUpdater;
    public UnityEvent AdReady;
    public UnityEvent AdNotReady;
    public UnityEvent AdCompleted;
    public UnityEvent HideReward;

    /// <summary>
    /// The last availability the poll saw; it starts false, so an ad that is already loaded raises
    /// AdReady on the first check.
    /// </summary>
    private bool bAdReady;

    public AudioSource RewardAudio;

    /// <summary>
    /// The default reward, overwritten by the remote "CoinsReward" value once RemoteSettings
    /// completes, or kept if that key is absent.
    /// </summary>
    public int CoinsReward = 25;
    public int RewardShow = 1;
    void Start()
    {
        RemoteSettings.Completed += HandleRemoteSettings;
        StartCoroutine(CheckAvailable());
    }

    IEnumerator CheckAvailable()
    {
        while (true)
        {
            if (AdsManager.instance.IsRewardedAdLoaded())
            {
                if (!bAdReady)
                {
                    bAdReady = true;
                    if (AdReady != null)
                    {
                        AdReady.Invoke();
                    }
                }
            }
            else
            {
                if (bAdReady)
                {
                    bAdReady = false;
                    if (AdNotReady != null)
                    {
                        AdNotReady.Invoke();
                    }
                }
            }

            // Waits one frame between checks; the loop itself never exits, so it runs until the
            // coroutine stops with this object.
            yield return null;
        }
    }

    private void HandleRemoteSettings(bool wasUpdatedFromServer, bool settingsChanged, int serverResponse)
    {
        CoinsReward = RemoteSettings.GetInt("CoinsReward", CoinsReward);
    }

    /// <summary>
    /// Reads, adds and writes back the Coins pref, then refreshes the display; for example, 40
    /// stored coins plus 25 saves 65.
    /// </summary>
    public void AddCoins(int amount)
    {
        int credits = PlayerPrefs.GetInt("Coins", 0);
        credits += amount;
        PlayerPrefs.SetInt("Coins", credits);
        coinUpdater.UpdateCoins();
    }

    private void Update()
    {
        // Pressing A grants 25 coins directly, without any ad.
        if (Input.GetKeyDown(KeyCode.A))
            AddCoins(25);
    }

    public void StartAd()
    {
        AdsManager.instance.RewardedAdComplete.AddListener(Completed);
        AdsManager.instance.RewardedAdSkipped.AddListener(Skipped);

        AdsManager.instance.ShowRewarded();
    }

    private void Skipped()
    {
        AdsManager.instance.RewardedAdComplete.RemoveListener(Completed);
        AdsManager.instance.RewardedAdSkipped.RemoveListener(Skipped);
    }

    private void Completed()
    {
        AdsManager.instance.RewardedAdComplete.RemoveListener(Completed);
        AdsManager.instance.RewardedAdSkipped.RemoveListener(Skipped);
        if (AdCompleted != null)
        {
            AdCompleted.Invoke();
        }
        AddCoins(CoinsReward);
        // Invoke delays by RewardShow seconds, so the default of 1 hides the reward one second
        // after completion.
        Invoke("HideRewardCall", RewardShow);

        if (RewardAudio != null)
        {
            int sound = PlayerPrefs.GetInt("Sound", 0);
            // A Sound pref of 0 means sound is on.
            if (sound == 0)
            {
                RewardAudio.Play();
            }
        }
    }

    private void HideRewardCall()
    {
        if (HideReward != null)
        {
            HideReward.Invoke();
        }
    }
}
