/*
 * Runs the example's scenes through the stub engine's frame loop and checks the game's scripts by
 * what they visibly change: magazines, bullet counts, points, health, rounds and camera position.
 * Each test starts with Play.Load, which empties the scene and builds a new one, and then runs
 * frames of 1/60 s, so a frame count divided by 60 gives seconds. The engine's state is static
 * (the scene, Time, Input, Application.hasQuit), so the tests run one at a time, and anything
 * static that a test changes carries over to the next test.
 */
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Drives the example's scenes frame by frame, as the engine would.
public static class Play
{
    /// <summary>
    /// The scene only gets built inside the frame that follows LoadScene. That same frame sends
    /// Start and one Update, so the scene has already had one full frame when Load returns.
    /// </summary>
    public static void Load(int scene)
    {
        Program.Register();
        SceneManager.LoadScene(scene);
        Engine.Frame();
    }

    /// <summary>
    /// Every frame gets the same held set. A button held over several frames is therefore a press
    /// (GetButtonDown) only in the first of them; a second press needs a frame with nothing held in
    /// between.
    /// </summary>
    public static void Run(int frames, params string[] held)
    {
        for (int i = 0; i < frames; i++) Engine.Frame(held);
    }

    public static T Find<T>() => GameObject.FindObjectOfType<T>();
    /// <summary>
    /// The bullet prefab was taken out of the scene by Prefab(), so only bullets that have been
    /// fired are counted.
    /// </summary>
    public static int Bullets => GameObject.FindObjectsOfType<BulletMovement>().Length;
    public static GunScript Held => Find<GunManager>().currentScript;
    /// <summary>
    /// Reads a private field by its exact name. If no such field exists, GetField gives null and
    /// the read throws.
    /// </summary>
    public static object Get(object target, string field) => target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
}

public class JobTests
{
    [Fact]
    public void TitleMenuFadesPlaysAndQuits()
    {
        // The title Text is the only Text in scene 0, so Find<Text> returns it.
        Play.Load(0);
        Text title = Play.Find<Text>();
        Play.Run(60);
        Assert.InRange(title.color.g, 0.4f, 0.6f);
        // The two colour checks fall at 1 s and at 3.5 s into the fade.
        Play.Run(150);
        Assert.InRange(title.color.g, 0.15f, 0.35f); // back towards red on the second leg

        Program.Click("Play");
        // Click only queues the level, so this frame is the one that builds it.
        Play.Run(1);
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.NotNull(GameObject.Find("Player"));

        // Quit only exists in the title scene, so the title scene is loaded again first.
        Play.Load(0);
        Program.Click("Quit");
        Assert.True(Application.hasQuit);
        // Cleared here because the flag is static and would otherwise stay set after this test.
        Application.hasQuit = false;
    }

    [Fact]
    public void GunsFireAtTheirRateAndOnlyWithAmmo()
    {
        Play.Load(1);
        Play.Run(30);
        GunScript pistol = Play.Held;
        // The pistol is not automatic. Thirty frames of one unbroken hold fire it once, taking it
        // from 8 to 7.
        Play.Run(30, "Fire1");
        Assert.Equal(7, pistol.mag);
        Play.Run(1);
        // Releasing for a frame and then pressing again fires a second round.
        Play.Run(1, "Fire1");
        Assert.Equal(6, pistol.mag);

        Play.Find<GunManager>().NewGun(1);
        GunScript rifle = Play.Held;
        // The rifle's fire rate is 0.1 s, which is 6 frames. Holding for 3 frames fires one shot.
        Play.Run(3, "Fire1");
        Assert.Equal(29, rifle.mag);
        Play.Run(60, "Fire1");
        // One more second at 0.1 s a shot is about ten shots. The range allows for rounding to
        // whole frames.
        Assert.InRange(rifle.mag, 19, 21);
        // A gun that is not held keeps its magazine.
        Assert.Equal(6, pistol.mag);
        rifle.mag = 0;
        Play.Run(120);
        Play.Run(20, "Fire1");
        // The 120 idle frames let the earlier bullets leave play. After that, holding Fire1 with
        // an empty magazine makes no bullet at all.
        Assert.Equal(0, Play.Bullets);
        Assert.Equal(0, rifle.mag);

        Play.Find<GunManager>().NewGun(2);
        GunScript shotgun = Play.Held;
        Play.Run(1);
        Play.Run(1, "Fire1");
        // No bullets were left in play before this press, so all ten come from one shell, and the
        // shell takes one round, from 6 to 5.
        Assert.Equal(10, Play.Bullets);
        Assert.Equal(5, shotgun.mag);
    }

