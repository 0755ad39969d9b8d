/*
 * Runs an end-of-game panel. Once Start fires, a coroutine counts the displayed coins up toward
 * the target that SetCoins gives it, then enables the continue button and, unless adShowed is set,
 * the ad button. AddCoins raises both the target and the stored Coins preference by 20 and
 * restarts the count, while NoAds switches the ad button off. The adShowed flag that both set
 * limits the ad offer to one use per panel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class EndGameMenu : MonoBehaviour
{
    [SerializeField]
    private Animator starAnim;
    [SerializeField]
    private AudioSource star01Audio;
    [SerializeField]
    private AudioSource star02Audio;
    [SerializeField]
    private AudioSource star03Audio;
    [SerializeField]
    private AudioSource coinsAudio;
    [SerializeField]
    private Button continueBtn;
    [SerializeField]
    private Button adBtn;
    [SerializeField]
    private Text coinsText;
    [SerializeField]
    private GameObject[] stars;

    /// <summary>
    /// coins is the target the count stops at; actualCoins is the figure on screen, raised by one
    /// per tick toward it.
    /// </summary>
    private int coins;
    private int actualCoins;

    private bool coinsCollected;
    private bool adShowed;

    private void Start()
    {
        StartCoroutine(coinsCollect());
    }

    /// <summary>
    /// Adds one coin every 0.05 s up to coins, so 70 coins take about 3.5 s. The loop ends when
    /// actualCoins reaches coins, at once when there are none to add.
    /// </summary>
    IEnumerator coinsCollect()
    {
        while (!coinsCollected)
        {
            if (actualCoins < coins) actualCoins++;
            // The coin sound plays on every tick, including the last one, which reaches the
            // target.
            coinsAudio.Play();
            coinsText.text = "" + actualCoins;
            if (actualCoins == coins)
            {
                coinsCollected = true;

                if (!adShowed)
                {
                    adBtn.interactable = true;
                }
                continueBtn.interactable = true;
            }
            yield return new WaitForSeconds(0.05f);
        }
    }

    public void RestartGame()
    {
        SceneManager.LoadSceneAsync(0);
    }

    /// <summary>
    /// Because adShowed is now set, the counter's finish will not re-enable the ad button.
    /// </summary>
    public void NoAds()
    {
        adShowed = true;
        adBtn.interactable = false;
    }

    /// <summary>
    /// Saves the 20 coins to the stored total at once and restarts the counter from the figure on
    /// screen, so 55 shown becomes 75 after about 20 ticks; both buttons stay locked until the
    /// count finishes.
    /// </summary>
    public void AddCoins()
    {
        coins += 20;
        var getCoins = PlayerPrefs.GetInt("Coins", 0);
        getCoins += 20;
        PlayerPrefs.SetInt("Coins", getCoins);
        coinsCollected = false;
        adBtn.interactable = false;
        continueBtn.interactable = false;
        adShowed = true;
        StartCoroutine(coinsCollect());
    }

    public void PlayStarAnim(int stars)
    {
        // Values outside 0–3 set no trigger and leave the animator unchanged.
        switch(stars)
        {
            case 0:
                starAnim.SetTrigger("0Stars");
                break;
            case 1:
                starAnim.SetTrigger("1Stars");
                break;
            case 2:
                starAnim.SetTrigger("2Stars");
                break;
            case 3:
                starAnim.SetTrigger("3Stars");
                break;
        }
    }

    public void PlayStar01()
    {
        star01Audio.Play();
    }
    public void PlayStar02()
    {
        star02Audio.Play();
    }
    public void PlayStar03()
    {
        star03Audio.Play();
    }

    /// <summary>
    /// Must be called before Start runs the counter, or the count stops at the old target.
    /// </summary>
    public void SetCoins(int coins)
    {
        this.coins = coins;
    }
}
