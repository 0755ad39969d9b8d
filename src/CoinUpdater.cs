/*
 * Keeps the player's coin balance and total star count on screen and checks purchases against
 * both. Coins live in PlayerPrefs; stars are the sum of each category's saved stars, computed once
 * in Awake from the categories the LocalizationManager returns.
 */
using UnityEngine;
using UnityEngine.UI;

public class CoinUpdater : MonoBehaviour
{
    [SerializeField] LocalizationManager localizationManager;
    [SerializeField] Text coinText;
    [SerializeField] Text starText;
    [SerializeField] Animator notEnoughMoneyAnim;
    [SerializeField] Plugins plugins;

    private CategoriesMenu[] categories;
    private int coins, stars;

    private void Awake()
    {
        categories = localizationManager.GetCategories();
        for (int i = 0; i < categories.Length; i++)
        {
            stars += categories[i].CheckStars();
        }
        starText.text = stars + string.Empty;
    }

    private void Start()
    {
        UpdateCoins();
    }

    public void UpdateCoins()
    {
        coins = PlayerPrefs.GetInt("Coins", 0);
        coinText.text = coins + string.Empty;
    }

    public bool TryToBuy(int price, int starPrice)
    {
        // Both limits must be met but only coins are spent: 50 coins, price 30, starPrice 5 and 7
        // stars leaves 20 coins and 7 stars. Each purchase also adds one to the saved LastLevel
        // value.
        if (price <= coins && starPrice <= stars)
        {
            coins -= price;
            PlayerPrefs.SetInt("Coins", coins);
            coinText.text = coins + string.Empty;
            plugins.UpdateCoinsText();

            int newLastLevel = PlayerPrefs.GetInt("LastLevel", 0);
            newLastLevel++;
            PlayerPrefs.SetInt("LastLevel",newLastLevel);
            return true;
        }
        else
        {
            notEnoughMoneyAnim.SetTrigger("NotEnough");
            return false;
        }
    }

    public int GetStars()
    {
        return stars;
    }
}
