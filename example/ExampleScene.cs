/*
 * Builds a whole game scene in code and then drives it the way a device would. The constructor
 * resets the host, sets the platform and the saved-values file, loads the scene through Build and
 * runs one frame. Build sets every component's fields. It registers each clickable button and
 * slider by name in the two dictionaries, and keeps the game controller, the joystick and the wild
 * animal in fields. Do uses those dictionaries and the joystick to turn a text command into a
 * click, a slider change, a pointer event, a pause or a timed run. Screen reads the live objects
 * back into a text report.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using IXTADOR.Player;

/// <summary>
/// The host's part: loads the game's scene with blank art on the Unity stand-in, then acts as the
/// device. Each command is a touch, a pause or resume of the app, or a wait; Screen tells what the
/// screen shows.
/// </summary>
public class ExampleScene
{
    /// <summary>
    /// These are layer numbers, not masks. Objects are placed on them directly (ground, water and
    /// lava on 8, every enemy on 9), while Build shifts them into masks for the game controller.
    /// </summary>
    public const int groundLayer = 8;
    public const int enemyLayer = 9;

    /// <summary>
    /// Set by Build. Screen reaches the UI, the sound manager and the shelters through it, so
    /// Screen only works after the constructor has finished.
    /// </summary>
    public GameController game;
    /// <summary>
    /// Kept so Do can send pointer events to it. It sits under the game screen, which starts
    /// inactive, so joystick commands are refused until that screen is shown.
    /// </summary>
    public UIJoystick joystick;
    /// <summary>
    /// Set by Build to the animal placed at z 60, the farthest object along the path.
    /// </summary>
    public TamedAnimal wildAnimal;
    /// <summary>
    /// Filled by Btn under each button's object name; tap looks names up here, and a later button
    /// with the same name would replace the earlier entry.
    /// </summary>
    public readonly Dictionary<string, Button> buttons = new Dictionary<string, Button>();
    /// <summary>
    /// Holds the sfx and music sliders under the names that slide commands use.
    /// </summary>
    public readonly Dictionary<string, Slider> sliders = new Dictionary<string, Slider>();

    public ExampleScene(RuntimePlatform platform = RuntimePlatform.LinuxPlayer, string prefsFile = null)
    {
        // Reset comes first so that nothing from an earlier scene is left in the host when this
        // one loads.
        Host.Reset();
        Application.platform = platform;
        // A null prefsFile skips Load, so the scene starts with no saved values.
        PlayerPrefs.FilePath = prefsFile;
        if (prefsFile != null)
        {
            PlayerPrefs.Load();
        }
        Host.LoadScene(Build);
        // This first frame runs before Do or Screen is ever called.
        Host.Frame();
    }

    public PlayerController Player
    {
        // Looked up on every read instead of being stored. It returns null when none is found, and
        // Screen checks for that before reporting the player.
        get { return UnityEngine.Object.FindObjectOfType<PlayerController>(); }
    }

    // Building

    static GameObject Obj(string name, Transform parent, float x = 0f, float y = 0f, float z = 0f, string tag = "Untagged", int layer = 0)
    {
        // Tag and layer are set before parenting. The position is local, so x, y and z are
        // measured from the parent when there is one and are world coordinates otherwise.
        var go = new GameObject(name);
        go.tag = tag;
        go.layer = layer;
        if (parent != null)
        {
            go.transform.SetParent(parent);
        }
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    /// <summary>
    /// Build hands objects made here to the components' prefab fields, and Enemy uses it when it
    /// gets a null parent.
    /// </summary>
    static GameObject Prefab(string name)
    {
        var go = new GameObject(name);
        Host.MakePrefab(go);
        return go;
    }

    /// <summary>
    /// A trigger box is a sensing volume, used for pickups, enemies and animal areas; a solid one
    /// is used for ground, water, lava, the log and the mates.
    /// </summary>
    static BoxCollider Box(GameObject go, float x, float y, float z, bool trigger)
    {
        var box = go.AddComponent<BoxCollider>();
        box.size = new Vector3(x, y, z);
        box.isTrigger = trigger;
        return box;
    }

    static AudioClip Clip(string name, float seconds = 1f)
    {
        // The clip is mono at 44100 Hz, and its length in samples is seconds times the rate: 0.2 s
        // gives 8820 samples and 60 s gives 2646000. The int cast drops any fraction.
        return AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);
    }

    static AudioSource Music(Transform parent, string name)
    {
        // A 60-second looping clip that does not start by itself. Screen's music line reads these
        // three sources back through Name.
        var source = Obj(name, parent).AddComponent<AudioSource>();
        source.clip = Clip(name, 60f);
        source.loop = true;
        source.playOnAwake = false;
        return source;
    }

    static Text Label(Transform parent, string name)
    {
        return Obj(name, parent).AddComponent<Text>();
    }

    /// <summary>
    /// A button whose onClick calls the target's public method by name, as a scene wires it.
    /// </summary>
    Button Btn(Transform parent, string name, Component target, string method, params object[] args)
    {
        var button = Obj(name, parent).AddComponent<Button>();
        // The method is looked up by name on every click and args are passed through unchanged;
        // the Port buttons use this to hand 0 or 1 to OnPortButton.
        button.onClick.AddListener(() => target.GetType().GetMethod(method).Invoke(target, args));
        // Registering the button under its name is what lets tap NAME reach it.
        buttons[name] = button;
        return button;
    }

    /// <summary>
    /// events alternate a time and a function name. For example, AnimClip("Attack", 0.6f, 0.3f,
    /// "Throw", 0.6f, "AttackComplete") adds Throw at 0.3 s and AttackComplete at 0.6 s. An odd
    /// count or values of the wrong type throw at the cast.
    /// </summary>
    static AnimationClip AnimClip(string name, float length, params object[] events)
    {
        var clip = new AnimationClip { name = name, length = length };
        for (int i = 0; i < events.Length; i += 2)
        {
            clip.AddEvent(new AnimationEvent { time = (float)events[i], functionName = (string)events[i + 1] });
        }
        return clip;
    }

    /// <summary>
    /// Effects start inactive. Screen reports the fire, the shelter group and the weapon by whether
    /// they have since been switched on.
    /// </summary>
    static GameObject Effect(Transform parent, string name)
    {
        var go = Obj(name, parent);
        go.SetActive(false);
        return go;
    }

    /// <summary>
    /// Makes a playable character prefab: a root holding PlayerModelDetails, with a Body child
    /// carrying the animator, the renderer, the mouth point and the weapon. Every sound clip is
    /// named after the character. canHighFly also turns footstep sounds off, so the flying model
    /// gets none.
    /// </summary>
    static GameObject CharacterModel(string name, bool canHighFly)
    {
        var root = Prefab(name);
        var details = root.AddComponent<PlayerModelDetails>();
        var body = Obj("Body", root.transform);
        var animator = body.AddComponent<Animator>();
        // Attack fires Throw halfway through and AttackComplete at its end; Attack2 only signals
        // completion.
        animator.clips.AddRange(new[]
        {
            AnimClip("Start", 0.5f), AnimClip("Idle", 1f), AnimClip("Jump", 0.8f), AnimClip("InAir", 1f),
            AnimClip("Attack", 0.6f, 0.3f, "Throw", 0.6f, "AttackComplete"),
            AnimClip("Attack2", 0.6f, 0.6f, "AttackComplete"),
            AnimClip("Eat", 2f), AnimClip("GotHit", 0.4f), AnimClip("Dead", 1f),
        });
        body.AddComponent<AnimatorEvents>();
        details.model = body;
        details.myRenderers = new[] { body.AddComponent<SkinnedMeshRenderer>() };
        details.myRenderers[0].material = new Material(name + "Skin");
        // The mouth sits 0.5 up and 1 forward on the body, and it also serves as the parent of the
        // attack effect.
        details.throwTransform = Obj("Mouth", body.transform, 0f, 0.5f, 1f).transform;
        details.weapon = Effect(body.transform, "Weapon");
        details.colliderCenter = new Vector3(0f, 0.5f, 0f);
        details.colliderRadius = 0.5f;
        details.colliderHeight = 1f;
        details.colliderAxis = 1;
        details.canSwim = true;
        details.canHighFly = canHighFly;
        details.modelHighFlyingYPos = 6f;
        details.modelSwimYPos = -0.3f;
        details.idleEffectPrefab = Prefab("IdleEffect");
        details.idleEffectParentTransform = body.transform;
        details.attackEffectPrefab = Prefab("AttackEffect");
        details.attackEffectParentTransform = details.throwTransform;
        details.actionEffectsParentTransform = body.transform;
        details.canShowWaterTrail = true;
        details.playFootStepSound = !canHighFly;
        details.footStepClip = Clip(name + "Step", 0.2f);
        details.footStepBeforeClip = Clip(name + "StepBefore", 0.2f);
        details.runningClip = Clip(name + "Run", 1f);
        details.swimmingClip = Clip(name + "Swim", 1f);
        details.eatingClip = Clip(name + "Eat", 1f);
        details.drinkingClip = Clip(name + "Drink", 1f);
        details.attackClips = new[] { Clip(name + "Attack1", 0.5f), Clip(name + "Attack2", 0.5f) };
        details.deathClips = new[] { Clip(name + "Death", 1f) };
        details.jumpClips = new[] { Clip(name + "Jump", 0.5f) };
        details.startingClips = new[] { Clip(name + "Hello", 1f) };
        details.randomClips = new[] { Clip(name + "Call1", 1f), Clip(name + "Call2", 1f) };
        return root;
    }

    static GameObject Enemy(string name, Transform parent, float x, float z)
    {
        // With a null parent this makes a prefab and ignores x and z, as the generator and ambush
        // enemies need. Otherwise it places a live enemy half a unit above the ground. Layer and
        // tag are set afterwards, which overrides Obj's defaults for the prefab case too.
        var go = parent == null ? Prefab(name) : Obj(name, parent, x, 0.5f, z);
        go.layer = enemyLayer;
        go.tag = "Enemy";
        Box(go, 1f, 1f, 1f, true);
        var enemy = go.AddComponent<EnemyController>();
        enemy.health = 100;
        enemy.speed = 3f;
        return go;
    }

    static T Pickup<T>(string name, Transform parent, float x, float z, string tag) where T : Component
    {
        // Places a 1 by 1 by 1 trigger box half a unit up at (x, z) with the given tag, then adds
        // the component T and returns it.
        var go = Obj(name, parent, x, 0.5f, z, tag);
        Box(go, 1f, 1f, 1f, true);
        return go.AddComponent<T>();
    }

    static TamedAnimal Animal(GameObject go, int number)
    {
        // Two tagged trigger children centred on the animal: a 10 by 10 area and a 3 by 3 riding
        // area.
        Box(Obj("Area", go.transform, tag: "TamedAnimalArea"), 10f, 2f, 10f, true);
        Box(Obj("RideArea", go.transform, tag: "TamedAnimalRideArea"), 3f, 2f, 3f, true);
        var animal = go.AddComponent<TamedAnimal>();
        // Build gives number 1 both to the wild animal and to the tamed prefab, and shelter 1 is
        // the only shelter.
        animal.number = number;
        return animal;
    }

    /// <summary>
    /// Called once, through Host.LoadScene, from the constructor. Along z from the spawn at the
    /// origin come the food at 6, the enemy at 12, the weapon at 18, the fire-ball item at 24, the
    /// feather at 28, the bonfire at 32, the log at 38, the mate at 44 and the wild animal at 60.
    /// The game controller's references are assigned at the end, once everything they point to
    /// exists.
    /// </summary>
    void Build()
    {
        var world = Obj("World", null).transform;
        var camera = Obj("Main Camera", null, 0f, 5f, -10f, "MainCamera");
        camera.AddComponent<Camera>();
        camera.AddComponent<CameraLocalController>();
        Obj("FBTracker", null).AddComponent<FBTracker>();
        var sky = Obj("Sky", null).AddComponent<TOD_Time>();
        sky.dayLengthInSeconds = 120f;

        // Ground, water and lava lie on the ground layer; the player walks along +z from the spawn.
        Box(Obj("Ground", world, 0f, -0.5f, 0f, "Terrain", groundLayer), 400f, 1f, 400f, false);
        // The ground is 1 thick at y -0.5, so its top is at 0. Water and lava sit at y -0.45, so
        // their tops are 0.05 higher and lie above the ground there. The lake port point at (-30,
        // 0) lands on the water.
        Box(Obj("Water", world, -30f, -0.45f, 0f, "Water", groundLayer), 20f, 1f, 20f, false);
        Box(Obj("Lava", world, 30f, -0.45f, 0f, "Lava", groundLayer), 10f, 1f, 10f, false);
        var food = Pickup<EatingItem>("Food", world, 0f, 6f, "EatingItem");
        Enemy("Enemy", world, 0f, 12f);
        Pickup<Weapon>("WeaponPickup", world, 0f, 18f, "Weapon");
        var magic = Pickup<CollectableMagicItem>("FireBallItem", world, 0f, 24f, "CollectableMagicItem");
        magic.magicType = MagicType.kFireBall;
        magic.damage = 40f;
        Pickup<Collectable>("Feather", world, 0f, 28f, "Collectable");
        var bonfire = Pickup<Bonfire>("Bonfire", world, 0f, 32f, "Bonfire");
        // The fire starts inactive, so Screen reports the bonfire as out until something switches
        // it on.
        bonfire.fireObj = Effect(bonfire.transform, "Fire");
        // The log lies 1.4 to the side of the path. With mass 20 and a roll force along +z, it is
        // half the player's mass of 40.
        var log = Obj("Log", world, 1.4f, 0.5f, 38f, "Log");
        Box(log, 2f, 1f, 1f, false);
        log.AddComponent<Rigidbody>().mass = 20f;
        log.AddComponent<Log>().rollForce = new Vector3(0f, 0f, 40f);
        var mateObj = Obj("Mate", world, 0.8f, 0.5f, 44f, "Mate");
        Box(mateObj, 1f, 1f, 1f, false);
        var mate = mateObj.AddComponent<Mate>();
        mate.speed = 4f;
        mate.followDistance = 3f;
        // A separate prefab with the same settings as the placed mate. It goes to the game
        // controller as matePrefab.
        var matePrefab = Prefab("MatePrefab");
        matePrefab.tag = "Mate";
        Box(matePrefab, 1f, 1f, 1f, false);
        var savedMate = matePrefab.AddComponent<Mate>();
        savedMate.speed = 4f;
        savedMate.followDistance = 3f;
        wildAnimal = Animal(Obj("WildAnimal", world, 0f, 0.5f, 60f), 1);

        // The shelter stands at (20, -20) with its group hidden, which Screen reports as closed.
        // Its two standing points are 2 to either side on x, and the shelter port point lies 5 in
        // front, at z -15.
        var shelter = Obj("Shelter", world, 20f, 0f, -20f).AddComponent<Shelter>();
        shelter.shelterNumber = 1;
        shelter.group = Effect(shelter.transform, "Group");
        shelter.standingPointsTransforms = new[] { Obj("Stand1", shelter.transform, 2f).transform, Obj("Stand2", shelter.transform, -2f).transform };
        var tamedPrefab = Prefab("TamedAnimal1");
        Animal(tamedPrefab, 1);

        // The player prefab.
        var player = Prefab("Player");
        player.tag = "Player";
        var initializor = player.AddComponent<PlayerInitializor>();
        player.GetComponent<Rigidbody>().mass = 40f;
        // Freezing rotation keeps physics from tipping the player over.
        player.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotation;
        player.AddComponent<PlayerController>();
        player.AddComponent<PlayerSoundPlayer>();
        // The look-at point is 1 up and 2 ahead of the player; home is at the player's own origin.
        initializor.lookAtTarget = Obj("LookAt", player.transform, 0f, 1f, 2f).transform;
        initializor.homeTransform = Obj("Home", player.transform).transform;
        var effects = player.AddComponent<ActionEffectHandler>();
        effects.takeDamageEffectPrefab = Prefab("TakeDamageEffect");
        effects.deathEffectPrefab = Prefab("DeathEffect");
        var actions = player.AddComponent<PlayerActionDetails>();
        actions.attackRadius = 3f;
        actions.fireBallPrefab = Prefab("FireBall").AddComponent<MagicBall>();
        // The fire and ice balls get 0.3 sphere colliders and the mushroom gets 0.2; the
        // electricity prefab gets no collider.
        actions.fireBallPrefab.gameObject.AddComponent<SphereCollider>().radius = 0.3f;
        actions.iceBallPrefab = Prefab("IceBall").AddComponent<MagicBall>();
        actions.iceBallPrefab.gameObject.AddComponent<SphereCollider>().radius = 0.3f;
        actions.electricityPrefab = Prefab("Electricity").AddComponent<Propeller>();
        actions.mushroomPrefab = Prefab("Mushroom").AddComponent<Projectile>();
        actions.mushroomPrefab.gameObject.AddComponent<SphereCollider>().radius = 0.2f;
        actions.invincibleMat = new Material("Invincible");
        actions.invincibleTime = 5f;
        actions.waterSpellEffect = Effect(player.transform, "WaterSpell");
        actions.waterSplashEffect = Effect(player.transform, "WaterSplash");
        actions.waterTrailEffect = Effect(player.transform, "WaterTrail");
        actions.waterTrailEffect.AddComponent<TrailRenderer>().time = 1f;
        // An empty array rather than null, so there are no turbo trail effects.
        actions.turboWaterTrailEffect = new GameObject[0];
        actions.smokeEffect = Effect(player.transform, "Smoke");
        actions.invinciblityClip = Clip("Invincible", 1f);
        actions.runningSourceVolume = 0.5f;
        actions.randomSoundInterval = 10f;
        actions.rideSoundInterval = 3f;

        // The only tamed model is a walking Bear, because false keeps its footsteps on. It has a
        // Rider child and its own ride clip.
        var tamedModel = CharacterModel("Bear", false);
        Obj("Rider", tamedModel.transform).AddComponent<Rider>();
        tamedModel.GetComponent<PlayerModelDetails>().animalRideClip = Clip("BearRide", 1f);

        // The popup, loaded as a resource.
        var popupObj = Prefab("Popup");
        var popup = popupObj.AddComponent<Popup>();
        popup.messageText = Label(popupObj.transform, "Message");
        popup.button = Obj("Button", popupObj.transform).AddComponent<Button>();
        popup.buttonText = Label(popup.button.transform, "Title");
        // Registered under the name "Popup". tap Popup and Screen both use whatever Popup object
        // FindObjectOfType returns.
        Resources.Register("Popup", popup);

        // UI: the menu (start, settings, points) and the game screen.
        var canvas = Obj("Canvas", null).AddComponent<Canvas>();
        var menu = Obj("Menu", canvas.transform);
        var settings = Obj("Settings", menu.transform).AddComponent<SettingsUI>();
        // Each slider is kept both on SettingsUI and under its command name, so "slide sfx 0.5"
        // moves the very object the settings read.
        settings.sfxSlider = sliders["sfx"] = Obj("Sfx", settings.transform).AddComponent<Slider>();
        settings.musicSlider = sliders["music"] = Obj("Music", settings.transform).AddComponent<Slider>();
        // Each quality button calls its SettingsUI method by name when tapped.
        Btn(settings.transform, "High", settings, "SetHighQuality");
        Btn(settings.transform, "Medium", settings, "SetMediumQuality");
        Btn(settings.transform, "Low", settings, "SetLowQuality");
        var points = Obj("Points", menu.transform).AddComponent<GetPointsUI>();
        points.pointsText = Label(points.transform, "PointsText");
        var sound = Obj("Sound", null).AddComponent<SoundManager>();
        sound.menuBackgroundSource = Music(sound.transform, "MenuMusic");
        sound.dayBackgroundSource = Music(sound.transform, "DayMusic");
        sound.nightBackgroundSource = Music(sound.transform, "NightMusic");

        var gameUIObj = Obj("GameUI", canvas.transform);
        var gameUI = gameUIObj.AddComponent<GameUI>();
        gameUI.healthText = Label(gameUIObj.transform, "Health");
        gameUI.attackText = Label(gameUIObj.transform, "AttackValue");
        gameUI.staminaText = Label(gameUIObj.transform, "Stamina");
        Btn(gameUIObj.transform, "Attack", gameUI, "OnAttackButton");
        Btn(gameUIObj.transform, "Jump", gameUI, "OnJumpButton");
        gameUI.eatButton = Btn(gameUIObj.transform, "Eat", gameUI, "OnEatButton");
        gameUI.drinkButton = Btn(gameUIObj.transform, "Drink", gameUI, "OnDrinkButton");
        // The eat and drink buttons start hidden. GameUI shows them when the player raises
        // OnShowEatButton and OnShowDrinkButton.
        gameUI.eatButton.gameObject.SetActive(false);
        gameUI.drinkButton.gameObject.SetActive(false);
        Btn(gameUIObj.transform, "FastRun", gameUI, "OnFastRunButton");
        // GameUI.AssignPlayer shows or hides this button according to the model's canHighFly.
        gameUI.highFlyButton = Btn(gameUIObj.transform, "HighFly", gameUI, "OnHighFlyButton");
        Btn(gameUIObj.transform, "Mushroom", gameUI, "OnMushroomButton");
        // The index picks a portPoints entry: 0 is the lake and 1 is the shelter.
        Btn(gameUIObj.transform, "Port0", gameUI, "OnPortButton", 0);
        Btn(gameUIObj.transform, "Port1", gameUI, "OnPortButton", 1);
        // The joystick sits at local (100, 100) under the game screen. Do offsets its pointer
        // positions from the joystick's world position.
        joystick = Obj("Joystick", gameUIObj.transform, 100f, 100f).AddComponent<UIJoystick>();
        // The whole game screen starts inactive, so Screen lists none of its buttons and joystick
        // commands are refused until it is shown.
        gameUIObj.SetActive(false);

        var quests = Obj("Quests", null).AddComponent<QuestController>();
        quests.enemyPlacementQuest = 0;
        quests.questTitles = new[] { "Find food", "Find your mate", "Light the bonfire" };
        quests.questText = Label(gameUIObj.transform, "Quest");
        var generator = Obj("EnemyGenerator", null).AddComponent<LocalEnemyGenerator>();
        // The generator's only enemy type is a Wolf prefab, used within a radius of 15.
        generator.enemyPrefabs = new[] { Enemy("Wolf", null, 0f, 0f).GetComponent<EnemyController>() };
        generator.radius = 15f;
        var ambush = Obj("Ambush", null).AddComponent<AmbushController>();
        // The ambush uses two Hyena prefabs, with a delay of 5 and a distance of 20.
        ambush.enemyPrefab = Enemy("Hyena", null, 0f, 0f).GetComponent<EnemyController>();
        ambush.enemyCount = 2;
        ambush.delay = 5f;
        ambush.distance = 20f;

        var editor = Obj("CharacterEditor", menu.transform).AddComponent<CharacterEditor>();
        // Two tatoos with 4 by 4 textures, and two characters with different tatoo offsets.
        editor.tatoos = new[] { new TatooItem { tatooTexture = new Texture2D(4, 4) }, new TatooItem { tatooTexture = new Texture2D(4, 4) } };
        editor.characters = new[] { new CharacterItem { tatooOffset = new Vector2(0.1f, 0.2f) }, new CharacterItem { tatooOffset = new Vector2(0.3f, 0.1f) } };
        editor.tatooMat = new Material("Tatoo");

        var light = Obj("Light", null).AddComponent<Light>();
        game = Obj("GameController", null).AddComponent<GameController>();
        game.mainUI = menu.AddComponent<MainUI>();
        game.settingsUI = settings;
        game.gameUI = gameUI;
        game.getPointsUI = points;
        game.characterEditor = editor;
        game.localEnemyGenerator = generator;
        game.ambushController = ambush;
        game.questController = quests;
        game.soundManager = sound;
        game.matePrefab = savedMate;
        game.shelters = new[] { shelter };
        game.todTime = sky;
        game.joystick = joystick;
        game.menuUIObj = menu;
        game.uiCanvas = canvas;
        game.shadowLight = light;
        // The game controller takes masks, not numbers: 1 << 8 is 256 and 1 << 9 is 512.
        game.groundLayer = 1 << groundLayer;
        game.enemyLayer = 1 << enemyLayer;
        game.playerSpawnPoints = new[] { Obj("Spawn", world).transform };
        game.portPoints = new[] { Obj("PortLake", world, -30f, 0f, 0f).transform, Obj("PortShelter", world, 20f, 0f, -15f).transform };
        // Index 0 is Wolf and index 1 is Eagle; only Eagle can fly high.
        game.characters = new[] { CharacterModel("Wolf", false), CharacterModel("Eagle", true) };
        game.tamedCharacters = new[] { tamedModel };
        game.tamedAnimalPrefabs = new[] { tamedPrefab.GetComponent<TamedAnimal>() };
        game.playerPrefab = player;
        game.cutSceneCamera = camera.GetComponent<Camera>();
        // The menu's Start button calls StartGame. It is added last, after every field StartGame
        // may read has been set.
        Btn(menu.transform, "Start", game, "StartGame");
    }

    // The device

    /// <summary>
    /// One line of input: "tap NAME" (a button, or "tap Popup" for the popup's button),
    /// "slide sfx|music VALUE", "press X Y" / "drag X Y" / "release" (the joystick, each axis -1..1),
    /// "pause", "resume", "wait SECONDS". Every line but a wait is followed by one frame.
    /// </summary>
    public string Do(string line)
    {
        // Runs of spaces collapse, so "tap  Jump" is the same as "tap Jump". An empty or blank
        // line returns an empty string without running a frame.
        var words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return "";
        }
        // Uses the invariant culture, so "0.5" parses the same on any system. It is only called on
        // indexes that isNumber has already accepted.
        Func<int, float> number = i => float.Parse(words[i], CultureInfo.InvariantCulture);
        float parsed;
        // isNumber is also false past the end of the line, so "wait" with no value is reported as
        // unknown instead of throwing.
        Func<int, bool> isNumber = i => i < words.Length && float.TryParse(words[i], NumberStyles.Float, CultureInfo.InvariantCulture, out parsed);
        var unknown = "(unknown: " + line + ")";
        switch (words[0])
        {
            case "tap":
                if (words.Length < 2)
                {
                    return unknown;
                }
                var popup = UnityEngine.Object.FindObjectOfType<Popup>();
                // "tap Popup" targets the live popup's button, and any other name is looked up
                // among the registered buttons. A failed lookup and a false from Click are both
                // reported as not on the screen, and no frame runs.
                var button = words[1] == "Popup" && popup ? popup.button : buttons.ContainsKey(words[1]) ? buttons[words[1]] : null;
                if (button == null || !button.Click())
                {
                    return "(" + words[1] + " is not on the screen)";
                }
                break;
            case "slide":
                // The value is checked before the name, so "slide sfx" is unknown while "slide foo
                // 1" is not on the screen.
                if (!isNumber(2))
                {
                    return unknown;
                }
                if (!sliders.ContainsKey(words[1]))
                {
                    return "(" + words[1] + " is not on the screen)";
                }
                sliders[words[1]].value = number(2);
                break;
            case "press":
            case "drag":
            case "release":
                if (!joystick.gameObject.activeInHierarchy)
                {
                    return "(the joystick is not on the screen)";
                }
                // press, drag or release on its own uses the centre. With arguments, both X and Y
                // must be numbers, so "drag 1" alone is unknown.
                if (words.Length > 1 && !(isNumber(1) && isNumber(2)))
                {
                    return unknown;
                }
                var data = new PointerEventData();
                var axis = words.Length > 2 ? new Vector2(number(1), number(2)) : Vector2.zero;
                // The axis is scaled by the joystick's radius around its world position. With
                // radius 50 at (100, 100), "drag 1 0" lands at (150, 100) and "drag 0 -1" at (100,
                // 50).
                data.position = new Vector2(joystick.transform.position.x, joystick.transform.position.y) + axis * joystick.radius;
                if (words[0] == "press") { joystick.OnPointerDown(data); }
                else if (words[0] == "drag") { joystick.OnDrag(data); }
                else { joystick.OnPointerUp(data); }
                break;
            case "pause":
            case "resume":
                // pause sends true and resume sends false.
                Host.SendApplicationPause(words[0] == "pause");
                break;
            case "wait":
                if (!isNumber(1))
                {
                    return unknown;
                }
                // Host.Run does the advancing, and the early return skips the closing frame.
                Host.Run(number(1));
                return "";
            default:
                return unknown;
        }
        Host.Frame();
        return "";
    }

    static string Name(AudioSource source)
    {
        // Returns null for a silent source so Screen drops it. Otherwise it gives the clip name, a
        // (muted) mark when muted, and the volume to at most two decimals: 0.5 prints as "0.5",
        // 0.333 as "0.33" and 1 as "1".
        return source.isPlaying ? source.clip.name + (source.mute ? "(muted)" : "") + " " + source.volume.ToString("0.##", CultureInfo.InvariantCulture) : null;
    }

    static string Position(Transform t)
    {
        // Gives the ground position as (x,z) with at most one decimal and leaves out the height,
        // so the log prints as (1.4,38).
        return string.Format(CultureInfo.InvariantCulture, "({0:0.#},{1:0.#})", t.position.x, t.position.z);
    }

    /// <summary>
    /// Builds the report in a fixed order: time and visible buttons, then device settings, then the
    /// player if one is found, then the world. The menu, game screen and popup lines follow only
    /// when they are shown, and music comes last.
    /// </summary>
    public string Screen()
    {
        var lines = new List<string>();
        // A button counts only if it still exists and is active in the hierarchy, so buttons under
        // an inactive parent such as the hidden game screen are left out.
        var visible = buttons.Where(b => b.Value && b.Value.gameObject.activeInHierarchy).Select(b => b.Key);
        lines.Add(string.Format(CultureInfo.InvariantCulture, "t={0:0.00} buttons: {1}", Time.time, string.Join(" ", visible)));
        // The texture limit is shown as a fraction: a masterTextureLimit of 1 prints 1/2 and 2
        // prints 1/4.
        lines.Add(string.Format("device: {0} | textures 1/{1} shadows {2} {3} | facebook activations {4} | game center asked {5} | products {6}",
            Application.platform, 1 << QualitySettings.masterTextureLimit, QualitySettings.shadowDistance, game.shadowLight.shadows,
            Facebook.Unity.FB.ActivationCount, KTGameCenter.SharedCenter().AuthenticateCount, string.Join(",", KTInApp.SharedController().ProductTitles ?? new string[0])));
        var player = Player;
        if (player)
        {
            var actions = player.GetComponent<PlayerActions>();
            var animator = player.GetComponentInChildren<Animator>();
            var sounds = player.GetComponents<AudioSource>().Where(s => s.isPlaying && s.clip != null).Select(s => s.clip.name);
            // "(Clone)" is dropped from the model name, so a copied Wolf prints as Wolf. Without
            // PlayerActions the speed reads 0 and dead reads False.
            lines.Add(string.Format(CultureInfo.InvariantCulture,
                "player {0} at {1} anim={2} speed={3:0.#} health={4} dead={5} sounds: {6}",
                player.GetComponentInChildren<PlayerModelDetails>().name.Replace("(Clone)", ""), player.transform.position,
                animator ? animator.CurrentClip : "-", actions ? actions.AnimSpeedY : 0f, game.gameUI.healthText.text,
                actions && actions.IsDead(), string.Join(" ", sounds)));
        }
        // Each enemy is listed with its health, marked eatable when tagged EatEnemy.
        var enemies = UnityEngine.Object.FindObjectsOfType<EnemyController>().Select(e => e.name + "(" + e.health + (e.CompareTag("EatEnemy") ? ",eatable" : "") + ")");
        // Lists every live object of the six types, with its name and ground position.
        var items = new Type[] { typeof(EatingItem), typeof(Weapon), typeof(CollectableMagicItem), typeof(Collectable), typeof(Mate), typeof(TamedAnimal) }
            .SelectMany(UnityEngine.Object.FindObjectsOfType).Select(o => ((Component)o).name + Position(((Component)o).transform));
        var fire = UnityEngine.Object.FindObjectOfType<Bonfire>();
        var log = UnityEngine.Object.FindObjectOfType<Log>();
        var weapon = player ? player.GetComponentInChildren<PlayerModelDetails>().weapon : null;
        // Host errors are appended only when there are any.
        lines.Add(string.Format("world: enemies {0} | {1} | fire {2} | {3}{4} | shelter {5} | weapon {6}{7}", string.Join(" ", enemies), string.Join(" ", items),
            fire.fireObj.activeSelf ? "lit" : "out", log.name, Position(log.transform), game.shelters[0].group.activeSelf ? "open" : "closed",
            weapon && weapon.activeSelf ? "shown" : "-", Host.Errors.Count > 0 ? " | ERRORS: " + string.Join("; ", Host.Errors.Select(e => e.ToString())) : ""));
        if (game.menuUIObj.activeInHierarchy)
        {
            // Shown only while the menu is active.
            lines.Add("menu: points " + game.getPointsUI.pointsText.text);
        }
        if (game.gameUI.gameObject.activeInHierarchy)
        {
            lines.Add(string.Format("game screen: attack {0} stamina {1} | quest \"{2}\"", game.gameUI.attackText.text, game.gameUI.staminaText.text, game.questController.questText.text));
        }
        var shown = UnityEngine.Object.FindObjectOfType<Popup>();
        if (shown)
        {
            lines.Add("popup: \"" + shown.messageText.text + "\"" + (shown.button.gameObject.activeSelf ? " [" + shown.buttonText.text + "]" : ""));
        }
        // Silent sources give null and are dropped, so an empty music line means nothing is
        // playing.
        var music = new[] { game.soundManager.menuBackgroundSource, game.soundManager.dayBackgroundSource, game.soundManager.nightBackgroundSource }.Select(Name).Where(n => n != null);
        lines.Add("music: " + string.Join(" ", music));
        return string.Join(Environment.NewLine, lines);
    }
}
