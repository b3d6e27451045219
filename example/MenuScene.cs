// The Menu scene, built in code from the game's own components as the scene and its prefabs set them.
using UnityEngine;

/// <summary>
/// Main camera, App (store items, coin packs, achievements, other games, cats), UI with all its
/// panels (HudPanels adds the game's four), TapJoyHandler, the menu background, its birdsong and
/// the menu path.
/// App, UI and TapJoyHandler outlive the scene; when the Menu is loaded again the new App and UI
/// give way to the first ones, as in the game.
/// </summary>
public static class MenuScene {

    /// <summary>
    /// Builds the scene's root objects in this order: camera, App, UI, TapJoyHandler, SceneMain,
    /// the birdsong and the menu path. None of them has a parent.
    /// </summary>
    public static void Build() {
        var cam = Make.Add<Camera>("Main Camera", null);
        // Camera.main finds the camera by this tag.
        cam.gameObject.tag = "MainCamera";
        cam.transform.position = new Vector3(0, 1, -3);

        BuildApp();
        BuildUI();
        Make.Node("TapJoyHandler", null).AddComponent<TapJoyHandler>();

        var main = Make.Add<UISceneMain>("SceneMain", null);
        main.music = Make.Clip("menuMusic");
        // Holder is an empty child of SceneMain, kept in its holder field.
        main.holder = Make.Node("Holder", main.transform).transform;

        var birds = Make.Add<AudioSource>("Ambience", null);
        birds.clip = Make.Clip("birds");
        // Looping keeps the birdsong going for as long as its source plays.
        birds.loop = true;
        birds.gameObject.AddComponent<Sfx>();

        var path = Make.Add<MenuPath>("MenuPath", null);
        // The path piece is a model prefab drawn with a blank material named road.
        path.source = Make.Prefab(Make.Model("PathPiece", "road"));
        path.length = 1;
    }

    // ---- App ----

    static void BuildApp() {
        var app = Make.Add<App>("App", null);
        app.storeItems = new[] {
            Item<Shield>("Shield", "Nothing stops you while it lasts", 5, 2, " sec"),
            Item<Magnet>("Magnet", "Pulls the fish to you", 5, 2, " sec"),
            Item<SuperPower>("SuperPower", "A rocket flight over the track", 4, 2, " sec"),
            Item<Life>("Life", "More lives at the start of a game", 1, 1, " lives"),
        };
        // The indexes follow the array above: 0 is Shield, 2 is SuperPower and 3 is Life, so
        // Magnet at 1 gets no clip. Shield and Life take arrays of clips, SuperPower a single
        // clip.
        app.storeItems[0].GetComponent<Shield>().effect = new[] { Make.Clip("shieldOn") };
        app.storeItems[2].GetComponent<SuperPower>().effect = Make.Clip("rocketOn");
        app.storeItems[3].GetComponent<Life>().effect = new[] { Make.Clip("lifeOn") };

        // FreeCoins has price 0 and count 0 with its own uid, unlike the three paid packs.
        app.inappItems = new[] {
            Pack("Coins1000", "1,000 coins", 0.99f, 1000, "com.example.runner.coins1000"),
            Pack("Coins5000", "5,000 coins", 2.99f, 5000, "com.example.runner.coins5000"),
            Pack("Coins15000", "15,000 coins", 6.99f, 15000, "com.example.runner.coins15000"),
            Pack("FreeCoins", "Free coins", 0, 0, "freecoins"),
        };

        // Each chain is built from its top step down, so every next achievement already exists
        // when it is passed in: Run500 leads to Run1000, Run1000 to Run2000, and Fish50 to
        // Fish150. Achievements with no next get an empty nexts array from params, not null.
        var run2000 = Achievement("Run2000", "2 km", "Marathon", "Run 2,000 m in one game", 2000, 500);
        var run1000 = Achievement("Run1000", "1 km", "Runner", "Run 1,000 m in one game", 1000, 250, run2000);
        var run500 = Achievement("Run500", "500 m", "Jogger", "Run 500 m in one game", 500, 100, run1000);
        var fish150 = Achievement("Fish150", "150 fish", "Fisher", "Catch 150 fish", 150, 300);
        var fish50 = Achievement("Fish50", "50 fish", "Fish lover", "Catch 50 fish", 50, 100, fish150);
        var golden = Achievement("GoldenFish", "Gold", "Lucky cat", "Catch a golden fish", 1, 50);
        // The fish achievements watch the bonus named fish and the golden one watches goldfish.
        // The run achievements get a DistanceChecker instead.
        fish150.gameObject.AddComponent<BonusChecker>().bonusName = "fish";
        fish50.gameObject.AddComponent<BonusChecker>().bonusName = "fish";
        golden.gameObject.AddComponent<BonusChecker>().bonusName = "goldfish";
        foreach (var run in new[] { run500, run1000, run2000 }) {
            run.gameObject.AddComponent<DistanceChecker>();
        }
        // Six achievements in all: each chain from its lowest step, with the golden fish last.
        app.achivements = new[] { run500, run1000, run2000, fish50, fish150, golden };

        app.gameItems = new[] {
            Game("SkyRush", "Sky Rush", "Fly through the clouds", "com.example.skyrush"),
            Game("MoreGames", "More games", "Our games for every phone", "0"),
        };

        app.cats = new[] {
            Cat("Cat", "Tom", "The cat who started it all", 0, "cat"),
            Cat("Ginger", "Ginger", "A quick ginger cat", 3000, "ginger"),
        };
        // The original cat is the first one, Tom, at price 0.
        app.originalCat = app.cats[0];
    }

