// The Game scene, built in code from the game's own components as the scene and its prefabs set them.
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

/// <summary>
/// Main camera, Controller, Path with its track pieces, Land, Sky and Skydome; the cat, crow,
/// bonus and piece prefabs are built once and kept as assets until the engine is reset; the
/// items are App's store items.
/// A track piece faces +z from its origin; its ground (layer 8) has its top at y 0.
/// </summary>
public static class GameScene {

    /// <summary>A scene choice: when set, Path.predefined holds only the pieces of these names
    /// (at least one turn and one straight), else the pieces come from Resources "Path".</summary>
    public static string[] Pieces;

    /// <summary>
    /// Cat prefabs cached by name across builds. A cached prefab that the engine has destroyed
    /// tests false and is rebuilt by CatPrefab.
    /// </summary>
    static readonly Dictionary<string, Cat> cats = new Dictionary<string, Cat>();
    /// <summary>
    /// Track pieces by name, filled by Piece and read by Build and Prefabs. Prefabs clears it
    /// first, so a rebuild replaces every entry.
    /// </summary>
    static readonly Dictionary<string, Area> pieces = new Dictionary<string, Area>();
    /// <summary>
    /// Also serves as the built-once mark: Build calls Prefabs only while crow is null, and Unity's
    /// equality also treats a destroyed crow as null.
    /// </summary>
    static Crow crow;
    static GameObject[] bonuses, rareBonuses;
    static ItemActivator activator;
    static Transform tile;
    static GameObject house, puff;
    /// <summary>
    /// The motion prefabs given to every cat built after them. CatPrefab rebuilds them when the
    /// array is null or its first entry, Run, is gone.
    /// </summary>
    static MotionBase[] motions;

    /// <summary>
    /// Sets the layer matrix on every call and builds prefabs only once. It then fills missing cat
    /// items and creates the scene objects. App.instance.storeItems must have at least four
    /// entries, since entry 3 becomes the life item.
    /// </summary>
    public static void Build() {
        Layers();
        if (crow == null) {
            Prefabs();
        }
        if (App.instance && App.instance.cats != null) {
            foreach (CatItem item in App.instance.cats) {
                // Only empty items are filled, each with the prefab for its own name. An item
                // named "Cat" gets the one Prefabs already cached.
                if (item && !item.cat) {
                    item.cat = CatPrefab(item.name);
                }
            }
        }

        var cam = new GameObject("Main Camera");
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>().fieldOfView = 60;
        cam.transform.position = new Vector3(0, 1.6f, -1.5f);

        var world = new GameObject("World");
        world.AddComponent<World>();
        world.AddComponent<PrefabCreator>().prefab = tile.gameObject;

        // Just short of the first piece, so the cat enters its trigger once the HUD has started.
        var respawn = new GameObject("Respawn").transform;
        respawn.position = new Vector3(0, 0, -1);

        var path = new GameObject("Path").AddComponent<Path>();
        // The three fixed pieces are read by key, and a missing key throws KeyNotFoundException.
        path.tutorialArea = pieces["Tutorial"];
        path.startArea = pieces["Start"];
        path.landingArea = pieces["Landing"];
        path.bonuses = bonuses;
        path.rareBonuses = rareBonuses;
        path.activator = activator;
        path.items = App.instance.storeItems;
        // Every chosen name must be a key of pieces, for example "Straight", "TurnLeft" or "Line",
        // or the indexer throws. When Pieces is null, predefined is left untouched.
        if (Pieces != null) {
            var chosen = new List<Area>();
            foreach (string name in Pieces) {
                chosen.Add(pieces[name]);
            }
            path.predefined = chosen.ToArray();
        }

        var controller = new GameObject("Controller").AddComponent<Controller>();
        controller.crowSource = crow;
        controller.respawn = respawn;
        controller.path = path;
        controller.cameraTransform = cam.transform;
        controller.music = Make.Clip("gameMusic", 60);
        controller.failMusic = Make.Clip("failMusic", 20);
        controller.finishClip = Make.Clip("finish");
        controller.lifeItem = App.instance.storeItems[3];
        controller.lifeEffect = puff;

        var land = new GameObject("Land").AddComponent<Land>();
        land.materials = new[] { Make.Mat("grass"), Make.Mat("field"), Make.Mat("meadow") };
        land.primitive = tile;
        land.houses = new[] { house.transform };

        var sky = new GameObject("Sky");
        sky.AddComponent<Sky>();
        var wind = sky.AddComponent<AudioSource>();
        wind.clip = Make.Clip("wind", 10);
        wind.loop = true;
        sky.AddComponent<Sfx>(); // the ambient sound follows the effects switch
        var clouds = Make.Node("Clouds", sky.transform, new Vector3(0, 30, 0));
        Look(clouds, "clouds");
        clouds.AddComponent<TextureSlider>().speed = new Vector2(0.01f, 0);

        var dome = new GameObject("Skydome");
        dome.AddComponent<Camera>();
        dome.AddComponent<Skydome>();
    }

