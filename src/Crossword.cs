/*
 * Builds a square word-search grid. FillCrossword places each word of a list into a character
 * matrix in a random direction, optionally reversed, letting words share cells only where the
 * letters match, then fills the rest with random letters and writes every cell to a grid of UI
 * Text. CheckCrossword reads back the letters along a line the player selected. The placement
 * helpers report success through the shared positionFounded flag, which CheckWord sets and
 * FillCrossword clears after each word. Cells holding '\0' count as empty, so CleanCrossword must
 * run before each new fill, since ShowCrossword leaves no cell empty.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Crossword : MonoBehaviour
{
    [SerializeField] Generator generator;
    /// <summary>
    /// One entry per y index; matrix[y].GetLine()[x] is the Text shown for charMatrix[x, y].
    /// </summary>
    [SerializeField] Matrix[] matrix;

    [SerializeField] int maxWords;
    [SerializeField] int crosswordSize;

    /// <summary>
    /// Set from outside before FillCrossword; diagonal allows directions 2 and 3, inverse allows
    /// words to be written backwards.
    /// </summary>
    bool diagonal, inverse;
    /// <summary>
    /// Indexed [x, y]; allocated in Awake with every cell '\0', which all placement checks treat as
    /// empty.
    /// </summary>
    char[,] charMatrix;

    int totalOptions;
    bool positionFounded;

    List<string> words;

    private void Awake()
    {
        charMatrix = new char[crosswordSize, crosswordSize];
    }

    public int GetMaxWords()
    {
        return maxWords;
    }

    public int GetCrosswordSize()
    {
        return crosswordSize;
    }

    public void SetDiagonal(bool diagonal)
    {
        this.diagonal = diagonal;
    }

    public void SetInverse(bool inverse)
    {
        this.inverse = inverse;
    }

    public void CleanCrossword()
    {
        for (int i = 0; i < crosswordSize; i++)
        {
            for (int j = 0; j < crosswordSize; j++)
            {
                Text[] lineText = matrix[i].GetLine();
                lineText[j].text = string.Empty;
                charMatrix[i, j] = '\0';
            }
        }
    }

    public Vector3 GetLetterTransformPosition(int xIndex, int yIndex)
    {
        return matrix[yIndex].GetLine()[xIndex].transform.position;
    }

    /// <summary>
    /// Returns the letters from start to end inclusive; for (2,5) to (5,2) dx is 3 and dy is -3, so
    /// length is 3 and it reads (2,5), (3,4), (4,3), (5,2). Horizontal, vertical and 45-degree
    /// lines give the letters between the two ends; both ends must lie inside the grid.
    /// </summary>
    public string CheckCrossword(int startX, int endX, int startY, int endY)
    {
        //String to save typed text
        string text = string.Empty;

        //Check the horizontal distance
        int dx = endX - startX;

        //Check the vertical distance
        int dy = endY - startY;

        //Save the horizontal distance, or the vertical one if there is none
        int length = 0;
        if (dx != 0)
        {
            length = dx;
        }
        else
        {
            length = dy;
        }

        //If it's negative, invert it
        if (length < 0)
        {
            length = -length;
        }

        bool directionX = true;
        bool directionY = true;
        if (dx < 0)
        {
            directionX = false;
            dx = -dx;
        }

        if (dy < 0)
        {
            directionY = false;
            dy = -dy;
        }

        //Loop to check letters in direction
        for (int i = 0; i < length + 1; i++)
        {
            int x = 0;
            int y = 0;
            if (startX != endX)
            {
                x = i;

                if (!directionX)
                {
                    x = -i;
                }
            }
            if (startY != endY)
            {
                y = i;

                if (!directionY)
                {
                    y = -i;
                }
            }

            //Add the letter in that direction to the string
            text += charMatrix[startX + x, startY + y];
        }

        //Return the string retrieved
        return text;
    }

    public List<string> FillCrossword(List<string> wordPool)
    {
        // The same list object is used, so removing unplaced words below also changes the caller's
        // list; the returned list is that same object.
        words = wordPool;

        for (int i = 0; i < words.Count; i++)
        {
            int wordLength = words[i].Length;
            // Largest start index along the word's direction that still fits it; a 4-letter word
            // in a 10-cell grid may start at 0 through 6.
            int maxPosition = crosswordSize - wordLength;

            int direction = SelectDirection();

            bool invert = false;

            if (inverse)
            {
                invert = SelectInverse();
            }

            // On failure every other direction is tried, first with the same reversal and then, if
            // reversal is allowed, with the opposite one.
            if (!TryToPlaceWord(direction, invert, maxPosition, words[i]))
            {
                for (int j = 0; j < totalOptions; j++)
                {
                    if (j != direction)
                    {
                        if (TryToPlaceWord(j, invert, maxPosition, words[i]))
                        {
                            break;
                        }
                        else if (inverse && TryToPlaceWord(j, !invert, maxPosition, words[i]))
                        {
                            break;
                        }
                    }
                }
            }

            // A word that fits nowhere is dropped and i steps back, so the next word, now at this
            // index, is not skipped.
            if (!positionFounded)
            {
                words.RemoveAt(i);
                i--;
            }

            positionFounded = false;
        }

        ShowCrossword();
        return words;
    }

    /// <summary>
    /// Index i is the y row and j the x column, matching the Text layout; every empty cell gets a
    /// random letter from the generator, so no '\0' remains.
    /// </summary>
    void ShowCrossword()
    {
        char[] alphabet = generator.GetLetters();

        for (int i = 0; i < crosswordSize; i++)
        {
            for (int j = 0; j < crosswordSize; j++)
            {
                Text[] lineText = matrix[i].GetLine();

                if (charMatrix[j, i] != '\0')
                {
                    lineText[j].text = charMatrix[j, i] + string.Empty;
                }
                else
                {
                    char letter = alphabet[Random.Range(0, alphabet.Length)];
                    charMatrix[j, i] = letter;
                    lineText[j].text = letter + string.Empty;
                }
            }
        }
    }

    /// <summary>
    /// Random.Range with integers excludes the upper bound, so this yields 0 or 1, or 0 to 3 when
    /// diagonal is on.
    /// </summary>
    int SelectDirection()
    {
        totalOptions = 2;

        if (diagonal)
        {
            totalOptions = 4;
        }

        return Random.Range(0, totalOptions);
    }

    bool SelectInverse()
    {
        int rand = Random.Range(0, 2);

        if(rand == 0)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// 0 places along x, 1 along y, 2 with x and y both increasing, 3 with x increasing while y
    /// decreases.
    /// </summary>
    bool TryToPlaceWord(int option, bool inverted, int maxPosition, string word)
    {
        switch (option)
        {
            case 0:
                return CheckHorizontal(maxPosition, word, inverted);
            case 1:
                return CheckVertical(maxPosition, word, inverted);
            case 2:
                return CheckDiagonal(maxPosition, word, 2, inverted);
            case 3:
                return CheckDiagonal(maxPosition, word, 3, inverted);

            default:
                return false;
        }
    }

    /// <summary>
    /// Tries a random start first, then every other start in that row, then every start in the
    /// other rows; the word is written as soon as one fits.
    /// </summary>
    bool CheckHorizontal(int maxX, string word, bool inverted)
    {
        int x = Random.Range(0, maxX + 1);
        int y = Random.Range(0, crosswordSize);

        if (!CheckWord(x, y, 0, inverted, word))
        {
            x = CheckWordHorizontal(maxX, x, y, word, inverted);
            if (!positionFounded)
            {
                for (int i = 0; i < crosswordSize; i++)
                {
                    if (i != y)
                    {
                        // Passing -1 as the start to skip means no column is excluded in these
                        // other rows.
                        x = CheckWordHorizontal(maxX, -1, i, word, inverted);
                        if (positionFounded)
                        {
                            y = i;
                            break;
                        }
                    }
                }
                if (positionFounded)
                {
                    AddWordToCrossword(x, y, word, inverted, 0);
                    return true;
                }
                return false;
            }
            else
            {
                AddWordToCrossword(x, y, word, inverted, 0);
                return true;
            }
        }
        else
        {
            AddWordToCrossword(x, y, word, inverted, 0);
            return true;
        }
    }

    bool CheckVertical(int maxY, string word, bool inverted)
    {
        int x = Random.Range(0, crosswordSize);
        int y;

        y = Random.Range(0, maxY + 1);

        if (!CheckWord(x, y, 1, inverted, word))
        {
            y = CheckWordVertical(maxY, x, y, word, false, 1, inverted);
            if (!positionFounded)
            {
                for (int i = 0; i < crosswordSize; i++)
                {
                    if (i != x)
                    {
                        y = CheckWordVertical(maxY, i, -1, word, false, 1, inverted);
                        if (positionFounded)
                        {
                            x = i;
                            break;
                        }
                    }
                }
                if (positionFounded)
                {
                    AddWordToCrossword(x, y, word, inverted, 1);
                    return true;
                }
                return false;
            }
            else
            {
                AddWordToCrossword(x, y, word, inverted, 1);
                return true;
            }
        }
        else
        {
            AddWordToCrossword(x, y, word, inverted, 1);
            return true;
        }
    }

    /// <summary>
    /// Both start coordinates are drawn from 0 to maxSize so the word fits; for mode 3 y is
    /// mirrored because y falls by one per letter. With size 10 and a 4-letter word, a drawn y of 0
    /// to 6 becomes a start of 9 down to 3, so the last letter lands between rows 6 and 0.
    /// </summary>
    bool CheckDiagonal(int maxSize, string word, int mode, bool inverted)
    {
        int x = Random.Range(0, maxSize + 1);
        int y = Random.Range(0, maxSize + 1);

        if (mode == 3)
        {
            y = crosswordSize - (y + 1);
        }

        if (!CheckWord(x, y, mode, inverted, word))
        {
            y = CheckWordVertical(maxSize, x, y, word, true, mode,inverted);
            if (!positionFounded)
            {
                for (int i = 0; i < maxSize + 1; i++)
                {
                    if (i != x)
                    {
                        // The field diagonal is passed here; it is always true at this point,
                        // because SelectDirection only yields modes 2 and 3 when it is set.
                        y = CheckWordVertical(maxSize, i, -1, word, diagonal, mode, inverted);
                        if (positionFounded)
                        {
                            x = i;
                            break;
                        }
                    }
                }
                if (positionFounded)
                {
                    AddWordToCrossword(x, y, word, inverted, mode);
                    return true;
                }
                return false;
            }
            else
            {
                AddWordToCrossword(x, y, word, inverted, mode);
                return true;
            }
        }
        else
        {
            AddWordToCrossword(x, y, word, inverted, mode);
            return true;
        }
    }


    /// <summary>
    /// Walks word.Length cells from (x, y) in the mode's step and fails on the first cell holding a
    /// different letter; empty cells and equal letters pass, which lets words cross. When direction
    /// is true the word is compared from its last letter. Callers must keep the whole run inside
    /// the grid, since no bounds are checked.
    /// </summary>
    bool CheckWord(int x, int y, int mode, bool direction, string word)
    {
        bool done = false;
        int challengeCount = 0;
        while (!done)
        {
            if (challengeCount < word.Length)
            {
                int wordIndex = challengeCount;
                if (direction)
                {
                    wordIndex = word.Length-(challengeCount+1);
                }

                if (charMatrix[x, y] != '\0' && charMatrix[x,y] != word[wordIndex])
                {
                    done = true;
                    return false;
                }
            }
            else
            {
                done = true;
            }

            if (mode == 0)
            {
                x++;
            }
            else if (mode == 1)
            {
                y++;
            }
            else if (mode == 2)
            {
                x++;
                y++;
            }
            else
            {
                x++;
                y--;
            }
           
            challengeCount++;
        }
        positionFounded = true;
        return true;
    }

    /// <summary>
    /// Scans starts 0 to maxSize in row y, skipping x, and returns the first start that fits; if
    /// none fits it returns x unchanged and leaves positionFounded false.
    /// </summary>
    int CheckWordHorizontal(int maxSize, int x, int y, string word, bool inverted)
    {
        for (int i = 0; i < maxSize + 1; i++)
        {
            if (i != x)
            {
                if (CheckWord(i, y, 0,inverted, word))
                {
                    positionFounded = true;
                    return i;
                }
            }
        }
        return x;
    }

    /// <summary>
    /// Same scan over the y start for vertical and diagonal placement; for mode 3 with diagonal
    /// set, each candidate i is mirrored to crosswordSize - (i + 1), and the mirrored value is
    /// returned.
    /// </summary>
    int CheckWordVertical(int maxSize, int x, int y, string word, bool diagonal, int mode,bool inverted)
    {
        for (int i = 0; i < maxSize + 1; i++)
        {
            if (i != y)
            {
                bool wordPlaceable = false;

                if (diagonal)
                {
                    if (mode == 3)
                    {
                        wordPlaceable = CheckWord(x, crosswordSize - (i + 1), mode, inverted,word);
                    }
                    else
                    {
                        wordPlaceable = CheckWord(x, i, mode, inverted, word);
                    }
                }
                else
                {
                    wordPlaceable = CheckWord(x, i, mode, inverted, word);
                }

                if (wordPlaceable)
                {
                    positionFounded = true;
                    if (diagonal && mode == 3)
                    {
                        return crosswordSize - (i + 1);
                    }
                    return i;
                }
            }
        }
        return y;
    }


    /// <summary>
    /// Writes the letters from (x, y) in the given direction; with inverted set the last letter
    /// goes first, so the word reads backwards. Shared cells are overwritten with the same letter
    /// CheckWord already matched.
    /// </summary>
    void AddWordToCrossword(int x, int y, string word, bool inverted, int direction)
    {
        for (int i = 0; i < word.Length; i++)
        {
            int wordIndex = i;
            if (inverted)
            {
                wordIndex = word.Length - (i+1);
            }

            switch(direction)
            {
                case 0:
                    charMatrix[x + i, y] = word[wordIndex];
                    break;
                case 1:
                    charMatrix[x, y + i] = word[wordIndex];
                    break;
                case 2:
                    charMatrix[x + i, y + i] = word[wordIndex];
                    break;
                case 3:
                    charMatrix[x + i, y - i] = word[wordIndex];
                    break;
            }
        }
    }
}
