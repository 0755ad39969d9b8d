/*
 * Checks the rules the game features rest on, calling game components directly where commands
 * can't reach. It covers crossword placement and reading, word picking, line snapping, pay, star
 * loss, category buying, ad pacing, language fallback and command parsing. Each test builds its
 * own Play.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static Play;

/// <summary>The rules that the jobs rest on, each part's cases grouped, on the example's scene.</summary>
public class RuleTests
{
    /// <summary>
    /// Straight is right and down, Diagonal the two diagonals, and negating them gives the reversed
    /// directions.
    /// </summary>
    static readonly (int dx, int dy)[] Straight = { (1, 0), (0, 1) }, Diagonal = { (1, 1), (1, -1) };

    /// <summary>
    /// Puts the game and its easy grid in the active hierarchy so their cells can be read, then
    /// returns the grid's Crossword.
    /// </summary>
    static Crossword ShownEasyGrid()
    {
        Find("Game").SetActive(true);
        Find("EasyGrid").SetActive(true);
        return Get<Crossword>("EasyGrid");
    }

    /// <summary>
    /// Twenty fills run for each of three settings, and every placed word must be readable in an
    /// allowed direction. With reversal on, all eight directions must turn up across the runs.
    /// </summary>
    [Fact]
    public void Crossword_PlacesWordsOnlyInTheAllowedDirections()
    {
        using var play = new Play();
        var grid = ShownEasyGrid();
        var words = new[] { "HORSE", "TIGER", "ZEBRA", "SNAKE", "EAGLE", "SHEEP" };
        var seen = new HashSet<(int, int)>();
        foreach (var (diagonal, inverse) in new[] { (false, false), (true, false), (true, true) })
        {
            var allowed = (diagonal ? Straight.Concat(Diagonal) : Straight).ToList();
            if (inverse) allowed.AddRange(allowed.Select(d => (-d.dx, -d.dy)).ToList());
            for (int run = 0; run < 20; run++)
            {
                grid.CleanCrossword();
                grid.SetDiagonal(diagonal);
                grid.SetInverse(inverse);
                var letters = (grid.FillCrossword(words.ToList()), Grid());
                foreach (var word in letters.Item1)
                {
                    var directions = Places(word, letters.Item2).Select(p => (p.dx, p.dy)).ToList();
                    Assert.Contains(directions, allowed.Contains);
                    if (inverse) seen.UnionWith(directions);
                }
            }
        }
        Assert.Equal(8, seen.Count);
    }

    /// <summary>
    /// Ten eight-letter words, each a single repeated letter, fit the 8 by 8 grid only eight times.
    /// The two dropped words are missing from the result and cannot be read anywhere.
    /// </summary>
    [Fact]
    public void Crossword_DropsWordsThatFindNoRoom()
    {
        using var play = new Play();
        var grid = ShownEasyGrid();
        var words = Enumerable.Range(0, 10).Select(i => new string((char)('A' + i), 8)).ToList();
        for (int run = 0; run < 10; run++)
        {
            grid.CleanCrossword();
            var placed = grid.FillCrossword(words.ToList());
            Assert.Equal(8, placed.Count);
            var letters = Grid();
            Assert.All(words, word => Assert.Equal(placed.Contains(word), Places(word, letters).Any()));
        }
    }

    /// <summary>
    /// On a grid with no placed words, CheckCrossword reads the four cells out from (3,3) in each
    /// direction. For dx 1 and dy -1 those are (3,3), (4,2), (5,1) and (6,0).
    /// </summary>
    [Fact]
    public void Crossword_ReadsASelectionInEveryDirection()
    {
        using var play = new Play();
        var grid = ShownEasyGrid();
        grid.FillCrossword(new List<string>());
        var letters = Grid();
        foreach (var (dx, dy) in Straight.Concat(Diagonal).SelectMany(d => new[] { d, (-d.dx, -d.dy) }))
            Assert.Equal(string.Concat(Enumerable.Range(0, 4).Select(i => letters[3 + dx * i, 3 + dy * i])), grid.CheckCrossword(3, 3 + 3 * dx, 3, 3 + 3 * dy));
    }

    /// <summary>
    /// The pool has a duplicate, words of 10 and 9 letters and one of 2. It yields six distinct
    /// words of 2 to 8 letters, longest first. A three-entry pool with CAT twice yields just HORSE
    /// and CAT after a reset.
    /// </summary>
    [Fact]
    public void Generator_PicksFittingWordsOnceLongestFirst()
    {
        using var play = new Play().Run("click ENG");
        Get<WordPool>("Animals").SetWords(new[] { "ABCDEFGHIJ", "CAT", "CAT", "HORSE", "ELEPHANT", "DOG", "ZEBRA", "MONKEY", "OX", "KLMNOPQRS" });
        play.Run("click PlayLevels", "click Category1", "wait 0.2");
        var words = Words;
        Assert.Equal(6, words.Length);
        Assert.Equal(words.Distinct(), words);
        Assert.All(words, word => Assert.InRange(word.Length, 2, 8));
        Assert.Equal(words.OrderByDescending(w => w.Length), words);

        Get<WordPool>("Animals").SetWords(new[] { "CAT", "HORSE", "CAT" });
        play.Run("click Reset", "click Yes");
        Assert.Equal(new[] { "HORSE", "CAT" }, Words);
    }

    /// <summary>
    /// Drag feeds cells straight to the manager and returns the line's end. An end off every line
    /// from the start stays at (1,1). Once a line exists, an off-line point turns the end onto a
    /// row or column, or leaves it, as the cases show.
    /// </summary>
    [Fact]
    public void GameManager_SnapsTheLineEndToARowColumnOrDiagonal()
    {
        using var play = new Play().StartLevel();
        var manager = Get<GameManager>("Game");
        (int, int) Drag(params int[] cells)
        {
            // Only active Letters count, so letters of hidden grids are skipped.
            Letter Cell(int i) => Engine.Objects.Select(o => o.GetComponent<Letter>())
                .First(l => l != null && l.gameObject.activeInHierarchy && l.GetXPos() == cells[i] && l.GetYPos() == cells[i + 1]);
            manager.BeginDraw(Cell(0));
            for (int i = 2; i < cells.Length; i += 2) manager.DetectLastPoint(Cell(i));
            var end = Engine.Objects.Last(o => o.name == "EasyLine(Clone)").GetComponent<LineRenderer>().GetPosition(1);
            manager.EndDraw();
            return ((int)end.x, (int)end.y);
        }
        Assert.Equal((1, 5), Drag(1, 1, 1, 5));
        Assert.Equal((5, 1), Drag(1, 1, 5, 1));
        Assert.Equal((4, 4), Drag(1, 1, 4, 4));
        Assert.Equal((1, 1), Drag(1, 1, 2, 3));
        Assert.Equal((1, 6), Drag(1, 1, 1, 5, 2, 6));
        Assert.Equal((5, 1), Drag(1, 1, 4, 4, 5, 3));
        Assert.Equal((1, 5), Drag(1, 1, 4, 4, 3, 5));
        Assert.Equal((4, 4), Drag(1, 1, 4, 4, 5, 4));
    }

    /// <summary>
    /// Sets totalTime by reflection and calls EndGame directly. Multiplier 1 pays 35 at 10 seconds
    /// and 30 at 60; 2.5 at 20 seconds pays 52; 4 at 40 seconds pays 70.
    /// </summary>
    [Fact]
    public void GameManager_PaysByMultiplierBandWithEvenRounding()
    {
        using var play = new Play().StartLevel();
        var manager = Get<GameManager>("Game");
        foreach (var (multiplier, seconds, coins) in new[] { (1f, 10, 35), (1f, 60, 30), (2.5f, 20, 52), (4f, 40, 70) })
        {
            int before = Saved("Coins");
            Field(manager, "totalTime", seconds);
            manager.EndGame(multiplier, "level1");
            Assert.Equal(coins, Saved("Coins") - before);
        }
    }

    /// <summary>
    /// No star is lost before 60 seconds, then one is lost each minute. A level ended with none
    /// keeps the saved best of 2.
    /// </summary>
    [Fact]
    public void GameManager_LosesAStarAtEachTimeAndKeepsTheBest()
    {
        using var play = new Play(new[] { ("level1_stars", 2) }).StartLevel().Run("wait 59.5");
        Assert.Equal(0, play.Count(": Lost"));
        play.Run("wait 1");
        Assert.Equal(1, play.Count("Star3: Lost"));
        play.Run("wait 60");
        Assert.Equal(1, play.Count("Star2: Lost"));
        play.Run("wait 60");
        Assert.Equal(1, play.Count("Star1: Lost"));
        play.Run("wait 60").Solve();
        Assert.Equal(3, play.Count(": Lost"));
        Assert.Equal(1, play.Count("EndLevel: 0Stars"));
        Assert.Equal(2, Saved("level1_stars"));
    }

    /// <summary>
    /// With one star and 99 coins, both buys fail with NotEnough and nothing is saved. Key A brings
    /// 124, and buying Category3 leaves 24, sets LastLevel to 1 and survives a restart.
    /// </summary>
    [Fact]
    public void Categories_NeedStarsAndCoinsAndKeepWhatWasBought()
    {
        using var play = new Play(new[] { ("level1_stars", 1), ("Coins", 99), ("FirstTime", 1) }).Run("click PlayLevels");
        Assert.False(Tappable("Category2"));
        Assert.True(Active("Category2/Locked"));
        play.Run("click Category2/Buy", "click Category3/Buy");
        Assert.Equal(1, play.Count("Category2: NotEnough"));
        Assert.Equal(1, play.Count("Category3: NotEnough"));
        Assert.Equal(2, play.Count("LevelsMenu/Coins: NotEnough"));
        Assert.False(Tappable("Category3"));
        Assert.Equal((99, 0), (Saved("Coins"), Saved("LastLevel")));
        play.Run("key A", "click Category3/Buy");
        Assert.True(Tappable("Category3"));
        Assert.Equal((24, 1), (Saved("Coins"), Saved("LastLevel")));
        Assert.Equal("24", Text("MainMenu/Coins"));
        play.Restart().Run("click PlayLevels");
        Assert.True(Tappable("Category3"));
    }

    /// <summary>
    /// Two finished games show no interstitial even with five started. With three finished and one
    /// started, the first start shows none and the second shows one and resets TotalGames.
    /// </summary>
    [Fact]
    public void Plugins_PacesInterstitialsByFinishedAndStartedGames()
    {
        using (var play = new Play(new[] { ("GamesPlayed", 2), ("TotalGames", 5), ("FirstTime", 1) }).Run("click PlayLevels", "click Category1"))
            Assert.Equal(0, play.Count("AdMob: interstitial shown"));
        using var again = new Play(new[] { ("GamesPlayed", 3), ("TotalGames", 1), ("FirstTime", 1) }).StartLevel();
        Assert.Equal(0, again.Count("AdMob: interstitial shown"));
        again.Run("click Pause", "click PausePanel/Menu", "click PlayLevels", "click Category1");
        Assert.Equal(1, again.Count("AdMob: interstitial shown"));
        Assert.Equal(0, Saved("TotalGames"));
    }

    /// <summary>
    /// Each key is saved after GamesPlayed 5, so in the last case the 4 overwrites the 5.
    /// </summary>
    [Fact]
    public void Plugins_PromptsForARatingOnlyFromFiveGamesUnratedAndNotPutOff()
    {
        foreach (var saved in new[] { ("AppRated", 1), ("RateLater", 1), ("GamesPlayed", 4) })
            using (var play = new Play(new[] { ("GamesPlayed", 5), saved }))
                Assert.False(Active("RateMenu"));
    }

    /// <summary>
    /// With both networks on, AdMob shows the interstitial. Turning ads off saves 0, hides the
    /// banner and stops further ads. Starting with AdsEnabled 0 logs nothing from AdMob and pays
    /// only the 35.
    /// </summary>
    [Fact]
    public void AdsManager_PrefersAdMobAndShowsNothingWhenAdsAreOff()
    {
        using (var both = new Play(new[] { ("FirstTime", 1) }).Run("remote UseUnityAds true", "click Ad"))
        {
            Assert.Equal(1, both.Count("AdMob: interstitial shown"));
            AdsManager.instance.AdsEnabled = false;
            Assert.Equal(0, Saved("AdsEnabled"));
            Assert.DoesNotContain("[banner", both.Show());
            both.Run("click Ad");
            Assert.Equal(1, both.Count("AdMob: interstitial shown"));
            Assert.False(Tappable("WatchAd"));
        }
        using var off = new Play(new[] { ("AdsEnabled", 0) }).StartLevel().Run("wait 10.2").Solve().Run("wait 3", "click EndLevel/Ad");
        Assert.Equal(0, off.Count("AdMob"));
        Assert.False(Tappable("EndLevel/Ad"));
        Assert.Equal(35, Saved("Coins"));
        off.Run("click Continue", "click PlayGeneral", "click Large", "click Play", "wait 0.2");
        Assert.True(Active("HardGrid"));
    }

    /// <summary>
    /// An unknown code leaves Spanish in place.
    /// </summary>
    [Fact]
    public void LocalizationManager_KeepsTheLanguageForAnUnknownCode()
    {
        using var play = new Play().Run("click SPA", "call LocalizationManager SwitchMode XYZ");
        Assert.Equal("Sopa de Letras", Text("Title"));
        Assert.False(Active("LanguagePopup"));
    }

    /// <summary>
    /// Lowercase escape and Q each print the usage, and key A still runs.
    /// </summary>
    [Fact]
    public void Session_AnswersAMistypedCommandWithTheUsageAndGoesOn()
    {
        using var play = new Play().Run("key escape", "key Q", "key A");
        Assert.Equal(2, play.Screen.ToString().Split('\n').Count(line => line.StartsWith("commands: click PATH")));
        Assert.Equal(25, Saved("Coins"));
    }
}
