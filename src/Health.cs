/*
 * Tracks hit points for players and enemies and mirrors them on an optional slider. Bullets call
 * AdjustHealth with -10 and health pickups with a positive amount. When an enemy dies, it may drop
 * a random pickup, adds five seconds and one point through ScoreScript and is destroyed. When the
 * player dies, ScoreScript.GameOver is called instead.
 */
using UnityEngine;
using UnityEngine.UI; //UI Namepsace

public class Health : MonoBehaviour
{
    public Slider healthbar;
    public int curHealth = 100;
    public int maxHealth = 100;
    public int chanceOfDrop = 10; //Percentage

    public AudioClip hitClip;
    private AudioSource audioSrc;

    public GameObject[] dropPrefabs;
    private ScoreScript scoreScript;
    // Start is called before the first frame update
    void Start()
    {
        audioSrc = GetComponent<AudioSource>();
        // Needs a scene object named Canvas that carries ScoreScript, because both kinds of death
        // report to it.
        scoreScript = GameObject.Find("Canvas").GetComponent<ScoreScript>();
        if(healthbar != null)
        {
            healthbar.maxValue = maxHealth;
            healthbar.value = curHealth;
        }
    }

    public void AdjustHealth(int adj)
    {
        // Only damage to the player plays the hit clip, at 0.9 volume.
        if(tag == "Player" && adj < 0)
        {
            //we want to play a clip
            audioSrc.PlayOneShot(hitClip, 0.9f);
        }
        curHealth += adj;
        if(healthbar != null)
            healthbar.value = curHealth;
        //Cap at top
        if(curHealth > maxHealth)
        {
            curHealth = maxHealth;
        }else if(curHealth <= 0)
        {
            if (tag == "Enemy") { 
                // The integer Random.Range excludes 100, so it rolls 0 to 99. With chanceOfDrop
                // 10, the 11 rolls from 0 to 10 pass.
                if(Random.Range(0, 100) <= chanceOfDrop)
                {
                    Instantiate(dropPrefabs[Random.Range(0, dropPrefabs.Length)], transform.position, Quaternion.identity);
                }
                scoreScript.timer += 5;
                scoreScript.AdjustScore(1);
                Destroy(gameObject);
            } else if(tag == "Player")
            {
                scoreScript.GameOver();
            }
        }
    }
}
