/*
 * Drives one category button in a menu. It decides from the player's total stars and a saved
 * payment flag whether the category is locked, colors up to three star icons from the stars saved
 * for it, and lets the player buy it through CoinUpdater. It can also show a one-time sequence of
 * info panels. Payment and star counts are kept in PlayerPrefs under keys built from GetId().
 */
using UnityEngine;
using UnityEngine.UI;

public class CategoriesMenu : Menu
{
    [SerializeField] bool isUnlocked;

    [SerializeField] int price;
    [SerializeField] int starPrice;
    [SerializeField] GameObject lockedImage;
    [SerializeField] Button lockedBtn;

    [SerializeField] Color unlockedStarColor;
    [SerializeField] Image star01;
    [SerializeField] Image star02;
    [SerializeField] Image star03;

    [SerializeField] CoinUpdater coinUpdater;

    [SerializeField] bool hasInfo;
    [SerializeField] GameObject infoWindow;
    [SerializeField] GameObject[] infoTexts;
    private int infoState;

    [SerializeField] Animator buyAnimator;

    [SerializeField] Text categoryText;
    [SerializeField] bool hasText;

    private void OnEnable()
    {
        if (hasText)
        {
            categoryText.text = GetCategoryName();
        }
    }

    private void Start()
    {
        if (!isUnlocked)
        {
            lockedBtn.enabled = true;
            // CoinUpdater sums the total stars in its Awake, which Unity runs before any Start for
            // objects active at load, so the total is ready here.
            if(coinUpdater.GetStars() >= starPrice)
            {
                // Enough stars alone unlocks a free category; a priced one also needs the saved
                // _payed flag written by TryToBuyCategory.
                if(price == 0 || PlayerPrefs.GetInt(GetId() + "_payed", 0) == 1)
                {
                    lockedImage.SetActive(false);
                    GetComponent<Button>().interactable = true;
                }
                else
                {
                    GetComponent<Button>().interactable = false;
                }
            }
            else
            {
                lockedImage.SetActive(true);
                GetComponent<Button>().interactable = false;
            }
        }

        if (!IsNavigable())
        {
            CheckStars();
        }

        if(hasInfo && PlayerPrefs.GetInt("Informed", 0) == 0)
        {
            infoWindow.SetActive(true);
        }
    }

    /// <summary>
    /// With three info texts, the first two calls advance to the second and third panel and the
    /// third call saves Informed, so the window never reopens on later starts.
    /// </summary>
    public void GoTroughInfo()
    {
        if(infoState < infoTexts.Length-1)
        {
            infoTexts[infoState].SetActive(false);
            ++infoState;
            infoTexts[infoState].SetActive(true);
        }
        else
        {
            PlayerPrefs.SetInt("Informed", 1);
            infoWindow.SetActive(false);
        }
    }

    public int CheckStars()
    {
        int stars = PlayerPrefs.GetInt(GetId() + "_stars", 0);
        // Values outside 0 to 3 color no stars but are still returned; colors are only set here,
        // never reset.
        switch (stars) {
            case 0:
                break;
            case 1:
                star01.color = unlockedStarColor;
                break;
            case 2:
                star01.color = unlockedStarColor;
                star02.color = unlockedStarColor;
                break;
            case 3:
                star01.color = unlockedStarColor;
                star02.color = unlockedStarColor;
                star03.color = unlockedStarColor;
                break;
        }
        return stars;
    }

    public void TryToBuyCategory()
    {
        if (coinUpdater.TryToBuy(price, starPrice)) {
            PlayerPrefs.SetInt(GetId() + "_payed", 1);
            lockedImage.SetActive(false);
            GetComponent<Button>().interactable = true;
        }
        else
        {
            buyAnimator.SetTrigger("NotEnough");
        }
    }

}