    /// <summary>A store item: the ItemInfo prefab that also carries the item's effect in a game.</summary>
    static ItemInfo Item<T>(string name, string info, int start, int delta, string unit) where T : MonoBehaviour {
        // Each store item is a root ItemInfo prefab, and its name drives its lower-case image,
        // icon and material names, so SuperPower gives superpower. The icon is a separate model
        // prefab with ItemAnimation. T, the item's effect, goes on the ItemInfo's own object.
        var item = Make.Add<ItemInfo>(name, null);
        item.itemName = name;
        item.info = info;
        // Five price steps, the first of them free.
        item.prices = new[] { 0, 500, 1500, 3000, 6000 };
        item.start = start;
        item.delta = delta;
        item.unit = unit;
        item.imageName = name.ToLower();
        item.iconName = name.ToLower();
        item.icon = Make.Prefab(Make.Model(name + "Icon", name.ToLower()));
        item.icon.AddComponent<ItemAnimation>();
        item.gameObject.AddComponent<T>();
        return Make.Prefab(item);
    }

    static InappItem Pack(string name, string title, float price, int count, string uid) {
        // The model is marked as an asset before InappItem is added. Make.Prefab returns the same
        // object, so the component lands on the prefab. The title serves as both the item name and
        // its info.
        var pack = Make.Prefab(Make.Model(name, "coins")).AddComponent<InappItem>();
        pack.itemName = title;
        pack.price = price;
        pack.count = count;
        pack.info = title;
        pack.uid = uid;
        return pack;
    }

    static Achivement Achievement(string name, string shortTitle, string title, string target, int count, int moneys, params Achivement[] nexts) {
        // The uid is the lower-cased name, so Run500 gives run500. The target text doubles as the
        // description, and the image is a blank 64 by 64 texture named achievement plus the name.
        var achievement = Make.Prefab(Make.Node(name, null)).AddComponent<Achivement>();
        achievement.uid = name.ToLower();
        achievement.shortTitle = shortTitle;
        achievement.title = title;
        achievement.target = target;
        achievement.description = target;
        achievement.image = Make.Tex("achievement" + name);
        achievement.count = count;
        achievement.moneys = moneys;
        achievement.nexts = nexts;
        return achievement;
    }

    static GameItem Game(string name, string title, string description, string androidID) {
        var game = Make.Prefab(Make.Node(name, null)).AddComponent<GameItem>();
        game.title = title;
        game.description = description;
        // The icon is a blank texture named after the entry plus Icon, so SkyRush gives
        // SkyRushIcon.
        game.icon = Make.Tex(name + "Icon");
        game.androidID = androidID;
        return game;
    }

    /// <summary>A cat for sale; its Cat prefab for the game comes from GameScene.</summary>
    static CatItem Cat(string name, string title, string description, int price, string uid) {
        var cat = Make.Prefab(Make.Node(name, null)).AddComponent<CatItem>();
        // The first cat's fur material is catFur, and the others use their name plus Fur, so
        // Ginger gives GingerFur. The meow clip is named the same way, as meowGinger.
        cat.icon = Make.Prefab(Make.Model(name + "Icon", name == "Cat" ? "catFur" : name + "Fur")).transform;
        cat.title = title;
        cat.description = description;
        cat.price = price;
        cat.clip = Make.Clip("meow" + name);
        cat.uid = uid;
        return cat;
    }

    // ---- UI ----

