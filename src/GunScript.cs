/*
 * Handles one gun's firing, ammo and reload, and its Update does nothing unless GunManager has set
 * isCurrentGun. Each shot spawns BulletMovement bullets, either one or ten spread pellets for a
 * shotgun. A shot costs one magazine round and shows the Gunshot child for 0.1 seconds. A reload
 * is a countdown shown on reloadSlider; firing is blocked until the countdown ends and the
 * magazine has been refilled from ammoReserve. GunManager reads and writes mag, ammoReserve,
 * reloading and the slider to swap, discard and refill guns.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GunScript : MonoBehaviour
{
    public Transform bulletSpawnPoint;
    public GameObject bulletPrefab;
    [SerializeField]
    private float bulletSpeed = 50f; 

    [SerializeField]
    private bool isAutomatic;
    [SerializeField]
    private float fireRate = 0.1f; 
    [SerializeField]
    private float damage = 10f;

    [SerializeField]
    public int magSize;
    [SerializeField]
    private Text ammoText;
    [SerializeField]
    private Text ammoReserveText;
    /// <summary>
    /// Rounds currently in the magazine. magSize is the magazine's capacity, and ammoReserve holds
    /// the spare rounds that reloads draw from.
    /// </summary>
    [SerializeField]
    public int mag=20;
    [SerializeField]
    public int ammoReserve=80;
    [SerializeField]
    public int ammoReserveMax;
    public Sprite gunSprite;

    GameObject gunShot;
    private float currentReloadCooldown;
    public float reloadCooldown = 2;
    private bool semiShot;
    public bool reloading;
    private float lastShotTime;
    public Slider reloadSlider;
    public GameObject sliderEnabler;
    public bool isCurrentGun;
    public bool isShotgun;
    public float shotgunSpread = 35f;
    AudioSource gunSound;
    
    void Start()
    {
        sliderEnabler = reloadSlider.gameObject;
        reloadSlider.maxValue = reloadCooldown;
        reloadSlider.value = reloadCooldown;
        sliderEnabler.SetActive(false);

        // The reserve starts at its maximum, replacing the inspector value of ammoReserve.
        ammoReserve = ammoReserveMax;

        // Transform.Find with a plain name only searches direct children.
        Transform gunShotObject = transform.Find("Gunshot");
        
        if(gunShotObject != null) 
        {
            gunShot = gunShotObject.gameObject;
        }

        gunShot.SetActive(false);
        gunSound = transform.GetComponent<AudioSource>();
    }
    
    void Update()
    {
    if(isCurrentGun)
        {
            if(!reloading)
            {
                // An automatic gun fires while the button is held, at most one shot every fireRate
                // seconds. A fireRate of 0.1 allows up to 10 shots per second.
                if (isAutomatic && Input.GetButton("Fire1") && mag != 0)
                {
                    if (Time.time - lastShotTime >= fireRate)
                    {
                        StartCoroutine(Shoot());
                        lastShotTime = Time.time;
                        mag-=1;
                        Gunshot();
                    }
                }
                else if (!isAutomatic && Input.GetButtonDown("Fire1") && mag != 0 && !semiShot)
                {
                    if (Time.time - lastShotTime >= fireRate)
                    {
                        if(isShotgun)
                        {
                            // A shotgun blast uses one magazine round for ten pellets.
                            StartCoroutine(ShotgunBlast());
                        Debug.Log("Its a Shotty");
                        }
                        else
                        {
                            StartCoroutine(Shoot());
                        }
                        lastShotTime = Time.time;
                        mag-=1;
                        // semiShot latches until Fire1 is released, so each press fires at most
                        // once.
                        semiShot=true;
                        Gunshot();
                    }
                }
            }

            // A reload starts only when the magazine is not full and the reserve is not empty.
            if (Input.GetButtonDown("R key") && mag != magSize && ammoReserve != 0)
            {
                // The countdown is only set when it is not already running, so pressing again
                // mid-reload does not restart it.
                if(currentReloadCooldown <=0)
                {
                        currentReloadCooldown = reloadCooldown;
                }
                reloading = true;
                sliderEnabler.SetActive(true);
            }
            // The slider shows the seconds remaining. When the countdown ends, the refill happens
            // on the next frame through the branch below.
            if (currentReloadCooldown > 0)
            {
            currentReloadCooldown -= Time.deltaTime;
            reloadSlider.maxValue = reloadCooldown;

            // Update slider value based on the time elapsed
            reloadSlider.value = currentReloadCooldown;
            }
            else if(reloading)
            {
                // Example: with magSize 20 and mag 5, the fill amount is 15. A reserve of 10 gives
                // mag 15 and reserve 0, and a reserve of 80 gives mag 20 and reserve 65.
                int magFillAmount = magSize - mag;
                if(ammoReserve<=magFillAmount)
                {
                    mag += ammoReserve;
                    ammoReserve = 0;
                }
                else
                {
                    mag = magSize;
                    ammoReserve -= magFillAmount;
                }        
                reloading = false;
                sliderEnabler.SetActive(false);
            }
            if(Input.GetButtonUp("Fire1"))
            {
                semiShot=false;
            }
            ammoText.text = mag.ToString();
            ammoReserveText.text = ammoReserve.ToString();
        }
    }

    IEnumerator Shoot()
    {   
        GameObject bullet = Instantiate(bulletPrefab, bulletSpawnPoint.position, bulletSpawnPoint.rotation);
        bullet.GetComponent<BulletMovement>().damage = damage;
        Rigidbody2D rb = bullet.GetComponent<Rigidbody2D>();
        // BulletMovement.Update resets velocity from its own bulletSpeed every frame, so this
        // value only holds until then.
        rb.velocity = bullet.transform.right * bulletSpeed;
        yield return new WaitForSeconds(0.1f);
    }

    void Gunshot()
    {
        gunShot.SetActive(true);
        StartCoroutine(GunshotDisable());
        if(gunSound!=null)
        {
            gunSound.Play();
        }
    }

    IEnumerator GunshotDisable()
    {
        yield return new WaitForSeconds(0.1f);
        gunShot.SetActive(false);
    }

    IEnumerator ShotgunBlast()
    {
        float parentRotation = this.bulletSpawnPoint.rotation.eulerAngles.z;

        // Fires exactly ten pellets per blast.
        for(int i=0; i!=10; i++)
        {
                
            float spreadAngle = 0;

            if(isShotgun)
            {
                // Each pellet gets a uniform random offset. With a spread of 35, that is between
                // −17.5° and +17.5° around the spawn point's z angle.
                spreadAngle = Random.Range(-shotgunSpread / 2f, shotgunSpread / 2f);
            }

            Quaternion randRotation = Quaternion.Euler(0, 0, parentRotation + spreadAngle);

            GameObject bullet = Instantiate(bulletPrefab, bulletSpawnPoint.position, randRotation);
            bullet.GetComponent<BulletMovement>().damage = damage;
            Rigidbody2D rb = bullet.GetComponent<Rigidbody2D>();
            rb.velocity = bullet.transform.right * bulletSpeed;
        }
        yield return new WaitForSeconds(0.2f);
    }
}
