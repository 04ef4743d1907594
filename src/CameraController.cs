using UnityEngine;

public class CameraController : MonoBehaviour
{
    [SerializeField]
    private Transform player;
    public float xOffset;
    public float offsetSmoothing;
    private Vector3 playerPosition;
    public Rigidbody rb;

    // Start is called before the first frame update
    void Start()
    {
        //This code is for locking camera to a specific aspect ratio
        rb = GetComponent<Rigidbody>();
        Resolution resolution = Screen.currentResolution;
        // Aspect comes from the monitor's current resolution, not the game window size.
        Camera.main.aspect = (float)resolution.width/resolution.height;
    }

    // Update is called once per frame
    void Update()
    {
        playerPosition = new Vector3(player.transform.position.x, this.transform.position.y
        , this.transform.position.z);

        // A positive x scale is treated as facing right, so the camera leads the player by xOffset
        // on the side they face.
        if (player.transform.localScale.x > 0f) {
            playerPosition = new Vector3(player.position.x + xOffset, playerPosition.y, playerPosition.z);
        }
        else{
            playerPosition = new Vector3(player.position.x - xOffset, playerPosition.y, playerPosition.z);
        }

        playerPosition.y = player.position.y;

        // Lerp factor is offsetSmoothing times frame time; values of 1/deltaTime or more snap
        // straight to the target.
        this.transform.position = Vector3.Lerp(this.transform.position, playerPosition, offsetSmoothing * Time.deltaTime);
        
    }
}
