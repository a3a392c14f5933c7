/*
 * Fires the player's bullets from a clip and refills the clip from a reserve. ammo is the clip and
 * totalAmmo is the reserve. AdjustAmmo adds to the reserve and redraws the text, so calls with 0
 * only refresh the display, while AmmoPickup uses it to add reserve ammo.
 */
using UnityEngine;
using UnityEngine.UI;

public class TankShooting : MonoBehaviour
{
    public Text ammoText;
    public GameObject shootObj;
    public GameObject bulletPrefab;
    public int ammo = 30;
    public int totalAmmo = 100;
    public int maxClipSize = 30;

    public AudioClip[] shootClip;
    private AudioSource audioSrc;
    // Start is called before the first frame update
    void Start()
    {
        audioSrc = GetComponent<AudioSource>();
        AdjustAmmo(0);
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Space))
        {
            if(ammo > 0){
                ammo--;
                AdjustAmmo(0);
                // Each shot picks a random pitch between 0.75 and 1.25 and a random clip from
                // shootClip.
                audioSrc.pitch = Random.Range(0.75f, 1.25f);
                audioSrc.PlayOneShot(shootClip[Random.Range(0, shootClip.Length)]);
                GameObject temp = Instantiate(bulletPrefab, shootObj.transform.position, Quaternion.identity);
                temp.GetComponent<Rigidbody>().AddForce(transform.forward * 1750);
                Destroy(temp, 5);
            }
        }
        if (Input.GetKeyDown(KeyCode.R))
        {
            Reload();
        }
    }

    /// <summary>
    /// Example: maxClipSize 30 and ammo 12 need 18 rounds. With a reserve of 10, the clip becomes
    /// 22 and the reserve 0. With a reserve of 100, they become 30 and 82.
    /// </summary>
    void Reload()
    {
        //Amount of ammo needed to reload
        int neededAmmo = maxClipSize - ammo;
        if(totalAmmo < neededAmmo)
        {
            ammo += totalAmmo;
            totalAmmo = 0;
        }
        else
        {
            ammo = maxClipSize;
            totalAmmo -= neededAmmo;
        }
        
        AdjustAmmo(0);
    }

    public void AdjustAmmo(int adj)
    {
        totalAmmo += adj;
        ammoText.text = "AMMO: " + ammo + " / " + totalAmmo;
    }
}
