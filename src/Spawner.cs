using UnityEngine;

public class Spawner : MonoBehaviour
{
    public GameObject prefabToSpawn;
    public GameObject[] spawnPoints;
    public string spawnpointTag;
    public float spawnInterval = 2;
    private float timer = 0;

    // Start is called before the first frame update
    void Start()
    {
        // Spawn points are gathered once. At least one tagged object must exist at Start, or
        // indexing fails at the first spawn.
        spawnPoints = GameObject.FindGameObjectsWithTag(spawnpointTag); //Array of all objects with this tag
        // The first spawn comes after one full interval.
        timer = spawnInterval;
    }

    // Update is called once per frame
    void Update()
    {
        timer -= Time.deltaTime;

        if(timer <= 0)
        {
            //Pick a random spawnpoint
            int rand = Random.Range(0, spawnPoints.Length);
            GameObject spawnPoint = spawnPoints[rand];
            Instantiate(prefabToSpawn, spawnPoint.transform.position, Quaternion.identity);
            timer = spawnInterval;
        }
    }
}
