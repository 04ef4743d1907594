// The start: plays the engine's part on the stand-in in stubs/. It registers the game's two scenes, loads the title
// menu, then runs one frame of 1/60 s for each line of standard input, holding the keys and buttons that the line
// names, comma-separated (Fire1, R key, Alpha1, Alpha2); "click Play" or "click Quit" clicks that menu button.
// It ends when the game quits or the input ends.
using System;
using System.Reflection;
using Pathfinding;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    public static void Main()
    {
        Register();
        SceneManager.LoadScene(0);
        Engine.Frame();
        string line;
        while (!Application.hasQuit && (line = Console.ReadLine()) != null)
        {
            if (line.StartsWith("click "))
            {
                Click(line.Substring(6));
                Engine.Frame();
            }
            else
            {
                Engine.Frame(line.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries));
            }
        }
    }

    // The build settings and the project's layers.
    public static void Register()
    {
        LayerMask.layers[8] = "BulletWall";
        SceneManager.scenes = new() { Title, Level };
    }

    // A menu button's click, as its inspector wires it.
    public static void Click(string button)
    {
        ChangeSceneButton script = GameObject.Find(button).GetComponent<ChangeSceneButton>();
        if (button == "Quit")
        {
            script.Quit();
        }
        else
        {
            script.ChangeScene();
        }
    }

    static GameObject Make(string name, float x = 0, float y = 0, Transform parent = null, string tag = "Untagged")
    {
        GameObject made = new GameObject(name) { tag = tag };
        made.transform.SetParent(parent);
        made.transform.localPosition = new Vector3(x, y);
        return made;
    }

    static void Body(GameObject target, float radius)
    {
        target.AddComponent<Rigidbody2D>();
        target.AddComponent<CircleCollider2D>().radius = radius;
    }

    // A private [SerializeField] field, as scene loading sets it.
    static void Set(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }

    // Scene 0, the title menu.
    static void Title()
    {
        Text title = Make("Title").AddComponent<Text>();
        title.text = "Zombie Survival";
        title.gameObject.AddComponent<ColorFadeText>();
        Make("Play").AddComponent<ChangeSceneButton>().sceneNum = 1;
        Make("Quit").AddComponent<ChangeSceneButton>();
    }

    // Scene 1, the level: the player at the origin, facing +x, and zombies coming in from the barriers around them.
    static void Level()
    {
        GameObject player = Make("Player", tag: "Player");
        PlayerMovement playerMovement = player.AddComponent<PlayerMovement>();
        Body(player, 0.5f);
        GameObject mount = Make("GunMount", 0.5f, 0, player.transform);
        playerMovement.gunAttachmentPoint = mount.transform;
        GunManager gunManager = mount.AddComponent<GunManager>();

        Transform hud = Make("HUD").transform;
        Text ammoText = Make("Ammo", parent: hud).AddComponent<Text>();
        Text ammoReserveText = Make("AmmoReserve", parent: hud).AddComponent<Text>();
        Slider reloadSlider = Make("ReloadSlider", parent: hud).AddComponent<Slider>();
        gunManager.gunImage = Make("GunImage", parent: hud).AddComponent<Image>();

        GameObject bullet = Make("Bullet");
        bullet.AddComponent<BulletMovement>();
        Body(bullet, 0.1f);
        bullet.Prefab();

        // Guns face +y, as their sprites do; the mount turns them to face the way the player does.
        GameObject prefabs = Make("Prefabs", 0, -30);
        GameObject Gun(string name, bool isAutomatic, float fireRate, float damage, int magSize, int ammoReserveMax)
        {
            GameObject gun = Make(name, parent: prefabs.transform);
            GunScript script = gun.AddComponent<GunScript>();
            script.bulletSpawnPoint = Make("BulletSpawnPoint", 0, 1, gun.transform).transform;
            script.bulletSpawnPoint.localRotation = Quaternion.Euler(0, 0, 90);
            Make("Gunshot", 0, 1, gun.transform);
            script.bulletPrefab = bullet;
            Set(script, "isAutomatic", isAutomatic);
            Set(script, "fireRate", fireRate);
            Set(script, "damage", damage);
            Set(script, "ammoText", ammoText);
            Set(script, "ammoReserveText", ammoReserveText);
            script.magSize = script.mag = magSize;
            script.ammoReserveMax = ammoReserveMax;
            script.reloadSlider = reloadSlider;
            script.gunSprite = new Sprite();
            return gun;
        }
        gunManager.prefabs = prefabs.transform;
        gunManager.gunList = new[] { Gun("Pistol", false, 0.2f, 50, 8, 40), Gun("Rifle", true, 0.1f, 30, 30, 120), Gun("Shotgun", false, 0.5f, 25, 6, 30) };
        gunManager.gunList[2].GetComponent<GunScript>().isShotgun = true;

        GameObject manager = Make("GameManager", tag: "Manager");
        GameManagerScript game = manager.AddComponent<GameManagerScript>();
        game.roundText = Make("RoundText", parent: hud).AddComponent<Text>();
        game.gameOverText = Make("GameOverText", parent: hud).AddComponent<Text>();
        game.gameOverMusic = manager.AddComponent<AudioSource>();
        game.roundChange = manager.AddComponent<AudioSource>();
        for (int i = 0; i < 6; i++)
        {
            game.powerUps.Add(Make("PowerUp" + i).Prefab());
        }

        GameObject zombie = Make("Zombie", tag: "Enemy");
        zombie.AddComponent<EnemyScript>().nextWaypointDist = 0.5f;
        zombie.AddComponent<Seeker>();
        Body(zombie, 0.5f);
        zombie.Prefab();

        // A barrier 10 units out along (dx, dy): zombies spawn 3 units further out, hit it from 1 unit out and come in
        // 1 unit inside it.
        Sprite[] boardSprites = { new Sprite(), new Sprite(), new Sprite(), new Sprite(), new Sprite(), new Sprite(), new Sprite() };
        SpawnBarrier Barrier(float dx, float dy)
        {
            GameObject made = Make("Barrier", 10 * dx, 10 * dy);
            made.AddComponent<SpriteRenderer>();
            SpawnBarrier barrier = made.AddComponent<SpawnBarrier>();
            barrier.boardSprites = boardSprites;
            barrier.zombiePrefab = zombie;
            barrier.spawnPoint1 = Make("SpawnPoint", 3 * dx, 3 * dy, made.transform).transform;
            barrier.entranceWaypoint = Make("Entrance", dx, dy, made.transform).transform;
            barrier.exitWaypoint = Make("Exit", -dx, -dy, made.transform).transform;
            return barrier;
        }
        game.spawnBarriers.AddRange(new[] { Barrier(1, 0), Barrier(0, 1), Barrier(-1, 0), Barrier(0, -1) });

        GameObject debris = Make("Debris", 7, 7);
        DebrisScript debrisScript = debris.AddComponent<DebrisScript>();
        debrisScript.spawnBarriers.Add(Barrier(1, 1));
        debrisScript.buySound = debris.AddComponent<AudioSource>();

        Make("MysteryBox", -3, 3, tag: "MysteryBox").AddComponent<MysteryBox>();

        GameObject wall = Make("Wall", 0, -5);
        wall.layer = LayerMask.NameToLayer("BulletWall");
        wall.AddComponent<CircleCollider2D>().radius = 1;

        GameObject mainCamera = Make("Main Camera", tag: "MainCamera");
        mainCamera.AddComponent<Camera>();
        CameraController cameraController = mainCamera.AddComponent<CameraController>();
        Set(cameraController, "player", player.transform);
        cameraController.xOffset = 2;
        cameraController.offsetSmoothing = 5;
    }
}
