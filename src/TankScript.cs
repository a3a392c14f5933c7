using UnityEngine;

public class TankScript : MonoBehaviour
{
    //For rotation
    public float force;
    public float rotationSpeed;
    private Rigidbody rb;

    // Start is called before the first frame update
    void Start()
    {
        rb = GetComponent<Rigidbody>(); //Requires a rigidbody attached to our object
    }

    //FixedUpdate is ran in sync with the physics engine 
    private void FixedUpdate()
    {
        // Falling below y = -100 counts as death. The check repeats each physics step until the
        // scene changes.
        if(transform.position.y < -100)
        {
            GameObject.Find("Canvas").GetComponent<ScoreScript>().GameOver();
        }

        if (Input.GetKey(KeyCode.UpArrow))
        {
            // Force is scaled by the step: force 1000 at 0.02 s adds 20 per step. Holding Up and
            // Down together cancels out.
            rb.AddForce(transform.forward * force * Time.fixedDeltaTime);
        }
        if (Input.GetKey(KeyCode.DownArrow))
        {
            rb.AddForce(-transform.forward * force * Time.fixedDeltaTime);
        }
        if (Input.GetKey(KeyCode.RightArrow))
        {
            // Rotation goes on the transform directly, not through the Rigidbody.
            transform.Rotate(new Vector3(0, rotationSpeed * Time.fixedDeltaTime, 0));
        }
        if (Input.GetKey(KeyCode.LeftArrow))
        {
            transform.Rotate(new Vector3(0, -rotationSpeed * Time.fixedDeltaTime, 0));
        }
    }
}
