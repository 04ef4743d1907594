using UnityEngine;

/// <summary>
/// The player's points and health, and the mount that holds their guns.
/// </summary>
public class PlayerMovement : MonoBehaviour
{
    public int points;
    public int health = 3;
    public Transform gunAttachmentPoint;

    public void AddPoints(int amount)
    {
        // Double Points doubles every award while it lasts.
        if (FindObjectOfType<GameManagerScript>().isDoublePoints)
        {
            amount *= 2;
        }
        points += amount;
    }

    public void HurtPlayer()
    {
        health -= 1;
    }
}
