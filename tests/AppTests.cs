/*
 * xUnit tests drive the game from its first launch and check start-up defaults, saved settings,
 * day and night music, platform services, volume sliders, quality levels, upgrade stats, popups
 * and the KTPlayerPrefs encoding. Most tests build a scene, issue text commands such as "tap
 * Start", "wait 31" or "slide sfx 0.3", then assert on game objects, engine settings and saved
 * preference values. Some counters may already hold counts from earlier tests, so those tests read
 * them before acting and compare differences instead of absolute values.
 */
using System.IO;
using Facebook.Unity;
using UnityEngine;
using Xunit;

public class AppTests
{
    /// <summary>
    /// In the second row, saved volumes 30 and 40 are expected back as 0.3 and 0.4, quality 2 as
    /// texture limit 2 with shadows off, and Points 120 as the text "120". The first row expects
    /// the defaults 1, 1, 0, soft shadows and "0".
    /// </summary>
    [Theory]
    [InlineData(false, 1f, 1f, 0, LightShadows.Soft, "0")]
    [InlineData(true, 0.3f, 0.4f, 2, LightShadows.None, "120")]
    public void AppStartWritesDefaultsOnlyOnFirstRun(bool saved, float sfx, float music, int textures, LightShadows shadows, string points)
    {
        T.FirstLaunch();
        var s = saved ? T.Scene("Initialised", 1, "RemovedAds", 1, "Quality", 2, "SfxVolume", 30, "MusicVolume", 40, "Points", 120) : T.Scene();
        // Initialised is expected to read 1 after start in both rows, whether or not it was stored
        // beforehand.
        Assert.Equal(1, T.Saved("Initialised"));
        Assert.Equal(saved, AdManager.HasRemovedAds);
        Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
        Assert.Equal(textures, QualitySettings.masterTextureLimit);
        Assert.Equal(shadows, s.game.shadowLight.shadows);
        Assert.Equal(points, s.game.getPointsUI.pointsText.text);
        Assert.Equal(sfx, s.game.GetSfxVolume());
        Assert.True(s.game.soundManager.menuBackgroundSource.isPlaying);
        Assert.Equal(music, s.game.soundManager.menuBackgroundSource.volume);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void SkyClockSwitchesGameMusicBetweenDayAndNight()
    {
        var s = T.Scene();
        var sound = s.game.soundManager;
        s.Do("tap Start");
        Assert.True(sound.dayBackgroundSource.isPlaying);
        // The expectations put night music 31 seconds after the start tap and day music again
        // after another 60 seconds.
        s.Do("wait 31");
        Assert.True(sound.nightBackgroundSource.isPlaying);
        Assert.False(sound.dayBackgroundSource.isPlaying);
        s.Do("wait 60");
        Assert.True(sound.dayBackgroundSource.isPlaying);
        Assert.False(sound.nightBackgroundSource.isPlaying);
    }

    /// <summary>
    /// Only a first launch on IPhonePlayer is expected to authenticate once and set up the three
    /// products. A repeat iPhone launch or an Android first launch leaves the count unchanged.
    /// </summary>
    [Theory]
    [InlineData(RuntimePlatform.IPhonePlayer, true, 1)]
    [InlineData(RuntimePlatform.IPhonePlayer, false, 0)]
    [InlineData(RuntimePlatform.Android, true, 0)]
    public void GameCenterAndProductsOnFirstIPhoneStart(RuntimePlatform platform, bool first, int asked)
    {
        if (first)
        {
            T.FirstLaunch();
        }
        var products = KTInApp.SharedController();
        // The count is compared as a difference from this value, so authentications from earlier
        // tests do not matter.
        int before = KTGameCenter.SharedCenter().AuthenticateCount;
        T.Launch(platform);
        Assert.Equal(before + asked, KTGameCenter.SharedCenter().AuthenticateCount);
        if (asked == 1)
        {
            Assert.Equal(3, products.ProductIds.Length);
            Assert.Equal(new[] { "InApp Pack1", "InApp Pack2", "Remove Ads" }, products.ProductTitles);
        }
    }

    [Fact]
    public void FacebookActivatesOnFirstTrackerAndEachResume()
    {
        T.FirstLaunch();
        int before = FB.ActivationCount;
        // The first scene after a first launch should activate once. The second scene and the
        // pause add nothing, and each resume adds one, giving before + 3.
        T.Scene();
        Assert.True(FB.IsInitialized);
        Assert.Equal(before + 1, FB.ActivationCount);
        var s = T.Scene();
        s.Do("pause");
        Assert.Equal(before + 1, FB.ActivationCount);
        s.Do("resume");
        s.Do("resume");
        Assert.Equal(before + 3, FB.ActivationCount);
    }

    [Fact]
    public void VolumeSlidersReachTheSoundsAndAreSaved()
    {
        var s = T.Started();
        s.Do("slide sfx 0.3");
        s.Do("slide music 0.4");
        // The player's attack sound is found by clip name. The slider fractions 0.3 and 0.4 are
        // expected to be saved as 30 and 40.
        var attack = System.Array.Find(s.Player.GetComponents<AudioSource>(), a => a.clip != null && a.clip.name == "WolfAttack1");
        Assert.Equal(0.3f, attack.volume);
        Assert.Equal(30, T.Saved("SfxVolume"));
        Assert.Equal(0.4f, s.game.soundManager.dayBackgroundSource.volume);
        Assert.Equal(40, T.Saved("MusicVolume"));
    }

    [Theory]
    [InlineData("High", 0, 0, 50f, LightShadows.Soft)]
    [InlineData("Medium", 1, 1, 25f, LightShadows.None)]
    [InlineData("Low", 2, 2, 0f, LightShadows.None)]
    [InlineData(null, 7, 0, 50f, LightShadows.None)]
    public void QualityIsSavedAndApplied(string button, int level, int textures, float shadowDistance, LightShadows shadows)
    {
        var s = T.Scene();
        // Tapping another level first makes the row's level a real change: Low first, or Medium
        // when the row itself taps Low.
        s.Do(button == "Low" ? "tap Medium" : "tap Low");
        if (button == null)
        {
            // Level 7, which no button uses, is expected to give texture limit 0 and shadow
            // distance 50 but no shadows, and nothing is checked as saved.
            s.game.ChangeQuality((QualityLevel)level);
        }
        else
        {
            s.Do("tap " + button);
            Assert.Equal(level, T.Saved("Quality"));
        }
        Assert.Equal(textures, QualitySettings.masterTextureLimit);
        Assert.Equal(shadowDistance, QualitySettings.shadowDistance);
        Assert.Equal(shadows, s.game.shadowLight.shadows);
    }

    /// <summary>
    /// With no upgrades, health, stamina and attack show 260, 10 and 55. Upgrades of 50, 100 and 20
    /// raise them to 390, 20 and 66.
    /// </summary>
    [Theory]
    [InlineData(0, 0, 0, "260", "10", "55")]
    [InlineData(50, 100, 20, "390", "20", "66")]
    public void StatsGrowWithUpgrades(int strength, int stamina, int attack, string health, string staminaShown, string attackShown)
    {
        var s = T.Scene("Upgrade0", strength, "Upgrade1", stamina, "Upgrade2", attack);
        s.Do("tap Start");
        Assert.Equal(health, s.game.gameUI.healthText.text);
        Assert.Equal(staminaShown, s.game.gameUI.staminaText.text);
        Assert.Equal(attackShown, s.game.gameUI.attackText.text);
    }

    [Fact]
    public void PopupsShowOneAtATime()
    {
        var s = T.Scene();
        int calls = 0;
        s.game.AddPopup("first", "OK", () => calls++);
        s.game.AddPopup("second", "Go", () => calls += 10);
        // The second popup is expected to replace the first after a short wait, so only its
        // callback runs and calls becomes 10, not 11.
        s.Do("wait 0.02");
        var popup = Assert.Single(Object.FindObjectsOfType<Popup>());
        Assert.Equal("second", popup.messageText.text);
        Assert.Equal("Go", popup.buttonText.text);
        s.Do("tap Popup");
        Assert.Equal(10, calls);
        Assert.Null(T.Find<Popup>());
        // A popup added with only a message is expected to hide its button. RemovePopup then
        // leaves no popup after the wait.
        s.game.AddPopup("note");
        Assert.False(T.Find<Popup>().button.gameObject.activeSelf);
        s.game.RemovePopup();
        s.Do("wait 0.02");
        Assert.Null(T.Find<Popup>());
    }

    [Fact]
    public void KTPlayerPrefsKeepsIntsLongsAndStringsInTheFile()
    {
        T.Scene();
        KTPlayerPrefs.SetInt("a", -7);
        KTPlayerPrefs.SetLong("b", 5000000000L);
        KTPlayerPrefs.SetString("c", "x$y");
        // Values are read back only after PlayerPrefs.Load, checking a negative int, a long beyond
        // int range and a string holding $.
        PlayerPrefs.Load();
        Assert.Equal(-7, KTPlayerPrefs.GetInt("a"));
        Assert.Equal(5000000000L, KTPlayerPrefs.GetLong("b"));
        Assert.Equal("x$y", KTPlayerPrefs.GetString("c"));
    }

    [Theory]
    [InlineData(null)]
    [InlineData("12")]
    [InlineData("1$x")]
    public void KTPlayerPrefsGivesZeroForMissingOrMalformed(string stored)
    {
        T.Scene();
        if (stored != null)
        {
            // Writes straight to the raw key the test expects KTPlayerPrefs to use, the key's hash
            // code followed by the key. A value without a valid encoding can then be stored, and
            // both getters must return zero.
            PlayerPrefs.SetString("k".GetHashCode() + "k", stored);
        }
        Assert.Equal(0, KTPlayerPrefs.GetInt("k"));
        Assert.Equal(0L, KTPlayerPrefs.GetLong("k"));
    }
}
