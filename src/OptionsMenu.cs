/*
 * Drives the options screen's sound toggle. On Start it reopens the levels menu when the
 * "PlayingLevels" pref is 1, and shows the banner again through AdsManager if it was hidden. The
 * "Sound" pref is inverted: 1 means muted, and 0 (the default) means sound on. ChangeSound flips
 * the pref, refreshes the icon, then has Plugins enable or disable its audio sources to match.
 */
using UnityEngine;
using UnityEngine.UI;

public class OptionsMenu : MonoBehaviour
{
    [SerializeField]
    private Sprite soundOn;
    [SerializeField]
    private Sprite soundOff;
    [SerializeField]
    private Image soundImage;
    [SerializeField]
    private Plugins plugins;
    [SerializeField]
    private GameObject levelsMenu;

    private void Start()
    {
        CheckSoundButton();
        if(PlayerPrefs.GetInt("PlayingLevels") == 1)
        {
            levelsMenu.SetActive(true);
            levelsMenu.GetComponent<Animator>().SetTrigger("Open");
        }

        if(AdsManager.instance.bannerIsHidden)
        {
            AdsManager.instance.bannerIsHidden = false;
            AdsManager.instance.ShowBanner();
        }
    }

    public void ChangeSound()
    {
        int sound = PlayerPrefs.GetInt("Sound", 0);
        if (sound == 0)
            sound = 1;
        else
            sound = 0;
        PlayerPrefs.SetInt("Sound", sound);

        CheckSoundButton();
        plugins.CheckSounds();
    }

    private void CheckSoundButton()
    {
        int sound = PlayerPrefs.GetInt("Sound", 0);

        if (sound == 1)
            soundImage.sprite = soundOff;
        else
            soundImage.sprite = soundOn;
    }
}
