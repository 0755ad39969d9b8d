/*
 * Keeps the general-mode size and mode choices in PlayerPrefs and shows the choice in each row by
 * enabling one highlight Image and disabling the one enabled before. Awake reads the stored
 * CrosswordSize and Mode, which are 0 when unset, and applies them. It starts from the easy
 * highlights so there is always a previous image to switch off. The size index is passed to
 * SetMode, and the mode index becomes SetDiagonal and SetInverse calls.
 */
using UnityEngine;
using UnityEngine.UI;

public class GeneralModeMenu : Menu
{
    //Size buttons
    [SerializeField]
    private Button easySizeBtn;
    [SerializeField]
    private Button normalSizeBtn;
    [SerializeField]
    private Button hardSizeBtn;

    //Mode buttons
    [SerializeField]
    private Button easyModeBtn;
    [SerializeField]
    private Button normalModeBtn;
    [SerializeField]
    private Button hardModeBtn;

    [SerializeField]
    private Color defaultColor;
    [SerializeField]
    private Color selectedColor;

    [SerializeField]
    private Image selectedEasySize;
    [SerializeField]
    private Image selectedNormalSize;
    [SerializeField]
    private Image selectedHardSize;

    [SerializeField]
    private Image selectedEasyMode;
    [SerializeField]
    private Image selectedNormalMode;
    [SerializeField]
    private Image selectedHardMode;

    /// <summary>
    /// The highlight currently enabled in each row, which the next choice switches off first.
    /// </summary>
    private Image lastSizeButton;
    private Image lastModeButton;

    private void Awake()
    {
        lastSizeButton = selectedEasySize;
        lastModeButton = selectedEasyMode;

        var size = PlayerPrefs.GetInt("CrosswordSize");
        var mode = PlayerPrefs.GetInt("Mode");

        CheckSelectedSizeButton(size);
        CheckSelectedModeButton(mode);
    }

    public void SizeButtonPressed(int index)
    {
        PlayerPrefs.SetInt("CrosswordSize", index);
        CheckSelectedSizeButton(index);
    }

    public void ModeButtonPressed(int index)
    {
        PlayerPrefs.SetInt("Mode", index);
        CheckSelectedModeButton(index);
    }

    private void CheckSelectedSizeButton(int index)
    {
        // The previous highlight is disabled even for an index outside 0–2, which then leaves no
        // highlight enabled in that row.
        lastSizeButton.enabled = false;

        switch(index)
        {
            case 0:
                selectedEasySize.enabled = true;
                lastSizeButton = selectedEasySize;
                break;
            case 1:
                selectedNormalSize.enabled = true;
                lastSizeButton = selectedNormalSize;
                break;
            case 2:
                selectedHardSize.enabled = true;
                lastSizeButton = selectedHardSize;
                break;
        }

        // SetMode receives the raw index, even one that matched no case.
        SetMode(index);
    }

    private void CheckSelectedModeButton(int index)
    {
        lastModeButton.enabled = false;

        switch (index)
        {
            // Mode 0 allows neither diagonal nor inverse words, 1 allows diagonal only, and 2
            // allows both.
            case 0:
                selectedEasyMode.enabled = true;
                lastModeButton = selectedEasyMode;
                SetDiagonal(false);
                SetInverse(false);
                break;
            case 1:
                selectedNormalMode.enabled = true;
                lastModeButton = selectedNormalMode;
                SetDiagonal(true);
                SetInverse(false);
                break;
            case 2:
                selectedHardMode.enabled = true;
                lastModeButton = selectedHardMode;
                SetDiagonal(true);
                SetInverse(true);
                break;
        }
    }
}