    static void BuildUI() {
        // UI is a root at the origin. The black curtain is its child but not one of the panels, so
        // the hiding loop below leaves it active.
        var ui = Make.Add<UI>("UI", null);
        var root = ui.transform;
        ui.curtain = Make.Sprite(root, "Curtain", "curtain");
        ui.curtain.color = Color.black;

        // The panels become children of UI in this order. Store must exist before
        // HudPanels.Finish, which looks it up under root, and Game must be built before Pause,
        // which links to it.
        var menu = Make.Add<UIMenu>("MainMenu", root);
        var store = Make.Add<UIStore>("Store", root);
        var inapp = Make.Add<UIInappStore>("InappStore", root);
        var options = Make.Add<UIOptions>("Options", root);
        var scores = Make.Add<UIScores>("Scores", root);
        var achievements = Make.Add<UIAchievements>("Achievements", root);
        var games = Make.Add<UIGames>("Games", root);
        var info = Make.Add<UIInfo>("Info", root);
        var rate = Make.Add<UIRate>("Rate", root);
        var connection = Make.Add<UIFacebookConnection>("FacebookConnection", root);
        var message = Make.Add<UIMessage>("Message", root);
        var quest = Make.Add<UIQuestion>("Question", root);
        UIGameController game = HudPanels.Game(root);
        UIPause pause = HudPanels.Pause(root);
        UIFinishController finish = HudPanels.Finish(root);
        UIComix comix = HudPanels.Comix(root);

        // The main menu is also the panel UI starts on.
        ui.initialPanel = ui.mainMenu = menu.gameObject;
        ui.rate = rate;
        ui.facebookConnection = connection;
        ui.quest = quest;
        ui.message = message;
        ui.game = game.gameObject;
        ui.finish = finish;

        // The wiring runs after all the panels exist, because each call links panels to one
        // another.
        Menu(menu, comix, scores, store, inapp, options, info, games);
        Store(store, inapp);
        InappStore(inapp);
        Options(options, menu, comix);
        Scores(scores, achievements);
        Achievements(achievements, scores);

        // More games and Info both point at the main menu through their target field.
        games.target = menu.gameObject;
        Title(games, "More games");
        games.table = Make.Add<UIGrid>("Table", games.transform);
        games.itemSource = GameEntry();
        Make.Button(games.transform, "Back", "Back");

        info.target = menu.gameObject;
        Title(info, "Run, jump and slide to get away from the crow.");
        Link(info, "Site", "Our site", "http://www.example.com");
        Link(info, "Page", "Facebook page", "https://www.facebook.com/");
        Make.Button(info.transform, "Back", "Back");

        rate.main = menu;
        Title(rate, "Do you like the game? Please rate it!");
        Make.Button(rate.transform, "RateNow", "Rate now");
        Make.Button(rate.transform, "AskMeLater", "Ask me later");
        Make.Button(rate.transform, "NoThanks", "No, thanks");

        connection.main = menu;
        Title(connection, "Connect to Facebook to play with your friends");
        Make.Button(connection.transform, "Connect", "Connect");
        Make.Button(connection.transform, "NoThanks", "No, thanks");

        // Message and Question start with empty Title and Text labels that their scripts fill,
        // with OK or Yes and No buttons.
        message.title = Make.Label(message.transform, "Title", "");
        message.text = Make.Label(message.transform, "Text", "");
        Make.Button(message.transform, "Ok", "OK");

        quest.title = Make.Label(quest.transform, "Title", "");
        quest.text = Make.Label(quest.transform, "Text", "");
        Make.Button(quest.transform, "Yes", "Yes");
        Make.Button(quest.transform, "No", "No");

        // Sixteen panels: the twelve menu panels, then the four from HudPanels.
        ui.panels = new[] {
            menu.gameObject, store.gameObject, inapp.gameObject, options.gameObject, scores.gameObject,
            achievements.gameObject, games.gameObject, info.gameObject, rate.gameObject, connection.gameObject,
            message.gameObject, quest.gameObject, game.gameObject, pause.gameObject, finish.gameObject, comix.gameObject,
        };
        // Saved with every panel hidden: UI shows the first one.
        foreach (GameObject panel in ui.panels) {
            // SetActiveRecursively switches off the panel and every object under it.
            panel.SetActiveRecursively(false);
        }
    }

    static void Title(Component panel, string text) {
        // Labels made here sit at the panel's origin on Make's default layer 0, unlike the
        // GUI-layer objects in HudPanels.
        Make.Label(panel.transform, "Title", text);
    }

    static UILabel Moneys(Component panel) {
        // The label starts empty, and the caller stores it in the panel's money field.
        return Make.Label(panel.transform, "Moneys", "");
    }