    /// <summary>The cat's area and the turn ahead, its motion and position, distance, points and lives.</summary>
    public static string Describe() {
        // Without a Controller in the scene only "no game running" is returned.
        var controller = (Controller)Object.FindObjectOfType(typeof(Controller));
        if (!controller) {
            return "no game running";
        }
        var text = new StringBuilder();
        Cat cat = controller.cat;
        // A cat on an area gives two lines; a cat without one gives "cat starting"; no cat gives
        // "cat down".
        if (cat && cat.area) {
            text.AppendLine(string.Format(CultureInfo.InvariantCulture, "cat on {0}, turn ahead: {1}", Plain(cat.area.name), TurnAhead(cat.area)));
            Vector3 p = cat.transform.position;
            text.AppendLine(string.Format(CultureInfo.InvariantCulture, "motion {0} at ({1:0.0}, {2:0.0}, {3:0.0})",
                cat.CurrentMotion ? Plain(cat.CurrentMotion.name) : "none", p.x, p.y, p.z));
        } else {
            text.AppendLine(cat ? "cat starting" : "cat down");
        }
        var hud = (UIGameController)Object.FindObjectOfType(typeof(UIGameController));
        // Without a HUD the array is empty and no bar lines are written. An active bar reports its
        // x scale with no decimals.
        foreach (UISprite bar in hud ? new[] { hud.balanceLeft, hud.balanceRight } : new UISprite[0]) {
            if (bar.gameObject.active) {
                text.AppendLine(string.Format(CultureInfo.InvariantCulture, "balance bar: {0}, {1:0} wide",
                    bar == hud.balanceLeft ? "left" : "right", bar.transform.localScale.x));
            }
        }
        // The invariant culture keeps number formatting the same on every locale. This last line
        // has no trailing newline.
        text.Append(string.Format(CultureInfo.InvariantCulture, "distance {0:0} m, points {1}, lives {2}", controller.Distance, controller.Points, controller.lifeCount));
        return text.ToString();
    }

    static string TurnAhead(Area area) {
        // Checks the cat's own piece first, then follows the first next link, for at most 8
        // pieces. A straight piece followed by a left turn gives "left on TurnLeft". It stops with
        // "none yet" when a piece has no next entry, that entry is null, or it has no Area.
        for (int i = 0; area && i < 8; i++) {
            if (area.HasTurn()) {
                bool left = area.GetTurn(-1), right = area.GetTurn(1);
                string side = left && right ? "left or right" : left ? "left" : "right";
                return i == 0 ? side + " here" : side + " on " + Plain(area.name);
            }
            area = area.next.Length > 0 && area.next[0] ? area.next[0].GetComponent<Area>() : null;
        }
        return "none yet";
    }

    static string Plain(string name) {
        // Strips every "(Clone)" that instantiation adds to names, so "TurnLeft(Clone)" reads
        // "TurnLeft".
        return name.Replace("(Clone)", "");
    }

    /// <summary>The cat prefab of that name (built once), for the menu's cat items.</summary>
    public static Cat CatPrefab(string name) {
        Cat cat;
        // A name missing from the cache, or one whose prefab was destroyed, is built anew. Motions
        // are refreshed first because MakeCat hands the current array to the cat.
        if (!cats.TryGetValue(name, out cat) || !cat) {
            if (motions == null || !motions[0]) {
                motions = MotionPrefabs();
            }
            cat = MakeCat(name);
            cats[name] = cat;
        }
        return cat;
    }

    // ---- project settings: which layers meet (the magnet only meets bonuses) ----

