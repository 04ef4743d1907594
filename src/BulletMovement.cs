/*
 * Moves a spawned bullet along its local right axis and removes it on the first of four events: it
 * travels more than maxDistance from its start point, it leaves the camera view, it enters a
 * BulletWall-layer collider, or it hits an Enemy-tagged collider carrying an EnemyScript, which
 * then receives damage through TakeDamage.
 */
using UnityEngine;

public class BulletMovement : MonoBehaviour
{
    public float bulletSpeed = 50f; // Adjust this to control bullet speed
    public float maxDistance = 50f; // Max distance before despawn
    public float damage = 10f;
    private Rigidbody2D rb;
    private Vector3 initialPosition;

    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        initialPosition = transform.position;

    }

    void Update()
    {
        // Velocity is reassigned every frame, so this script's bulletSpeed replaces any velocity
        // given at spawn.
        rb.velocity = transform.right * bulletSpeed;

        // Check distance for despawning
        if (Vector3.Distance(transform.position, initialPosition) > maxDistance)
        {
            Destroy(gameObject);
        }
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Enemy"))
        {
            EnemyScript zombie = other.GetComponent<EnemyScript>();
            // An Enemy-tagged collider without an EnemyScript neither takes damage nor stops the
            // bullet.
            if (zombie != null)
            {
                zombie.TakeDamage(damage);
                Destroy(gameObject);
            }
        } 
        else if (other.gameObject.layer == LayerMask.NameToLayer("BulletWall"))
        {
            Destroy(gameObject);
        }
    }

    void OnBecameInvisible()
    {
        Destroy(gameObject); // Despawn immediately when bullet goes off-screen
    }
}
