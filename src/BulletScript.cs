using UnityEngine;

public class BulletScript : MonoBehaviour
{
    private void OnTriggerEnter(Collider other)
    {
        if(other.tag != "Bullet") //Stop the bullet from destroying itself or another bullet
        {
            // Each hit removes 10 health. Any other non-bullet collider just destroys the bullet.
            if(other.tag == "Enemy" || other.tag == "Player")
            {
                other.GetComponent<Health>().AdjustHealth(-10);
            }
            Destroy(gameObject);
        }
        
    }
}
