/*
 * Manages the player's two gun slots. The guns are existing objects from gunList, not copies: the
 * equipped gun is moved onto this transform and parented to it, and a stowed or unowned gun is
 * parented under prefabs. Start equips gunList[starterGun] in slot 0. Keys 1 and 2 swap slots
 * through SwapGun, and NewGun either fills an empty slot or replaces the equipped gun through
 * TrashGun. Each change sets GunScript.isCurrentGun so that only the equipped gun reacts to input.
 * Update refreshes isAmmoFull and isStowedAmmoFull from the ammo reserves.
 */
using UnityEngine;
using UnityEngine.UI;

public class GunManager : MonoBehaviour
{
    /// <summary>
    /// Slot 1 stays null until a second gun is acquired.
    /// </summary>
    private GameObject[] playerGuns = new GameObject[2];
    public Transform prefabs;
    public GameObject[] gunList;
    public GameObject currentGun;
    public Image gunImage;
    Transform player;
    public bool isAmmoFull;
    /// <summary>
    /// The slot that is not equipped. It defaults to 0, so until the first key swap it points at
    /// slot 0, which is the equipped gun itself.
    /// </summary>
    int backupGunIndex;
    public bool isStowedAmmoFull;
    public int starterGun;
    public GunScript currentScript;

    void Start()
    {
        // GetComponentInParent searches this GameObject first, so this resolves to this object's
        // own Transform.
        player = GetComponentInParent<Transform>();
        playerGuns[0] = gunList[starterGun];
        currentGun = playerGuns[0];
        currentGun.transform.position = transform.position;
        currentGun.transform.SetParent(transform);
        currentScript = currentGun.GetComponent<GunScript>();
        currentScript.isCurrentGun=true;

        gunImage.sprite = currentScript.gunSprite;

        SetGunRotation();
    }

    void Update()
    {
        if(Input.GetKeyDown(KeyCode.Alpha1) && currentGun != playerGuns[0] && playerGuns[0] != null)
        {
            SwapGun(0);
            backupGunIndex=1;
        }
        if(Input.GetKeyDown(KeyCode.Alpha2) && currentGun != playerGuns[1] && playerGuns[1] != null)
        {
            SwapGun(1);
            backupGunIndex=0;
        }
        
        // Read every frame. Both flags compare only the reserves, not the magazines.
        GunScript backupScript = playerGuns[backupGunIndex].GetComponent<GunScript>();
        if(backupScript.ammoReserve!=backupScript.ammoReserveMax)
        {
            isStowedAmmoFull=false;
        }
        else
        {
            isStowedAmmoFull=true;
        }
        if(currentScript.ammoReserve!=currentScript.ammoReserveMax)
        {
            isAmmoFull=false;
        }
        else
        {
            isAmmoFull=true;
        }
    }

    void SwapGun(int index)
    {
        // The outgoing gun moves to the incoming gun's position, so the two trade places.
        currentGun.transform.position = playerGuns[index].transform.position;
        currentGun.transform.SetParent(prefabs);

        GunScript script = currentGun.GetComponent<GunScript>();
        script.isCurrentGun = false;
        script.reloading = false;
        script.sliderEnabler.SetActive(false);

        playerGuns[index].transform.position = transform.position;
        playerGuns[index].transform.SetParent(transform);

        currentGun = playerGuns[index];
        script = currentGun.GetComponent<GunScript>();
        script.isCurrentGun=true;
        Debug.Log(script.reloadSlider.value.ToString());
        // GunScript only ticks its reload countdown while isCurrentGun is set, so a stowed gun's
        // countdown is frozen. If its slider shows less than the full time, reloading resumes from
        // where it paused.
        if (script.reloadSlider.value<script.reloadCooldown)
        {
            script.reloading=true;
            script.sliderEnabler.SetActive(true);
        }

        gunImage.sprite = script.gunSprite;

        currentScript = currentGun.GetComponent<GunScript>();
        SetGunRotation();
    }

    public void NewGun(int index)
    {
        // The new gun goes into the empty slot and is equipped at once. If both slots are full, it
        // replaces the equipped gun instead.
        if(currentGun==playerGuns[0] && playerGuns[1]==null)
        {
            Debug.Log("Gun slot 2 empty");

            playerGuns[1] = gunList[index];

            SwapGun(1);
        }
        else if(currentGun==playerGuns[1] && playerGuns[0]==null)
        {
            Debug.Log("Gun slot 1 empty");

            playerGuns[0] = gunList[index];

            SwapGun(0);
        }
        else if(playerGuns[0]!=null && playerGuns[1]!=null)
        {
            Debug.Log("Both slots full, removing current gun");

            if(currentGun == playerGuns[0])
            {
                TrashGun(0,index);
            }
            else if (currentGun == playerGuns[1])
            {
                TrashGun(1,index);
            }
        }
    }
    void SetGunRotation()
    {
        Quaternion adjustedRotation = player.rotation * Quaternion.Euler(0, 0, -90f);
        currentGun.transform.rotation = adjustedRotation;
    }

    void TrashGun(int index, int newGunIndex)
    {
        GunScript script = currentGun.GetComponent<GunScript>();
        // The discarded gun is refilled before it is stowed, so it comes back full if acquired
        // again.
        script.mag = script.magSize;
        script.ammoReserve = script.ammoReserveMax;

        script.isCurrentGun = false;
        script.reloading = false;
        script.sliderEnabler.SetActive(false);

        // This runs before currentGun is reassigned, so the old gun takes the new gun's former
        // spot.
        currentGun.transform.position = gunList[newGunIndex].transform.position;
        currentGun.transform.SetParent(prefabs);

        playerGuns[index] = gunList[newGunIndex];

        currentGun = playerGuns[index];
        currentGun.transform.position = transform.position;

        script = currentGun.GetComponent<GunScript>();
        script.isCurrentGun=true;

        gunImage.sprite = script.gunSprite;
        

        currentScript = currentGun.GetComponent<GunScript>();

        currentGun.transform.SetParent(transform);

        SetGunRotation();
    }

    public bool CheckGunAvailability(int index)
    {
        // Returns false when the gun already occupies either slot.
        if(playerGuns[0] == gunList[index] || playerGuns[1] == gunList[index])
        {
            return false;
        }
        else
        {
            return true;
        }
    }

    public void RefillAmmo(int index)
    {
        GunScript script = gunList[index].GetComponent<GunScript>();

        script.mag = script.magSize;
        script.ammoReserve = script.ammoReserveMax;

        // isAmmoFull is set to true whichever gun was refilled.
        isAmmoFull=true;
    }

    public void RefillGuns()
    {
        // Array.IndexOf maps the stowed gun back to its gunList index.
        RefillAmmo(System.Array.IndexOf(gunList, playerGuns[backupGunIndex]));

        currentScript.ammoReserve = currentScript.ammoReserveMax;
        currentScript.mag = currentScript.magSize;
    }
}
