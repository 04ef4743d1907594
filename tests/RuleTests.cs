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
        Assert.Equal(new[] { 8, 0, 6 }, scripts.Select(s => s.mag));
        Assert.Equal(new[] { 40, 0, 30 }, scripts.Select(s => s.ammoReserve));
    }
}