    [Fact]
    public void ReloadFillsTheMagazineFromTheReserve()
    {
        Play.Load(1);
        Play.Run(30);
        GunScript pistol = Play.Held;
        Play.Run(1, "Fire1");
        // R key is held in the frame right after the shot, while the magazine is at 7 of 8.
        Play.Run(1, "R key");
        Assert.True(pistol.reloading);
        Assert.True(pistol.sliderEnabler.activeSelf);
        Play.Run(60);
        Assert.InRange(pistol.reloadSlider.value, 0.9f, 1.1f);
        // After one second the slider is full, but no round has moved yet.
        Assert.Equal(7, pistol.mag);
        Play.Run(65);
        Assert.Equal(8, pistol.mag);
        // After about 2.1 s one round has moved: 7 + 1 = 8 in the magazine and 40 − 1 = 39 in
        // reserve.
        Assert.Equal(39, pistol.ammoReserve);
        Assert.False(pistol.sliderEnabler.activeSelf);

        pistol.mag = 2;
        pistol.ammoReserve = 3;
        Play.Run(1, "R key");
        Play.Run(125);
        Assert.Equal(5, pistol.mag);
        // Six rounds are missing but only 3 are in reserve, so the magazine goes 2 + 3 = 5 and the
        // reserve empties.
        Assert.Equal(0, pistol.ammoReserve);
    }

    [Fact]
    public void BulletsHurtZombiesAndDespawnAtWallsAndRange()
    {
        Play.Load(1);
        Play.Run(30);
        EnemyScript zombie = Play.Find<EnemyScript>(); // the first zombie comes in from the east, in the line of fire
        PlayerMovement player = Play.Find<PlayerMovement>();
        Play.Run(1, "Fire1");
        Play.Run(30);
        // The pistol deals 50 damage, so 150 − 50 leaves 100, with 10 points for the hit. The
        // bullet is used up.
        Assert.Equal(100f, (float)Play.Get(zombie, "currentHealth"));
        Assert.Equal(10, player.points);
        Assert.Equal(0, Play.Bullets);

        // The wall sits at (0, −5) on the BulletWall layer, straight ahead after this turn.
        player.transform.rotation = Quaternion.Euler(0, 0, -90); // towards the wall
        Play.Run(1, "Fire1");
        Assert.Equal(1, Play.Bullets);
        Play.Run(15);
        Assert.Equal(0, Play.Bullets);

        player.transform.rotation = Quaternion.Euler(0, 0, 90); // towards open ground
        Play.Run(1, "Fire1");
        Assert.Equal(1, Play.Bullets);
        Play.Run(40);
        // Nothing lies to the north to stop this bullet. It is still in play after 40 frames and
        // gone by 80.
        Assert.Equal(1, Play.Bullets);
        Play.Run(40);
        Assert.Equal(0, Play.Bullets);
    }

    [Fact]
    public void ZombieBreaksInChasesAndHurtsThePlayer()
    {
        Play.Load(1);
        GameManagerScript game = Play.Find<GameManagerScript>();
        SpawnBarrier barrier = game.spawnBarriers[0];
        EnemyScript zombie = Play.Find<EnemyScript>();
        PlayerMovement player = Play.Find<PlayerMovement>();
        // SpawnZombie makes each zombie a child of its barrier, and the first barrier is the
        // eastern one at (10, 0).
        Assert.Same(barrier, zombie.GetComponentInParent<SpawnBarrier>());
        Play.Run(150);
        // Within 2.5 s the zombie has reached the entrance at (11, 0) and taken one board off,
        // leaving 5.
        Assert.True(Vector2.Distance(zombie.transform.position, barrier.entranceWaypoint.position) < 0.01f);
        Assert.Equal(5, barrier.health);
        Play.Run(950);
        // By about 18 s all six boards are gone.
        Assert.True(barrier.CheckDamage());
        for (int i = 0; i < 1200 && player.health == 3; i++) Play.Run(1);
        Assert.True(player.health < 3);
        // Both circles have a radius of 0.5, so a trigger fires once the centres are less than 0.5
        // + 0.5 = 1 apart.
        Assert.Contains(GameObject.FindObjectsOfType<EnemyScript>(), z => Vector2.Distance(z.transform.position, player.transform.position) < 1f);

        zombie.TakeDamage(1000);
        // Destroy only takes effect at the end of a frame, so one frame runs before the zombie
        // stops being found.
        Play.Run(1);
        Assert.Equal(60, player.points);
        Assert.Equal(1, game.zombiesKilled);
        Assert.DoesNotContain(zombie, GameObject.FindObjectsOfType<EnemyScript>());
    }

