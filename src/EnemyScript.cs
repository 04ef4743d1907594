using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Pathfinding;

/// <summary>
/// Zombie that walks to its entrance waypoint, hits the barrier until it breaks, walks to the exit
/// waypoint, then chases the player along A* paths.
/// </summary>
public class EnemyScript : MonoBehaviour
{
    
    public enum ZombieState
    {
        Spawn,
        ChasePlayer,
        
    }

    // the cooldowns for attacking the barrier and for attacking the player
    private float barrierCooldown =3f;
    /// <summary>
    /// One cooldown timer is shared by barrier hits and player hits, so a zombie that just struck a
    /// barrier waits up to barrierCooldown before it can hurt the player.
    /// </summary>
    private float damageCooldown = 4f;
    //the cooldown the counter uses to check the current cooldown
    private float currentCooldown;
    //The zombie's starting health, and its remaining health
    public float health = 100f; 
    private float currentHealth; 
    //The speeds at which the zombie can turn, and how fast it can move.
    public float rotationSpeed = 1000f;
    public float movementSpeed = 1f;
    public float nextWaypointDist=6f;
    //the transform of the zombie's current waypoint, and the player's transform
    private Transform currentWaypoint;
    public Transform player;

    private ZombieState state;
    public bool barrierDestroyed;

    // scripts of the objects relevant to the zombie, playerMovement, SpawnBarrier, and the 2 points the zombie checks, such as the entrance, and exit.
    public PlayerMovement playerPoint;
    public SpawnBarrier barrier;
    public Transform entranceWaypoint;
    public Transform exitWaypoint;

    private Path path;
    private Seeker seeker;
    private int currentPathWaypoint=0;
    private bool reachedEndOfPath = false;

    private Rigidbody2D rb;

    // sounds
    public AudioSource deathSound;
    public AudioSource hitSound;

    //gameManager
    private Transform gameMan;
    public GameManagerScript gameManager;

    
    void Start()
    {
        barrier = GetComponentInParent<SpawnBarrier>();
        currentHealth = health;
        player = GameObject.FindGameObjectWithTag("Player").transform;
        state = ZombieState.Spawn;
        currentWaypoint = entranceWaypoint;
        currentCooldown = 0f;
        playerPoint=player.GetComponent<PlayerMovement>();
        seeker = GetComponent<Seeker>();
        rb = GetComponent<Rigidbody2D>();
        gameMan = GameObject.FindGameObjectWithTag("Manager").transform;
        gameManager = gameMan.GetComponent<GameManagerScript>();

        // A new path is requested every 0.125 s even during Spawn; results reset the waypoint
        // index to 0 each time they arrive.
        InvokeRepeating("UpdatePath",0f,0.125f);
    }


    void Update()
    {
        // While the nuke flag holds, Die is started every frame until the object is destroyed; no
        // kill points are awarded on this path. A zombie already at zero health dies below instead.
        if(gameManager.isNuke && currentHealth > 0)
        {
            StartCoroutine(Die());
        }
        switch (state)
        {
            case ZombieState.Spawn:
                Spawn();
                break;
            case ZombieState.ChasePlayer:
                ChasePlayer();
                break;
        }

        if (currentCooldown > 0)
        {
            currentCooldown -= Time.deltaTime;
        }

        // This check runs every frame until Destroy takes effect at the end of the frame.
        if (currentHealth <= 0)
        {
            
            playerPoint.AddPoints(50);

            if (deathSound != null) 
            {
                deathSound.Play();
            }
            
            Debug.Log("Rip");
            StartCoroutine(Die());
        }
    }

    void UpdatePath()
    {
        seeker.StartPath(rb.position,player.position,OnPathComplete);
    }

