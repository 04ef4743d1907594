/*
 * Each test loads scene 1 through the Play helpers, looks components up with Play.Find, sets their
 * public fields directly and then asserts on the state the game code leaves behind. Together they
 * pin ammo refills, barrier damage and sprites, reload conditions, zombie contact damage, round
 * scaling and barrier registration.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The rules and branches that the jobs rest on.
public class RuleTests
{
    [Fact]
    public void MaxAmmoRefillsBothHeldGuns()
    {
        Play.Load(1);
        Play.Run(1);
        GunManager guns = Play.Find<GunManager>();
        guns.NewGun(2);
        Play.Run(1, "Alpha1");
        GunScript[] scripts = guns.gunList.Select(g => g.GetComponent<GunScript>()).ToArray();
        foreach (GunScript script in scripts)
        {
            script.mag = 0;
            script.ammoReserve = 0;
        }
        Play.Find<GameManagerScript>().ActivatePowerUp(5);
        // The expected arrays fix the held list at three guns in this order: the first and last
        // refill to 8/40 and 6/30, while the middle entry stays at zero.
        Assert.Equal(new[] { 8, 0, 6 }, scripts.Select(s => s.mag));
        Assert.Equal(new[] { 40, 0, 30 }, scripts.Select(s => s.ammoReserve));
    }

    [Fact]
    public void BarrierBreaksOnlyWithItsLastBoard()
    {
        Play.Load(1);
        SpawnBarrier barrier = Play.Find<GameManagerScript>().spawnBarriers[2];
        // Five hits leave the barrier unbroken and showing boardSprites[1]; the sixth breaks it
        // and switches to boardSprites[0].
        for (int i = 0; i < 5; i++) barrier.TakeDamage();
        Assert.False(barrier.CheckDamage());
        Assert.Same(barrier.boardSprites[1], barrier.GetComponent<SpriteRenderer>().sprite);
        barrier.TakeDamage();
        Assert.True(barrier.CheckDamage());
        Assert.Same(barrier.boardSprites[0], barrier.GetComponent<SpriteRenderer>().sprite);
    }

    [Fact]
    public void ReloadNeedsRoomInTheMagazineAndAmmoInReserve()
    {
        Play.Load(1);
        Play.Run(1);
        GunScript pistol = Play.Held;
        // On the freshly held pistol, pressing R must not start a reload.
        Play.Run(1, "R key");
        Assert.False(pistol.reloading);
        // Three rounds in the magazine give it room, but an empty reserve still blocks the reload.
        pistol.mag = 3;
        pistol.ammoReserve = 0;
        Play.Run(1);
        Play.Run(1, "R key");
        Assert.False(pistol.reloading);
    }

    [Fact]
    public void ZombiesHurtThePlayerOnlyWhileChasing()
    {
        Play.Load(1);
        Play.Run(1);
        PlayerMovement player = Play.Find<PlayerMovement>();
        Play.Find<EnemyScript>().transform.position = player.transform.position;
        Play.Run(1);
        // A zombie placed on the player right after loading leaves health at 3.
        Assert.Equal(3, player.health);
    }

    [Fact]
    public void ZombieHealthGrowsByRoundUntilTenThenByATenth()
    {
        Play.Load(1);
        GameManagerScript game = Play.Find<GameManagerScript>();
        game.round = 9;
        game.zombieHealth = 100;
        game.zombiesKilled = game.zombieAmount;
        // Going from round 9 to 10 keeps health at 100 and sets the amount to 14; round 11 then
        // scales 100 by a tenth to 110, compared to three decimals.
        Play.Run(605);
        Assert.Equal(10, game.round);
        Assert.Equal(100f, game.zombieHealth);
        Assert.Equal(14, game.zombieAmount);
        game.zombiesKilled = game.zombieAmount;
        Play.Run(605);
        Assert.Equal(11, game.round);
        Assert.Equal(110f, game.zombieHealth, 3);
    }

    [Fact]
    public void BarriersJoinTheSpawnPoolOnce()
    {
        Play.Load(1);
        GameManagerScript game = Play.Find<GameManagerScript>();
        SpawnBarrier barrier = Play.Find<DebrisScript>().spawnBarriers[0];
        // A null barrier or one already in the pool leaves the count at 4, and a new barrier is
        // added only once.
        game.ActivateNewBarriers(null);
        game.ActivateNewBarriers(game.spawnBarriers[0]);
        Assert.Equal(4, game.spawnBarriers.Count);
        game.ActivateNewBarriers(barrier);
        game.ActivateNewBarriers(barrier);
        Assert.Equal(5, game.spawnBarriers.Count);
    }
}