    [Fact]
    public void ClearingARoundStartsTheNextAfterTheCooldown()
    {
        Play.Load(1);
        Play.Run(1);
        GameManagerScript game = Play.Find<GameManagerScript>();
        Assert.Equal(1, game.round);
        Assert.Equal(10, game.zombieAmount);
        Assert.Equal(150f, game.zombieHealth);
        // With 9 of the round's 10 already counted, the next kill ends round 1.
        game.zombiesKilled = game.zombieAmount - 1;
        // A stub AudioSource never stops playing by itself, so the flag is cleared to catch the
        // next Play.
        game.roundChange.isPlaying = false;
        Play.Find<EnemyScript>().TakeDamage(1000);
        Play.Run(2);
        Assert.True(game.roundChange.isPlaying);
        Play.Run(590);
        Assert.Equal(1, game.round);
        Play.Run(15);
        // Round 1 is still on 592 frames after the kill, and round 2 has begun by 607. The gap
        // therefore lies between about 9.87 s and 10.12 s.
        Assert.Equal(2, game.round);
        Assert.Equal("2", game.roundText.text);
        Assert.Equal(14, game.zombieAmount);
        Assert.Equal(250f, game.zombieHealth);
        Assert.Equal(0, game.zombiesKilled);
    }

    [Fact]
    public void GameOverRestartsTheLevel()
    {
        Play.Load(1);
        GameManagerScript game = Play.Find<GameManagerScript>();
        // This shortens the wait before the restart to about one second.
        game.gameOverCooldown = 1;
        PlayerMovement player = Play.Find<PlayerMovement>();
        player.HurtPlayer();
        Play.Run(1);
        Assert.False(game.gameOverText.enabled);
        player.HurtPlayer();
        Play.Run(1);
        // The first hurt (3 to 2) does not end the game; the second (2 to 1) does.
        Assert.True(game.gameOverText.enabled);
        Assert.True(game.gameOverMusic.isPlaying);
        Play.Run(65);
        Assert.NotSame(game, Play.Find<GameManagerScript>());
        // The restart builds a fresh scene, so there is a new manager and the player's health is
        // back at 3.
        Assert.Equal(3, Play.Find<PlayerMovement>().health);
    }

    [Fact]
    public void PowerUpsDoWhatTheySay()
    {
        Play.Load(1);
        Play.Run(10);
        GameManagerScript game = Play.Find<GameManagerScript>();
        PlayerMovement player = Play.Find<PlayerMovement>();
        SpawnBarrier barrier = game.spawnBarriers[1];
        barrier.TakeDamage();
        game.ActivatePowerUp(0);
        // Power-up 0 puts back the board taken off just above and awards 200 points.
        Assert.Equal(6, barrier.health);
        Assert.Same(barrier.boardSprites[6], barrier.GetComponent<SpriteRenderer>().sprite);
        Assert.Equal(200, player.points);

        Play.Find<EnemyScript>().TakeDamage(1000); // shot dead in the frame the nuke lands
        game.ActivatePowerUp(1);
        Play.Run(2);
        Assert.Empty(GameObject.FindObjectsOfType<EnemyScript>());
        // The zombie already shot dead is counted once, not a second time by the nuke.
        Assert.Equal(1, game.zombiesKilled);
        Assert.Equal(660, player.points);
        Play.Run(30);
        Assert.False(game.isNuke);

        GunScript pistol = Play.Held;
        pistol.mag = 1;
        pistol.ammoReserve = 0;
        game.ActivatePowerUp(5);
        Assert.Equal(8, pistol.mag);
        // Power-up 5 fills the pistol to its full 8 and 40.
        Assert.Equal(40, pistol.ammoReserve);

        game.ActivatePowerUp(2);
        game.ActivatePowerUp(3);
        game.ActivatePowerUp(4);
        MysteryBox box = Play.Find<MysteryBox>();
        Assert.Equal(50, box.price);
        // With 1000 health, a hit of 1 only kills this zombie if an insta-kill is active.
        game.spawnBarriers[0].SpawnZombie(1000);
        Play.Run(1);
        EnemyScript zombie = Play.Find<EnemyScript>();
        zombie.TakeDamage(1);
        Play.Run(1);
        // The total goes from 660 to 780, a gain of 120.
        Assert.Equal(780, player.points); // a hit and a kill, doubled
        Assert.Equal(2, game.zombiesKilled);
        Play.Run(1800);
        Assert.False(game.isInstaKill);
        Assert.False(game.isDoublePoints);
        // Thirty seconds later every timed effect has run out.
        Assert.Equal(950, box.price);
        player.AddPoints(10);
        // Points are no longer doubled, so the award adds only 10.
        Assert.Equal(790, player.points);
    }

