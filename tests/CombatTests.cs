/*
 * Plays combat through the host's scene and checks its effects. A tap held two frames at a screen
 * x punches toward a unit placed beside the player, then the tests read health, counters, animator
 * states, materials, sounds, particles, UI labels and the score board. Deaths are forced by
 * setting private health fields through Host.Set. The ninth fighter death and the player's death
 * are checked to put the game in RESTART, and a later step to build a fresh GameStarter with
 * zeroed counters.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Punches, deaths, the bomb's ad, the coin, the score board and the restart, through the host's scene.
public class CombatTests
{
    /// <summary>
    /// Scales the remaining-health fraction by 300, so a fighter at full health reads 300 and
    /// damage reads in the same points as playerScore.
    /// </summary>
    static float Health(BaseActor unit) { return unit.GetRemainingHealth() * 300; }

    /// <summary>
    /// Taps at screen height 960, the middle, then steps one frame at a time, for at most 10
    /// frames, until the health changes. A punch that never lands therefore just returns with the
    /// health unchanged.
    /// </summary>
    static void Punch(float x, BaseActor unit)
    {
        float health = Health(unit);
        Host.Frames(2, new Vector3(x, 960, 0));
        for (int i = 0; i < 10 && Health(unit) == health; i++) Host.Frames(1);
    }

    [Fact]
    public void APunchDamagesAFighterLessItsDefence()
    {
        Play.Start();
        AIPlayerController fighter = Play.Fighters[0];
        Play.Place(fighter, -0.25f, 0);
        Material normal = fighter.GetComponent<SpriteRenderer>().sharedMaterial;
        int sounds = AudioSource.played;
        // 380 is left of the centre at 540, on the side where the fighter stands, at -0.25 on x.
        Punch(380, fighter);

        float damage = Play.Player.playerScore;
        Assert.Equal(1, Play.Player.landed);
        Assert.InRange(damage, 7.5f, 26);
        // The fighter keeps 3.4 to 7 points more than a bare hit would leave it. For example, a
        // damage of 20 must leave between 283.4 and 287.
        Assert.InRange(Health(fighter) - (300 - damage), 2 * 1.7f, 2 * 3.5f);
        Assert.Equal(Health(fighter) / 300, fighter.transform.Find("UIGroup/Bar/Health").GetComponent<Image>().fillAmount);
        Assert.NotEqual(normal, fighter.GetComponent<SpriteRenderer>().sharedMaterial);
        // Two sounds are expected for the one punch, one of them the "hit" clip.
        Assert.Equal(sounds + 2, AudioSource.played);
        Assert.Contains(Object.FindObjectsOfType<AudioSource>(), l => l.clip != null && l.clip.name == "hit");
        Assert.Equal(1, Object.FindObjectOfType<ParticleManager>().GetParticle("hit")[0].particleCount);
        Assert.NotEqual(0, Play.Player.gameCamera.camera.transform.localPosition.x);
        // The damage number over the fighter has zero green, while the one over the player, next,
        // has full green.
        Assert.Contains(fighter.transform.Find("UIGroup").GetComponentsInChildren<TextMeshProUGUI>(),
            l => l.gameObject.activeSelf && l.text == ((int)damage).ToString() && l.color.g == 0);
        Assert.Contains(Play.Player.transform.Find("UIGroup").GetComponentsInChildren<TextMeshProUGUI>(),
            l => l.gameObject.activeSelf && l.text == ((int)damage).ToString() && l.color.g == 1);
        string[] board = Host.scoreBoard.text.Split('\n');
        // The board always has ten lines, with the attacker's name and whole damage on top.
        Assert.Equal(10, board.Length);
        Assert.Equal(Play.Player.playerName + " " + (int)damage, board[0]);
    }

    [Fact]
    public void KillingAFighterCountsItAndShowsItsGrave()
    {
        Play.Start();
        AIPlayerController fighter = Play.Fighters[0];
        Play.Place(fighter, -0.25f, 0);
        Host.Set(fighter, "healthPoints", 1f);
        Punch(380, fighter);

        Assert.True(fighter.IsDead());
        Assert.Equal(1, Play.Player.killCount);
        Assert.Equal(1, GameStarter.Instance.playerDied);
        Assert.True(fighter.transform.Find("RIP").gameObject.activeSelf);
        Assert.False(fighter.transform.Find("UIGroup").gameObject.activeSelf);
        Assert.All(fighter.GetComponentsInChildren<SphereCollider>(), l => Assert.False(l.enabled));
        Assert.True(fighter.GetComponent<Rigidbody>().isKinematic);

        // Ten frames pass so the second tap is a new punch. landed staying at 1 then shows that
        // the dead fighter takes no more hits.
        Host.Frames(10);
        Punch(380, fighter);
        Assert.Equal(1, Play.Player.landed);
        Assert.Equal(GameStarter.GameState.GAME, GameStarter.Instance.gameState);
    }

    [Fact]
    public void TheNinthFighterDeathRestartsTheGameWithCountersAtZero()
    {
        Play.Start();
        GameStarter first = GameStarter.Instance;
        AIPlayerController fighter = Play.Fighters[0];
        Play.Place(fighter, -0.25f, 0);
        Host.Set(fighter, "healthPoints", 1f);
        // Eight earlier deaths are preset, so this kill is the ninth.
        first.playerDied = 8;
        Punch(380, fighter);
        Assert.Equal(GameStarter.GameState.RESTART, first.gameState);

        Host.Frames(30);
        Assert.NotSame(first, GameStarter.Instance);
        Assert.Equal(GameStarter.GameState.GAME, GameStarter.Instance.gameState);
        Assert.Equal(0, GameStarter.Instance.playerDied);
        Assert.Equal(0, Play.Player.punches);
        // Nine live fighters and ten bats for each of them after the restart.
        Assert.Equal(9, Play.Fighters.Count(l => !l.IsDead()));
        Assert.Equal(9 * 10, Object.FindObjectsOfType<BatController>().Length);
    }

    [Fact]
    public void AFighterPunchesThePlayerToDeathAndTheGameRestarts()
    {
        Play.Start();
        AIPlayerController fighter = Play.Fighters[0];
        Play.Place(fighter, -0.25f, 0);
        // Enabled here, so the fighter attacks. The player has 1 health point, and the loop stops
        // at death or after 500 frames.
        fighter.enabled = true;
        Host.Set(Play.Player, "healthPoints", 1f);
        for (int i = 0; i < 500 && !Play.Player.IsDead(); i++) Host.Frames(1);

        Assert.True(fighter.landed > 0);
        Assert.True(Play.Player.transform.Find("RIP").gameObject.activeSelf);
        Assert.Equal(GameStarter.GameState.RESTART, GameStarter.Instance.gameState);
    }

    [Fact]
    public void APunchKnocksABatBackAgainstItsFacingAndALethalOneCountsIt()
    {
        Play.Start();
        BatController[] bats = Object.FindObjectsOfType<BatController>();
        // Chasing the player from its left, the bat faces right, so the punch knocks it left.
        Play.Place(bats[0], -0.3f, 0);
        Host.Set(bats[0], "healthPoints", 100f);
        Punch(380, bats[0]);
        // One more frame lets the knock-back velocity and the animator state show.
        Host.Frames(1);

        Assert.True(bats[0].GetComponent<Rigidbody>().velocity.x < 0);
        Assert.Equal("BAT_DEATH", bats[0].GetComponent<Animator>().state);
        Assert.Null(bats[0].target);
        // Still zero after 100 health points minus one punch, so batsKilled counts only lethal
        // hits.
        Assert.Equal(0, GameStarter.Instance.batsKilled);

        Host.Frames(10);
        Play.Place(bats[1], -0.25f, 0);
        Host.Set(bats[1], "healthPoints", 1f);
        Punch(380, bats[1]);
        Assert.Equal(1, GameStarter.Instance.batsKilled);
        Assert.Equal(1, Play.Player.killCount);
    }

    [Fact]
    public void APunchKnocksASlimeAwayAndItsHitMaterialGoesBack()
    {
        Play.Start();
        SlimeController slime = Object.FindObjectOfType<SlimeController>();
        Play.Place(slime, 0.25f, 0);
        Host.Set(slime, "healthPoints", 100f);
        Material normal = slime.GetComponent<SpriteRenderer>().sharedMaterial;
        Punch(700, slime);
        Host.Frames(1);

        Assert.True(slime.GetComponent<Rigidbody>().velocity.x > 0);
        Assert.Equal("SLIME_DEATH", slime.GetComponent<Animator>().state);
        Assert.NotEqual(normal, slime.GetComponent<SpriteRenderer>().sharedMaterial);
        Host.Frames(10);
        // Ten frames after the hit, the slime's usual material is back.
        Assert.Equal(normal, slime.GetComponent<SpriteRenderer>().sharedMaterial);
    }

    [Fact]
    public void TheBombTakesThreePunchesThenItsAdBoostsThePlayer()
    {
        Play.Start();
        BombController bomb = Object.FindObjectOfType<BombController>();
        int ads = AdsController.shown;
        Punch(700, bomb);
        // The first punch takes the same 7.5 to 26 as a fighter's, from 60.
        Assert.InRange(Health(bomb), 60 - 26, 60 - 7.5f);
        Host.Frames(10);
        Punch(700, bomb);
        // The second punch leaves exactly 1 point, whatever it would have dealt, and the third
        // sets off BOMB_BOOM.
        Assert.Equal(1, Health(bomb), 3);
        Host.Frames(10);
        Punch(700, bomb);
        Host.Frames(1);
        Assert.Equal("BOMB_BOOM", bomb.GetComponent<Animator>().state);

        Host.Frames(90);
        // No ad is shown in the 90 frames after the explosion, and one is shown within the next
        // 15, along with the player's Lv3 aura.
        Assert.Equal(ads, AdsController.shown);
        Assert.False(Play.Emitting(Play.Player, "Lv3"));
        Host.Frames(15);
        Assert.Equal(ads + 1, AdsController.shown);
        Assert.True(Play.Emitting(Play.Player, "Lv3"));
    }

    [Fact]
    public void BoostAndRageLightTheAuraLevels()
    {
        Play.Start();
        // Holding P for a frame lights only Lv3.
        Host.Frames(1, null, KeyCode.P);
        Assert.True(Play.Emitting(Play.Player, "Lv3"));
        Assert.False(Play.Emitting(Play.Player, "Lv2"));

        Play.Start();
        // Play.Start again gives a fresh scene. Each UpdateRage call is then repeated until the
        // next aura level lights, and the checks show that only one level emits at a time.
        Host.Set(Play.Player, "rngNumber", 2.9f);
        while (!Play.Emitting(Play.Player, "Lv2")) Play.Player.UpdateRage();
        Assert.False(Play.Emitting(Play.Player, "Lv3"));
        while (!Play.Emitting(Play.Player, "Lv3")) Play.Player.UpdateRage();
        Assert.False(Play.Emitting(Play.Player, "Lv2"));
    }

    [Fact]
    public void WalkingOverTheCoinEmitsItsParticleWhereTheCoinWas()
    {
        Play.Start();
        CoinController coin = Object.FindObjectOfType<CoinController>();
        ParticleSystem sparkle = coin.GetComponentInChildren<ParticleSystem>();
        Vector3 at = sparkle.transform.position;
        // Placed 0.4 to the coin's right. Pressing at the centre, then dragging left to x 340,
        // runs the player onto it.
        Play.Player.transform.position = coin.transform.position + new Vector3(0.4f, 0, 0);
        Host.Frames(1, new Vector3(540, 960, 0));
        Host.Frames(30, new Vector3(340, 960, 0));

        Assert.False(coin.gameObject.activeSelf);
        Assert.Equal(1, sparkle.particleCount);
        Assert.Null(sparkle.transform.parent);
        // Compared through ToString, to two decimals, so float noise in the sparkle's world
        // position after it is unparented does not fail the test.
        Assert.Equal(at.ToString(), sparkle.transform.position.ToString());
    }
}
