/*
 * Lets the player pick a star rating: the first rate star images turn white and the rest black, so
 * rate must not exceed the stars array length. FinalRate opens the store link only for ratings
 * above 3, then sets AppRated so Plugins stops showing this menu.
 */
using UnityEngine;
using UnityEngine.UI;

public class RateMenu : MonoBehaviour
{
    [SerializeField]
    private Image[] stars;
    [SerializeField]
    private Plugins plugins;
    private int lastRate = 0;

    public void Rate(int rate)
    {
        CleanStars();
        for (int i = 0; i < rate; i++)
        {
            stars[i].color = Color.white;
        }
        lastRate = rate;
    }

    private void CleanStars()
    {
        for (int i = 0; i < stars.Length; i++)
        {
            stars[i].color = Color.black;
        }
    }

    public void FinalRate()
    {
        if(lastRate > 3)
        {
            plugins.OpenLinkToAppStore();
        }
        PlayerPrefs.SetInt("AppRated", 1);
        gameObject.SetActive(false);
    }

    public void RateLater()
    {
        plugins.RateLater();
        gameObject.SetActive(false);
    }
}
