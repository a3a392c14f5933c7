using UnityEngine;

public class TankMovement : MonoBehaviour
{
    //For rotation
    public float moveSpeed;
    public float rotationSpeed;
    private Rigidbody rb;

    // Start is called before the first frame update
    void Start()
    {
        rb = GetComponent<Rigidbody>(); //Requires a rigidbody attached to our object
    }

    //FixedUpdate is ran in sync with the physics engine 
    void FixedUpdate()
    {
        float rot = Input.GetAxis("Horizontal");
        float forward = Input.GetAxis("Vertical");

        Vector3 newVelocity = transform.forward * forward * moveSpeed;
        // Keeps the current vertical speed so gravity still acts. The horizontal speed is replaced
        // each step.
        newVelocity.y = rb.velocity.y;
        rb.velocity = newVelocity;
        // Not scaled by time, so the turn rate follows the fixed timestep.
        transform.Rotate(new Vector3(0, rot * rotationSpeed, 0));
    }
}
