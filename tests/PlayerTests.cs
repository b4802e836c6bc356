/*
 * Drives the player through scenes launched on saved prefs, feeding text commands to
 * ExampleScene.Do and checking position, animation clip, audio, health text and materials. Most
 * tests start from T.Started, so the start delay is over and the joystick moves the player. Saved
 * CurrentCharacter 1 gives the Eagle model, and the default gives the character whose clips are
 * named Wolf. T.Put runs one frame, so triggers fire before the next assertion.
 */
using System.Globalization;
using IXTADOR.Player;
using UnityEngine;
using UnityEngine.Networking;
using Xunit;

public class PlayerTests
{
    /// <summary>
    /// Passed as the second ApplyDamage argument throughout; the assertions only look at the
    /// returned death flag, the health text and the animation.
    /// </summary>
    static readonly NetworkInstanceId none = NetworkInstanceId.Invalid;

    /// <summary>
    /// The second case saves tattoo index 5 and expects tattoo 0 to be applied instead.
    /// </summary>
    [Theory]
    [InlineData(1, 1)]
    [InlineData(5, 0)]
    public void StartGameSpawnsTheSavedCharacterThenHandsOverTheJoystick(int savedTatoo, int tatoo)
    {
        var s = T.Scene("CurrentCharacter", 1, "CurrentTatoo1", savedTatoo);
        s.Do("tap Start");
        var p = s.Player;
        var model = p.GetComponentInChildren<PlayerModelDetails>();
        Assert.Equal("Eagle(Clone)", model.name);
        Assert.True(p.transform.position.magnitude < 0.1f);
        // The tattoo is a second material on the first renderer, so its texture and the
        // character's offset are read from mats[1].
        var mats = model.myRenderers[0].materials;
        Assert.Equal(2, mats.Length);
        Assert.Same(s.game.characterEditor.tatoos[tatoo].tatooTexture, mats[1].mainTexture);
        Assert.Equal(s.game.characterEditor.characters[1].tatooOffset, mats[1].mainTextureOffset);
        var capsule = p.GetComponent<CapsuleCollider>();
        Assert.Equal(new Vector3(0f, 0.5f, 0f), capsule.center);
        Assert.Equal(1f, capsule.height);
        Assert.False(s.game.menuUIObj.activeSelf);
        Assert.True(s.game.gameUI.gameObject.activeSelf);
        Assert.True(s.game.soundManager.dayBackgroundSource.isPlaying);
        Assert.False(s.game.soundManager.menuBackgroundSource.isPlaying);
        // A press right after Start must not move the player; once the rest of the 1.1 s has
        // passed, the camera sits 5 up and 10 behind, and a new press moves the player over 2
        // units in half a second.
        s.Do("press 0 0.5");
        s.Do("wait 0.5");
        Assert.True(p.transform.position.magnitude < 0.1f);
        s.Do("release");
        s.Do("wait 0.6");
        Assert.True(Vector3.Distance(p.transform.position + new Vector3(0f, 5f, -10f), Camera.main.transform.position) < 0.1f);
        s.Do("press 0 0.5");
        s.Do("wait 0.5");
        Assert.True(p.transform.position.z > 2f);
        Assert.Empty(Host.Errors);
    }

    /// <summary>
    /// Speed is measured over one second after a half-second warm-up, to one decimal: 0.2 gives 2.4
    /// units/s, 0.4 gives 4.8, and FastRun lifts 0.2 to 4.8. HighFly raises the player above 1 only
    /// in the running cases.
    /// </summary>
    [Theory]
    [InlineData(0.2f, false, 2.4f, false)]
    [InlineData(0.4f, false, 4.8f, true)]
    [InlineData(0.2f, true, 4.8f, true)]
    public void JoystickWalksUnderFourAndRunsFromFour(float axis, bool fast, float speed, bool running)
    {
        // Character 1 because HighFly is only shown for that model.
        var s = T.Started("CurrentCharacter", 1);
        var p = s.Player.transform;
        if (fast)
        {
            s.Do("tap FastRun");
        }
        // InvariantCulture keeps the command text the same under any locale.
        s.Do("press 0 " + axis.ToString(CultureInfo.InvariantCulture));
        s.Do("wait 0.5");
        float z = p.position.z;
        s.Do("wait 1");
        Assert.Equal(speed, p.position.z - z, 1);
        s.Do("tap HighFly");
        s.Do("wait 1");
        Assert.Equal(running, p.position.y > 1f);
    }

