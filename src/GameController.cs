/*
 * Central scene controller that other scripts reach through one shared instance. Awake does
 * one-time setup for the whole run: screen sleep, saved data, ads, and on iPhone the Game Center
 * login and in-app products. A static flag guards that setup so it is not repeated when the scene
 * reloads. Start wires the settings and ad events into the sound manager, and OnDestroy removes
 * those same handlers. StartGame builds a session: it spawns and dresses the player from saved
 * choices, swaps the menu for the game UI, and brings up quests, enemies, the mate, shelters and
 * tamed animals. Player stats are base values scaled by saved upgrades.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;
using System;
using UnityEngine.SocialPlatforms;

public class GameController : MonoBehaviour
{
    //SINGLETON
    private static GameController sharedInstance = null;
    public static GameController SharedController()
    {
        return sharedInstance;
    }

    public MainUI mainUI;
    public SettingsUI settingsUI;
    public GameUI gameUI;
    public GetPointsUI getPointsUI;
    public CharacterEditor characterEditor;
    public LocalEnemyGenerator localEnemyGenerator;
    public AmbushController ambushController;
    public QuestController questController;
    public SoundManager soundManager;

    public Mate matePrefab;
    public Shelter[] shelters;

    public TOD_Time todTime;
    public UIJoystick joystick;
    public GameObject menuUIObj;
    public Canvas uiCanvas;
    public Light shadowLight;
    public LayerMask groundLayer;
    public LayerMask enemyLayer;
    public Transform[] playerSpawnPoints;
    public Transform[] portPoints;
    public GameObject[] characters;
    public GameObject[] tamedCharacters;
    public TamedAnimal[] tamedAnimalPrefabs;
    public GameObject playerPrefab;
    public Camera cutSceneCamera;

    private bool isUsingControls;
    private bool isGameActive;

    private static bool hasInitControllers = false;
    void Awake()
    {
        //SINGLETON
        if (sharedInstance == null)
        {
            // The first instance becomes the shared one; later instances leave it unchanged, so
            // SharedController keeps returning the first.
            sharedInstance = this;
        }

        if (!hasInitControllers)
        {
            // Static, so this block runs once per run even if the scene reloads and a new
            // controller wakes.
            hasInitControllers = true;
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
            MyDataController.Initialize();
            // Ad setup depends on the saved purchase state, so the data controller is initialized
            // first.
            bool hasRemovedAds = MyDataController.HasRemovedAds();
            AdManager.Init(hasRemovedAds);
            if(Application.platform == RuntimePlatform.IPhonePlayer)
            {
                KTGameCenter.SharedCenter().Authenticate();
                // Product IDs and display names are paired by index, so the third ID maps to
                // "Remove Ads".
                KTInApp.SharedController().InitializeInApps(
                        new string[] { "com.quatalin.tamed.forest.adventurepoints30000",
                    "com.quatalin.tamed.forest.adventurepoints100000",
                    "com.quatalin.tamed.forest.removeads" },
                        new string[] { "InApp Pack1", "InApp Pack2", "Remove Ads" });
            }
        }
    }

    private void Start()
    {
        ChangeQuality(MyDataController.GetCurrentQuality());
        getPointsUI.Init();
        settingsUI.Init();
        settingsUI.OnSfxChanged += OnSfxVolumeChanged;
        settingsUI.OnMusicChanged += OnMusicVolumeChanged;
        // The starting volumes are read back from settingsUI, which is initialized just above.
        soundManager.Init(GetSfxVolume(), GetMusicVolume());
        soundManager.PlayMenuBackgroundSound();
        AdManager.OnMuteAudioSources += soundManager.MuteBackgroundSources;
        // The time-of-day component reports day or night through this callback, so the sound
        // manager's IsDay follows it.
        todTime.OnPlayBackgroundSound = delegate (bool isDay) {
            soundManager.IsDay = isDay;
        };
    }

    private void OnDestroy()
    {
        // Removes exactly the handlers added in Start, so the settings and ad events stop calling
        // into this destroyed controller.
        settingsUI.OnSfxChanged -= OnSfxVolumeChanged;
        settingsUI.OnMusicChanged -= OnMusicVolumeChanged;
        AdManager.OnMuteAudioSources -= soundManager.MuteBackgroundSources;

        //SINGLETON
        if (sharedInstance != null)
            Destroy(sharedInstance);
    }

    private void InitGameUI(int spawnIndex)
    {
        float strength = GetMyStrength();
        float stamina = GetMyStamina();
        float attack = GetMyAttack();
        // Hands the upgraded stats, the port points and the chosen spawn index to the game UI.
        gameUI.Init(strength, attack, stamina, portPoints, spawnIndex);
    }

    void OnSfxVolumeChanged(float val)
    {
        soundManager.ChangeSfxVolume(val);
    }

    void OnMusicVolumeChanged(float val)
    {
        soundManager.ChangeBackgroundVolume(val);
    }

    void SetupPlayer(GameObject playerObj, int characterIndex, int tatooIndex, string playerName, int health, int attack)
    {
        // An out-of-range tattoo index falls back to 0; characterIndex is not checked and must be
        // valid for both characterEditor.characters and characters.
        if (tatooIndex >= characterEditor.tatoos.Length) tatooIndex = 0;
        var tatooTexture = characterEditor.tatoos[tatooIndex].tatooTexture;
        var tatooOffset = characterEditor.characters[characterIndex].tatooOffset;
        bool hasWeaponUnlocked = MyDataController.IsWeaponUnlocked();
        playerObj.GetComponent<PlayerInitializor>().SetupPlayer(
            characters[characterIndex], tatooTexture, characterEditor.tatooMat,
            tatooOffset, attack, health, hasWeaponUnlocked);
    }

    void SetupMate(Transform playerTransform)
    {
        if (MyDataController.IsMateFound())
        {
            Mate matePlacement = Instantiate(matePrefab);
            matePlacement.transform.localScale = matePrefab.transform.localScale;
            // The mate is offset by -20 on x and -60 on z from the player, then given the player's
            // transform.
            matePlacement.transform.position = playerTransform.position - new Vector3(20, 0, 60);
            matePlacement.Activate(playerTransform);
        }
    }

    /// <summary>
    /// Prefab i stands for tamed animal number i + 1 and goes to standing point i of the first
    /// shelter, which needs at least as many standing points as there are prefabs.
    /// </summary>
    void SetupTamedAnimals()
    {
        for(int i = 0; i < tamedAnimalPrefabs.Length; i++)
        {
            if (MyDataController.IsTamedAnimalRidingUnlocked(i + 1))
            {
                TamedAnimal tamedAnimal = Instantiate(tamedAnimalPrefabs[i]);
                tamedAnimal.transform.localScale = tamedAnimalPrefabs[i].transform.localScale;
                tamedAnimal.transform.localEulerAngles = tamedAnimalPrefabs[i].transform.localEulerAngles;
                tamedAnimal.transform.position = shelters[0].standingPointsTransforms[i].position;
            }
        }
    }

    /// <summary>
    /// Destroys every live TamedAnimal whose number matches; if none match, nothing happens.
    /// </summary>
    void RemoveTamedAnimal(int number)
    {
        TamedAnimal[] tamedAnimals = FindObjectsOfType<TamedAnimal>();
        List<TamedAnimal> tamedAnimalList = new List<TamedAnimal>();
        for(int i = 0; i < tamedAnimals.Length; i++)
        {
            if (tamedAnimals[i].number == number) tamedAnimalList.Add(tamedAnimals[i]);
        }

        if (tamedAnimalList.Count > 0)
        {
            for(int i = 0; i < tamedAnimalList.Count; i++)
            {
                Destroy(tamedAnimalList[i].gameObject);
            }
        }
    }

    /// <summary>
    /// Destroys every TamedAnimal in the scene, whatever its number.
    /// </summary>
    void RemoveAllTamedAnimals()
    {
        TamedAnimal[] tamedAnimals = FindObjectsOfType<TamedAnimal>();
        List<TamedAnimal> tamedAnimalList = new List<TamedAnimal>();
        for (int i = 0; i < tamedAnimals.Length; i++)
        {
            tamedAnimalList.Add(tamedAnimals[i]);
        }

        if (tamedAnimalList.Count > 0)
        {
            for (int i = 0; i < tamedAnimalList.Count; i++)
            {
                Destroy(tamedAnimalList[i].gameObject);
            }
        }
    }

    //PUBLIC

    public float GetMyStrength()
    {
        // Base 260 scaled by one plus the saved upgrade, so an upgrade of 0.5 gives 390; StartGame
        // also uses this as health.
        float baseStrength = 260f;
        float upgradeMultiplier = (1 + MyDataController.GetUpgradeValue(UpgradeType.kStrength));
        float strength = baseStrength * upgradeMultiplier;
        return strength;
    }

    public float GetMyStamina()
    {
        // Base 10 scaled the same way; an upgrade of 1 doubles it to 20.
        float baseStamina = 10f;
        float upgradeMultiplier = (1 + MyDataController.GetUpgradeValue(UpgradeType.kStamina));
        float stamina = baseStamina * upgradeMultiplier;
        return stamina;
    }

    public float GetMyAttack()
    {
        // Base 55 scaled the same way; an upgrade of 0.2 gives 66.
        float baseAttack = 55f;
        float upgradeMultiplier = (1 + MyDataController.GetUpgradeValue(UpgradeType.kAttack));
        float attack = baseAttack * upgradeMultiplier;
        return attack;
    }

    public void AddPopup(string msg, string btnTitle = "", Action ButtonCallback = null)
    {
        // Clears any existing popup first so the new one replaces it.
        RemovePopup();
        Popup popup = Instantiate(Resources.Load("Popup", typeof(Popup))) as Popup;
        // Reparenting keeps the world transform, so the scale is reset to one and z is set to
        // -2500 locally.
        popup.transform.SetParent(uiCanvas.transform);
        popup.transform.localScale = Vector3.one;
        popup.transform.localPosition = new Vector3(popup.transform.localPosition.x, popup.transform.localPosition.y, -2500);
        popup.Init(msg, btnTitle, ButtonCallback);
    }

    public void RemovePopup()
    {
        if (FindObjectOfType<Popup>())
        {
            Destroy(FindObjectOfType<Popup>().gameObject);
        }
    }

    public float GetMusicVolume() { return settingsUI.GetMusicVolume(); }
    public float GetSfxVolume() { return settingsUI.GetSfxVolume(); }
    
    public void ChangeQuality(QualityLevel quality)
    {
        // These defaults apply to any level not in the switch: full textures, shadow distance 50,
        // no shadows.
        int textureQuality = 0;
        int shadowDistance = 50;
        LightShadows lightShadow = LightShadows.None;
        switch (quality)
        {
            case QualityLevel.kHigh:
                 // High is the only level that turns light shadows on; medium and low leave them
                 // off.
                 textureQuality = 0;
                 shadowDistance = 50;
                 lightShadow = LightShadows.Soft;
                break;
            case QualityLevel.kMedium:
                textureQuality = 1;
                shadowDistance = 25;
                break;
            case QualityLevel.kLow:
                textureQuality = 2;
                shadowDistance = 0;
                break;
        }
        // Limit 0 uses full-size textures and each step halves them, so low (2) uses quarter size.
        QualitySettings.masterTextureLimit = textureQuality;
        QualitySettings.shadowDistance = shadowDistance;
        shadowLight.shadows = lightShadow;
        
    }

    public void StartGame()
    {
        // The random index is passed on to InitGameUI, so the game UI knows which spawn point was
        // picked.
        int randomInt = UnityEngine.Random.Range(0, playerSpawnPoints.Length);
        var position = playerSpawnPoints[randomInt].position;
        GameObject playerObj = Instantiate(playerPrefab, position, playerPrefab.transform.rotation);
        int characterIndex = MyDataController.GetMyCurrentCharacter();
        int tatooIndex = MyDataController.GetMyCurrentTatoo(characterIndex);
        string playerName = MyDataController.GetMyName();
        // Strength and attack are truncated to ints, and strength is passed as health: 390.0 gives
        // health 390.
        SetupPlayer(playerObj, characterIndex, tatooIndex, playerName, (int)GetMyStrength(), (int)GetMyAttack());

        menuUIObj.SetActive(false);
        gameUI.gameObject.SetActive(true);
        InitGameUI(randomInt);
        soundManager.PlayGameBackgroundSound();

        // Roaming enemies and ambushes start only once the next quest index is past
        // enemyPlacementQuest.
        if(questController.GetNextQuestIndex() > questController.enemyPlacementQuest)
        {
            localEnemyGenerator.Init(playerObj.transform);
            ambushController.ScheduleAmbush(playerObj.transform);
        }
        questController.Init();
        // The mate is set up after the player exists because it is given the player's transform.
        SetupMate(playerObj.transform);
        for(int i = 0; i < shelters.Length; i++)
        {
            shelters[i].Init();
        }
        SetupTamedAnimals();

    }

    /// <summary>
    /// Unlocks every shelter whose shelterNumber matches, since several shelters can share a
    /// number.
    /// </summary>
    public void UnlockShelterGroup(int shelterNumber)
    {
        for(int i = 0; i < shelters.Length; i++)
        {
            if (shelters[i].shelterNumber == shelterNumber)
            {
                shelters[i].UnlockGroup();
            }
        }
    }

    public void RideTamedAnimal(int number)
    {
        // number is 1-based: number 1 uses tamedCharacters[0].
        var characterObj = tamedCharacters[number - 1];
        FindObjectOfType<PlayerInitializor>().EditCharacter(characterObj);
        // Respawns every unlocked animal and then removes the ridden one. Destroy takes effect at
        // the end of the frame, so RemoveTamedAnimal still finds the old instances, which are
        // already scheduled.
        RemoveAllTamedAnimals();
        SetupTamedAnimals();
        RemoveTamedAnimal(number);
    }

    public void UnlockWeapon()
    {
        // Does nothing when no PlayerController is in the scene.
        if (FindObjectOfType<PlayerController>())
        {
            FindObjectOfType<PlayerController>().UnlockWeapon();
        }
    }

    //GET SET

    public bool IsUsingControl
    {
        get
        {
            return isUsingControls;
        }
        set
        {
            isUsingControls = value;
        }
    }

    public bool IsGameActive
    {
        get
        {
            return isGameActive;
        }
        set
        {
            isGameActive = value;
        }
    }
}
