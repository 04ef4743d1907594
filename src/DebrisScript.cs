/*
 * Removes an obstacle on purchase. removeDebris subtracts price from the player's points, plays an
 * optional sound, hands each listed SpawnBarrier to the game manager, and destroys the debris.
 * Start finds the player and the manager by tag, so removeDebris needs Start to have run first.
 */
using System.Collections.Generic;
using UnityEngine;

public class DebrisScript : MonoBehaviour
{

    public int price=750;
    public List<SpawnBarrier> spawnBarriers = new List<SpawnBarrier>();
    public PlayerMovement playerPoint;
    public Transform player;
    Transform gameManager;
    GameManagerScript script;
    public AudioSource buySound;

    void Start()
    {
        player = GameObject.FindGameObjectWithTag("Player").transform;
        playerPoint = player.GetComponent<PlayerMovement>();
        gameManager = GameObject.FindGameObjectWithTag("Manager").transform;
        script = gameManager.GetComponent<GameManagerScript>();
    }

    public void removeDebris() 
    {
        playerPoint.points -= price;

        if(buySound!=null)
        {
            buySound.Play();
        }

        // ActivateNewBarriers ignores null and already-registered barriers, so overlapping lists
        // are harmless.
        for(int i=0; i<spawnBarriers.Count; i++)
        {
            script.ActivateNewBarriers(spawnBarriers[i]);
        }
        Destroy(gameObject);
    }
}
