/*
 * Checks world objects around the player: enemies gated by saved quest progress, pickups taken on
 * touch, the mate, shelter groups and tamed animals. Positions along z put the player on each
 * item, and T.Reopen starts a new scene on the same prefs file to check what is restored.
 */
using System.Linq;
using IXTADOR.Player;
using UnityEngine;
using Xunit;

public class WorldTests
{
    /// <summary>
    /// One completed quest gives 2 enemies at start and 4 after 5.1 s; none gives one throughout. A
    /// second later every Hyena must be within 19.
    /// </summary>
    [Theory]
    [InlineData(1, 2, 4)]
    [InlineData(0, 1, 1)]
    public void EnemiesAndAmbushComeOnlyAfterTheirQuest(int completed, int atStart, int afterDelay)
    {
        var s = T.Scene("CompletedQuests", completed);
        s.Do("tap Start");
        Assert.Equal(atStart, T.Count<EnemyController>());
        s.Do("wait 5.1");
        Assert.Equal(afterDelay, T.Count<EnemyController>());
        s.Do("wait 1");
        var player = s.Player.transform.position;
        Assert.All(Object.FindObjectsOfType<EnemyController>().Where(e => e.name.StartsWith("Hyena")),
            e => Assert.True(Vector3.Distance(e.transform.position, player) < 19f));
    }

    [Fact]
    public void PickupsAreTakenOnTouch()
    {
        var s = T.Started();
        var p = s.Player;
        var weapon = T.Find<Weapon>();
        // Each position touches one item: the weapon at 17.6 is saved and shown on the model, the
        // log is pushed past 38.3, and the magic item at 23.6 plays Attack.
        T.Put(p, 0f, 0f, 17.6f);
        Assert.False(weapon);
        Assert.Equal(1, T.Saved("WeaponUnlocked"));
        Assert.True(p.GetComponentInChildren<PlayerModelDetails>().weapon.activeSelf);
        var feather = T.Find<Collectable>();
        T.Put(p, 0f, 0f, 27.6f);
        Assert.False(feather);
        T.Put(p, 0f, 0f, 31.6f);
        Assert.True(T.Find<Bonfire>().fireObj.activeSelf);
        var log = T.Find<Log>().transform;
        T.Put(p, 0f, 0f, 37.2f);
        s.Do("wait 0.5");
        Assert.True(log.position.z > 38.3f);
        var magic = T.Find<CollectableMagicItem>();
        T.Put(p, 0f, 0f, 23.6f);
        Assert.False(magic);
        Assert.Equal("Attack", T.Anim(p));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void MateFollowsOnceFoundAndComesAtNextStart()
    {
        var s = T.Started();
        var mate = T.Find<Mate>().transform;
        // Touching the mate saves MateFound; it then follows the player back, and a reopened start
        // places it near (-20, 0, -60).
        T.Put(s.Player, 0f, 0f, 43.2f);
        Assert.Equal(1, T.Saved("MateFound"));
        T.Put(s.Player, 0f, 0f, 20f);
        s.Do("wait 2");
        Assert.True(mate.position.z < 40f);
        T.Reopen().Do("tap Start");
        Assert.Contains(Object.FindObjectsOfType<Mate>(), m => Vector3.Distance(m.transform.position, new Vector3(-20f, 0f, -60f)) < 1f);
    }

    [Fact]
    public void ShelterGroupUnlockIsSavedAndShownAtNextStart()
    {
        var s = T.Started();
        Assert.False(s.game.shelters[0].group.activeSelf);
        s.game.UnlockShelterGroup(1);
        Assert.True(s.game.shelters[0].group.activeSelf);
        Assert.Equal(1, T.Saved("ShelterGroupUnlocked1"));
        // The saved unlock shows only once Start is tapped.
        s = T.Reopen();
        Assert.False(s.game.shelters[0].group.activeSelf);
        s.Do("tap Start");
        Assert.True(s.game.shelters[0].group.activeSelf);
    }

    [Theory]
    [InlineData(0, "Riding me is locked.")]
    [InlineData(1, "Do you want to ride me?")]
    public void TamedAnimalAsksForMushroomThenOffersTheRide(int unlocked, string question)
    {
        var s = T.Started("TamedAnimalRidingUnlocked1", unlocked);
        var p = s.Player;
        // Unlocking riding adds a second TamedAnimal; riding swaps in the Bear model and removes
        // every tamed animal.
        Assert.Equal(1 + unlocked, T.Count<TamedAnimal>());
        T.Put(p, 0f, 0f, 54.6f);
        Assert.Equal("Bring me a mushroom!", T.Find<Popup>().messageText.text);
        T.Put(p, 0f, 0f, 60f);
        Assert.Equal(question, T.Find<Popup>().messageText.text);
        if (unlocked == 1)
        {
            Assert.Equal("Ride", T.Find<Popup>().buttonText.text);
            s.Do("tap Popup");
            s.Do("wait 0.3");
            Assert.Equal("Bear(Clone)", p.GetComponentInChildren<PlayerModelDetails>().name);
            Assert.Equal(0, T.Count<TamedAnimal>());
            Assert.True(T.Plays(p, "BearRide"));
            Assert.Empty(Host.Errors);
        }
    }
}