    [Fact]
    public void GunSlotsFillSwapAndReplace()
    {
        Play.Load(1);
        Play.Run(1);
        GunManager guns = Play.Find<GunManager>();
        GameObject pistol = guns.gunList[0], rifle = guns.gunList[1], shotgun = guns.gunList[2];
        Assert.False(guns.CheckGunAvailability(0));
        guns.NewGun(1);
        Assert.Same(rifle, guns.currentGun);
        Assert.Same(guns.transform, rifle.transform.parent);
        // A gun that is not held is parked back under the prefabs transform.
        Assert.Same(guns.prefabs, pistol.transform.parent);
        Assert.Same(rifle.GetComponent<GunScript>().gunSprite, guns.gunImage.sprite);

        Play.Run(1, "Alpha1");
        Assert.Same(pistol, guns.currentGun);
        Assert.Same(pistol.GetComponent<GunScript>().gunSprite, guns.gunImage.sprite);
        // The two keys are held in separate frames, so each one is a new press.
        Play.Run(1, "Alpha2");
        Assert.Same(rifle, guns.currentGun);

        GunScript rifleScript = rifle.GetComponent<GunScript>();
        rifleScript.mag = 0;
        guns.NewGun(2);
        Assert.Same(shotgun, guns.currentGun);
        Assert.Same(guns.prefabs, rifle.transform.parent);
        // With both slots full, the held rifle is the one replaced, and it goes back with a full
        // 30-round magazine.
        Assert.Equal(30, rifleScript.mag);
        Assert.True(guns.CheckGunAvailability(1));
        Assert.False(guns.CheckGunAvailability(2));

        rifleScript.ammoReserve = 0;
        guns.RefillAmmo(1);
        // The refill restores the reserve to the rifle's maximum of 120.
        Assert.Equal(120, rifleScript.ammoReserve);
    }

    [Fact]
    public void BuyingDebrisOpensItsBarrier()
    {
        Play.Load(1);
        Play.Run(1);
        GameManagerScript game = Play.Find<GameManagerScript>();
        DebrisScript debris = Play.Find<DebrisScript>();
        PlayerMovement player = Play.Find<PlayerMovement>();
        player.points = 1000;
        debris.removeDebris();
        Play.Run(1);
        // Buying the debris costs 1000 − 250 = 750 points.
        Assert.Equal(250, player.points);
        Assert.True(debris.buySound.isPlaying);
        Assert.Equal(5, game.spawnBarriers.Count);
        // The debris's barrier is added as a fifth barrier. It is not a child of the debris, so it
        // stays after the debris is destroyed.
        Assert.Same(debris.spawnBarriers[0], game.spawnBarriers[4]);
        // Debris is destroyed at the end of a frame, which is why one frame is run before this
        // check.
        Assert.Null(GameObject.Find("Debris"));
    }

    [Fact]
    public void CameraLeadsThePlayerOnTheSideTheyFace()
    {
        Play.Load(1);
        Transform camera = Camera.main.transform;
        Assert.InRange(camera.position.x, 0.1f, 0.2f);
        Play.Run(120);
        // The camera's xOffset is 2. After two seconds it sits just short of 2 units ahead on the
        // side the player faces.
        Assert.InRange(camera.position.x, 1.9f, 2f);
        Play.Find<PlayerMovement>().transform.localScale = new Vector3(-1, 1, 1);
        Play.Run(120);
        // A negative x scale flips the player's facing, and the camera moves to lead on the other
        // side.
        Assert.InRange(camera.position.x, -2f, -1.9f);
        // The stubbed Screen always reports 1920 by 1080.
        Assert.Equal(1920f / 1080f, Camera.main.aspect);
    }
}