    [Fact]
    public void JoystickTurnsAndReleaseStops()
    {
        var s = T.Started();
        var p = s.Player.transform;
        // x 1, y 0.5 steers right to a yaw of 50 to 90 within a second; after release, 1.5 s lets
        // the player settle before a further second must move it under 0.05.
        s.Do("press 1 0.5");
        s.Do("wait 1");
        Assert.InRange(p.eulerAngles.y, 50f, 90f);
        s.Do("release");
        s.Do("wait 1.5");
        var at = p.position;
        s.Do("wait 1");
        Assert.True(Vector3.Distance(at, p.position) < 0.05f);
    }

    /// <summary>
    /// 0.05 forward is expected to count as not moving; 0.5 forward or sideways does.
    /// </summary>
    [Theory]
    [InlineData(null, false)]
    [InlineData("press 0 0.05", false)]
    [InlineData("press 0 0.5", true)]
    [InlineData("press -0.5 0", true)]
    public void FastRunAnswersWhetherThePlayerMoves(string input, bool answer)
    {
        var s = T.Started();
        if (input != null)
        {
            s.Do(input);
        }
        Assert.Equal(answer, s.Player.CanFastRun(true));
    }

    [Fact]
    public void JumpRisesFromIdleAndLandsToIdle()
    {
        var s = T.Started();
        var p = s.Player;
        // Jump starts on the tap; by 0.3 s the player is above 0.5, and 2 s later back at height 0
        // and Idle.
        s.Do("tap Jump");
        Assert.Equal("Jump", T.Anim(p));
        s.Do("wait 0.3");
        Assert.True(p.transform.position.y > 0.5f);
        s.Do("wait 2");
        Assert.Equal(0f, p.transform.position.y, 1);
        Assert.Equal("Idle", T.Anim(p));
    }

    /// <summary>
    /// An enemy 2 ahead drops from 100 to 45 (55 damage); one 5 ahead stays at 100, outside the
    /// radius. A second tap plays Attack2 with another one-shot clip.
    /// </summary>
    [Theory]
    [InlineData(2f, 45)]
    [InlineData(5f, 100)]
    public void AttackHurtsEnemiesInRadiusAndAlternates(float z, int health)
    {
        var s = T.Started();
        var p = s.Player;
        var enemy = T.Find<EnemyController>();
        T.Put(enemy, 0f, 0.5f, z);
        s.Do("tap Attack");
        Assert.Equal(health, enemy.health);
        Assert.Equal("Attack", T.Anim(p));
        // Found by its assigned clip, since the alternation shows in LastOneShot.
        var attackSource = System.Array.Find(p.GetComponents<AudioSource>(), a => a.clip != null && a.clip.name == "WolfAttack1");
        var first = attackSource.LastOneShot;
        s.Do("tap Attack");
        Assert.Equal("Attack2", T.Anim(p));
        Assert.NotSame(first, attackSource.LastOneShot);
        s.Do("wait 0.7");
        Assert.Equal("Idle", T.Anim(p));
        s.Do("press 0 0.5");
        s.Do("wait 0.5");
        Assert.True(p.transform.position.z > 1f);
    }

