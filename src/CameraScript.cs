/*
 * Keeps the camera trailing behind and three units above the player on each physics step, always
 * facing the player. Any object on wallMask that blocks the straight line from camera to player is
 * set to half alpha. The blocker is remembered in lastWall so it can be made opaque again once the
 * line no longer hits it.
 */
using UnityEngine;

public class CameraScript : MonoBehaviour
{
    private Transform lastWall;
    public LayerMask wallMask;

    public Transform player;

    public float distFromPlayer = 5;
    public float speed = 20;
    // Start is called before the first frame update
    void Start()
    {

    }

    private void FixedUpdate()
    {
        Vector3 newPos = player.position - (player.forward * distFromPlayer);
        newPos.y = player.position.y + 3;
        // Lerp eases the camera toward its target instead of snapping there: with the default 0.02
        // s fixed step and speed 20, the factor is 0.4, so 40% of the remaining gap closes each
        // step.
        transform.position = Vector3.Lerp(transform.position, newPos, speed * Time.fixedDeltaTime);
        transform.LookAt(player.position);

        RaycastHit hitInfo;
        Physics.Linecast(transform.position, player.position, out hitInfo, wallMask);

        Debug.DrawLine(transform.position, player.position);
        
        // When the linecast hits nothing, hitInfo.transform is null, so this also restores the
        // last faded wall.
        if(lastWall != null && lastWall != hitInfo.transform)
        {
            SetAlphaOnObj(lastWall, 1); //Set it to opaque
        }

        //A wall blocks the view, make it see-through
        if(hitInfo.transform != null)
        {
            SetAlphaOnObj(hitInfo.transform, 0.5f);
            lastWall = hitInfo.transform;
        }
    }

    void SetAlphaOnObj(Transform trans, float alpha)
    {
        Material tempMat = trans.GetComponent<MeshRenderer>().materials[0];
        Color tempCol = tempMat.color;
        tempCol.a = alpha;
        tempMat.color = tempCol;
    }
}
