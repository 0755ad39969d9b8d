/*
 * Builds and scores a round. StartGame stores its arguments so ResetGame can replay them, and sets
 * the score multiplier. It then starts a coroutine that activates the crossword for the chosen
 * mode, picks words from the pool, lets that crossword place them, lists them in the word labels
 * and tells GameManager the board is ready. CheckWord reads a dragged span from the active
 * crossword and marks a match as found, calling GameManager.EndGame once every word is found.
 * ResetGame clears the round state shared by these methods: currentWordPool, findedWords and
 * wordsFinded.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Generator : MonoBehaviour
{
    [SerializeField]
    private Crossword easyMode;
    [SerializeField]
    private Crossword normalMode;
    [SerializeField]
    private Crossword hardMode;
    [SerializeField]
    private Text[] words;
    [SerializeField]
    private LanguageLetters letters;
    [SerializeField]
    private GameManager gameManager;

    private List<string> currentWordPool;
    private List<string> findedWords = new List<string>();
    private Crossword targetCrossword;
    private int wordsFinded;
    private float multiplier;

    private string crossWordId;

    private bool load;

    //Variables para guardar los datos de la selección y poder reiniciar
    private int mode;
    private WordPool wordPool;
    private bool generalMode;
    private bool diagonal;
    private bool inverse;
    private int timeTo3Stars;
    private int timeTo2Stars;
    private int timeTo1Star;
    private string id;

    public void StartGame(int mode, WordPool wordPool, bool generalMode, bool diagonal, bool inverse, int timeTo3Stars, int timeTo2Stars, int timeTo1Star, string id)
    {
        // Only mode 2 removes the ad banners.
        if(mode == 2)
        {
            AdsManager.instance.DestroyBanners();
            AdsManager.instance.bannerIsHidden = true;
        }

        // Stored first, because the coroutine below reads these fields back and ResetGame replays
        // them.
        SetDataToReset(mode, wordPool, generalMode, diagonal, inverse, timeTo3Stars, timeTo2Stars, timeTo1Star, id);

        crossWordId = id;
        gameManager.IsLoading();

        CalculateMultiplier(mode, diagonal, inverse);

        if (generalMode)
            gameManager.HideStars();
        else
            gameManager.SetStarsTime(timeTo3Stars, timeTo2Stars, timeTo1Star);

        StartCoroutine(StartGameBackground(this.mode, this.wordPool, this.diagonal, this.inverse));
    }

    /// <summary>
    /// Needs targetCrossword from an earlier StartGame, so it can only be used after a board has
    /// been built.
    /// </summary>
    public void ResetGame()
    {
        ResetWords();
        wordsFinded = 0;
        findedWords.Clear();

        targetCrossword.CleanCrossword();

        StartGame(mode, wordPool, generalMode, diagonal, inverse, timeTo3Stars, timeTo2Stars, timeTo1Star, id);
    }

    public Vector3 GetCrosswordLetterTransformPosition(int xIndex, int yIndex)
    {
        return targetCrossword.GetLetterTransformPosition(xIndex, yIndex);
    }

    //Reinicia la posición de las palabras encontradas
    private void ResetWords()
    {
        for (int i = 0; i < words.Length; i++)
        {
            words[i].color = Color.black;
            words[i].text = string.Empty;
        }
    }

    //Guarda los datos recibidos en el método StartGame
    private void SetDataToReset(int mode, WordPool wordPool, bool generalMode, bool diagonal, bool inverse, int timeTo3Stars, int timeTo2Stars, int timeTo1Star, string id)
    {
        this.mode = mode;
        this.wordPool = wordPool;
        this.generalMode = generalMode;
        this.diagonal = diagonal;
        this.inverse = inverse;
        this.timeTo3Stars = timeTo3Stars;
        this.timeTo2Stars = timeTo2Stars;
        this.timeTo1Star = timeTo1Star;
        this.id = id;
    }

    //Selecciona la cantidad que se sumará al multiplicador final y la añade
    private void CalculateMultiplier(int mode, bool diagonal, bool inverse)
    {
        switch(mode)
        {
            case 0:
                this.multiplier = 1;
                break;
            case 1:
                this.multiplier = 2;
                break;
            case 2:
                this.multiplier = 3;
                break;
        }

        if(diagonal)
        {
            this.multiplier += 0.5f;
        }
        if(inverse)
        {
            this.multiplier += 0.5f;
        }
    }

    IEnumerator StartGameBackground(int mode, WordPool wordPool, bool diagonal, bool inverse)
    {
        // load is never cleared, so only the first start waits 0.1 s and resets skip the wait.
        if (!load)
        {
            load = true;
            yield return new WaitForSeconds(0.1f);
        }

        gameManager.SetActualLine(mode);

        switch (mode)
        {
            case 0:
                targetCrossword = easyMode;
                easyMode.gameObject.SetActive(true);
                targetCrossword.SetDiagonal(diagonal);
                targetCrossword.SetInverse(inverse);
                Generate(wordPool);
                break;
            case 1:
                targetCrossword = normalMode;
                normalMode.gameObject.SetActive(true);
                targetCrossword.SetDiagonal(diagonal);
                targetCrossword.SetInverse(inverse);
                Generate(wordPool);
                break;
            case 2:
                targetCrossword = hardMode;
                hardMode.gameObject.SetActive(true);
                targetCrossword.SetDiagonal(diagonal);
                targetCrossword.SetInverse(inverse);
                Generate(wordPool);
                break;
        }

        gameManager.HideObjects();
        // The total is the count of the list that FillCrossword returned, which is the list
        // CheckWord compares against.
        gameManager.UpdateWordsFindedText(wordsFinded, currentWordPool.Count, false);
    }

    private void Generate(WordPool wordPool)
    {
        currentWordPool = new List<string>();

        List<string> wordPoolList = new List<string>(wordPool.GetWords());

        // SelectWords receives a copy of the pool, so its removals leave the WordPool untouched.
        currentWordPool = SelectWords(currentWordPool, wordPoolList);

        currentWordPool = targetCrossword.FillCrossword(currentWordPool);

        ShowWords();
    }

    private void ShowWords()
    {
        // Word i goes to label i, which is why CheckWord colours words[i]; there must be at least
        // as many labels as words.
        for (int i = 0; i < currentWordPool.Count; i++)
        {
            words[i].text = currentWordPool[i];
        }
    }

    /// <summary>
    /// The span's string must equal a listed word exactly. A repeat find returns false, so
    /// GameManager destroys the duplicate line. EndGame runs before true is returned.
    /// </summary>
    public bool CheckWord(int startX, int endX, int startY, int endY, Color color)
    {
        string preWord = targetCrossword.CheckCrossword(startX, endX, startY, endY);
        for (int i = 0; i < currentWordPool.Count; i++)
        {
            if(preWord.Equals(currentWordPool[i]))
            {
                if (!findedWords.Contains(preWord))
                {
                    words[i].color = color;
                    wordsFinded++;
                    gameManager.UpdateWordsFindedText(wordsFinded, currentWordPool.Count, true);
                    findedWords.Add(preWord);

                    if (wordsFinded == currentWordPool.Count)
                    {
                        gameManager.EndGame(multiplier, crossWordId);
                    }
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Aims for the smaller of the pool size and GetMaxWords. Picks that are too long or repeated
    /// are removed from the pool without counting (i--), and the loop stops when the pool empties.
    /// With 8 wanted from 10 words of which 3 are too long, only 7 come back.
    /// </summary>
    private List<string> SelectWords(List<string> crosswordPool, List<string> wordPoolList)
    {
        int wordCount = 0;
        if(wordPoolList.Count < targetCrossword.GetMaxWords())
        {
            wordCount = wordPoolList.Count;
        }
        else
        {
            wordCount = targetCrossword.GetMaxWords();
        }

        for (int i = 0; i < wordCount; i++)
        {
            int index = UnityEngine.Random.Range(0, wordPoolList.Count);
            string targetWord = wordPoolList[index];

            if(targetWord.Length > targetCrossword.GetCrosswordSize())
            {
                i--;
            }
            else if (!crosswordPool.Contains(targetWord))
            {
                crosswordPool.Add(targetWord);
            }
            else
            {
                i--;
            }
            wordPoolList.RemoveAt(index);

            if(wordPoolList.Count == 0)
            {
                i = wordCount;
            }
        }

        //Bubble sort
        for (int i = 0; i < wordCount; i++)
        {
            bool swap = false;
            for (int j = 0; j < crosswordPool.Count - (i+1); j++)
            {
                if (crosswordPool[j].Length < crosswordPool[j + 1].Length)
                {
                    string temp = crosswordPool[j];
                    crosswordPool[j] = crosswordPool[j + 1];
                    crosswordPool[j + 1] = temp;
                    swap = true;
                }
            }

            if (!swap)
            {
                return crosswordPool;
            }
        }

        return crosswordPool;
    }

    public char[] GetLetters()
    {
        return letters.GetLetters();
    }
}
