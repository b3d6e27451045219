/*
 * Drives the Video and Game scenes only through Commands text (frames, swipes, keys, tilt, focus
 * and UI sends) and checks the outcome in scene objects, UILabel texts, PlayerPrefs and Host.Log.
 * Play is the usual entry: it sets prefs, fixes the piece sequence through GameScene.Pieces,
 * launches and waits for the cat to reach a piece. Until and Steer then advance frames one at a
 * time, and Steer adds one swipe per turning piece so long runs survive the turns.
 * GameScene.Pieces and App.numberOfDeath are statics, so the constructor and Dispose clear them on
 * each side of every test.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// The Video and Game scenes: one test per job of the run (13-23), then the rules and branches
/// those jobs rest on. Runs are deterministic: Random is seeded at each reset and
/// GameScene.Pieces picks the pieces a test needs.
/// </summary>
public class GameTests : GameTest, IDisposable {

    public GameTests() {
        // This runs after GameTest's constructor, so the host has already been reset by the time
        // these statics are cleared.
        GameScene.Pieces = null;
        App.numberOfDeath = 0;
    }

    /// <summary>The scene choice and the death count are statics: later tests start without them.</summary>
    public new void Dispose() {
        // Because the class lists IDisposable again, this new Dispose re-implements the interface,
        // so xUnit's call through IDisposable reaches it; base.Dispose therefore has to be called
        // here by hand.
        GameScene.Pieces = null;
        App.numberOfDeath = 0;
        base.Dispose();
    }

    /// <summary>
    /// The lookup is repeated on every read, so after a scene reload it yields the new Controller;
    /// Job19 relies on this when it compares Ctl with the old one.
    /// </summary>
    Controller Ctl {
        get { return (Controller)Object.FindObjectOfType(typeof(Controller)); }
    }

    Cat Cat {
        // Unity's bool conversion on Object treats a destroyed Controller as absent, so this gives
        // null rather than reading a dead object.
        get { Controller c = Ctl; return c ? c.cat : null; }
    }

    string Motion {
        // Removing "(Clone)" lets tests compare against prefab names, for example "Jump(Clone)"
        // becomes "Jump"; without a cat or a motion the result is the empty string.
        get { Cat cat = Cat; return cat && cat.CurrentMotion ? cat.CurrentMotion.name.Replace("(Clone)", "") : ""; }
    }

    string Label(string path) {
        return Commands.Find(path).GetComponent<UILabel>().text;
    }

    T[] All<T>() where T : Object {
        return (T[])Object.FindObjectsOfType(typeof(T));
    }

    /// <summary>Prompts and intro behind (and the tutorial unless asked), a game started on the
    /// chosen pieces, run until the cat is on the track.</summary>
    Controller Play(bool tutorialPassed, params string[] pieces) {
        PlayerPrefs.SetInt("FacebookInviteCount", 5);
        PlayerPrefs.SetInt("comixPassed", 1);
        if (tutorialPassed) {
            PlayerPrefs.SetInt("tutorialPassed", 1);
        }
        // Calling with no pieces passes null rather than an empty array, which leaves the choice
        // of pieces to the scene itself.
        GameScene.Pieces = pieces.Length > 0 ? pieces : null;
        Launch();
        Run("send UI/MainMenu StartGame");
        Assert.True(Until(() => Cat && Cat.area, 200));
        return Ctl;
    }

    bool Until(Func<bool> done, int frames) {
        // The condition is tested before each frame and once more after the loop, so with frames 0
        // only the current state is checked, and the result always reflects the state after the
        // last frame run.
        for (int i = 0; i < frames && !done(); i++) {
            Run("frames 1");
        }
        return done();
    }

    /// <summary>Runs up to that many frames (until done, if given), swiping once toward each turn
    /// when the cat is well onto its piece.</summary>
    bool Steer(int frames, Func<bool> done = null, Action each = null) {
        // Remembers the piece already swiped on, so that each turning piece gets exactly one swipe
        // however many frames the cat spends on it.
        Area steered = null;
        for (int i = 0; i < frames; i++) {
            if (done != null && done()) {
                return true;
            }
            Cat cat = Cat;
            // The cat's position in the piece's local space; z above 1.5 means it is more than 1.5
            // local units past the piece's origin along its forward axis, so the swipe falls on
            // this piece and not on the one before.
            if (cat && cat.area && cat.area != steered && cat.area.HasTurn()
                    && cat.area.transform.InverseTransformPoint(cat.transform.position).z > 1.5f) {
                steered = cat.area;
                // A piece whose GetTurn(-1) gives something gets a left swipe, and any other
                // turning piece gets a right one; a swipe frame replaces the plain frame step.
                Run(cat.area.GetTurn(-1) ? "swipe left" : "swipe right");
            } else {
                Run("frames 1");
            }
            if (each != null) {
                each();
            }
        }
        // Without a condition this always gives false, so callers that only want the frames to run
        // ignore the result.
        return done != null && done();
    }

    // ---- one test per job ----

    [Fact]
    public void Job13_TrackStartsBuildsAheadSinksBehindAndCountsDistance() {
        Controller ctl = Play(true, "Park", "TurnLeft", "TurnRight");
        Assert.NotNull(Commands.Find("Path/Start(Clone)"));
        // Collects every piece seen below y = -1 at any frame of the run, which is how sinking
        // behind the cat is detected.
        var low = new HashSet<Area>();
        Steer(900, null, () => {
            foreach (Area area in ctl.path.GetComponentsInChildren<Area>()) {
                if (area.transform.position.y < -1f) {
                    low.Add(area);
                }
            }
        });
        // At least one piece seen low must now stand at exactly y 0, and another must be
        // destroyed; Unity's bool conversion makes a destroyed Area false.
        Assert.Contains(low, a => a && a.transform.position.y == 0);
        Assert.Contains(low, a => !a);
        Assert.Null(Commands.Find("Path/Start(Clone)"));
        Assert.True(ctl.Distance > 60, "distance " + ctl.Distance);
        // The custom format rounds and groups thousands, for example a distance of 1234.6 shows as
        // "1,234.6" → "1,235 m".
        Assert.Equal(ctl.Distance.ToString("#,##0 m"), Label("UI/Game/Distance"));
        int turns = 0;
        // Follows next[0] from the cat's piece to the end of the built track, counting the pieces
        // that turn; the walk stops at a piece with no successor or whose successor lacks an Area.
        for (Area a = Cat.area; a && a.next.Length > 0; a = a.next[0].GetComponent<Area>()) {
            turns += a.HasTurn() ? 1 : 0;
        }
        Assert.True(turns >= 2, turns + " turns built ahead");
        Assert.True((Camera.main.transform.position - Cat.transform.position).magnitude < 4.5f);
        Assert.True(Vector3.Angle(Camera.main.transform.forward, Cat.area.forward) < 30);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void Job14_SwipesJumpTwiceSlideAndStumbleKeysAndTiltSteer() {
        Play(true, "Park", "TurnLeft");
        Run("key RightArrow 30");
        Assert.True(Cat.offsetX > 0.3f);
        // The test expects a tilt of 0.2 held for 30 frames to carry the cat past offsetX -0.3,
        // the side opposite to the right-arrow key.
        Run("tilt 0.2");
        Run("frames 30");
        Assert.True(Cat.offsetX < -0.3f);
        Run("tilt 0");
        Run("key UpArrow 1");
        // The key press is first queued as nextAction and only becomes the Jump motion within the
        // following 30 frames.
        Assert.Equal("jump", Cat.nextAction);
        Assert.True(Until(() => Motion == "Jump", 30));
        MotionBase jump = Cat.CurrentMotion;
        Assert.True(jump.canJump);
        // A second swipe in the air starts a new Jump instance whose canJump is false, so the
        // third swipe below must leave the motion unchanged.
        Run("swipe up");
        MotionBase second = Cat.CurrentMotion;
        Assert.NotSame(jump, second);
        Assert.Equal("Jump", Motion);
        Assert.False(second.canJump);
        Run("swipe up");
        Assert.Same(second, Cat.CurrentMotion);
        Assert.True(Steer(120, () => Motion == "Run" && Cat.CurrentMotion.canJump));
        Run("swipe down");
        Assert.Equal("Slide", Motion);
        // Waits for a plain run on a piece without a turn, so that the later left swipe cannot be
        // read as a turn and must produce Hitch.
        Assert.True(Steer(300, () => Motion == "Run" && Cat.CurrentMotion.canJump && !Cat.area.HasTurn()));
        MotionBase run = Cat.CurrentMotion;
        run.MotionStop(); // a stopped motion no longer finishes on its timer
        Run("frames 30");
        Assert.Same(run, Cat.CurrentMotion);
        Run("swipe left");
        Assert.Equal("Hitch", Motion);
    }

    [Fact]
    public void Job15_BonusesScoreNotifyMagnetPullsItemsGiveTheirTime() {
        PlayerPrefs.SetInt("levelShield", 2);
        Controller ctl = Play(true, "Park", "TurnLeft");
        var activator = (ItemActivator)Object.FindObjectOfType(typeof(ItemActivator));
        // Pointing the activator at items[0] makes the next activation the helmet item that this
        // test waits for.
        activator.item = ctl.path.items[0];
        Assert.True(Steer(600, () => Cat.helmet.active));
        Assert.InRange(Cat.ShieldTime, 8f, 9f); // start 5 + delta 2 x level 2
        Assert.True(Logged("sound: shieldOn"));
        Assert.True(ctl.Points > 0);
        Assert.Equal(ctl.Points.ToString("#,##0"), Label("UI/Game/Points"));
        ctl.path.bonuses = ctl.path.rareBonuses; // the pieces built from now on hold golden fish
        Cat.ItemActivated(ctl.path.items[1]);
        Run("frames 2");
        Assert.True(Cat.magnet.active);
        // A Bonus with no parent is taken as one the magnet has pulled off its piece.
        Assert.True(Steer(300, () => Array.Exists(All<Bonus>(), b => !b.transform.parent)));
        Assert.True(Steer(1200, () => Commands.Find("UI/Game/Notification(Clone)")));
        Assert.Equal("Golden fish!", Label("UI/Game/Notification(Clone)/Text"));
        int lives = ctl.lifeCount;
        // items[3] is expected to add exactly one life, checked against the count read just
        // before.
        Cat.ItemActivated(ctl.path.items[3]);
        Run("frames 2");
        Assert.Equal(lives + 1, ctl.lifeCount);
    }

    [Fact]
    public void Job16_ObstacleStumblesWallBouncesAndTheCrowAttacks() {
        PlayerPrefs.SetInt("levelLife", 2);
        Play(true, "Straight", "TurnLeft");
        var seen = new HashSet<string>();
        int crows = -1;
        // HashSet.Add is true only the first time a name is seen, so the crows are counted at the
        // first Hitch and never again.
        Until(() => {
            if (seen.Add(Motion) && Motion == "Hitch") {
                crows = All<Crow>().Length;
            }
            // The loop ends once the Finish panel exists or 3000 frames pass; its result is not
            // asserted, the checks below are.
            return Commands.Find("UI/Finish");
        }, 3000);
        Assert.Equal(2, crows); // the run's crow and one more on the first stumble
        Assert.Contains("Bounce", seen);
        Assert.True(Logged("sound: crash"));
        Assert.True(Logged("sound: crowAttack"));
        Assert.True(Logged("Cat fail"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void Job17_AFailCostsALifeRespawnsShieldedThenTheGameEnds() {
        PlayerPrefs.SetInt("levelLife", 1);
        Controller ctl = Play(true, "TurnRight", "Park");
        Assert.Equal(2, ctl.lifeCount);
        Assert.Single(Commands.Find("UI/Game/Lifes").GetComponentsInChildren<UISprite>());
        Cat first = Cat;
        int lives = 0;
        // The count is copied only while the first cat still exists, so once it is gone lives
        // holds the value from just before the fail.
        Assert.True(Until(() => { lives = first ? ctl.lifeCount : lives; return !first; }, 900));
        Assert.Equal(lives - 1, ctl.lifeCount);
        Assert.True(Until(() => Cat && Cat != first, 300));
        // After the respawn the test expects the game to run slowed, with timeScale below 1, and
        // the new cat to carry a shield.
        Assert.True(Time.timeScale < 1);
        Assert.True(Cat.ShieldTime > 4 && Cat.helmet.active);
        Assert.False(Cat.area.HasTurn());
        Assert.Equal(ctl.lifeCount - 1, Commands.Find("UI/Game/Lifes").GetComponentsInChildren<UISprite>().Length);
        Assert.True(Until(() => Commands.Find("UI/Finish"), 2000));
        Assert.Equal(0, ctl.lifeCount);
    }

    [Fact]
    public void Job18_ADistanceAchievementCompletesOncePopsUpAndPaysAtTheEnd() {
        PlayerPrefs.SetInt("FacebookInviteCount", 5);
        PlayerPrefs.SetInt("comixPassed", 1);
        PlayerPrefs.SetInt("tutorialPassed", 1);
        GameScene.Pieces = new[] { "Park", "TurnRight" };
        Launch();
        Achivement run500 = App.instance.achivements[0];
        // Setting count to 20 before the run starts is what lets this achievement complete once
        // the distance passes 20 m.
        run500.count = 20;
        Run("send UI/MainMenu StartGame");
        // The result is ignored; the two extra frames give the popup and the completed list time
        // to appear.
        Until(() => Ctl && Ctl.Distance > 20, 600);
        Run("frames 2");
        Controller ctl = Ctl;
        Assert.Contains(ctl.completed, a => a.title == run500.title);
        Assert.True(run500.Completed);
        Assert.NotNull(Commands.Find("UI/Game/AchievementPopup(Clone)"));
        Assert.Equal("Runner", ctl.GetNextForCompleted()[0].title);
        Assert.True(Until(() => Commands.Find("UI/Finish"), 1500));
        Run("frames 10");
        // Even after the finish screen and ten more frames, the achievement must be in the
        // completed list exactly once.
        Assert.Single(ctl.completed, a => a.title == run500.title);
        Assert.Equal(ctl.Coins, App.Moneys);
        Assert.True(App.Moneys >= 100);
    }

    [Fact]
    public void Job19_FinishScoresKeepsTheBestCreditsCoinsAndReports() {
        // The run starts with two deaths already counted; the test then expects showFullPageBanner
        // in the log.
        App.numberOfDeath = 2;
        Controller ctl = Play(true, "TurnRight", "Park");
        Assert.True(Until(() => Commands.Find("UI/Finish"), 2000));
        // The score is the rounded distance plus points: 87.4 m with 40 points gives 87 + 40 =
        // 127.
        int score = Mathf.RoundToInt(ctl.Distance) + ctl.Points;
        Run("frames 200");
        Assert.Equal(score, PlayerPrefs.GetInt("scores"));
        Assert.Equal(score.ToString(), Label("UI/Finish/Score"));
        Assert.Equal(ctl.Coins, App.Moneys);
        Assert.True(Logged("analytics: event Game Finish Score = " + score));
        // The bucket is picked from the score: 127 gives "0-200", 350 gives "200-500", and
        // anything from 500 up is expected to read "500-1000".
        Assert.True(Logged("analytics: event Game Finish Score " + (score < 200 ? "0-200" : score < 500 ? "200-500" : "500-1000")));
        Assert.True(Logged("submitScoreSwarm"));
        Assert.True(Logged("showFullPageBanner"));
        Assert.NotNull(Commands.Find("UI/Finish/Connect"));
        Run("send UI/Finish Play");
        // Play on the finish panel must build a new Controller, and the cat must reach a piece
        // again within 200 frames.
        Assert.True(Until(() => Ctl != ctl && Cat && Cat.area, 200));
        Assert.Contains("panel: Game", Run("show"));
    }

    [Fact]
    public void Job20_EscapeOrFocusLossPausesContinueResumesExitAsks() {
        Play(true, "Park", "TurnLeft");
        Run("key Escape");
        Assert.Contains("panel: Pause", Run("show"));
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(0, AudioListener.volume);
        Vector3 at = Cat.transform.position;
        Run("frames 30");
        // With timeScale 0 the cat must not move over 30 frames; Vector3 == treats positions
        // closer than 1e-5 as equal.
        Assert.Equal(at, Cat.transform.position);
        Run("send UI/Pause Continue");
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(1, AudioListener.volume);
        Assert.Contains("panel: Game", Run("show"));
        // Losing focus is expected to reopen the Pause panel, which is why the Exit sent next can
        // be used.
        Run("focus false");
        Run("send UI/Pause Exit");
        Assert.Contains("Do you want to quit the game?", Run("show"));
        // Answering No goes back to Pause with time still stopped; only Yes leaves for the Menu
        // and restores timeScale 1.
        Run("send UI/Question No");
        Assert.Contains("panel: Pause", Run("show"));
        Assert.Equal(0, Time.timeScale);
        Run("send UI/Pause Exit");
        Run("send UI/Question Yes");
        Assert.True(Until(() => Application.loadedLevelName == "Menu", 60));
        Assert.Contains("panel: MainMenu", Run("show"));
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void Job21_TutorialHintsStopTimeUntilTheSwipeAndRecordsProgress() {
        Play(false);
        Assert.Equal("Tutorial(Clone)", Cat.area.name);
        Assert.Equal("Tilt to run left and right", Label("UI/Game/Tutorial"));
        // Each hint stops time at 0 until the matching swipe, which is why every step waits for
        // timeScale 0 first.
        Assert.True(Until(() => Time.timeScale == 0, 300));
        Assert.Equal("Swipe up to jump", Label("UI/Game/Tutorial"));
        Assert.NotNull(Commands.Find("UI/Game/HintPosition/Up(Clone)"));
        Run("swipe up");
        Run("frames 20");
        Assert.Equal(1, Time.timeScale);
        Assert.Equal("", Label("UI/Game/Tutorial"));
        Assert.True(Until(() => Time.timeScale == 0, 300));
        Assert.Equal("Swipe up to climb the fence", Label("UI/Game/Tutorial"));
        Run("swipe up");
        Assert.Equal("ComposeMotion", Motion);
        Assert.True(Until(() => Time.timeScale == 0, 400));
        Assert.Equal("Swipe down to slide", Label("UI/Game/Tutorial"));
        // The tutorial is expected to be recorded as passed once the slide hint appears, before
        // that last swipe is made.
        Assert.Equal(1, PlayerPrefs.GetInt("tutorialPassed"));
        Run("swipe down");
        Assert.Equal("Slide", Motion);
    }

    [Fact]
    public void Job22_MusicSwitchesAndFadesEffectsQueueTenSourcesSwitchesAct() {
        // Music.Enabled and Sfx.Enabled are statics, so the finally block turns them back on even
        // if an assertion fails and later tests would otherwise run muted.
        try {
            Play(true, "Park", "TurnLeft");
            Assert.True(Logged("sound: menuMusic"));
            Assert.True(Logged("sound: gameMusic"));
            Assert.True(Logged("sound: wind"));
            var music = (Music)Object.FindObjectOfType(typeof(Music));
            Steer(70);
            Assert.Single(music.gameObject.GetComponents<AudioSource>());
            Assert.InRange(music.GetComponent<AudioSource>().volume, 0.45f, 0.55f);
            var queue = (SfxQueue)Object.FindObjectOfType(typeof(SfxQueue));
            Steer(400);
            // After 400 frames of effects the queue is expected to hold exactly ten AudioSources.
            Assert.Equal(10, queue.GetComponentsInChildren<AudioSource>().Length);
            Music.Enabled = false;
            Sfx.Enabled = false;
            // The count of sound lines taken before the 80 frames must be the same afterwards, so
            // no sound may be logged once both switches are off.
            int sounds = Host.Log.FindAll(l => l.StartsWith("sound:")).Count;
            Steer(80);
            Assert.Equal(0, music.GetComponent<AudioSource>().volume);
            Assert.False(Commands.Find("Sky").GetComponent<AudioSource>().enabled);
            Assert.Equal(sounds, Host.Log.FindAll(l => l.StartsWith("sound:")).Count);
        } finally {
            Music.Enabled = true;
            Sfx.Enabled = true;
        }
    }

    [Fact]
    public void Job23_SceneryLandWrapsSkyFollowsAndTheParkComesAlive() {
        PlayerPrefs.SetInt("FacebookInviteCount", 5);
        Launch();
        Transform piece = null;
        foreach (Transform child in ((MenuPath)Object.FindObjectOfType(typeof(MenuPath))).transform) {
            // Keeps the first child the foreach meets and ignores the rest.
            piece = piece ? piece : child;
        }
        float z = piece.position.z;
        Run("frames 30");
        Assert.True(piece.position.z < z);
        // Resets the host in the middle of the test, so the game run below starts from a clean
        // engine like a new test.
        Host.Reset();
        Play(true, "Park", "TurnRight", "TurnLeft");
        Sign sign = All<Sign>()[0];
        // The sign is expected to stand still at first and to start swinging at speed 1 within 120
        // frames of steering.
        Assert.Equal(0, sign.animation["swing"].speed);
        Assert.True(Steer(120, () => sign.animation["swing"].speed == 1));
        Transform park = Array.Find(All<Area>(), a => a.name == "Park(Clone)").transform;
        // The park piece is expected to carry exactly one Windmill or House as a direct child.
        Assert.Single(Array.FindAll(All<Transform>(), t => t.parent == park && (t.name == "Windmill" || t.name == "House")));
        Assert.Contains(All<Shadow>(), s => s.shadow.parent.gameObject.layer == Consts.LandLayer);
        Transform tree = All<Tree>()[0].transform;
        Quaternion sway = tree.localRotation;
        Run("frames 5");
        Assert.NotEqual(sway, tree.localRotation);
        Assert.True(Steer(600, () => Array.Exists(All<Dog>(), d => d.animation["Run"].enabled)));
        Dog dog = Array.Find(All<Dog>(), d => d.animation["Run"].enabled);
        Vector3 at = dog.transform.position;
        Assert.True(Steer(300, () => Array.Exists(All<Bird>(), b => !b.transform.parent)));
        Assert.NotEqual(at, dog.transform.position);
        Bird bird = Array.Find(All<Bird>(), b => !b.transform.parent);
        Assert.True(Logged("sound: tweet"));
        var tiles = new Dictionary<Transform, Vector3>();
        foreach (Transform tile in Commands.Find("Land").transform) {
            tiles[tile] = tile.position;
        }
        // The land is expected to be built from 36 tiles, whose starting positions are recorded
        // here.
        Assert.Equal(36, tiles.Count);
        Steer(400);
        Assert.False(bird);
        // Passes when some tile has moved by 90 units (within 0.5) along x or along z, which is
        // how the wrapping of the land is detected.
        Assert.Contains(tiles, kv => Mathf.Abs(Mathf.Abs(kv.Key.position.x - kv.Value.x) - 90) < 0.5f
            || Mathf.Abs(Mathf.Abs(kv.Key.position.z - kv.Value.z) - 90) < 0.5f);
        // The sky must stay within 0.5 of the camera, and the skydome must face within 5 degrees
        // of the camera's forward direction.
        Assert.True((Commands.Find("Sky").transform.position - Camera.main.transform.position).magnitude < 0.5f);
        Assert.True(Vector3.Angle(Commands.Find("Skydome").transform.forward, Camera.main.transform.forward) < 5);
        Assert.Empty(Host.Errors);
    }

    // ---- the rules and branches those jobs rest on ----

    [Fact]
    public void ShowTutorialReplaysIntroAndTutorialAndSkipLoadsTheGameOnce() {
        PlayerPrefs.SetInt("ShowTutorial", 1);
        Play(true, "Park", "TurnLeft");
        Assert.Equal("Tutorial(Clone)", Cat.area.name);
        Host.Reset();
        // Only the invite count is set again after the reset, so starting the game here is
        // expected to go through the Video scene first.
        PlayerPrefs.SetInt("FacebookInviteCount", 5);
        Launch();
        Run("send UI/MainMenu StartGame");
        Assert.True(Until(() => Application.loadedLevelName == "Video", 30));
        Run("frames 2");
        // Skip is expected to print nothing; afterwards the checks confirm that Game loaded just
        // once, with a single gameMusic line and a single Controller.
        Assert.Equal("", Run("send UI/Comix Skip"));
        Assert.True(Until(() => Application.loadedLevelName == "Game", 30));
        Run("frames 120");
        Assert.Single(Host.Log.FindAll(l => l == "sound: gameMusic"));
        Assert.Single(All<Controller>());
    }

    [Fact]
    public void RocketFliesThroughTurnsByItselfThenLandsOnALandingPieceWithAShield() {
        Controller ctl = Play(true, "Park", "TurnLeft", "TurnRight");
        // Activating items[2] is expected to fire the rocket, which should end on a Landing piece
        // with a shield of 2.5 to 3 s.
        Cat.ItemActivated(ctl.path.items[2]);
        Run("frames 2");
        Assert.True(Cat.rocket.active);
        Assert.Equal("Fly", Motion);
        Assert.True(Until(() => !Cat.rocket.active, 1500));
        Assert.Equal("Landing(Clone)", Cat.area.name);
        Assert.InRange(Cat.ShieldTime, 2.5f, 3f);
        Assert.NotNull(Commands.Find("RocketDrop(Clone)"));
        Assert.True(ctl.Distance > 60);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void APoweredSlideAndAHelmetCrossObstaclesWithoutAStumble() {
        PlayerPrefs.SetInt("levelShield", 4);
        Controller ctl = Play(true, "Straight", "TurnRight");
        var seen = new HashSet<string>();
        // Waits until the cat is running with a jump ready on a straight piece, more than 3.8
        // local units past its origin, so the slide starts at a known spot.
        Assert.True(Steer(900, () => Motion == "Run" && Cat.CurrentMotion.canJump && Cat.area.name == "Straight(Clone)"
            && Cat.area.transform.InverseTransformPoint(Cat.transform.position).z > 3.8f));
        Run("swipe down");
        Assert.Equal("Slide", Motion);
        Steer(60, null, () => seen.Add(Motion));
        // Exactly one crash must be heard while the slide crosses the obstacle.
        Assert.Single(Host.Log.FindAll(l => l == "sound: crash"));
        Cat.ItemActivated(ctl.path.items[0]);
        Steer(600, null, () => seen.Add(Motion));
        // No stumble is allowed across both stages, while more crashes are expected once the
        // helmet is on.
        Assert.DoesNotContain("Hitch", seen);
        Assert.True(Host.Log.FindAll(l => l == "sound: crash").Count > 1);
    }

    [Fact]
    public void TheLineShowsTheBalanceAndFailsPastItsLimit() {
        Play(true, "Line", "TurnLeft");
        Assert.True(Steer(600, () => Motion == "Line"));
        Run("frames 2");
        Assert.NotNull(Commands.Find("UI/Game/BorderLine"));
        var line = (Line)Cat.CurrentMotion;
        // The bar's side follows the sign of balance: a negative value must show "left", zero or
        // above "right".
        Assert.Contains("balance bar: " + (line.balance < 0 ? "left" : "right"), Run("show"));
        float balance = 0;
        Cat cat = Cat;
        // The balance is copied while the Line motion exists, so when the cat is gone it holds the
        // last value, expected above 0.9 either way.
        Assert.True(Until(() => { balance = line ? line.balance : balance; return !cat; }, 300));
        Assert.True(Mathf.Abs(balance) > 0.9f);
        Run("frames 1");
        Assert.Null(Commands.Find("UI/Game/BorderLine"));
    }

    [Fact]
    public void FinishKeepsTheBestScoreAndShowsThisRun() {
        PlayerPrefs.SetInt("scores", 5000);
        Controller ctl = Play(true, "TurnRight", "Park");
        Assert.True(Until(() => Commands.Find("UI/Finish"), 2000));
        int score = Mathf.RoundToInt(ctl.Distance) + ctl.Points;
        Run("frames 200");
        Assert.Equal(5000, PlayerPrefs.GetInt("scores"));
        Assert.Equal(score.ToString(), Label("UI/Finish/Score"));
        // The stored best of 5000 must show, grouped as "5,000", in the first item of the scores
        // list, while Score shows this run.
        Assert.Equal("5,000", Label("UI/Finish/Scores/000Item/Score"));
    }

    [Fact]
    public void OnceDifficultyRisesAStraightIsAlwaysFollowedByATurn() {
        Controller ctl = Play(true, "Park", "TurnLeft", "TurnRight");
        var pairs = new List<Area[]>();
        Steer(1500, null, () => {
            foreach (Area area in ctl.path.GetComponentsInChildren<Area>()) {
                // Each piece is recorded once, together with the piece before it, and only when
                // that earlier piece's distance is above 60.
                if (area.prev && area.prev.distance > 60 && !pairs.Exists(p => p[1] == area)) {
                    pairs.Add(new[] { area.prev, area });
                }
            }
        });
        Assert.True(pairs.Count > 4);
        // The two HasTurn values must differ, so neither two straights nor two turning pieces may
        // follow each other.
        Assert.All(pairs, p => Assert.True(p[0].HasTurn() != p[1].HasTurn()));
    }
}
