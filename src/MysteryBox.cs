using UnityEngine;

/// <summary>
/// The mystery box; Fire Sale lowers its price for 30 seconds.
/// </summary>
public class MysteryBox : MonoBehaviour
{
    public int price = 950;
}