    static void Layers() {
        // Layer pairs that may collide, keyed by Pair. Every other pair, including each layer with
        // itself, is set to ignore collisions.
        var meet = new HashSet<int> {
            Pair(Consts.CatLayer, Consts.LandLayer), Pair(Consts.CatLayer, Consts.AreaLayer),
            Pair(Consts.CatLayer, Consts.CatDetectorLayer), Pair(Consts.CatLayer, Consts.WallLayer),
            Pair(Consts.CatLayer, Consts.BonusLayer), Pair(Consts.MagnetLayer, Consts.BonusLayer),
            Pair(0, Consts.LandLayer), // feet taps, dropped helmet and rocket
        };
        for (int a = 0; a < 32; a++) {
            // b starts at a, so each unordered pair is set once: 32·33/2 = 528 calls.
            for (int b = a; b < 32; b++) {
                Physics.IgnoreLayerCollision(a, b, !meet.Contains(Pair(a, b)));
            }
        }
    }

    static int Pair(int a, int b) {
        // Gives the same key for both orders: (8,3) and (3,8) both give 3·32+8 = 104. Keys are
        // unique while both layers are below 32.
        return a < b ? a * 32 + b : b * 32 + a;
    }

    // ---- prefabs ----

    static void Prefabs() {
        // Cleared before the piece builders below refill it.
        pieces.Clear();
        motions = MotionPrefabs();
        crow = MakeCrow();
        tile = Make.Prefab(Look(new GameObject("Tile"), "grass")).transform;
        house = Make.Prefab(Look(new GameObject("House"), "walls"));
        puff = Effect("Puff");
        bonuses = new[] { MakeBonus("Fish", "fish", 10, null) };
        rareBonuses = new[] { MakeBonus("GoldenFish", "goldfish", 50, "Golden fish!") };
        activator = Make.Prefab(new GameObject("ItemActivator")).AddComponent<ItemActivator>();
        activator.explosion = puff;
        Tutorial();
        Start();
        Landing();
        Straight();
        Park();
        Turn("TurnLeft", -1);
        Turn("TurnRight", 1);
        LinePiece();
        // Only the five repeatable pieces become "Path" resources. Tutorial, Start and Landing
        // reach Path through its own fields in Build.
        foreach (string name in new[] { "Straight", "Park", "TurnLeft", "TurnRight", "Line" }) {
            Host.AddResource("Path", pieces[name]);
        }
        // Builds and caches the default cat, which also fills cats["Cat"].
        CatPrefab("Cat");
    }

