using UnityEngine;

public class AmmoPickup : MonoBehaviour
{
    public int ammoAmount = 100;
    // Start is called before the first frame update
    void Start()
    {

    }

    private void OnTriggerEnter(Collider other)
    {
        // AdjustAmmo adds to the reserve, not the clip, so the player must reload to use it.
        if(other.tag == "Player")
        {
            other.GetComponent<TankShooting>().AdjustAmmo(ammoAmount);
            Destroy(gameObject);
        }
    }
}
