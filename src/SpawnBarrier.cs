using UnityEngine;

/// <summary>
/// A boarded window that zombies spawn behind; each zombie hit takes one of its six boards off.
/// </summary>
public class SpawnBarrier : MonoBehaviour
{
    public int health = 6;
    // One sprite for each number of boards left, from 0 to 6.
    public Sprite[] boardSprites;
    public GameObject zombiePrefab;
    public Transform spawnPoint1;
    public Transform randSpawnPoint;
    public Transform entranceWaypoint;
    public Transform exitWaypoint;

    public void TakeDamage()
    {
        health--;
        UpdateSprite();
    }

    public bool CheckDamage()
    {
        return health <= 0;
    }

    public void UpdateSprite()
    {
        GetComponent<SpriteRenderer>().sprite = boardSprites[health];
    }

    public void SpawnZombie(float zombieHealth)
    {
        // The zombie is a child of the barrier so that it finds it; the prefab holds no scene waypoints, so they are handed on.
        GameObject zombie = Instantiate(zombiePrefab, randSpawnPoint.position, Quaternion.identity, transform);
        EnemyScript script = zombie.GetComponent<EnemyScript>();
        script.health = zombieHealth;
        script.entranceWaypoint = entranceWaypoint;
        script.exitWaypoint = exitWaypoint;
    }
}