    static MotionBase[] MotionPrefabs() {
        var flat = AnimationCurve.Linear(0, 0, 1, 0);
        // Flat keeps the height at zero. Hop rises to 0.8 at half time and lands at 1.
        var hop = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 0.8f), new Keyframe(1, 0));
        // The list order is Run, Jump, Fly, Slide, Hitch, Bounce, Line, Walk. Entry 0, Run, is
        // what CatPrefab checks to decide whether to rebuild.
        var list = new List<MotionBase> {
            MakeMotion("Run", "run", 0.4f, flat),
            MakeMotion("Jump", "jump", 0.7f, hop),
            MakeMotion("Fly", "fly", 0.5f, flat),
        };
        var slide = Make.Prefab(new GameObject("Slide").AddComponent<Slide>());
        slide.positionCurve = AnimationCurve.Linear(0, 0, 1, 1);
        list.Add(slide);
        var hitch = Make.Prefab(new GameObject("Hitch").AddComponent<Hitch>());
        hitch.motionTime = 0.6f;
        hitch.positionCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
        hitch.hits = Clips("stumble");
        list.Add(hitch);
        var bounce = Make.Prefab(new GameObject("Bounce").AddComponent<Bounce>());
        bounce.motionTime = 0.6f;
        bounce.positionCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
        bounce.hits = Clips("bump");
        list.Add(bounce);
        var line = Make.Prefab(new GameObject("Line").AddComponent<Line>());
        line.isContinious = true;
        list.Add(line);
        list.Add(Make.Prefab(new GameObject("Walk").AddComponent<Walk>()));
        return list.ToArray();
    }

    static Motion MakeMotion(string name, string clip, float time, AnimationCurve up) {
        var motion = new GameObject(name).AddComponent<Motion>();
        Curves(motion, clip, time, up);
        return Make.Prefab(motion);
    }

    /// <summary>
    /// Position, rotation and bend all run linearly from 0 to 1, while the height curve comes from
    /// the caller. Start sounds use the clip name plus "Start", so "jump" gives "jumpStart".
    /// </summary>
    static void Curves(Motion motion, string clip, float time, AnimationCurve up) {
        motion.clipName = clip;
        motion.motionTime = time;
        motion.positionCurve = AnimationCurve.Linear(0, 0, 1, 1);
        motion.rotationCurve = AnimationCurve.Linear(0, 0, 1, 1);
        motion.bendCurve = AnimationCurve.Linear(0, 0, 1, 1);
        motion.upCurve = up;
        motion.starts = Clips(clip + "Start");
    }

    static Cat MakeCat(string name) {
        var go = new GameObject(name);
        go.layer = Consts.CatLayer;
        var t = go.transform;
        var animation = go.AddComponent<Animation>();
        // Clips are grouped by wrap mode and length: one-shot moves take 0.5, slide 0.1 and
        // slideEnd 0.2, walking loops, and the lean and tail poses ping-pong.
        AddClips(animation, WrapMode.Once, 0.5f, "run", "jump", "fly", "bounce", "hitchLeft", "hitchRight");
        AddClips(animation, WrapMode.Once, 0.1f, "slide");
        AddClips(animation, WrapMode.Once, 0.2f, "slideEnd");
        AddClips(animation, WrapMode.Loop, 1f, "walkByLine", "walkSpeed");
        AddClips(animation, WrapMode.PingPong, 1f, "yl", "yr", "xup", "xdown", "tilt90L", "tilt90R", "zl", "zr", "tailL", "tailR");
        var body = go.AddComponent<BoxCollider>();
        body.center = new Vector3(0, 0.2f, 0);
        body.size = new Vector3(0.3f, 0.4f, 0.5f);
        var rigidbody = go.AddComponent<Rigidbody>();
        // The rigidbody lets the cat's collider report trigger contacts. Kinematic with no gravity
        // keeps the physics engine from moving it.
        rigidbody.isKinematic = true;
        rigidbody.useGravity = false;

        var cat = go.AddComponent<Cat>();
        go.AddComponent<Swipe>().preferedDirection = FingerGestures.SwipeDirection.Vertical;
        go.AddComponent<Distance>();
        cat.motions = motions;
        cat.canDoblejump = true;
        cat.poweredSlide = true;
        // The bones nest as Root, 0.25 up, then Head under Root, then Stars under Head. Helmet
        // also hangs under Head and Rocket under Root.
        cat.root = Make.Node("Root", t, new Vector3(0, 0.25f, 0)).transform;
        var head = Make.Node("Head", cat.root, new Vector3(0, 0.15f, 0.2f));
        head.AddComponent<RotationKeeper>();
        cat.head = head.transform;
        var stars = Make.Node("Stars", head.transform, new Vector3(0, 0.2f, 0));
        stars.AddComponent<ParticleEmitter>();
        cat.stars = stars.transform;
        cat.dust = Make.Node("Dust", t, new Vector3(0, 0.05f, -0.2f)).AddComponent<ParticleEmitter>();
        cat.tapEmitter = Make.Node("Taps", t, new Vector3(0, 0.01f, 0)).AddComponent<ParticleEmitter>();
        cat.rocket = Look(Make.Node("Rocket", cat.root, new Vector3(0, 0.1f, -0.2f)), "rocket");
        cat.helmet = Look(Make.Node("Helmet", head.transform, new Vector3(0, 0.1f, 0)), "helmet");
        cat.magnet = Look(Make.Node("Magnet", t, new Vector3(0, 0.2f, 0)), "magnet");
        // On the magnet layer the 2.5-radius trigger meets only the bonus layer, as Layers sets
        // it.
        cat.magnet.layer = Consts.MagnetLayer;
        var pull = cat.magnet.AddComponent<SphereCollider>();
        pull.radius = 2.5f;
        pull.isTrigger = true;
        cat.shadow = Look(Make.Node("Shadow", t, new Vector3(0, 0.01f, 0)), "shadow").transform;
        cat.foots = new[] { Make.Node("FootL", t, new Vector3(-0.08f, 0.01f, 0.1f)).transform, Make.Node("FootR", t, new Vector3(0.08f, 0.01f, 0.1f)).transform };
        foreach (Transform foot in cat.foots) {
            foot.gameObject.AddComponent<TapSound>();
        }
        var support = Make.Node("Support", t).AddComponent<Support>();
        support.support = Look(Make.Node("Footprint", support.transform), "footprint").transform;
        cat.taps = Clips("tap1", "tap2");
        cat.fatals = Clips("fatal");
        cat.pains = Clips("pain1", "pain2");
        cat.disapoints = Clips("disappoint");
        cat.sousages = new Rigidbody[0];
        cat.helmetSource = Drop("HelmetDrop");
        cat.rocketSource = Drop("RocketDrop");
        // The default cat uses "catFur"; any other name uses its own name plus "Fur", for example
        // "Ginger" gives "GingerFur".
        Look(go, name == "Cat" ? "catFur" : name + "Fur");
        return Make.Prefab(cat);
    }

    static Rigidbody Drop(string name) {
        // The dropped helmet or rocket gets a non-kinematic body. Its layer stays 0, which Layers
        // lets meet the land.
        var go = Look(new GameObject(name), name);
        go.AddComponent<BoxCollider>().size = new Vector3(0.2f, 0.2f, 0.3f);
        var body = go.AddComponent<Rigidbody>();
        go.AddComponent<SoundHits>().hits = Clips("clank");
        return Make.Prefab(body);
    }

    static Crow MakeCrow() {
        var go = new GameObject("Crow");
        var crow = go.AddComponent<Crow>();
        crow._animation = go.AddComponent<Animation>();
        AddClips(crow._animation, WrapMode.Loop, 1f, "fly", "atack");
        crow.body = Look(Make.Node("Body", go.transform), "feathers").transform;
        // The crow's height rises to 0.3 halfway through. Its z angle swings from -15 to 15 and
        // back.
        crow.yCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 0.3f), new Keyframe(1, 0));
        crow.angleZCurve = new AnimationCurve(new Keyframe(0, -15), new Keyframe(0.5f, 15), new Keyframe(1, -15));
        crow.angleXCurve = AnimationCurve.Linear(0, 0, 1, 0);
        crow.flyClips = Clips("caw");
        crow.atackClips = Clips("crowAttack");
        return Make.Prefab(crow);
    }

    static GameObject Effect(string name) {
        // A particle prefab whose AutoDestroy time is set to 1.
        var go = new GameObject(name);
        go.AddComponent<ParticleEmitter>();
        go.AddComponent<AutoDestroy>().time = 1;
        return Make.Prefab(go);
    }

    static GameObject MakeBonus(string name, string bonusName, int points, string note) {
        // A trigger sphere on the bonus layer, so both the cat and the magnet meet it. A note also
        // sets an image named after the bonus: GoldenFish shows "Golden fish!" with "goldfish",
        // while Fish has neither.
        var go = new GameObject(name);
        go.layer = Consts.BonusLayer;
        var sphere = go.AddComponent<SphereCollider>();
        sphere.radius = 0.3f;
        sphere.isTrigger = true;
        var bonus = go.AddComponent<Bonus>();
        bonus.bonusName = bonusName;
        bonus.points = points;
        bonus.takes = Clips(bonusName + "Take");
        bonus.explosion = Effect(name + "Sparkle");
        bonus.geometry = Look(Make.Node("Geometry", go.transform), bonusName).transform;
        bonus.notificationText = note;
        bonus.notificationImage = note != null ? bonusName : null;
        var shadow = go.AddComponent<Shadow>();
        shadow.shadow = Look(Make.Node("BonusShadow", go.transform), "shadow").transform;
        return Make.Prefab(go);
    }

    // ---- track pieces ----

    static Area Piece(string name, float length, bool straight) {
        // The ground runs from z -0.2 to length+0.2, overlapping each neighbour by 0.2. Straight
        // pieces get their Next at z = length; turns place their own. Each piece is stored under
        // its name and marked as an asset.
        var go = new GameObject(name);
        var area = go.AddComponent<Area>();
        area.bonusesCurveX = AnimationCurve.Linear(0, 0, 1, 0);
        area.bonusesCurveY = AnimationCurve.Linear(0, 0, 1, 0);
        area.sounds = Clips("step");
        area.decorations = new Transform[0];
        Ground(go.transform, "Ground", 0, 0.8f, -0.2f, length + 0.2f);
        if (straight) {
            area.next = new[] { Make.Node("Next", go.transform, new Vector3(0, 0, length)).transform };
        }
        pieces[name] = area;
        Host.MarkAsset(go);
        return area;
    }

    static GameObject Ground(Transform parent, string name, float x, float halfWidth, float z0, float z1) {
        var go = Make.Node(name, parent, new Vector3(x, 0, 0));
        go.layer = Consts.LandLayer;
        // A box one unit thick centred at y -0.5 keeps the top at y 0. For a length of 8, z0 -0.2
        // and z1 8.2 give centre 4 and depth 8.4.
        Box(go, new Vector3(0, -0.5f, (z0 + z1) / 2), new Vector3(halfWidth * 2, 1, z1 - z0), false);
        Look(go, "path");
        return go;
    }

    static void Tutorial() {
        // Along the 20-unit piece come a swipe-up area at 5, a log at 7.5, the fence area at 10.5,
        // a climb to height 0.6 at 12.5, a hop at 14 and a swipe-down area at 16.5.
        var area = Piece("Tutorial", 20, true);
        area.isTutorual = true;
        area.tutorialMessage = "Tilt to run left and right";
        var t = area.transform;
        var up = Make.Node("SwipeUp", t, new Vector3(0, 0, 5)).AddComponent<SwipeArea>();
        up.isTutorial = true;
        up.swipeDirection = FingerGestures.SwipeDirection.Up;
        Obstacle(t, 7.5f);
        var fence = Make.Node("FenceArea", t, new Vector3(0, 0, 10.5f)).AddComponent<MotionArea>();
        fence.isTutorial = true;
        fence.tutorialMessage = "Swipe up to climb the fence";
        fence.swipeDirection = FingerGestures.SwipeDirection.Up;
        var climb = Make.Node("Climb", t, new Vector3(0, 0.6f, 12.5f)).AddComponent<Motion>();
        Curves(climb, "jump", 0.5f, AnimationCurve.Linear(0, 0, 1, 0));
        var hop = Make.Node("Hop", t, new Vector3(0, 0.02f, 14f)).AddComponent<Motion>();
        Curves(hop, "jump", 0.4f, AnimationCurve.Linear(0, 0, 1, 0));
        fence.motions = new MotionBase[] { climb, hop };
        Look(Make.Node("Fence", t, new Vector3(0, 0, 12.5f)), "fence");
        var down = Make.Node("SwipeDown", t, new Vector3(0, 0, 16.5f)).AddComponent<SwipeArea>();
        down.isTutorial = true;
        down.swipeDirection = FingerGestures.SwipeDirection.Down;
        down.key = "tutorialPassed";
        down.val = 1;
    }

    static void Start() {
        var area = Piece("Start", 8, true);
        var t = area.transform;
        var sign = Make.Node("Sign", t, new Vector3(1.4f, 0, 4));
        Look(sign, "sign");
        var animation = sign.AddComponent<Animation>();
        // AddClips returns the last clip added, here the only one, "swing", which becomes the
        // default clip.
        animation.clip = AddClips(animation, WrapMode.Once, 1f, "swing");
        sign.AddComponent<Sign>();
        Make.Node("EditorMarker", t, new Vector3(0, 1, 0)).AddComponent<RemoveObject>();
        // Wave bobs around the world position it starts at: only the first piece never rises.
        Look(Make.Node("Balloon", t, new Vector3(2.5f, 2, 3)), "balloon").AddComponent<Wave>();
        area.decorations = new[] { House(t, -3, 4), House(t, 3, 4) };
    }

    static void Landing() {
        var area = Piece("Landing", 8, true);
        area.gameObject.AddComponent<Finish>();
        Make.Node("LandingArea", area.transform, new Vector3(0, 0, 2)).AddComponent<MessageArea>().message = "Landing";
    }

    static void Straight() {
        var area = Piece("Straight", 8, true);
        area.hasBonuses = true;
        var t = area.transform;
        // The bell trigger at z 4.5 sits ahead of the door at 6.5 and activates it. The log stands
        // at 5.5.
        Obstacle(t, 5.5f);
        var door = Look(Make.Node("Door", t, new Vector3(-1.4f, 0, 6.5f)), "door");
        AddClips(door.AddComponent<Animation>(), WrapMode.Once, 0.5f, "open");
        door.AddComponent<ActivateAnimation>().clipName = "open";
        Trigger(t, "DoorBell", 4.5f).AddComponent<Activator>().target = door;
        area.decorations = new[] { MakeTree(t, -1.8f, 3), MakeTree(t, 1.8f, 6) };
    }

    static void Park() {
        var area = Piece("Park", 8, true);
        area.hasBonuses = true;
        var t = area.transform;
        var bird = Look(Make.Node("Bird", t, new Vector3(0.6f, 0.3f, 5.5f)), "bird");
        AddClips(bird.AddComponent<Animation>(), WrapMode.Loop, 1f, "eat", "fly");
        var b = bird.AddComponent<Bird>();
        b.center = Make.Node("Center", bird.transform, new Vector3(0, 0.1f, 0)).transform;
        b.tweets = Clips("tweet");
        b.plumes = Make.Node("Plumes", bird.transform).AddComponent<ParticleEmitter>();
        bird.AddComponent<Shadow>().shadow = Look(Make.Node("BirdShadow", bird.transform), "shadow").transform;
        var alarm = Make.Node("Alarm", bird.transform);
        alarm.layer = Consts.CatDetectorLayer;
        // The alarm sphere is on the cat detector layer, which Layers lets meet only the cat.
        var sphere = alarm.AddComponent<SphereCollider>();
        sphere.radius = 2.5f;
        sphere.isTrigger = true;
        alarm.AddComponent<Alarm>();

        var dog = Look(Make.Node("Dog", t, new Vector3(1.3f, 0, 3)), "dog");
        AddClips(dog.AddComponent<Animation>(), WrapMode.Loop, 1f, "Sit", "Run");
        var d = dog.AddComponent<Dog>();
        d.speed = 3;
        d.activatedClip = Make.Clip("bark");
        // The trigger at z 1.5 lies ahead of the dog at z 3, so the dog activates before the cat
        // reaches it.
        Trigger(t, "DogTrigger", 1.5f).AddComponent<Activator>().target = dog;

        var flag = Look(Make.Node("Flag", t, new Vector3(-1.4f, 0, 5)), "flag");
        var flagAnimation = flag.AddComponent<Animation>();
        flagAnimation.clip = AddClips(flagAnimation, WrapMode.Loop, 1f, "flutter");
        flag.AddComponent<RandomAnimation>();
        var mill = Look(Make.Node("Windmill", t, new Vector3(-3, 0, 3)), "mill");
        Look(Make.Node("Blades", mill.transform, new Vector3(0, 3, 0.5f)), "blades").AddComponent<Rotation>().localVelocity = new Vector3(0, 0, 90);
        // This third tree is not listed in decorations.
        MakeTree(t, -2.2f, 6.5f);
        area.decorations = new[] { mill.transform, House(t, 3, 5) };
    }

    static void Turn(string name, int side) {
        // A turn is 5.8 long and is built without a straight Next.
        var area = Piece(name, 5.8f, false);
        var t = area.transform;
        // Widens the end toward the turn side. For side -1 the corner spans x -1.6 to -0.8 and z
        // 4.2 to 5.8, next to the main strip at -0.8 to 0.8.
        Ground(t, "Corner", side * 1.2f, 0.4f, 4.2f, 5.8f);
        var next = Make.Node("Next", t, new Vector3(side * 1.5f, 0, 5));
        // A rotation of side·90 about y points the next piece's +z along -x for a left turn and
        // along +x for a right one.
        next.transform.localRotation = Quaternion.Euler(0, side * 90, 0);
        area.next = new[] { next.transform };
        if (side < 0) {
            // Only the left turn gets a wall, 4.8 wide across x -4.0 to 0.8 at z 6.2, just past
            // the piece's end. The wall layer meets the cat.
            var wall = Look(Make.Node("Wall", t, new Vector3(-1.6f, 0, 6.2f)), "wall");
            wall.layer = Consts.WallLayer;
            Box(wall, new Vector3(0, 1, 0), new Vector3(4.8f, 2, 0.4f), false);
        }
        // The tree stands on the side away from the turn.
        area.decorations = new[] { MakeTree(t, -side * 1.8f, 2) };
    }

    static void LinePiece() {
        var area = Piece("Line", 8, true);
        area.defaultAction = "line";
        // Piece always names its ground child "Ground", so the support and its particle child
        // attach there.
        Transform rope = area.transform.Find("Ground");
        var cube = rope.gameObject.AddComponent<SupportCube>();
        cube.emitter = Make.Node("Chips", rope).AddComponent<ParticleEmitter>();
        cube.clip = Make.Clip("creak");
    }

    static void Obstacle(Transform parent, float z) {
        var go = Look(Make.Node("Log", parent, new Vector3(0, 0, z)), "log");
        // The log's box is a trigger 1.6 wide, 0.5 high and 0.3 deep, resting on the ground.
        Box(go, new Vector3(0, 0.25f, 0), new Vector3(1.6f, 0.5f, 0.3f), true);
        var obstacle = go.AddComponent<Obstacle>();
        obstacle.crash = Clips("crash");
        var splinters = Make.Node("Splinters", go.transform, new Vector3(0, 0.25f, 0));
        obstacle.explode = splinters.AddComponent<ParticleSystem>();
        splinters.AddComponent<DestroyIfUnvisible>();
        var ruins = Look(new GameObject("Ruins"), "ruins");
        ruins.AddComponent<BoxCollider>().size = new Vector3(1.2f, 0.2f, 0.3f);
        ruins.AddComponent<Rigidbody>();
        ruins.AddComponent<Break>().time = 3;
        // Ruins are a separate physical prefab with a Break time of 3, stored on the obstacle
        // rather than placed in the piece.
        obstacle.ruines = Make.Prefab(ruins).transform;
    }

    static GameObject Trigger(Transform parent, string name, float z) {
        var go = Make.Node(name, parent, new Vector3(0, 0, z));
        go.layer = Consts.CatDetectorLayer;
        // A trigger two units tall spanning the track's 1.6 width. On the cat detector layer it
        // meets only the cat.
        Box(go, new Vector3(0, 1, 0), new Vector3(1.6f, 2, 0.5f), true);
        return go;
    }

    static Transform MakeTree(Transform parent, float x, float z) {
        var go = Make.Node("Tree", parent, new Vector3(x, 0, z));
        go.layer = Consts.VisualLayer;
        // Turned -90 about x, so local +z points up and the 3-deep box forms an upright trunk from
        // y 0 to 3.
        go.transform.localRotation = Quaternion.Euler(-90, 0, 0);
        go.AddComponent<MeshRenderer>().sharedMaterials = new[] { Make.Mat("bark"), Make.Mat("leaves") };
        go.AddComponent<Tree>().materials = new[] { Make.Mat("leavesSpring"), Make.Mat("leavesAutumn") };
        Box(go, new Vector3(0, 0, 1.5f), new Vector3(0.6f, 0.6f, 3), false);
        var far = Look(Make.Node("TreeFar", go.transform), "treeFar");
        // The LOD component gets the far-view child as its object.
        go.AddComponent<LOD>().objects = new[] { far };
        return go.transform;
    }

    static Transform House(Transform parent, float x, float z) {
        var go = Look(Make.Node("House", parent, new Vector3(x, 0, z)), "walls");
        go.AddComponent<RandomColor>();
        return go.transform;
    }

    // ---- plain helpers ----

    static BoxCollider Box(GameObject go, Vector3 center, Vector3 size, bool trigger) {
        var box = go.AddComponent<BoxCollider>();
        box.center = center;
        box.size = size;
        box.isTrigger = trigger;
        return box;
    }

    static GameObject Look(GameObject go, string material) {
        // Returns the same object so calls can chain, as in Look(Make.Node(...), ...).
        go.AddComponent<MeshRenderer>().sharedMaterial = Make.Mat(material);
        return go;
    }

    static AudioClip[] Clips(params string[] names) {
        // One clip per name, in the same order.
        var clips = new AudioClip[names.Length];
        for (int i = 0; i < names.Length; i++) {
            clips[i] = Make.Clip(names[i]);
        }
        return clips;
    }

    static AnimationClip AddClips(Animation animation, WrapMode mode, float length, params string[] names) {
        // Every clip shares one length and wrap mode. The last one added is returned, or null when
        // no names are given.
        AnimationClip clip = null;
        foreach (string name in names) {
            clip = new AnimationClip(name, length, mode);
            animation.AddClip(clip, name);
        }
        return clip;
    }
}