    static void Link(Component panel, string name, string caption, string url) {
        // The same URL serves both Android and iOS.
        var link = Make.Button(panel.transform, name, caption).gameObject.AddComponent<UrlButton>();
        link.urlAndroid = url;
        link.urlIos = url;
    }

    static void Menu(UIMenu menu, UIComix comix, UIScores scores, UIStore store, UIInappStore inapp, UIOptions options, UIInfo info, UIGames games) {
        var t = menu.transform;
        // For the comic only the panel's object is stored, while scores and the two stores are
        // kept as components.
        menu.comix = comix.gameObject;
        menu.scores = scores;
        menu.store = store;
        menu.inappStore = inapp;
        Title(menu, "Cat run");
        menu.moneys = Moneys(menu);
        Make.Button(t, "Play", "Play");
        Make.Button(t, "Shop", "Shop");
        Make.Button(t, "GetMoreCoins", "Get coins");
        Make.Button(t, "Scores", "Scores");
        menu.social = Make.Button(t, "Social", "Friends");
        menu.facebook = Make.Button(t, "Facebook", "Connect");
        menu.like = Make.Button(t, "Like", "Like +300");
        Make.Button(t, "Leaderboard", "Leaderboard");
        // PanelButton's target opens Options; Info and More games follow the same pattern.
        Make.Button(t, "Options", "Options").gameObject.AddComponent<PanelButton>().target = options.gameObject;
        Make.Button(t, "Info", "Info").gameObject.AddComponent<PanelButton>().target = info.gameObject;
        Make.Button(t, "Games", "More games").gameObject.AddComponent<PanelButton>().target = games.gameObject;
    }

    static void Store(UIStore store, UIInappStore inapp) {
        store.inappStore = inapp;
        Title(store, "Store");
        store.moneysText = Moneys(store);
        store.grid = Make.Add<UIGrid>("Grid", store.transform);
        // One item per line gives a single column.
        store.grid.maxPerLine = 1;
        // The camera that draws the items' spinning models (layer 31) inside the list's frame.
        var viewport = Make.Add<Camera>("Viewport", store.transform).gameObject.AddComponent<UIViewport>();
        viewport.topLeft = Make.Node("TopLeft", store.transform).transform;
        // The corners are set by world position. Store sits under UI at the origin with unit
        // scale, so these equal local positions and frame an area 2 wide and 2 high.
        viewport.topLeft.position = new Vector3(-1, 2, 0);
        viewport.bottomRight = Make.Node("BottomRight", store.transform).transform;
        viewport.bottomRight.position = new Vector3(1, 0, 0);
        Make.Button(store.transform, "GetMoreCoins", "Get coins");
        Make.Button(store.transform, "Back", "Back");

        // The store item prefab is a root object, not a child of the Store panel.
        var item = Make.Add<UIStoreItem>("StoreItem", null);
        var t = item.transform;
        item.title = Make.Label(t, "Title", "");
        item.info = Make.Label(t, "Info", "");
        item.timeLabelCurrent = Make.Label(t, "Time", "");
        item.timeLabel = Make.Label(t, "TimeNext", "");
        item.price = Make.Label(t, "Price", "");
        item.coins = Make.Sprite(t, "Coins", "coins");
        item.holder = Make.Node("Holder", t).transform;
        item.stars = new UISprite[5];
        // Five stars, each starting with the Consts.StarOff sprite.
        for (int i = 0; i < item.stars.Length; i++) {
            item.stars[i] = Make.Sprite(t, "Star" + i, Consts.StarOff);
        }
        item.buy = Make.Button(t, "Buy", "Buy");
        item.buyClip = Make.Clip("buy");
        store.storeItemSource = Make.Prefab(item);

        var cat = Make.Add<UIStoreItemCat>("CatItem", null);
        t = cat.transform;
        cat.title = Make.Label(t, "Title", "");
        cat.description = Make.Label(t, "Description", "");
        cat.price = Make.Label(t, "Price", "");
        cat.coins = Make.Sprite(t, "Coins", "coins");
        cat.holder = Make.Node("Holder", t).transform;
        cat.button = Make.Button(t, "Button", "");
        // Make.Button puts the caption label on the button object itself, so GetComponent finds
        // the title there. The same holds for ads.buttonTitle below.
        cat.buttonTitle = cat.button.GetComponent<UILabel>();
        cat.halo = Make.Sprite(t, "Halo", "halo").gameObject;
        cat.buyClip = Make.Clip("buy");
        store.catItemSource = Make.Prefab(cat);

        var ads = Make.Add<UIRemoveAds>("RemoveAds", null);
        t = ads.transform;
        ads.buyText = Make.Label(t, "BuyText", "Remove ads");
        ads.sellText = Make.Label(t, "SellText", "Enable ads");
        ads.price = Make.Label(t, "Price", "");
        ads.buy = Make.Button(t, "Buy", "");
        ads.buttonTitle = ads.buy.GetComponent<UILabel>();
        ads.buyClip = Make.Clip("buy");
        store.removeAdsSource = Make.Prefab(ads);
    }