    /// <summary>
    /// Within 8 units health drops 100 to 60, the same 40 that is passed; electricity at 12 leaves
    /// 100.
    /// </summary>
    [Theory]
    [InlineData(MagicType.kFireBall, 8f, 60)]
    [InlineData(MagicType.kElectricity, 8f, 60)]
    [InlineData(MagicType.kElectricity, 12f, 100)]
    public void MagicDamagesEnemies(MagicType magic, float z, int health)
    {
        var s = T.Started();
        var enemy = T.Find<EnemyController>();
        T.Put(enemy, 0f, 0.5f, z);
        s.Player.ApplyMagic(magic, 40f);
        s.Do("wait 1.5");
        Assert.Equal(health, enemy.health);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void InvincibilitySwapsMaterialsAndBlocksDamageForItsTime()
    {
        var s = T.Started();
        var p = s.Player;
        var renderer = p.GetComponentInChildren<PlayerModelDetails>().myRenderers[0];
        var skin = renderer.material;
        // While invincible, 500 damage neither kills nor moves the 260 health text; after 5.1 s
        // the skin is back and 500 is fatal.
        p.ApplyMagic(MagicType.kInvincibility, 0f);
        Assert.Same(p.GetComponent<PlayerActionDetails>().invincibleMat, renderer.material);
        Assert.False(p.ApplyDamage(500, none));
        Assert.Equal("260", s.game.gameUI.healthText.text);
        s.Do("wait 5.1");
        Assert.Same(skin, renderer.material);
        Assert.True(p.ApplyDamage(500, none));
    }

    /// <summary>
    /// At z 5.2 the Eat button shows. Pressing and releasing during the eat must leave the food;
    /// (bool)food is Unity's destroyed test.
    /// </summary>
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void EatingRemovesTheFoodUnlessMovingInterrupts(bool interrupt)
    {
        var s = T.Started();
        var p = s.Player;
        var food = T.Find<EatingItem>();
        T.Put(p, 0f, 0f, 5.2f);
        Assert.True(s.buttons["Eat"].gameObject.activeSelf);
        s.Do("tap Eat");
        Assert.True(T.Plays(p, "WolfEat"));
        if (interrupt)
        {
            s.Do("press 0 -0.5");
            s.Do("release");
        }
        s.Do("wait 2.1");
        Assert.Equal(interrupt, (bool)food);
        Assert.False(T.Plays(p, "WolfEat"));
        Assert.False(s.buttons["Eat"].gameObject.activeSelf);
    }

    [Fact]
    public void EatingTakesADeadEnemyBeforeFood()
    {
        var s = T.Started();
        var food = T.Find<EatingItem>();
        var enemy = T.Find<EnemyController>();
        // The dead enemy lies next to the food, and one Eat must take the body first.
        enemy.ApplyDamage(100);
        T.Put(enemy, 0f, 0.5f, 6f);
        T.Put(s.Player, 0f, 0f, 5.2f);
        s.Do("tap Eat");
        s.Do("wait 2.1");
        Assert.False(enemy);
        Assert.True(food);
    }

    [Fact]
    public void DrinkingAndSwimmingOnWater()
    {
        var s = T.Started();
        var p = s.Player;
        // x -30 is water. Joystick input cuts the second drink short and switches to the swim
        // sound.
        T.Put(p, -30f, 0.1f, 0f);
        s.Do("wait 0.5");
        Assert.True(s.buttons["Drink"].gameObject.activeSelf);
        s.Do("tap Drink");
        Assert.True(T.Plays(p, "WolfDrink"));
        s.Do("wait 2.1");
        Assert.False(T.Plays(p, "WolfDrink"));
        s.Do("tap Drink");
        s.Do("wait 0.5");
        s.Do("press 0 0.2");
        Assert.False(T.Plays(p, "WolfDrink"));
        Assert.True(T.Plays(p, "WolfSwim"));
    }

    /// <summary>
    /// Full health 260: 100 damage shows 160, 300 would give -40 but shows 0. ApplyDamage returns
    /// whether the hit was fatal, matched by the Dead or GotHit clip.
    /// </summary>
    [Theory]
    [InlineData(0, 100, false, "160")]
    [InlineData(0, 300, true, "0")]
    [InlineData(33, 345, true, "0")]
    public void DamageLowersHealthAndReportsDeathAtZero(int upgrade, int damage, bool dies, string shown)
    {
        var s = T.Started("Upgrade0", upgrade);
        var p = s.Player;
        Assert.Equal(dies, p.ApplyDamage(damage, none));
        Assert.Equal(shown, s.game.gameUI.healthText.text);
        Assert.Equal(dies ? "Dead" : "GotHit", T.Anim(p));
    }

    [Fact]
    public void DeathEndsInput()
    {
        var s = T.Started();
        var p = s.Player;
        // 260 is full health, so this kills; later input must not move the player or change the
        // clip.
        p.ApplyDamage(260, none);
        Assert.Equal("Dead", T.Anim(p));
        Assert.True(p.GetComponent<PlayerActions>().IsDead());
        s.Do("press 0 0.5");
        s.Do("tap Jump");
        s.Do("tap Attack");
        s.Do("wait 1");
        Assert.True(p.transform.position.magnitude < 0.1f);
        Assert.Equal("Dead", T.Anim(p));
    }

    [Fact]
    public void LavaBurnsEachPhysicsStepWithSmoke()
    {
        var s = T.Started();
        var p = s.Player;
        var smoke = p.GetComponent<PlayerActionDetails>().smokeEffect;
        // x 30 is lava: a second there costs 45 to 60 of 260, with smoke until the player leaves.
        T.Put(p, 30f, 0.1f, 0f);
        s.Do("wait 1");
        Assert.InRange(int.Parse(s.game.gameUI.healthText.text), 200, 215);
        Assert.True(smoke.activeSelf);
        T.Put(p, 0f, 0f, 0f);
        s.Do("wait 0.1");
        Assert.False(smoke.activeSelf);
    }

    [Fact]
    public void PortShowsTheSpellNowAndMovesASecondLater()
    {
        var s = T.Started();
        var p = s.Player.transform;
        // The spell shows at once; the player stays put for 0.9 s and is at (20, 0, -15) by 1.1 s.
        s.Do("tap Port1");
        Assert.True(s.Player.GetComponent<PlayerActionDetails>().waterSpellEffect.activeSelf);
        s.Do("wait 0.9");
        Assert.True(p.position.magnitude < 0.1f);
        s.Do("wait 0.2");
        Assert.True(Vector3.Distance(new Vector3(20f, 0f, -15f), p.position) < 0.2f);
    }

    [Fact]
    public void LookAtTurnsToTheTargetAndHealingAddsWholePoints()
    {
        var s = T.Started();
        var p = s.Player;
        var target = new GameObject("Target").transform;
        target.position = new Vector3(10f, 0f, 0f);
        p.LookAt(target);
        s.Do("wait 2");
        Assert.InRange(p.transform.eulerAngles.y, 85f, 95f);
        // After StopLookAt, moving the target to -x must not turn the player back.
        p.StopLookAt();
        target.position = new Vector3(-10f, 0f, 0f);
        s.Do("wait 1");
        Assert.InRange(p.transform.eulerAngles.y, 85f, 95f);
        // Only 2 whole points are added: 260 + 2 = 262, so 261 damage leaves 1 and the next point
        // kills.
        p.IncreaseHealth(2.9f);
        Assert.False(p.ApplyDamage(261, none));
        Assert.True(p.ApplyDamage(1, none));
    }

    [Fact]
    public void HighFlyIsForTheFlyingModelUpWhileRunningAndDownAfter()
    {
        Assert.False(T.Started().buttons["HighFly"].gameObject.activeInHierarchy);
        var s = T.Started("CurrentCharacter", 1);
        var p = s.Player.transform;
        Assert.True(s.buttons["HighFly"].gameObject.activeInHierarchy);
        s.Do("press 0 0.4");
        s.Do("wait 0.2");
        // Tapped while running at 0.4: above 3 within 3 s, back on the ground 6 s later.
        s.Do("tap HighFly");
        s.Do("wait 3");
        Assert.True(p.position.y > 3f);
        s.Do("wait 6");
        Assert.Equal(0f, p.position.y, 1);
    }

    [Fact]
    public void MushroomIsThrownOnTheThrowEvent()
    {
        var s = T.Started();
        // The projectile appears only after 0.4 s, more than 1.5 ahead.
        s.Do("tap Mushroom");
        Assert.Null(T.Find<Projectile>());
        s.Do("wait 0.4");
        var mushroom = T.Find<Projectile>();
        Assert.NotNull(mushroom);
        Assert.True(mushroom.transform.position.z > 1.5f);
        s.Do("wait 0.4");
        Assert.Equal("Idle", T.Anim(s.Player));
    }

    [Theory]
    [InlineData(0, "tap Jump", "WolfJump", true)]
    [InlineData(0, "die", "WolfDeath", true)]
    [InlineData(0, "WalkStep", "WolfStep", true)]
    [InlineData(0, "RunBeforeStep", "WolfStepBefore", true)]
    [InlineData(1, "WalkStep", "EagleStep", false)]
    [InlineData(1, "press 0 0.5", "EagleRun", true)]
    public void PlayerSounds(int character, string action, string clip, bool plays)
    {
        var s = T.Started("CurrentCharacter", character);
        var p = s.Player;
        // Single-word actions are animation event names sent to AnimatorEvents; those with a space
        // are scene commands.
        if (action == "die")
        {
            p.ApplyDamage(260, none);
        }
        else if (!action.Contains(" "))
        {
            p.GetComponentInChildren<AnimatorEvents>().SendMessage(action);
        }
        else
        {
            s.Do(action);
        }
        Assert.Equal(plays, T.Plays(p, clip));
    }

    [Fact]
    public void ACharacterWithFewerClipsPlaysThemAfterOneWithMore()
    {
        var s = T.Scene("Initialised", 1, "CurrentCharacter", 1);
        var eagle = s.game.characters[1].GetComponent<PlayerModelDetails>();
        // The Eagle's clip arrays are lengthened before Start, and it attacks twice, jumps and
        // dies on them.
        eagle.attackClips = new[] { eagle.attackClips[0], eagle.attackClips[1], eagle.attackClips[0] };
        eagle.jumpClips = new[] { eagle.jumpClips[0], eagle.jumpClips[0] };
        eagle.deathClips = new[] { eagle.deathClips[0], eagle.deathClips[0] };
        s.Do("tap Start");
        s.Do("wait 1.1");
        s.Do("tap Attack");
        s.Do("wait 0.7");
        s.Do("tap Attack");
        s.Do("wait 0.7");
        s.Do("tap Jump");
        s.Player.ApplyDamage(260, none);
        // A fresh launch with the default character must still play its Wolf clip for each of
        // those actions.
        s = T.Started();
        var p = s.Player;
        s.Do("tap Attack");
        Assert.True(T.Plays(p, "WolfAttack1"));
        s.Do("wait 0.7");
        s.Do("tap Jump");
        Assert.True(T.Plays(p, "WolfJump"));
        p.ApplyDamage(260, none);
        Assert.True(T.Plays(p, "WolfDeath"));
    }

    [Fact]
    public void RandomIdleSoundsShowTheIdleEffect()
    {
        var s = T.Scene();
        // Start without the usual wait: the idle effect turns on as WolfHello plays, and WolfCall1
        // plays 10 s later.
        s.Do("tap Start");
        var p = s.Player;
        var effect = p.GetComponentInChildren<PlayerModelDetails>().idleEffectParentTransform.Find("IdleEffect(Clone)").gameObject;
        Assert.False(effect.activeSelf);
        s.Do("wait 1");
        Assert.True(T.Plays(p, "WolfHello"));
        Assert.True(effect.activeSelf);
        s.Do("wait 10");
        Assert.True(T.Plays(p, "WolfCall1"));
    }
}
