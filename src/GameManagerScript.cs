/*
 * Runs rounds, zombie spawning, power-ups and game over. StartNextRound resets the counters,
 * raises the round's stats and starts a coroutine that spawns zombies at randomly chosen active
 * barriers. Update compares zombiesKilled, which EnemyScript.Die increments, against zombieAmount
 * to time the pause before the next round. It also watches player health to show game over and
 * then reload the scene. Power-up coroutines either set the isNuke and isInstaKill flags that
 * EnemyScript reads every frame, or act directly on the barriers, the mystery box or the guns.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameManagerScript : MonoBehaviour
{
    public Text roundText;
    public int round;
    public int zombieAmount = 6;
    public float zombieHealth = 50;
    public int zombiesSpawned;
    public int zombiesKilled;
    /// <summary>
    /// Seconds left in the pause between rounds. StartNextRound resets it to cooldownReset, and it
    /// only counts down once the whole round has been killed.
    /// </summary>
    float roundCooldown;
    [SerializeField]
    private float cooldownReset = 10f;
    public List<SpawnBarrier> spawnBarriers=new List<SpawnBarrier> ();
    public List<GameObject> powerUps = new List<GameObject>();
    public PlayerMovement player;

    /// <summary>
    /// Counts down every frame from the start of the game. When the player dies it is set to
    /// gameOverCooldown, and the scene reloads when it reaches zero.
    /// </summary>
    public float currentCooldown = 10f;

    public Text gameOverText;
    public float gameOverCooldown = 100f;
    bool isDead;
    bool deadDetected = false;
    /// <summary>
    /// Highest barrier index that SpawnZombies may pick. It grows by one for each new barrier added
    /// through ActivateNewBarriers.
    /// </summary>
    int validCount;

    bool roundIsChanging;
    public AudioSource gameOverMusic;
    public AudioSource roundChange;

    public bool isInstaKill;
    public bool isDoublePoints;
    public bool isNuke;


    void Start() 
    {
        roundText.text = "Round " + round;
        StartGame();
        player = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerMovement>();
        gameOverText.enabled=false;
        validCount=3;
    }

    void Update() 
    {

        if (zombiesKilled == zombieAmount)
        {
            // roundIsChanging makes the round-change sound play once per break rather than every
            // frame; StartNextRound clears it.
            if(!roundIsChanging)
            {
                roundChange.Play();
            }
            roundIsChanging=true;
            roundCooldown -= Time.deltaTime;
            Debug.Log("All zombies killed");
            Debug.Log("Cooldown: " + currentCooldown);

            if (roundCooldown <= 0f)
            {
                Debug.Log("Starting next round.");
               
                StartNextRound();

            }
            else if (roundCooldown > 0)
            {
                roundText.color = Color.white;
            }
        }

        Debug.Log(player.health);

        // round = current round, zombieAmount = the amount of zombies to be spawned and killed per round
        // zombiesSpawned = the amount of zombies spawned so far, zombiesKilled= the amount of zombies killed thus far

        if (player.health <= 1 && !deadDetected)
        {
            if (gameOverMusic != null) 
            {
                // The music is scheduled on the audio clock, so it starts two seconds after death
                // is detected.
                gameOverMusic.PlayScheduled(AudioSettings.dspTime + 2);
            }
            // deadDetected stops this block from running again, so the game-over timer is set once
            // and not refreshed every frame.
            isDead=true;
            gameOverText.enabled=true;
            deadDetected = true;
            currentCooldown = gameOverCooldown;

        }

        // With gameOverCooldown at 100, the scene reloads about 100 seconds after death.
        if (isDead && currentCooldown <= 0f)
        {
            RestartGame();
        }
        if(currentCooldown >= 0)
        {
            currentCooldown -= Time.deltaTime;
        }
    }

    void StartGame() 
    {
        Debug.Log("Game is starting");
        roundChange.Play();
        StartNextRound();
    }

    void StartNextRound() 
    {
        // round is raised before SetRoundStats. From round 0, the first round gets health
        // 50+100=150 and amount 6+4=10.
        round++;
        roundText.text = round.ToString();
        roundText.color = Color.red;
        zombiesSpawned = 0;
        zombiesKilled = 0;
        roundIsChanging=false;
        roundCooldown = cooldownReset;
        SetRoundStats();

        StartCoroutine(SpawnZombies());

    }

    IEnumerator SpawnZombies()
    {
        Debug.Log("Spawning zombie...");
        while (zombiesSpawned < zombieAmount)
        {
            // Integer Random.Range excludes its upper bound, so the index runs from 0 to
            // validCount inclusive. With validCount 3 that is indices 0 to 3.
            int rand = Random.Range(0,validCount+1);
            SpawnBarrier barrier = spawnBarriers[rand];
            // Every zombie spawns at spawnPoint1 of the chosen barrier.
            barrier.randSpawnPoint = barrier.spawnPoint1;
            barrier.SpawnZombie(zombieHealth);
            zombiesSpawned++;
            // Spawns one zombie every 4 seconds, so spawning all 10 takes about 36 seconds.
            yield return new WaitForSeconds(4f);
        }
    }

    void RestartGame() 
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }

    void SetRoundStats()
    {
        
        // Before round 10, health grows by 100 per round. After round 10 it grows by 10% per
        // round. At round 10 it stays the same.
        if(round<10) 
        {
            zombieHealth+=100;
        }
        else if(round>10) 
        {
            zombieHealth*=1.1f;
        }
        zombieAmount+=4;
    }
    public void ActivateNewBarriers(SpawnBarrier barrier)
    {
        if (barrier == null)
        {
            return; // Exit the method if barrier is null
        }
        bool barPresent=false;
        // A matching barrier returns early, so no barrier is added twice and validCount only
        // counts new barriers.
        for (int j = 0; j < spawnBarriers.Count; j++)
        {
            if (spawnBarriers[j] == barrier)
            {
                barPresent=true;
                return;
            }
        }
        if(barPresent==false) 
        {
            spawnBarriers.Add(barrier);
            validCount++;
        }
    }
    public void ActivatePowerUp(int power)
    {
        // Power ids 0 to 5 map to the six effects; any other value does nothing.
        switch(power)
        {
            case 0: StartCoroutine(Carpenter());
            break;
            case 1: StartCoroutine(Nuke());
            break;
            case 2: StartCoroutine(Insta());
            break;
            case 3: StartCoroutine(DoublePoints()); 
            break;
            case 4: StartCoroutine(FireSale());
            break;
            case 5: StartCoroutine(MaxAmmo());
            break;
        }
    }

    IEnumerator Carpenter()
    {
        Debug.Log("CARPENTER");

        foreach(var barrier in spawnBarriers)
        {
            // Restores every active barrier to health 6 and redraws its sprite.
            barrier.health = 6;

            barrier.UpdateSprite();
        }
        player.points+=200;
        yield return null;
    }

    IEnumerator Nuke()
    {
        Debug.Log("NUKE");
        
        player.points+=400;

        float elapsedTime=0;

        // isNuke stays true for about 0.5 seconds of frames. During that time EnemyScript.Update
        // starts Die on each living zombie, and Die skips the power-up drop.
        while(elapsedTime<0.5f)
        {
            isNuke=true;

            elapsedTime += Time.deltaTime;
            yield return null;
        }
        isNuke=false;

        yield return null;
    }

    IEnumerator Insta()
    {
        Debug.Log("INSTA KILL");

        float elapsedTime = 0;

        // For 30 seconds, EnemyScript.TakeDamage removes currentHealth+1, so any hit kills.
        while(elapsedTime<30f)
        {
            isInstaKill=true;

            elapsedTime += Time.deltaTime;
            yield return null;
        }

        isInstaKill=false;
    }

    IEnumerator MaxAmmo()
    {
        Debug.Log("MAX AMMO");

        // RefillGuns fills both the equipped gun and the stowed gun.
        player.gunAttachmentPoint.GetComponent<GunManager>().RefillGuns();

        yield return null;
    }

    IEnumerator FireSale()
    {
        Debug.Log("FIRE SALE");

        float elapsedTime=0;
        MysteryBox box = GameObject.FindGameObjectWithTag("MysteryBox").GetComponent<MysteryBox>();

        if(box== null)
        {
            Debug.Log("Script not found");
        }

        // Forces the box price to 50 every frame for 30 seconds, then sets it to 950 whatever it
        // was before.
        while(elapsedTime<30f)
        {
            
            box.price=50;
            elapsedTime += Time.deltaTime;
            yield return null;
        }
        Debug.Log("Fire Sale Over :(");
        box.price=950;
    }

    IEnumerator DoublePoints()
    {
        Debug.Log("DOUBLE POINTS");

        float elapsedTime = 0;

        // Keeps the double-points flag true for 30 seconds of frames, then clears it.
        while(elapsedTime<30f)
        {
            isDoublePoints=true;

            elapsedTime += Time.deltaTime;
            yield return null;
        }
        isDoublePoints=false;
        
    }
}
