/*
 * Drives a word-search round. It times play in one-second ticks, drops stars as the elapsed time
 * reaches the thresholds given by SetStarsTime, and draws a coloured line while the player drags
 * across letters. At the end of each drag it asks the Generator whether the span is a word.
 * BeginDraw, DetectLastPoint and EndDraw must run in that order for each drag; they share the
 * origin and end cells, which CheckViability snaps to a horizontal, vertical or 45° line. When
 * every word is found, the Generator calls EndGame, which pays coins into PlayerPrefs, records
 * stars in level play and opens the matching end menu.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{
    [SerializeField]
    private GameObject easyLine;
    [SerializeField]
    private GameObject normalLine;
    [SerializeField]
    private GameObject hardLine;
    [SerializeField]
    private Generator generator;
    [SerializeField]
    private Color[] lineColors;
    [SerializeField]
    private GameObject[] objectsToHide;
    [SerializeField]
    private GameObject loading;
    [SerializeField]
    private Text timer;
    [SerializeField]
    private GameObject stars;
    [SerializeField]
    private Animator star03;
    [SerializeField]
    private Animator star02;
    [SerializeField]
    private Animator star01;
    [SerializeField]
    private Text wordsFindedText;
    [SerializeField]
    private EndGameMenu endGameLevelMenu;
    [SerializeField]
    private EndGameMenu endGameGeneralMenu;
    [SerializeField]
    private GameObject endGameLevelObject;
    [SerializeField]
    private GameObject endGameGeneralObject;
    [SerializeField]
    private GameObject stopGame;
    [SerializeField]
    private GameObject resetGame;
    [SerializeField]
    private AudioSource gameMusic;
    [SerializeField]
    private AudioSource menuMusic;
    [SerializeField]
    private AudioSource wordFindedSound;
    [SerializeField]
    private int wordTextIndex;
    [SerializeField]
    private LocalizationManager localizationManager;

    /// <summary>
    /// Lines of found words stay on the board here until ResetGame destroys them.
    /// </summary>
    List<GameObject> lineRendererInstances = new List<GameObject>();
    private GameObject lineRendererInstance;
    private LineRenderer lineRenderer;

    /// <summary>
    /// The grid cell where the drag started; lastX and lastY hold the snapped end cell that EndDraw
    /// passes to CheckWord.
    /// </summary>
    private int originX;
    private int originY;
    private int lastX;
    private int lastY;

    /// <summary>
    /// The raw cell last under the pointer, kept only to ignore repeated events for the same cell.
    /// </summary>
    private int lastXLetter;
    private int lastYLetter;

    private bool isDrawing;
    private GameObject actualLine;

    /// <summary>
    /// Index into lineColors, advanced once per found word and set back to 0 by ResetGame.
    /// </summary>
    private int actualColor;

    /// <summary>
    /// totalTime counts unpaused seconds for stars and coins; the seconds and minutes pair exists
    /// only to format the timer text.
    /// </summary>
    private int totalTime;
    private int secondsTimeCount;
    private int minutesTimeCount;
    private bool gameIsRuning;
    /// <summary>
    /// Starts at 3 and loses one for each threshold that TimeCounter passes.
    /// </summary>
    private int starsEarned = 3;

    //Variables de estrellas
    private int timeTo3Stars;
    private int timeTo2Stars;
    private int timeTo1Star;

    /// <summary>
    /// Set by HideStars; it makes EndGame open the general menu and skip the star bookkeeping.
    /// </summary>
    private bool general;
    private bool gameIsPaused;

    private int gameState;

    private void Update()
    {
        // The first Escape opens the pause panel, and a second one resumes play through
        // RestartGame.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (!gameIsPaused) PauseGame(false);
            else RestartGame();
        }
    }

    /// <summary>
    /// reset only picks which panel is shown. TimeCounter keeps looping but adds no time while
    /// gameIsPaused is set.
    /// </summary>
    public void PauseGame(bool reset)
    {
        gameMusic.Pause();
        gameIsPaused = true;
        if (!reset)
            stopGame.SetActive(true);
        else
            resetGame.SetActive(true);
    }

    /// <summary>
    /// Resumes the current round; despite its name it does not reload anything.
    /// </summary>
    public void RestartGame()
    {
        gameIsPaused = false;
        stopGame.SetActive(false);
        resetGame.SetActive(false);
        gameMusic.Play();
    }

    public void ResetGame()
    {
        //Reiniciar variables
        gameIsRuning = false;
        gameIsPaused = false;
        resetGame.SetActive(false);
        // Ends the running TimeCounter; the new round started by generator.ResetGame launches
        // another through HideObjects, so without this two counters would tick together.
        StopAllCoroutines();
        totalTime = 0;
        secondsTimeCount = 0;
        minutesTimeCount = 0;
        timer.text = "0:00";
        starsEarned = 3;
        actualColor = 0;
        gameMusic.Stop();

        for (int i = 0; i < lineRendererInstances.Count; i++)
        {
            Destroy(lineRendererInstances[i]);
        }
        lineRendererInstances.Clear();
        // Must come after the lines are cleared, since the Generator rebuilds the board and
        // restarts the round from its stored settings.
        generator.ResetGame();
    }

    public void UpdateWordsFindedText(int words, int totalWords, bool wordFinded)
    {
        // Shows the localized prefix followed by found/total, for example 3/8.
        wordsFindedText.text = localizationManager.GetWord(wordTextIndex) + " " + words + "/" + totalWords;
        if (wordFinded)
        {
            wordFindedSound.Play();
        }
    }

    public void EndGame()
    {
        // This overload only returns to scene 0, without paying coins.
        SceneManager.LoadSceneAsync(0);
    }

    /// <summary>
    /// Thresholds in seconds, compared against totalTime by TimeCounter; they should rise from 3
    /// stars to 1.
    /// </summary>
    public void SetStarsTime(int timeTo3Stars, int timeTo2Stars, int timeTo1Star)
    {
        this.timeTo3Stars = timeTo3Stars;
        this.timeTo2Stars = timeTo2Stars;
        this.timeTo1Star = timeTo1Star;
    }



    /// <summary>
    /// Pays for a finished round. Higher multiplier tiers divide the time by 2 or 4 before the time
    /// bonus is worked out, so a harder board keeps the bonus for longer.
    /// </summary>
    public void EndGame(float multiplier, string id)
    {
        timer.gameObject.SetActive(false);
        gameIsRuning = false;
        gameMusic.Pause();
        int baseCoins = 50;
        int wordCoins = 0;

        if (multiplier < 2f)
        {
            wordCoins = 30;
        }
        else if (multiplier < 4f)
        {
            totalTime /= 2;
            wordCoins = 40;
        }
        else
        {
            totalTime /= 4;
            wordCoins = 50;
        }

        // Integer division, so any time above 50 s gives 0 here and only the flat bonus is paid. A
        // totalTime of 0 counts as 1.
        float totalCoinsWord = baseCoins / System.Math.Max(totalTime, 1);
        // For example, a multiplier of 3 at 20 s falls in the middle tier: time halves to 10,
        // 50/10 = 5, times 3 = 15, and the flat 40 gives 55 coins.
        totalCoinsWord = multiplier * totalCoinsWord;
        int totalCoins = Mathf.RoundToInt(totalCoinsWord);
        totalCoins += wordCoins;

        // GamesPlayed counts every finished round, in both general and level play.
        var getPlayedGames = PlayerPrefs.GetInt("GamesPlayed", 0);
        getPlayedGames++;
        PlayerPrefs.SetInt("GamesPlayed", getPlayedGames);

        if(general)
        {
            // The panel is activated before SetCoins, but its Start waits for the next frame, so
            // the coin target is already set when counting begins.
            endGameGeneralObject.SetActive(true);
            endGameGeneralMenu.SetCoins(totalCoins);
        }
        else
        {
            PlayerPrefs.SetInt("PlayingLevels", 1);
            endGameLevelObject.SetActive(true);
            endGameLevelMenu.SetCoins(totalCoins);
            endGameLevelMenu.PlayStarAnim(starsEarned);

            // Stars are stored per level under id plus "_stars" and only ever raised, so a worse
            // replay keeps the best result.
            var alreadyEarned = PlayerPrefs.GetInt(id + "_stars", 0);
            if (alreadyEarned < starsEarned)
            {
                PlayerPrefs.SetInt(id + "_stars", starsEarned);
            }
        }

        var getCoins = PlayerPrefs.GetInt("Coins", 0);
        // The payout is saved here; EndGameMenu only animates the figure, apart from the bonus
        // that its AddCoins saves itself.
        PlayerPrefs.SetInt("Coins", getCoins + totalCoins);
    }

    /// <summary>
    /// The first second is counted only after the first wait. Thresholds are matched by equality in
    /// an else-if chain, so each star falls once at its exact second; if two thresholds are equal,
    /// only the higher star falls. At 65 s the display reads 1:05.
    /// </summary>
    IEnumerator TimeCounter()
    {
        while (gameIsRuning)
        {
            yield return new WaitForSeconds(1f);
            if (!gameIsPaused)
            {
                secondsTimeCount++;
                totalTime++;

                if (totalTime == timeTo3Stars)
                {
                    star03.SetTrigger("Lost");
                    starsEarned = 2;
                }
                else if (totalTime == timeTo2Stars)
                {
                    star02.SetTrigger("Lost");
                    starsEarned = 1;
                }
                else if (totalTime == timeTo1Star)
                {
                    star01.SetTrigger("Lost");
                    starsEarned = 0;
                }

                if (secondsTimeCount > 59)
                {
                    secondsTimeCount = 0;
                    minutesTimeCount++;
                }

                if (secondsTimeCount < 10)
                {
                    timer.text = minutesTimeCount + ":0" + secondsTimeCount;
                }
                else
                {
                    timer.text = minutesTimeCount + ":" + secondsTimeCount;
                }
            }
        }
    }

    /// <summary>
    /// Called once the board is built. It reveals the game, starts the timer and swaps menu music
    /// for game music.
    /// </summary>
    public void HideObjects()
    {
        for (int i = 0; i < objectsToHide.Length; i++)
        {
            objectsToHide[i].SetActive(false);
        }
        loading.SetActive(false);
        gameIsRuning = true;
        StartCoroutine(TimeCounter());
        gameMusic.Play();
        menuMusic.Pause();
    }

    public void HideStars()
    {
        stars.SetActive(false);
        general = true;
    }

    public void IsLoading()
    {
        loading.SetActive(true);
    }

    /// <summary>
    /// Picks the line prefab by difficulty; any other value keeps the previous prefab.
    /// </summary>
    public void SetActualLine(int mode)
    {
        switch(mode)
        {
            case 0:
                actualLine = easyLine;
                break;
            case 1:
                actualLine = normalLine;
                break;
            case 2:
                actualLine = hardLine;
                break;
        }
    }

    /// <summary>
    /// The new line starts as a dot, with both points on the start letter, in the next colour of
    /// the palette; origin, raw and snapped end are all set to that letter's cell.
    /// </summary>
    public void BeginDraw(Letter letter)
    {
        lineRendererInstance = Instantiate(actualLine);
        this.lineRenderer = lineRendererInstance.GetComponent<LineRenderer>();

        this.lineRenderer.SetPosition(0, letter.GetTransform().position);
        this.lineRenderer.SetPosition(1, letter.GetTransform().position);
        lineRenderer.startColor = lineColors[actualColor];
        lineRenderer.endColor = lineColors[actualColor];

        this.originX = letter.GetXPos();
        this.originY = letter.GetYPos();

        lastXLetter = letter.GetXPos();
        lastYLetter = letter.GetYPos();

        lastX = letter.GetXPos();
        lastY = letter.GetYPos();

        this.isDrawing = true;
    }

    public void DetectLastPoint(Letter letter)
    {
        if (isDrawing)
        {
            if (lastXLetter != letter.GetXPos() || lastYLetter != letter.GetYPos())
            {
                lastXLetter = letter.GetXPos();
                lastYLetter = letter.GetYPos();
                
                CheckViability(letter.GetXPos(), letter.GetYPos());

                Debug.Log("El origen de la x es: " + originX + ".LastX vale: " + lastX);
                Debug.Log("El origen de la y es: " + originY + "LastY vale:" + lastY);

                // The end point goes to the snapped cell from the crossword, not to the letter
                // under the pointer, so the line always keeps a valid direction.
                this.lineRenderer.SetPosition(1, generator.GetCrosswordLetterTransformPosition(lastX, lastY));
            }
        }
    }

    public void EndDraw()
    {
        isDrawing = false;
        gameState = 0;
        try
        {
            // CheckWord can call EndGame before it returns true. Any exception it throws is
            // treated like a miss, and the line is destroyed.
            if (!generator.CheckWord(originX, lastX, originY, lastY, lineColors[actualColor]))
            {
                Destroy(lineRendererInstance);
            }
            else
            {
                // Only found words keep their line and use up a colour.
                actualColor++;
                lineRendererInstances.Add(lineRendererInstance);
            }
        }
        catch (System.Exception)
        {
            Destroy(lineRendererInstance);
        }
    }

    /// <summary>
    /// Same cell, same column (equal x), same row (equal y) or equal |dx| and |dy| set the end
    /// directly. For example, from origin (2,2), the pointer at (5,5) is diagonal, while (5,4) goes
    /// on to CalculateDifferences.
    /// </summary>
    private void CheckViability(int x, int y)
    {
        if(this.originX == x && this.originY == y)
        {
            Debug.Log("La posición de inicio y la posición final son la misma");
            lastX = x;
            lastY = y;
        }
        else if (this.originX == x)
        {
            Debug.Log("La selección es vertical");
            lastY = y;
            lastX = this.originX;
        }

        else if(this.originY == y)
        {
            Debug.Log("La selección es horizontal");
            lastX = x;
            lastY = this.originY;
        }

        else
        {
            int xDiff = this.originX - x;
            int yDiff = this.originY - y;
            if(xDiff < 0)
            {
                xDiff = xDiff * -1;
            }

            if(yDiff < 0)
            {
                yDiff = yDiff * -1;
            }

            Debug.Log("Para el cálculo en diagonal, la diferencia en x vale: " + xDiff + " y la diferencia en y vale: " + yDiff);

            if(xDiff == yDiff)
            {
                Debug.Log("La selección es diagonal");
                lastX = x;
                lastY = y;
            }
            else
            {
                Debug.Log("Procedo a calcular los valores para poner la línea correctamente");
                CalculateDifferences(x, y);
            }         
        }
    }

    private void CalculateDifferences(int x, int y)
    {
        int xDiff = this.originX - lastX;
        int yDiff = this.originY - lastY;

        if (xDiff < 0)
        {
            xDiff = xDiff * -1;
        }
        if (yDiff < 0)
        {
            yDiff = yDiff * -1;
        }

        xDiff++;
        yDiff++;

        // Distance of the pointer from the origin on each axis, as absolute values.
        int xPosDiff = this.originX - x;
        int yPosDif = this.originY - y;

        if (xPosDiff < 0)
        {
            xPosDiff = xPosDiff * -1;
        }
        if (yPosDif < 0)
        {
            yPosDif = yPosDif * -1;
        }


        if (xDiff == 0)
        {
            Debug.Log("La selección se encuentra en vertical");
            if (xPosDiff > (yDiff / 4))
            {
                Debug.Log("La nueva posición en x es mayor que la mitad de Y, por lo que voy a cambiar la palabra a diagonal");
                Debug.Log("-----> xPosDif vale: " + xPosDiff + " y la longitud en y vale: " + yDiff);

                lastX = x;
            }
            else if (yPosDif > 0)
            {
                Debug.Log("La x no ha variado suficiente, por lo que procedo a ajustar el cambio en la y sin tener en cuenta la x");
                lastY = y;
                lastX = this.originX;
            }
        }
        else if (yDiff == 0)
        {
            Debug.Log("La selección se encuentra en horizontal");
            if (yPosDif > (xDiff / 4))
            {
                Debug.Log("La nueva posición en y es mayor que la mitad de la X, por lo que voy a cambiar la palabra a diagonal");
                Debug.Log("-----> yPosDif vale: " + yPosDif + " y la longitud en x vale: " + xDiff);

                lastY = y;
            }
            else if (xPosDiff > 0)
            {
                Debug.Log("La y no ha variado suficiente, por lo que procedo a ajustar el cambio en la x sin tener en cuenta la y");
                lastX = x;
                lastY = this.originY;
            }
        }

        else
        {
            Debug.Log("He pasado de estar en vertical a otro modo");
            // The axis that moved more than one cell further than the other wins. From origin
            // (2,2), the pointer at (6,3) gives 4 > 1+1, so the end snaps to (6,2). At (4,3),
            // neither test passes and the end stays where it was.
            if (xPosDiff > (yPosDif + 1))
            {
                Debug.Log("El cambio en la x es menor que en la y, por lo que voy a poner la palabra en horizontal");
                lastX = x;
                lastY = this.originY;
            }
            else if (yPosDif > (xPosDiff + 1))
            {
                Debug.Log("El cambio en la y es menor que en la x, por lo que voy a poner la palabra en vertical");
                lastY = y;
                lastX = this.originX;
            }
        }
    }
}
