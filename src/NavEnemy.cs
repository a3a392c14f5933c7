/*
 * Steers an enemy along the NavMesh toward the player every frame. While it is within the agent's
 * stopping distance, it fires a bullet every shootWait seconds, pushed with 360 force rather than
 * FollowEnemy's 1000.
 */
using UnityEngine;
//Nav Mesh Imports
using UnityEngine.AI;
public class NavEnemy : MonoBehaviour
{
    private float timer;
    public GameObject shootObj;
    public GameObject bulletPrefab;
    public Transform player;
    private NavMeshAgent nav;

    public float shootWait = 1;

    // Start is called before the first frame update
    void Start()
    {
        nav = GetComponent<NavMeshAgent>();
        player = GameObject.FindGameObjectWithTag("Player").transform;
    }

    // Update is called once per frame
    private void Update()
    {
        nav.SetDestination(player.position);
        transform.LookAt(player.position);

        // timer starts at 0, so the first shot fires as soon as the enemy reaches stopping
        // distance.
        timer -= Time.deltaTime;

        float d = Vector3.Distance(transform.position, player.position);

        if(d <= nav.stoppingDistance)
        {
            if (timer <= 0)
            {
                Shoot();
                timer = shootWait;
            }
        }
    }

    private void Shoot()
    {
        GameObject temp = Instantiate(bulletPrefab, shootObj.transform.position, Quaternion.identity);
        temp.GetComponent<Rigidbody>().AddForce(transform.forward * 360);
        Destroy(temp, 5);
    }
}