    void ChasePlayer()
    {
        
        if(path==null)
        {
            return;
        }

        if(currentPathWaypoint >= path.vectorPath.Count)
        {
            reachedEndOfPath = true;
            return;
        }
        else
        {
            reachedEndOfPath=false;
        }


        Vector3 targetPosition = path.vectorPath[currentPathWaypoint];
        Vector3 direction = targetPosition - transform.position;


        // Minus 90 degrees because the sprite faces up (+Y) while Atan2 measures from +X.
        float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg - 90f;
        Quaternion rotAngle = Quaternion.AngleAxis(angle, Vector3.forward);

        // Smoothly rotate towards the target rotation over time
        float singleStep = rotationSpeed * Time.deltaTime;
        // Slerp's factor is clamped to 1, so with rotationSpeed 1000 the zombie turns fully in any
        // frame longer than 1 ms.
        transform.rotation = Quaternion.Slerp(transform.rotation, rotAngle, singleStep);


        singleStep = movementSpeed * Time.deltaTime; 

        transform.position = Vector2.MoveTowards(transform.position, targetPosition, singleStep);

        float distance = Vector2.Distance(rb.position, targetPosition);

        // With nextWaypointDist 6 the zombie skips ahead to the next path node once within 6
        // units, which smooths corners.
        if(distance<nextWaypointDist)
        {
            currentPathWaypoint++;
        }
    }

    void OnPathComplete(Path p)
    {
        if(!p.error)
        {
            path=p;
            currentPathWaypoint=0;
        }
    }

    void Spawn()
    {
        
        barrierDestroyed = barrier.CheckDamage();

        float singleStep = movementSpeed * Time.deltaTime;

        // Calculate the direction from zombie to waypoint
        Vector3 direction = currentWaypoint.position - transform.position;

        // Calculate the angle between the zombie and the waypoint
        float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg - 90f;

        // Set the rotation of the zombie to face the waypoint
        transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);

        transform.position = Vector2.MoveTowards(transform.position, currentWaypoint.position, singleStep);

        // 0.01 units counts as arrival; the zombie then stays parked on the entrance waypoint,
        // retrying the barrier each cooldown.
        if (Vector2.Distance(transform.position, currentWaypoint.position) < 0.01f)
        {
            if (currentWaypoint == entranceWaypoint)
            {
                if (barrierDestroyed)
                {
                    currentWaypoint = exitWaypoint;
                    return;
                }
                else
                {
                    if (currentCooldown <= 0)
                    {
                        barrier.TakeDamage();
                        currentCooldown = barrierCooldown;
                    }
                }
            }
            else if (currentWaypoint == exitWaypoint)
            {
                state = ZombieState.ChasePlayer;
            }

        }
    }

    public void TakeDamage(float damage)
    {
        // Every hit awards 10 points, before damage and even on a zombie already at zero health.
        playerPoint.AddPoints(10);
        if(gameManager.isInstaKill)
        {
            // Drops health to exactly -1 whatever it was, so the next Update always kills the
            // zombie.
            currentHealth -= currentHealth + 1;
        }
        else
        {
            currentHealth -= damage;
        }

        if (hitSound != null) 
        {
            hitSound.Play();
        }
    }

    public IEnumerator Die()
    {
        // The kill counter goes up on every Die call, and the round ends when this count equals
        // zombieAmount.
        FindObjectOfType<GameManagerScript>().zombiesKilled++;

        if(!gameManager.isNuke)
        {
            // A 1 in 20 chance, since Range(0,20) returns 0 to 19.
            if(Random.Range(0,20)==1)
            {
                CreatePowerup();
            }
        }

        Destroy(gameObject);
        yield return null;
    }

    void CreatePowerup()
    {
        // Only indices 0 to 4 can drop, so powerUps needs at least five entries and power-up 5
        // never drops from a kill.
        int rand = Random.Range(0,5);

        Instantiate(gameManager.powerUps[rand],transform.position,Quaternion.identity);
    }

    // When the zombie hits the player, the zombie finishes its attack, then deals damage after some cooldown
    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.CompareTag("Player"))
        {
            // Player contact only hurts while chasing; it fires once per trigger entry, so staying
            // in contact deals no further damage.
            if (currentCooldown <= 0 && ZombieState.ChasePlayer == state)
            {
                playerPoint.HurtPlayer();
                currentCooldown = damageCooldown;
            }
        }
    }
}
