/*
 * Keeps saved progress behind typed getters and setters over KTPlayerPrefs string keys. Initialize
 * writes quality, both volumes, character and name once, then sets a flag so later runs leave
 * saved values alone. Until it has run, those keys hold nothing written by this class. Fractions
 * are converted to and from whole percents at this boundary, so callers always work in fractions.
 */
using UnityEngine;

/// <summary>
/// Saved progress on KTPlayerPrefs. Flags are ints 1/0; volumes and upgrade values are ints in
/// percent. Keys with a number or type end in that number (the upgrade type as its int value).
/// </summary>
public static class MyDataController
{
    /// <summary>
    /// Deleting this key makes the next Initialize write the defaults again, overwriting the saved
    /// quality, volumes, character and name.
    /// </summary>
    private const string initialisedKey = "Initialised";
    private const string removedAdsKey = "RemovedAds";
    private const string qualityKey = "Quality";
    private const string weaponUnlockedKey = "WeaponUnlocked";
    private const string mateFoundKey = "MateFound";
    private const string tamedAnimalRidingKey = "TamedAnimalRidingUnlocked";
    private const string upgradeKey = "Upgrade";
    private const string characterKey = "CurrentCharacter";
    private const string tatooKey = "CurrentTatoo";
    private const string nameKey = "MyName";
    private const string sfxVolumeKey = "SfxVolume";
    private const string musicVolumeKey = "MusicVolume";
    private const string shelterGroupKey = "ShelterGroupUnlocked";
    private const string pointsKey = "Points";
    private const string completedQuestsKey = "CompletedQuests";

    public static void Initialize()
    {
        if (KTPlayerPrefs.GetInt(initialisedKey) == 1)
        {
            return;
        }
        // The defaults are high quality, full volumes (stored as 100), character 0 and an empty
        // name.
        SetCurrentQuality(QualityLevel.kHigh);
        SetSfxVolume(1f);
        SetMusicVolume(1f);
        KTPlayerPrefs.SetInt(characterKey, 0);
        KTPlayerPrefs.SetString(nameKey, "");
        // The flag is written last, so if the app stops part way, the next run writes all the
        // defaults again.
        KTPlayerPrefs.SetInt(initialisedKey, 1);
    }

    public static bool HasRemovedAds()
    {
        return KTPlayerPrefs.GetInt(removedAdsKey) == 1;
    }

    public static QualityLevel GetCurrentQuality()
    {
        // The cast does no range check, so a stored int outside QualityLevel's members comes back
        // as that bare number.
        return (QualityLevel)KTPlayerPrefs.GetInt(qualityKey);
    }

    public static void SetCurrentQuality(QualityLevel quality)
    {
        KTPlayerPrefs.SetInt(qualityKey, (int)quality);
    }

    public static bool IsWeaponUnlocked()
    {
        return KTPlayerPrefs.GetInt(weaponUnlockedKey) == 1;
    }

    public static void UnlockWeapon()
    {
        KTPlayerPrefs.SetInt(weaponUnlockedKey, 1);
    }

    public static bool IsMateFound()
    {
        return KTPlayerPrefs.GetInt(mateFoundKey) == 1;
    }

    public static void SetMateFound()
    {
        KTPlayerPrefs.SetInt(mateFoundKey, 1);
    }

    public static bool IsTamedAnimalRidingUnlocked(int number)
    {
        // The key is the prefix followed by the number as text, so animal 2 reads
        // "TamedAnimalRidingUnlocked2".
        return KTPlayerPrefs.GetInt(tamedAnimalRidingKey + number) == 1;
    }

    public static float GetUpgradeValue(UpgradeType upgradeType)
    {
        // The upgrade type's int value is appended to the key. Type 3 reads "Upgrade3", and a
        // stored 150 comes back as 1.5.
        return KTPlayerPrefs.GetInt(upgradeKey + (int)upgradeType) / 100f;
    }

    public static int GetMyCurrentCharacter()
    {
        return KTPlayerPrefs.GetInt(characterKey);
    }

    public static int GetMyCurrentTatoo(int character)
    {
        // Each character has its own key, so character 0 reads "CurrentTatoo0".
        return KTPlayerPrefs.GetInt(tatooKey + character);
    }

    public static string GetMyName()
    {
        return KTPlayerPrefs.GetString(nameKey);
    }

    public static float GetSfxVolume()
    {
        return KTPlayerPrefs.GetInt(sfxVolumeKey) / 100f;
    }

    public static void SetSfxVolume(float volume)
    {
        // Rounds to a whole percent, so 0.756 saves as 76 and reads back as 0.76. There is no
        // clamp, so 1.5 saves as 150.
        KTPlayerPrefs.SetInt(sfxVolumeKey, Mathf.RoundToInt(volume * 100));
    }

    public static float GetMusicVolume()
    {
        return KTPlayerPrefs.GetInt(musicVolumeKey) / 100f;
    }

    public static void SetMusicVolume(float volume)
    {
        KTPlayerPrefs.SetInt(musicVolumeKey, Mathf.RoundToInt(volume * 100));
    }

    public static bool IsShelterGroupUnlocked(int shelterNumber)
    {
        return KTPlayerPrefs.GetInt(shelterGroupKey + shelterNumber) == 1;
    }

    public static void UnlockShelterGroup(int shelterNumber)
    {
        KTPlayerPrefs.SetInt(shelterGroupKey + shelterNumber, 1);
    }

    public static int GetPoints()
    {
        return KTPlayerPrefs.GetInt(pointsKey);
    }

    public static int GetCompletedQuests()
    {
        // QuestController uses this count as the index of the next quest.
        return KTPlayerPrefs.GetInt(completedQuestsKey);
    }
}
