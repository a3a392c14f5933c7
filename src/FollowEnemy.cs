/*
 * Moves an enemy straight toward the object tagged Player. Once it is within stopDist, it holds
 * its position and fires a bullet every shootWait seconds.
 */
using UnityEngine;

public class FollowEnemy : MonoBehaviour
{
    public Transform player;
    public float speed = 3.5f;
    public float stopDist = 2;
    private float timer;
    public GameObject shootObj;
    public GameObject bulletPrefab;
    public float shootWait = 1;

    // Start is called before the first frame update
    void Start()
    {
        player = GameObject.FindGameObjectWithTag("Player").transform;
        // The first shot comes at least five seconds after spawning.
        timer = 5;
    }

    // Update is called once per frame
    void Update()
    {
        Vector3 newPos = Vector3.MoveTowards(transform.position, player.position, speed * Time.deltaTime);
        transform.LookAt(player.position);  

        timer -= Time.deltaTime;

        float d = Vector3.Distance(transform.position, player.position);

        //Stop distance
        if(d <= stopDist)
        {
            //Shoot
            if(timer <= 0)
            {
                Shoot();
                timer = shootWait;
            }
            // Drops the MoveTowards step so the enemy stays in place while in range.
            newPos = transform.position;
        }
        transform.position = newPos;
    }

    private void Shoot()
    {
        GameObject temp = Instantiate(bulletPrefab, shootObj.transform.position, Quaternion.identity);
        // The force follows transform.forward, which LookAt in Update has already aimed at the
        // player, and the bullet is destroyed after five seconds at most.
        temp.GetComponent<Rigidbody>().AddForce(transform.forward * 1000);
        Destroy(temp, 5);
    }
}
