/*
 * Drives the game end to end, one test per player-facing feature. Each test builds a Play from
 * optional saved PlayerPrefs values and flags, then sends it text commands such as clicks, waits,
 * drags and keys. It then checks the scene through Play's static lookups, the saved values and the
 * counted log lines. Restart reopens the session on the same prefs file, which is how the tests
 * check that choices persist.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Play;

/// <summary>One test for each job of the game, played through the example's scene as a player types it.</summary>
public class JobTests
{
    /// <summary>
    /// Coins show as saved, and stars add up to 2 + 1 = 3 from the two level keys, with the
    /// canarias1 value left out of the default count. A fresh start also opens the language popup
    /// and the bottom banner.
    /// </summary>
    [Fact]
    public void Start_ShowsSavedTotalsMusicLanguagePopupAndBanner()
    {
        using var play = new Play(new[] { ("Coins", 120), ("level1_stars", 2), ("level2_stars", 1), ("canarias1_stars", 3) });
        Assert.Equal("120", Text("MainMenu/Coins"));
        Assert.Equal("3", Text("MainMenu/Stars"));
        Assert.True(Get<AudioSource>("MenuMusic").isPlaying);
        Assert.True(Active("LanguagePopup"));
        // Show returns only what the show command printed, so the banner check looks at the
        // current screen alone.
        Assert.Contains("[banner 320x50 at Bottom]", play.Show());
    }

    /// <summary>
    /// Choosing Spanish translates the menus, the share text, the category names and the in-game
    /// counter, and the choice survives a restart without the popup.
    /// </summary>
    [Fact]
    public void Language_SwitchesTextsAndIsKept()
    {
        using var play = new Play().Run("click SPA", "click Share", "click PlayLevels");
        Assert.False(Active("LanguagePopup"));
        Assert.Equal(new[] { "Sopa de Letras", "Niveles", "Juego Libre" }, new[] { Text("Title"), Text("PlayLevels"), Text("PlayGeneral") });
        // Share writes to the log, not the screen.
        Assert.Contains("text \"¡Encuentra las palabras ocultas conmigo! https://", play.Log.ToString());
        Assert.Equal("Animales", Text("Category1/Name"));
        play.Run("click Category1", "wait 0.2");
        Assert.Equal("Palabras 0/6", Text("WordsFound"));
        play.Restart();
        Assert.False(Active("LanguagePopup"));
        Assert.Equal("Sopa de Letras", Text("Title"));
    }

    /// <summary>
    /// Level mode uses the 8 by 8 easy grid of single capital letters and six words sorted longest
    /// first, each readable rightward or downward somewhere.
    /// </summary>
    [Fact]
    public void LevelGame_DealsTheCategoryGrid()
    {
        using var play = new Play().Run("click ENG", "click PlayLevels", "click Category1");
        Assert.True(Active("Loading"));
        play.Run("wait 0.2");
        Assert.False(Active("Loading"));
        Assert.True(Active("EasyGrid"));
        var grid = Grid();
        Assert.Equal(8, grid.GetLength(0));
        Assert.All(grid.Cast<string>(), letter => Assert.Matches("^[A-Z]$", letter));
        var words = Words;
        Assert.Equal(6, words.Length);
        Assert.Equal(words.OrderByDescending(w => w.Length), words);
        // Places may find several readings of a word, so one straight direction among them is
        // enough.
        Assert.All(words, word => Assert.Contains(Places(word, grid), p => (p.dx, p.dy) == (1, 0) || (p.dx, p.dy) == (0, 1)));
        Assert.Equal("Words 0/6", Text("WordsFound"));
        Assert.Equal("0:00", Text("Timer"));
        Assert.True(Active("Game/Stars/Star3"));
    }

    /// <summary>
    /// A found word keeps a line in its own colour. Repeating the word or dragging over a non-word
    /// adds no line. A drag that ends one cell off the word still counts, with its end snapped
    /// back.
    /// </summary>
    [Fact]
    public void FindingWords_KeepsRightLinesAndSnapsOffLinePointer()
    {
        using var play = new Play().StartLevel().Run("wait 1");
        var first = Words[0];
        play.Run(DragFor(first));
        var line = Engine.Objects.Single(o => o.name == "EasyLine(Clone)").GetComponent<LineRenderer>();
        Assert.Equal(line.startColor, Get<Text>("Word1").color);
        Assert.NotEqual(Color.black, line.startColor);
        Assert.Equal("Words 1/6", Text("WordsFound"));
        Assert.True(Get<AudioSource>("WordFound").isPlaying);

        // The repeat and the two-cell drag from (0,0) to (1,0) must both leave only the first
        // line.
        play.Run(DragFor(first), "drag 0 0 1 0");
        Assert.Single(Engine.Objects, o => o.name == "EasyLine(Clone)");

        var word = Words.First(w => w.Length >= 4 && w != first);
        var (x, y, dx, dy) = Places(word, Grid()).First();
        int endX = x + dx * (word.Length - 1), endY = y + dy * (word.Length - 1);
        // The extra point steps one cell across the word's line, toward the inside. A word running
        // right from (2,3) to (6,3) has dx 1 and dy 0, so offX stays 6 and offY becomes 2.
        int offX = endX + (dx == 0 ? (endX > 0 ? -1 : 1) : 0), offY = endY + (dy == 0 ? (endY > 0 ? -1 : 1) : 0);
        play.Run($"drag {x} {y} {endX} {endY} {offX} {offY}");
        Assert.Equal("Words 2/6", Text("WordsFound"));
        var end = Engine.Objects.Last(o => o.name == "EasyLine(Clone)").GetComponent<LineRenderer>().GetPosition(1);
        Assert.Equal((endX, endY), ((int)end.x, (int)end.y));
    }

    /// <summary>
    /// At one minute the third star is lost. Escape pauses the game, so three more seconds leave
    /// 1:00, and Resume runs the clock again. Reset with Yes deals a new grid and zeroes the timer.
    /// </summary>
    [Fact]
    public void Clock_LosesStarPausesAndResets()
    {
        using var play = new Play().StartLevel().Run("wait 60");
        Assert.Equal("1:00", Text("Timer"));
        Assert.Equal(1, play.Count("Animator Game/Stars/Star3: Lost"));
        play.Run("key Escape", "wait 3");
        Assert.True(Active("PausePanel"));
        Assert.Equal("1:00", Text("Timer"));
        play.Run("click Resume", "wait 1");
        Assert.Equal("1:01", Text("Timer"));
        var before = Grid();
        play.Run("click Reset", "click Yes");
        Assert.False(Active("ResetPanel"));
        Assert.Equal("0:00", Text("Timer"));
        // xUnit compares the arrays letter by letter, so the new deal must change at least one
        // letter.
        Assert.NotEqual(before, Grid());
        play.Run("wait 1");
        Assert.Equal("0:01", Text("Timer"));
        // Solved 11 seconds after the reset, the level ends with all three stars, so reset also
        // restores them.
        play.Run("wait 10").Solve();
        Assert.Equal(1, play.Count("EndLevel: 3Stars"));
    }

    /// <summary>
    /// Solving at 10.2 seconds pays 35 coins and three stars. Continue stays disabled while the
    /// panel counts up for three seconds. After that, coins, stars and games played are saved.
    /// </summary>
    [Fact]
    public void FinishingLevel_PaysCountsUpAndSaves()
    {
        using var play = new Play().StartLevel().Run("wait 10.2").Solve();
        Assert.True(Active("EndLevel"));
        Assert.Equal(1, play.Count("Animator Game/EndLevel: 3Stars"));
        Assert.False(Tappable("EndLevel/Continue"));
        play.Run("wait 3");
        Assert.Equal("35", Text("EndLevel/Coins"));
        Assert.Equal("35", Text("EndLevel/Total"));
        Assert.Equal((35, 3, 1), (Saved("Coins"), Saved("level1_stars"), Saved("GamesPlayed")));
        play.Run("click Continue", "wait 0.1");
        Assert.True(Active("MainMenu"));
        Assert.True(Active("LevelsMenu"));
        Assert.Equal("3", Text("LevelsMenu/Stars"));
    }

    /// <summary>
    /// Size and difficulty choices survive a restart. Normal sets diagonal on and inverse off,
    /// which are private flags read by reflection. Free play shows no stars and ends on its own
    /// panel.
    /// </summary>
    [Fact]
    public void GeneralMode_KeepsChoicesAndEndsOnGeneralPanel()
    {
        using var play = new Play().Run("click ENG", "click PlayGeneral", "click Medium", "click Normal");
        play.Restart().Run("click PlayGeneral");
        Assert.True(Get<Image>("Medium/Selected").enabled);
        Assert.False(Get<Image>("Small/Selected").enabled);
        Assert.True(Get<Image>("Normal/Selected").enabled);
        play.Run("click Play", "wait 10");
        Assert.True(Active("NormalGrid"));
        Assert.False(Active("Game/Stars"));
        Assert.Equal((true, false), ((bool)Field(Get<Crossword>("NormalGrid"), "diagonal"), (bool)Field(Get<Crossword>("NormalGrid"), "inverse")));
        play.Solve();
        Assert.True(Active("EndGeneral"));
        Assert.False(Active("EndLevel"));
    }

    /// <summary>
    /// With two saved stars, Category1 lights stars 1 and 2 (blue channel 0). Category3 stays
    /// locked until bought, which takes 150 coins to 50 and saves level3_payed. The info panel
    /// closes after three Next clicks and stays closed.
    /// </summary>
    [Fact]
    public void Categories_ShowStarsLockAndSell()
    {
        using var play = new Play(new[] { ("level1_stars", 2), ("Coins", 150), ("FirstTime", 1) }).Run("click PlayLevels");
        Assert.Equal(new[] { true, true, false }, new[] { 1, 2, 3 }.Select(i => Get<Image>("Category1/Star" + i).color.b == 0));
        Assert.True(Tappable("Category2"));
        Assert.False(Tappable("Category3"));
        play.Run("click Category3/Buy");
        Assert.True(Tappable("Category3"));
        Assert.False(Active("Category3/Locked"));
        Assert.Equal((50, 1), (Saved("Coins"), Saved("level3_payed")));
        Assert.True(Active("Category1/Info"));
        play.Run("click Next", "click Next", "click Next");
        Assert.False(Active("Category1/Info"));
        play.Restart().Run("click PlayLevels");
        Assert.False(Active("Category1/Info"));
        Assert.True(Tappable("Category3"));
    }

    /// <summary>
    /// Watching the end-panel reward adds 20 to the 35 earned, giving 55, and disables the button.
    /// A skipped ad on the next level adds nothing, so the total is 55 + 35 = 90.
    /// </summary>
    [Fact]
    public void RewardAtEndPanel_AddsTwentyWhenWatchedAndNothingWhenSkipped()
    {
        using var play = new Play().StartLevel().Run("wait 10.2").Solve().Run("wait 3", "click EndLevel/Ad", "wait 1.5");
        Assert.Equal("55", Text("EndLevel/Coins"));
        Assert.Equal("55", Text("EndLevel/Total"));
        Assert.Equal(55, Saved("Coins"));
        Assert.False(Tappable("EndLevel/Ad"));

        play.Run("click Continue", "click Category1", "wait 10.2").Solve().Run("wait 3", "adresult skipped", "click EndLevel/Ad", "wait 1");
        Assert.False(Tappable("EndLevel/Ad"));
        Assert.Equal(90, Saved("Coins"));
    }

    /// <summary>
    /// The menu reward gives 25 coins and shows a note for one second.
    /// </summary>
    [Fact]
    public void RewardOnMenu_AddsCoinsAndShowsTheNoteForASecond()
    {
        using var play = new Play().Run("click ENG", "click WatchAd");
        Assert.Equal(25, Saved("Coins"));
        Assert.Equal("25", Text("MainMenu/Coins"));
        Assert.True(Active("MainMenu/Reward"));
        play.Run("wait 1");
        Assert.False(Active("MainMenu/Reward"));
        // With CoinsReward changed remotely to 40, the reward and key A give 25 + 40 + 25 = 90,
        // and both coin labels follow.
        play.Run("remote CoinsReward 40", "click WatchAd", "key A");
        Assert.Equal(90, Saved("Coins"));
        Assert.Equal("90", Text("MainMenu/Coins"));
        Assert.Equal("90", Text("LevelsMenu/Coins"));
    }

    /// <summary>
    /// With three finished games and two started, the Ad button shows and closes one interstitial.
    /// Starting a category shows another and resets TotalGames to 0.
    /// </summary>
    [Fact]
    public void Interstitials_ShownAfterThreeGamesAndByTheAdButton()
    {
        using var play = new Play(new[] { ("GamesPlayed", 3), ("TotalGames", 2), ("FirstTime", 1) }).Run("click Ad");
        Assert.Equal(1, play.Count("AdMob: interstitial shown"));
        Assert.Equal(1, play.Count("AdMob: interstitial closed"));
        play.Run("click PlayLevels", "click Category1");
        Assert.Equal(2, play.Count("AdMob: interstitial shown"));
        Assert.Equal(0, Saved("TotalGames"));
    }

    /// <summary>
    /// AdMob starts with a banner and loads interstitials. The banner hides during a game and comes
    /// back on the menu. Switching to Unity Ads by remote stops AdMob interstitials and disables
    /// the reward button.
    /// </summary>
    [Fact]
    public void AdNetworks_RouteLoadAndHideTheBanner()
    {
        using var play = new Play(new[] { ("FirstTime", 1), ("CrosswordSize", 2) });
        Assert.Equal(1, play.Count("AdMob: initialized"));
        Assert.Equal(1, play.Count("AdMob: banner loaded (ca-app-pub-3940256099942544/6300978111)"));
        play.Run("wait 5.1");
        Assert.Equal(2, play.Count("AdMob: interstitial loaded (ca-app-pub-3940256099942544/8691691433)"));
        play.Run("click PlayGeneral", "click Play");
        Assert.DoesNotContain("[banner", play.Show());
        play.Run("click Pause", "click PausePanel/Menu");
        Assert.Contains("[banner", play.Show());
        play.Run("remote UseAdmob false", "remote UseUnityAds true", "click Ad", "wait 0.1");
        Assert.Equal(0, play.Count("AdMob: interstitial shown"));
        Assert.False(Tappable("WatchAd"));

        // The --unity-ads run pays its rewarded video 25 coins and shows no banner. Once Unity Ads
        // is switched off remotely, the reward button turns off too.
        using var unity = new Play(new[] { ("FirstTime", 1) }, "--unity-ads").Run("click WatchAd");
        Assert.Equal(1, unity.Count("Unity Ads: initialized with game id 1000001 in test mode"));
        Assert.Equal(1, unity.Count("Unity Ads: rewardedVideo shown, Finished"));
        Assert.Equal(25, Saved("Coins"));
        Assert.DoesNotContain("[banner", unity.Show());
        unity.Run("remote UseUnityAds false", "click Ad");
        Assert.False(Tappable("WatchAd"));
        Assert.Equal(0, unity.Count("Unity Ads: video shown"));
    }

    /// <summary>
    /// Sound off disables every AudioSource and swaps the icon. The setting survives a restart, and
    /// a second click enables them all again.
    /// </summary>
    [Fact]
    public void Sound_TurnsEverySoundOffAndOnAndIsKept()
    {
        using var play = new Play().Run("click Sound");
        Assert.All(Engine.Objects.Select(o => o.GetComponent<AudioSource>()).Where(s => s != null), s => Assert.False(s.enabled));
        Assert.Equal("SoundOff", Get<Image>("Sound").sprite.name);
        play.Restart();
        Assert.False(Get<AudioSource>("MenuMusic").enabled);
        play.Run("click Sound");
        Assert.All(Engine.Objects.Select(o => o.GetComponent<AudioSource>()).Where(s => s != null), s => Assert.True(s.enabled));
        Assert.Equal("SoundOn", Get<Image>("Sound").sprite.name);
    }

    /// <summary>
    /// At five finished games the rate menu opens. Star4 lights stars 1 to 4 (red channel 1), and
    /// Send opens the store address. After that the menu never returns.
    /// </summary>
    [Fact]
    public void Rating_PromptsLightsStarsAndEndsForGood()
    {
        using var play = new Play(new[] { ("GamesPlayed", 5), ("FirstTime", 1) });
        Assert.True(Active("RateMenu"));
        play.Run("click RateMenu/Star4");
        Assert.Equal(new[] { true, true, true, true, false }, Enumerable.Range(1, 5).Select(i => Get<Image>("RateMenu/Star" + i).color.r == 1));
        play.Run("click Send");
        Assert.Equal(1, play.Count("Application.OpenURL: " + Example.Scene.StoreUrl));
        Assert.False(Active("RateMenu"));
        play.Restart();
        Assert.False(Active("RateMenu"));

        // Later keeps the prompt away on the next return to the menu. After the pause command,
        // another game brings it back.
        using var later = new Play(new[] { ("GamesPlayed", 5), ("FirstTime", 1) }).Run("click Later", "click PlayLevels", "click Category1", "click Pause", "click PausePanel/Menu");
        Assert.False(Active("RateMenu"));
        later.Run("pause", "click PlayLevels", "click Category1", "click Pause", "click PausePanel/Menu");
        Assert.True(Active("RateMenu"));
    }

    [Fact]
    public void ShareAndStore_HandTheStoreAddress()
    {
        using var play = new Play().Run("click ENG", "click Share", "click Store");
        Assert.Equal(1, play.Count("Share sheet: subject \"Sopa de Letras\", title \"Sopa de letras\", text \"Find the hidden words with me! " + Example.Scene.StoreUrl + "\""));
        Assert.Equal(1, play.Count("Application.OpenURL: " + Example.Scene.StoreUrl));
    }

    /// <summary>
    /// With PlayingLevels saved, the levels menu opens at start. Escape plays its Out animation and
    /// clears the flag, and CloseWindow then hides it.
    /// </summary>
    [Fact]
    public void BackOnMenu_PlaysOutClearsTheFlagAndCloses()
    {
        using var play = new Play(new[] { ("PlayingLevels", 1), ("FirstTime", 1) }).Run("wait 0.1");
        Assert.True(Active("LevelsMenu"));
        play.Run("key Escape");
        Assert.Equal(1, play.Count("Animator LevelsMenu: Out"));
        Assert.Equal(0, Saved("PlayingLevels"));
        play.Run("call LevelsMenu CloseWindow");
        Assert.False(Active("LevelsMenu"));
    }

    [Fact]
    public void LeavingGame_ReturnsToTheMainMenu()
    {
        using var play = new Play().StartLevel().Run("click Pause", "click PausePanel/Menu");
        Assert.True(Active("MainMenu"));
        Assert.False(Active("Game"));
        Assert.True(Get<AudioSource>("MenuMusic").isPlaying);
    }

    /// <summary>
    /// With --canarias, the star count covers only the canarias key, 2 rather than 5. Category4's
    /// words all come from the Canary Islands pool.
    /// </summary>
    [Fact]
    public void Canarias_ShowsItsCategoriesAndCountsTheirStars()
    {
        using var play = new Play(new[] { ("level1_stars", 3), ("canarias1_stars", 2), ("FirstTime", 1) }, "--canarias").Run("click PlayLevels");
        Assert.Equal("2", Text("MainMenu/Stars"));
        Assert.False(Active("LevelsMenu/Default"));
        Assert.Equal("Canary Islands", Text("Category4/Name"));
        play.Run("click Category4", "wait 0.2");
        Assert.Subset(Get<WordPool>("Canary Islands").GetWords().ToHashSet(), Words.ToHashSet());
    }

    /// <summary>
    /// Panels are switched on by hand. The loading text gains a dot by 0.35 seconds and is plain
    /// again by 1.25. The free-play total follows the 25 coins from key A.
    /// </summary>
    [Fact]
    public void SmallDisplays_LoadingDotsCycleAndTotalFollowsCoins()
    {
        using var play = new Play().Run("key A");
        Find("Game").SetActive(true);
        Find("Loading").SetActive(true);
        play.Run("wait 0.35");
        Assert.Equal("Loading.", Text("Loading"));
        play.Run("wait 0.9");
        Assert.Equal("Loading", Text("Loading"));
        Find("EndGeneral").SetActive(true);
        play.Run("wait 0.1");
        Assert.Equal("25", Text("EndGeneral/Total"));
        Assert.Equal("0", Text("EndGeneral/Coins"));
        Assert.True(Tappable("EndGeneral/Continue"));
    }
}
