using UnityEngine;

public class HealthPickup : MonoBehaviour
{
    public int healthAmount = 25;
    // Start is called before the first frame update
    void Start()
    {

    }

    private void OnTriggerEnter(Collider other)
    {
        // The pickup is consumed even at full health, since Health caps at maxHealth.
        if(other.tag == "Player")
        {
            other.GetComponent<Health>().AdjustHealth(healthAmount);
            Destroy(gameObject);
        }
    }
}
