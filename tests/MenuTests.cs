/*
 * Drives the Menu scene end to end through the GameTest harness. Each fact seeds PlayerPrefs,
 * launches, sends messages to scene objects by path with Press, and advances frames or keys with
 * Run. It then checks the active panel, label texts, App state and the host log. The static
 * helpers read state back: Panel names the showing panel, Shown and Text look objects up by path,
 * and StoreItem reaches a store row. Seed must run before Launch or Relaunch for its prefs to
 * count, and try/finally blocks restore the static test switches on the billing and offer-wall
 * plugins.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>
/// Jobs 1 to 12 (menus and app) through the Menu scene as the example builds it, then the rules
/// those jobs rest on.
/// </summary>
public class MenuTests : GameTest {

    // ---- helpers ----

    static string Panel() {
        // Walks UI.instance.panels in list order and returns the first active panel's name, so an
        // earlier panel wins if several are active; null means none is showing, which makes name
        // comparisons fail rather than throw.
        foreach (GameObject panel in UI.instance.panels) {
            if (panel.active) {
                return panel.name;
            }
        }
        return null;
    }

    static bool Shown(string path) {
        // A path counts as shown when Commands.Find resolves it to an object; a null result counts
        // as hidden.
        return Commands.Find(path) != null;
    }

    static string Text(string path) {
        GameObject go = Commands.Find(path);
        // Fails with the path in the message instead of letting GetComponent run on null, so a
        // wrong path is reported directly.
        Assert.True(go != null, "no active object at " + path);
        return go.GetComponent<UILabel>().text;
    }

    void Press(string path, string message, string argument = null) {
        // Builds a command such as "send UI/Options MusicChanged false", and any non-empty output
        // from Run fails the test.
        Assert.Equal("", Run("send " + path + " " + message + (argument == null ? "" : " " + argument)));
    }

    static void Seed(params object[] pairs) {
        // Takes alternating key and value pairs, e.g. Seed("moneys", 5000, "comixPassed", 1) sets
        // two ints; the casts throw if a key is not a string or a value not a boxed int, and an
        // odd count runs past the array on the last key.
        for (int i = 0; i < pairs.Length; i += 2) {
            PlayerPrefs.SetInt((string)pairs[i], (int)pairs[i + 1]);
        }
    }

    /// <summary>Launches past the Facebook prompt, straight to MainMenu.</summary>
    void LaunchToMenu(params object[] pairs) {
        // Seeding FacebookInviteCount at 5 skips the connection prompt (see
        // FirstPanelPromptsFollowTheirCounts); the caller's pairs are seeded afterwards, so they
        // can override it.
        Seed("FacebookInviteCount", 5);
        Seed(pairs);
        Launch();
        Assert.Equal("MainMenu", Panel());
    }

    /// <summary>A later launch: the engine starts again with these prefs.</summary>
    void Relaunch(params object[] pairs) {
        // The pairs are seeded after Host.Reset, so values the caller read from the previous
        // launch, as Job09 does, are written in for the new one.
        Host.Reset();
        Host.Echo = false;
        Seed(pairs);
        Launch();
    }

    static UIStoreItem StoreItem(int index) {
        // Rows are named Item000, Item001 and so on, so the index must be a single digit; in these
        // facts 0 is the shield upgrade, 5 the ginger cat and 6 the ad switch.
        return Commands.Find("UI/Store/Grid/Item00" + index).GetComponent<UIStoreItem>();
    }

    // ---- jobs ----

    [Fact]
    public void Job01_LaunchStartsAppAndUIAndTheDelayedServices() {
        // With nothing seeded this is the first launch: the prompt panel shows and raises
        // FacebookInviteCount to 1, and billing has not started while the curtain is up.
        Launch();

        Assert.Equal(1, App.LaunchCount);
        Assert.True(App.instance.originalCat.Purchased);
        Assert.Equal("FacebookConnection", Panel());
        Assert.Equal(1, App.FacebookInviteCount);
        Assert.True(UI.instance.curtain.gameObject.active);
        Assert.False(Logged("billing: init"));

        // After seventy frames the curtain has dropped and the delayed services have started,
        // which the checks below read from the host log.
        Run("frames 70");

        Assert.False(UI.instance.curtain.gameObject.active);
        Assert.True(Logged("billing: init"));
        Assert.True(Logged("tapjoy: RequestTapjoyConnect"));
        Assert.True(Logged("loadFUllPageBanner"));
        Assert.True(Logged("SwarmPluginActivity.initSwarm"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void Job02_PlayGoesThroughTheVideoOnceThenStraightToTheGame() {
        LaunchToMenu();
        // No comixPassed is seeded, so StartGame goes to the Video scene with the Comix panel
        // rather than to Game.
        Press("UI/MainMenu", "StartGame");
        Run("frames 20");
        Assert.Equal("Video", Application.loadedLevelName);
        Assert.Equal("Comix", Panel());

        // The cut-scene camera moves through the frames; the clip's end loads Game.
        var look = (LookAt)UnityEngine.Object.FindObjectOfType(typeof(LookAt));
        // The recorded position proves the cut-scene camera moves during the next 60 frames.
        Vector3 first = look.transform.position;
        Run("frames 60");
        Assert.NotEqual(first, look.transform.position);
        Run("frames 60");
        Assert.Equal("Game", Application.loadedLevelName);
        Assert.Equal("Game", Panel());

        // The Menu's new App and UI give way to the first ones.
        App app = App.instance;
        UI ui = UI.instance;
        // Returning to Menu builds a new App and UI from the scene; the Same and Single checks
        // prove the first instances stay and the new ones do not remain.
        UI.instance.LoadMainMenu();
        Run("frames 30");
        Assert.Equal("Menu", Application.loadedLevelName);
        Assert.Same(app, App.instance);
        Assert.Same(ui, UI.instance);
        Assert.Single(UnityEngine.Object.FindObjectsOfType(typeof(UI)));
        Assert.Single(UnityEngine.Object.FindObjectsOfType(typeof(App)));
        // The second StartGame skips the video, so having watched it once is remembered.
        Press("UI/MainMenu", "StartGame");
        Run("frames 20");
        Assert.Equal("Game", Application.loadedLevelName);

        UI.instance.LoadMainMenu();
        Run("frames 30");
        // Escape on the main menu requests quit; Job11 shows Escape on other panels steps back
        // instead.
        Run("key Escape");
        Assert.True(Host.QuitRequested);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void Job03_UpgradeStoreBuysLevelsWhileCoinsLast() {
        // Shield level 1 costs 500 and level 2 costs 1500, so 2001 coins end at exactly 1, below
        // the next cheapest upgrade.
        LaunchToMenu("moneys", 2001);
        Press("UI/MainMenu", "Shop");
        Run("frames 1");
        UIStoreItem shield = StoreItem(0);
        Assert.Equal("Shield", shield.title.text);
        // At level 0 only the first star is on, and each level bought lights the next one.
        Assert.Equal("starOn", shield.stars[0].spriteName);
        Assert.Equal("starOff", shield.stars[1].spriteName);
        Assert.Equal("500", shield.price.text);
        // Level 0 lasts 5 sec and the next level adds 2, so after one purchase the current label
        // reads 7 sec.
        Assert.Equal("5 sec", shield.timeLabelCurrent.text);
        Assert.Equal("+2 sec", shield.timeLabel.text);

        Press("UI/Store/Grid/Item000", "Buy");

        Assert.Equal(1, shield.item.Level);
        Assert.Equal(1501, App.Moneys);
        Assert.Equal("starOn", shield.stars[1].spriteName);
        Assert.Equal("1500", shield.price.text);
        Assert.Equal("7 sec", shield.timeLabelCurrent.text);
        // Coin labels use thousands separators: 1501 shows as 1,501.
        Assert.Equal("1,501", Text("UI/Store/Moneys"));
        Assert.True(Logged("sound: buy"));

        // 1501 left buys the shield's next level; then nothing is affordable and Buy hides.
        Press("UI/Store/Grid/Item000", "Buy");
        Assert.Equal(1, App.Moneys);
        Assert.False(Shown("UI/Store/Grid/Item001/Buy"));
        Assert.False(Shown("UI/Store/Grid/Item000/Buy"));

        // Levels 3 and 4 cost 3000 and 6000, giving the 91000 checked below; level 4 is the top,
        // where Buy, the next-time label and the price hide, and a further Buy changes nothing.
        App.Moneys = 100000;
        Press("UI/Store/Grid/Item000", "Buy");
        Press("UI/Store/Grid/Item000", "Buy");
        Assert.Equal(4, shield.item.Level);
        Assert.False(Shown("UI/Store/Grid/Item000/Buy"));
        Assert.False(Shown("UI/Store/Grid/Item000/TimeNext"));
        Assert.False(Shown("UI/Store/Grid/Item000/Price"));
        Press("UI/Store/Grid/Item000", "Buy");
        Assert.Equal(4, shield.item.Level);
        Assert.Equal(100000 - 3000 - 6000, App.Moneys);
    }

    [Fact]
    public void Job04_CatStoreBuysAndSelectsTheCatTheMenuAndGameShow() {
        // comixPassed and tutorialPassed make the later StartGame load Game directly, without the
        // Video scene.
        LaunchToMenu("moneys", 5000, "comixPassed", 1, "tutorialPassed", 1);
        Transform holder = Commands.Find("SceneMain/Holder").transform;
        // The holder's first child is the selected cat's icon, read through the Child helper.
        Assert.Equal("CatIcon(Clone)", Child(holder));
        Press("UI/MainMenu", "Shop");
        Run("frames 1");
        // An unowned cat's button reads Buy; Tap buys it for 3000 (5000 to 2000) and selects it,
        // after which it reads Select and only its halo shows.
        Assert.Equal("Buy", Text("UI/Store/Grid/Item005/Button"));

        Press("UI/Store/Grid/Item005", "Tap");
        Run("frames 1");

        CatItem ginger = App.instance.cats[1];
        Assert.True(ginger.Purchased);
        Assert.Equal(2000, App.Moneys);
        Assert.Equal(ginger, App.instance.selectedCat);
        Assert.Equal("Select", Text("UI/Store/Grid/Item005/Button"));
        Assert.True(Shown("UI/Store/Grid/Item005/Halo"));
        Assert.False(Shown("UI/Store/Grid/Item004/Halo"));
        Assert.Equal("GingerIcon(Clone)", Child(holder));

        // Tapping the owned original cat selects it again and swaps the icon back; tapping the
        // already-bought ginger once more charges nothing.
        Press("UI/Store/Grid/Item004", "Tap");
        Run("frames 1");
        Assert.Equal(App.instance.originalCat, App.instance.selectedCat);
        Assert.Equal("CatIcon(Clone)", Child(holder));
        Press("UI/Store/Grid/Item005", "Tap");
        Assert.Equal(2000, App.Moneys);

        Press("UI/Store", "Back");
        Press("UI/MainMenu", "StartGame");
        Run("frames 25");
        Assert.Equal("Game", Application.loadedLevelName);
        var controller = (Controller)UnityEngine.Object.FindObjectOfType(typeof(Controller));
        // The Game scene spawns the prefab of the cat selected in the store.
        Assert.Equal("Ginger(Clone)", controller.cat.name);
    }

    static string Child(Transform holder) {
        // Returns the first child's name, or null when the holder has no children; later children
        // are ignored.
        foreach (Transform child in holder) {
            return child.name;
        }
        return null;
    }

    [Fact]
    public void Job05_BannerShowsOnTheMenuAndRemovingAdsHidesIt() {
        // Ad removal costs 10000, leaving 2000, and switching ads back on refunds 6500, giving
        // 8500.
        LaunchToMenu("moneys", 12000, "comixPassed", 1);
        Assert.True(UI.instance.BannerVisibility);
        Assert.True(Logged("MoPubTestActivity.showBanner"));

        Press("UI/MainMenu", "Shop");
        Run("frames 1");
        Assert.Equal("10000", Text("UI/Store/Grid/Item006/Price"));
        Press("UI/Store/Grid/Item006", "Buy");
        Assert.True(App.instance.HideAds);
        Assert.Equal(2000, App.Moneys);
        Assert.True(Logged("MoPubTestActivity.destroyBanner"));
        Assert.False(MoPub.isBanner);
        Assert.Equal("Enable", Text("UI/Store/Grid/Item006/Buy"));
        Assert.Equal("+6500", Text("UI/Store/Grid/Item006/Price"));

        Press("UI/Store/Grid/Item006", "Buy");
        Assert.False(App.instance.HideAds);
        Assert.Equal(8500, App.Moneys);
        Assert.True(MoPub.isBanner);

        // The banner is off on the Game panel even with ads enabled.
        Press("UI/Store", "Back");
        Press("UI/MainMenu", "StartGame");
        Run("frames 25");
        Assert.Equal("Game", Panel());
        Assert.False(UI.instance.BannerVisibility);
        Assert.False(MoPub.isBanner);
    }

    [Fact]
    public void Job06_CoinStoreBillsPacksAndCreditsOfferWallPointsOnce() {
        LaunchToMenu("moneys", 50);
        // Waits for the delayed service start, as in Job01, before opening the coin store.
        Run("frames 40");
        Press("UI/MainMenu", "GetMoreCoins");
        Run("frames 1");
        Assert.Equal("1,000 coins", Text("UI/InappStore/Grid/Item000/Title"));
        Assert.Equal("Buy for 0.99$", Text("UI/InappStore/Grid/Item000/Price"));
        Assert.Equal("Earn free coins", Text("UI/InappStore/Grid/Item003/Price"));
        Assert.Equal("50", Text("UI/InappStore/Moneys"));

        // Without testAnswerPaid the purchase fails: a Message panel prefixed with the pack title
        // appears and the coins stay at 50.
        Press("UI/InappStore/Grid/Item000", "Buy");
        Assert.True(Logged("billing: purchaseProduct com.example.runner.coins1000"));
        Assert.Equal("Message", Panel());
        Assert.Equal("1,000 coins. Purchase failed.", Text("UI/Message/Text"));
        Assert.Equal(50, App.Moneys);
        Press("UI/Message", "Ok");
        Assert.Equal("InappStore", Panel());

        try {
            // The switch is static, so finally resets it to keep it from reaching other facts.
            IABAndroid.testAnswerPaid = true;
            Press("UI/InappStore/Grid/Item001", "Buy");
        } finally {
            IABAndroid.testAnswerPaid = false;
        }
        // Item001 is the 5000 pack: 50 + 5000 = 5050.
        Assert.Equal(5050, App.Moneys);
        Assert.Equal("Thank you for your purchase!", Text("UI/Message/Text"));
        Press("UI/Message", "Ok");
        Assert.Equal("5,050", Text("UI/InappStore/Moneys"));

        try {
            Press("UI/InappStore/Grid/Item003", "Buy");
            Assert.True(Logged("tapjoy: ShowOffers"));
            // Points are credited when focus returns: 700 new points add 700 (5050 to 5750), and a
            // second focus cycle with the same total adds nothing.
            TapjoyPlugin.testPoints = 700;
            Run("focus false");
            Run("focus true");
            Assert.Equal(5750, App.Moneys);
            Run("focus false");
            Run("focus true");
            Assert.Equal(5750, App.Moneys);
        } finally {
            TapjoyPlugin.testPoints = 0;
        }
    }

    [Fact]
    public void Job07_OptionsSwitchSoundRestoreReplayAndLogOut() {
        // FacebookAutoConnect set to 1 signs in during the first frames, which is why the logout
        // button shows.
        LaunchToMenu("FacebookAutoConnect", 1);
        Run("frames 2");
        Press("UI/MainMenu/Options", "OnClick");
        Assert.Equal("Options", Panel());
        Assert.True(Shown("UI/Options/FacebookLogout"));
        try {
            // After both switches go off, the two prefs read 1, as these asserts pin down, and the
            // music checkbox and ambience source follow.
            Press("UI/Options", "MusicChanged", "false");
            Press("UI/Options", "EffectsChanged", "false");
            Assert.False(Music.Enabled);
            Assert.Equal(1, PlayerPrefs.GetInt("com.prilelor.music"));
            Assert.Equal(1, PlayerPrefs.GetInt("com.prilelor.sfx"));
            Assert.False(Commands.Find("UI/Options/Music").GetComponent<UICheckbox>().isChecked);
            Assert.False(Commands.Find("Ambience").GetComponent<AudioSource>().enabled);
            // Sixty frames let every source on the music object reach zero volume or below.
            Run("frames 60");
            foreach (AudioSource source in Music.Instance.gameObject.GetComponents<AudioSource>()) {
                Assert.True(source.volume <= 0);
            }
            int sounds = Host.Log.FindAll(line => line.StartsWith("sound: ")).Count;
            // With effects off, PlayClipAtPoint adds no "sound: " line to the log.
            Sfx.PlayClipAtPoint(new AudioClip("meow", 1), Vector3.zero);
            Assert.Equal(sounds, Host.Log.FindAll(line => line.StartsWith("sound: ")).Count);
        } finally {
            // Switching back on in finally restores audio even when an assertion above fails.
            Press("UI/Options", "MusicChanged", "true");
            Press("UI/Options", "EffectsChanged", "true");
        }
        Assert.True(Music.Enabled && Sfx.Enabled);
        Assert.True(Commands.Find("Ambience").GetComponent<AudioSource>().enabled);

        Press("UI/Options", "RestorePurchase");
        Assert.True(Logged("billing: restoreTransactions"));

        Press("UI/Options", "FacebookLogout");
        Assert.False(Social.instance.IsSessionValid());
        Assert.False(App.FacebookAutoConnect);
        Assert.False(Shown("UI/Options/FacebookLogout"));

        // ShowTutorial clears tutorialPassed and, like a first StartGame, opens the Video scene
        // with the Comix panel.
        Seed("tutorialPassed", 1);
        Press("UI/Options", "ShowTutorial");
        Assert.Equal(0, PlayerPrefs.GetInt("tutorialPassed"));
        Run("frames 20");
        Assert.Equal("Video", Application.loadedLevelName);
        Assert.Equal("Comix", Panel());
    }

    [Fact]
    public void Job08_ScoresAndAchievementsFromFacebookAfterARun() {
        // The local best of 1234 is listed as Your score before sign-in and as Player after it,
        // with the same score.
        LaunchToMenu("scores", 1234, "comixPassed", 1, "tutorialPassed", 1);
        Press("UI/MainMenu", "ShowScores");
        Assert.Equal("Your score", Text("UI/Scores/Grid/000Item/Name"));
        Assert.Equal("1,234", Text("UI/Scores/Grid/000Item/Score"));
        Press("UI/Scores", "Back");

        Press("UI/MainMenu", "ConnectToFacebook");
        Run("frames 2");
        Assert.True(Social.instance.IsSessionValid());

        // A run that completes "Run 500 m" on the way (the distance the cat reports), then fails.
        Press("UI/MainMenu", "StartGame");
        Run("frames 25");
        var controller = (Controller)UnityEngine.Object.FindObjectOfType(typeof(Controller));
        // Distance 600 passes the 500 m mark, so exactly one achievement is completed.
        controller.Distance = 600;
        Assert.Single(controller.GetCompleted());
        // Polls in 30-frame steps, at most 100 times, until the Finish panel's share button
        // appears, so the wait does not depend on how long the run lasts.
        for (int i = 0; i < 100 && !Shown("UI/Finish/Share"); i++) {
            Run("frames 30");
        }
        Assert.Equal("Finish", Panel());
        Press("UI/Finish", "PublishScore");
        Assert.True(Logged("Achievement posted"));

        Press("UI/Finish", "Menu");
        Run("frames 30");
        Press("UI/MainMenu", "ShowScores");
        Assert.Equal("Player", Text("UI/Scores/Grid/000Item/Name"));
        Assert.Equal("1,234", Text("UI/Scores/Grid/000Item/Score"));

        Press("UI/Scores", "Achievements");
        Assert.Equal("Achievements", Panel());
        // Rows are named 000Item onward; only the completed run500 row shows its award, with
        // exactly one friend avatar.
        Assert.Equal("run500", Text("UI/Achievements/Grid/000Item/Title"));
        Assert.Equal("Run 500 m in one game", Text("UI/Achievements/Grid/000Item/Description"));
        Assert.Equal("Catch a golden fish", Text("UI/Achievements/Grid/005Item/Description"));
        Assert.True(Shown("UI/Achievements/Grid/000Item/Award"));
        Assert.False(Shown("UI/Achievements/Grid/001Item/Award"));
        Assert.Single(Commands.Find("UI/Achievements/Grid/000Item/Friends").GetComponentsInChildren<UIAvatar>());

        Press("UI/Achievements", "Invite");
        Assert.True(Logged("facebook: dialog apprequests"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void Job09_FacebookConnectFromThePromptLikeAndButtons() {
        Launch();
        Assert.Equal("FacebookConnection", Panel());
        // Connect sets FacebookAutoConnect and shows MainMenu at once; sign-in completes over the
        // next frames, after which the connect button gives way to the social and like buttons.
        Press("UI/FacebookConnection", "Connect");
        Assert.Equal("MainMenu", Panel());
        Assert.True(App.FacebookAutoConnect);
        Assert.True(Shown("UI/MainMenu/Facebook"));

        Run("frames 31");
        Assert.True(Social.instance.IsSessionValid());
        Assert.False(Shown("UI/MainMenu/Facebook"));
        Assert.True(Shown("UI/MainMenu/Social"));
        Assert.True(Shown("UI/MainMenu/Like"));

        // Like pays 300 coins once and hides the button, which stays hidden after further frames.
        Press("UI/MainMenu", "Like");
        Assert.False(Shown("UI/MainMenu/Like"));
        Assert.Equal(300, App.Moneys);
        Assert.Equal("300", Text("UI/MainMenu/Moneys"));
        Assert.True(Logged("open url: https://www.facebook.com/"));
        Run("frames 31");
        Assert.False(Shown("UI/MainMenu/Like"));

        // The choice is kept: the next launch signs in by itself and skips the prompt.
        Relaunch("FacebookAutoConnect", PlayerPrefs.GetInt("FacebookAutoConnect"));
        Assert.Equal("MainMenu", Panel());
        Run("frames 2");
        Assert.True(Social.instance.IsSessionValid());
    }

    [Fact]
    public void Job10_RatePromptOnTheEighthLaunch() {
        // launchCount 7 makes this the eighth launch, which shows Rate; an invite count of 5 keeps
        // the prompt away.
        Seed("launchCount", 7, "FacebookInviteCount", 5);
        Launch();
        Assert.Equal("Rate", Panel());
        Press("UI/Rate", "RateNow");
        Assert.True(Logged("open url: market://details?id="));
        Assert.Equal("MainMenu", Panel());

        UI.instance.ShowPanel(UI.instance.rate);
        // Ask me later resets the launch count to 0, while No thanks below leaves it at 8; both
        // return to MainMenu.
        Press("UI/Rate", "AskMeLater");
        Assert.Equal(0, App.LaunchCount);
        Assert.Equal("MainMenu", Panel());

        App.LaunchCount = 8;
        UI.instance.ShowPanel(UI.instance.rate);
        Press("UI/Rate", "NoThanks");
        Assert.Equal(8, App.LaunchCount);
        Assert.Equal("MainMenu", Panel());
    }

    [Fact]
    public void Job11_OtherGamesInfoAndBackNavigation() {
        LaunchToMenu();
        Press("UI/MainMenu/Games", "OnClick");
        Run("frames 1");
        Assert.Equal("Games", Panel());
        Assert.Equal("Sky Rush", Text("UI/Games/Table/GameItem(Clone)/Title"));
        // Clones after the first are addressed with a [1] suffix in the path.
        Assert.Equal("More games", Text("UI/Games/Table/GameItem(Clone)[1]/Title"));
        Press("UI/Games/Table/GameItem(Clone)", "GoTo");
        Assert.True(Logged("open url: market://details?id=com.example.skyrush"));
        Run("key Escape");
        Assert.Equal("MainMenu", Panel());

        Press("UI/MainMenu/Info", "OnClick");
        Assert.Equal("Info", Panel());
        Press("UI/Info/Site", "OnClick");
        Assert.True(Logged("open url: http://www.example.com"));
        Press("UI/Info", "Back");
        Assert.Equal("MainMenu", Panel());

        Press("UI/MainMenu", "Shop");
        Press("UI/Store", "GetMoreCoins");
        Assert.Equal("InappStore", Panel());
        // Escape steps back one panel at a time, InappStore to Store to MainMenu, without
        // requesting quit.
        Run("key Escape");
        Assert.Equal("Store", Panel());
        Run("key Escape");
        Assert.Equal("MainMenu", Panel());

        Press("UI/MainMenu", "ShowScores");
        Press("UI/Scores", "Achievements");
        Assert.Equal("Achievements", Panel());
        Press("UI/Achievements", "Back");
        Assert.Equal("MainMenu", Panel());
        Assert.False(Host.QuitRequested);
    }

    [Fact]
    public void Job12_DialogsShowTheirTextsReturnAndAnswer() {
        LaunchToMenu();
        Press("UI/MainMenu", "Shop");
        bool? answer = null;
        // Quest shows the Question panel; No passes false to the callback and returns to the panel
        // that was open.
        UI.instance.Quest("Leave?", "Do you want to leave the store?", res => answer = res);
        Assert.Equal("Question", Panel());
        Assert.Equal("Leave?", Text("UI/Question/Title"));
        Assert.Equal("Do you want to leave the store?", Text("UI/Question/Text"));
        Press("UI/Question", "No");
        Assert.Equal("Store", Panel());
        Assert.False(answer);

        UI.instance.Quest("", "Sure?", res => answer = res);
        Press("UI/Question", "Yes");
        Assert.True(answer);

        bool done = false;
        // Done is true only if Ok has already restored the Store panel when the callback runs.
        UI.instance.Message("Hello", "Welcome back", () => done = Panel() == "Store");
        Assert.Equal("Welcome back", Text("UI/Message/Text"));
        Press("UI/Message", "Ok");
        Assert.True(done);
    }

    // ---- rules ----

    [Fact]
    public void FirstPanelPromptsFollowTheirCounts() {
        // The Facebook prompt comes before the 8th launch's Rate, until it was shown 5 times.
        Seed("FacebookInviteCount", 4, "launchCount", 7);
        // With four prompts shown, this launch shows the prompt and raises the count to 5 even
        // though it is the eighth launch; the next launch, at 5, opens MainMenu.
        Launch();
        Assert.Equal("FacebookConnection", Panel());
        Assert.Equal(5, App.FacebookInviteCount);

        Relaunch("FacebookInviteCount", 5, "launchCount", 8);
        Assert.Equal("MainMenu", Panel());
    }

    [Fact]
    public void PurchasesNeedTheirPrice() {
        // An upgrade or a cat needs at least its price.
        LaunchToMenu("moneys", 499);
        Press("UI/MainMenu", "Shop");
        Run("frames 1");
        // At 499 item 1's Buy is hidden, and sending Buy anyway changes neither coins nor level.
        Assert.False(Shown("UI/Store/Grid/Item001/Buy"));
        Press("UI/Store/Grid/Item001", "Buy");
        Assert.Equal(499, App.Moneys);
        Assert.Equal(0, StoreItem(1).item.Level);

        App.Moneys = 2999;
        // The cat costs 3000: at 2999 its button hides, Tap buys nothing and the ad switch is
        // refused too; at exactly 3000 the cat is bought, leaving 0.
        Assert.False(Shown("UI/Store/Grid/Item005/Button"));
        Press("UI/Store/Grid/Item005", "Tap");
        Assert.False(App.instance.cats[1].Purchased);
        Press("UI/Store/Grid/Item006", "Buy");
        Assert.False(App.instance.HideAds);
        App.Moneys = 3000;
        Press("UI/Store/Grid/Item005", "Tap");
        Assert.True(App.instance.cats[1].Purchased);
        Assert.Equal(0, App.Moneys);
    }

    [Fact]
    public void BillingAnswersReachOnlyTheirPack() {
        LaunchToMenu("moneys", 10);
        Press("UI/MainMenu", "GetMoreCoins");
        // Billing answers arrive through Messenger by product id: a cancel for the 5000 pack names
        // that pack, and a success for an unknown id credits nothing and leaves the store panel
        // showing.
        Messenger<string>.Invoke("purchaseCanceled", "com.example.runner.coins5000");
        Assert.Equal("5,000 coins. Purchase canceled.", Text("UI/Message/Text"));
        Press("UI/Message", "Ok");
        Messenger<string>.Invoke("purchaseSucceeded", "com.other.product");
        Assert.Equal(10, App.Moneys);
        Assert.Equal("InappStore", Panel());
    }

    [Fact]
    public void OfferWallCreditsOnlyNewPoints() {
        // TapJoyCoins holds the total already credited: a lower total of 200 adds nothing, and 450
        // adds only 450 - 300 = 150 (10 to 160) and stores 450.
        LaunchToMenu("moneys", 10, "TapJoyCoins", 300);
        Run("frames 40");
        try {
            TapjoyPlugin.testPoints = 200;
            Press("UI/MainMenu", "GetMoreCoins");
            Assert.Equal(10, App.Moneys);
            TapjoyPlugin.testPoints = 450;
            Press("TapJoyHandler", "CurrencyEarned", "450");
            Assert.Equal(160, App.Moneys);
            Assert.Equal(450, PlayerPrefs.GetInt("TapJoyCoins"));
        } finally {
            TapjoyPlugin.testPoints = 0;
        }
    }

    [Fact]
    public void SignedOutFacebookCallsFailQuietly() {
        // Without sign-in the achievements grid has no rows and PostScore reports false through
        // its callback, with no errors logged.
        LaunchToMenu();
        Press("UI/MainMenu", "ShowScores");
        Press("UI/Scores", "Achievements");
        Assert.Empty(Commands.Find("UI/Achievements/Grid").GetComponentsInChildren<UIAchievementInfo>());
        bool? posted = null;
        Social.instance.PostScore(10, ok => posted = ok);
        Assert.False(posted);
        Assert.Empty(Host.Errors);
    }
}