    static void InappStore(UIInappStore inapp) {
        Title(inapp, "Get coins");
        inapp.moneysText = Moneys(inapp);
        inapp.grid = Make.Add<UIGrid>("Grid", inapp.transform);
        Make.Button(inapp.transform, "Back", "Back");

        var item = Make.Add<UIInappItem>("InappItem", null);
        item.holder = Make.Node("Holder", item.transform).transform;
        item.title = Make.Label(item.transform, "Title", "");
        item.price = Make.Label(item.transform, "Price", "");
        inapp.inappItemSource = Make.Prefab(item);
    }

    static void Options(UIOptions options, UIMenu menu, UIComix comix) {
        var t = options.transform;
        options.target = menu.gameObject;
        options.comix = comix.gameObject;
        Title(options, "Options");
        options.music = Make.Add<UICheckbox>("Music", t);
        // The checkbox caption is a UILabel on the checkbox object itself, and the same is done
        // for Effects.
        options.music.gameObject.AddComponent<UILabel>().text = "Music";
        options.effects = Make.Add<UICheckbox>("Effects", t);
        options.effects.gameObject.AddComponent<UILabel>().text = "Sound effects";
        Make.Button(t, "ShowTutorial", "Show tutorial");
        Make.Button(t, "RestorePurchase", "Restore purchases");
        options.facebookLogout = Make.Button(t, "FacebookLogout", "Log out of Facebook");
        Make.Button(t, "Back", "Back");
    }

    static void Scores(UIScores scores, UIAchievements achievements) {
        scores.achievements = achievements;
        Title(scores, "Scores");
        scores.grid = Make.Add<UIGrid>("Grid", scores.transform);
        scores.grid.maxPerLine = 1;
        Make.Button(scores.transform, "Achievements", "Achievements");
        Make.Button(scores.transform, "Invite", "Invite friends");
        Make.Button(scores.transform, "Back", "Back");
        // This row prefab is separate from the ScoreItem in HudPanels. Its parts stay at the
        // origin on layer 0, and its avatar material comes through Make.Texture.
        scores.scoreItemSource = ScoreRow();
    }

    static UIScoreItem ScoreRow() {
        var row = Make.Add<UIScoreItem>("ScoreItem", null);
        row.position = Make.Label(row.transform, "Position", "");
        row.avatar = Make.Texture(row.transform, "Avatar", "avatar");
        row.name = Make.Label(row.transform, "Name", "");
        row.score = Make.Label(row.transform, "Score", "");
        return Make.Prefab(row);
    }

    static void Achievements(UIAchievements achievements, UIScores scores) {
        achievements.scores = scores;
        Title(achievements, "Achievements");
        achievements.grid = Make.Add<UIGrid>("Grid", achievements.transform);
        achievements.grid.maxPerLine = 1;
        Make.Button(achievements.transform, "Scores", "Scores");
        Make.Button(achievements.transform, "Invite", "Invite friends");
        Make.Button(achievements.transform, "Back", "Back");

        var row = Make.Add<UIAchievementInfo>("AchievementInfo", null);
        var t = row.transform;
        row.title = Make.Label(t, "Title", "");
        row.description = Make.Label(t, "Description", "");
        row.image = Make.Texture(t, "Image", "achievement");
        row.grid = Make.Add<UITable>("Friends", t);
        row.award = Make.Sprite(t, "Award", "award");
        row.award.gameObject.AddComponent<UILabel>().text = "Earned";
        // The avatar prefab is a root of its own, and its texture gets the blank avatar material
        // after it is marked.
        row.avatarSource = Make.Prefab(Make.Add<UIAvatar>("Avatar", null));
        row.avatarSource.GetComponent<UITexture>().material = Make.Mat("avatar");
        achievements.itemSource = Make.Prefab(row);
    }

    /// <summary>
    /// Builds the prefab for each entry in the More games list, stored in games.itemSource.
    /// </summary>
    static UIGameItem GameEntry() {
        var entry = Make.Add<UIGameItem>("GameItem", null);
        entry.title = Make.Label(entry.transform, "Title", "");
        entry.description = Make.Label(entry.transform, "Description", "");
        entry.icon = Make.Texture(entry.transform, "Icon", "gameIcon");
        return Make.Prefab(entry);
    }
}
