/*
 * Moves the camera rig through its Rigidbody velocity so it follows the player's x, kept
 * c_bufferFromCenter units ahead. Assigning PlayerMainObject starts a pan back toward the new
 * player and suspends FixedUpdate's following until the pan ends. Flip mirrors the rig to the
 * other side of the scene and records this in a static flag, which Reset uses to undo the flip.
 */
using UnityEngine;
using core;
using extensions;
using System.Collections;

namespace player
{

public class CameraController : MonoBehaviour
{
    static readonly Vector3 c_initialPosition =  new Vector3(10, 0, -30);
    public const float c_TargetTimeSpentScrolling = 1.2f;
    const float c_bufferFromCenter = 10;
    static bool s_isFlipped = false;
    
    bool shouldIgnoreOrdinaryUpdate = false;
    
    public static bool IsFlipped
    {
        get { return s_isFlipped; }
    }
    
    public Camera camera;
    public bool isDebug = false;
    
    GameObject playerMainObject;
    public GameObject PlayerMainObject
    {
        get { return playerMainObject; }
        set { 
            playerMainObject = value;
            StartCoroutine(PanBackTowardsPlayer());
        }
    }
    
    public void Start()
    {
        Reset();
    }
    
    public void Reset()
    {
        if (s_isFlipped)
        {
            Flip();
        }
        transform.position = c_initialPosition;
    }
    
    public void FixedUpdate()
    {
        if (shouldIgnoreOrdinaryUpdate)
        {
            return;
        }
        
        rigidbody.velocity = Vector3.zero;
        if (playerMainObject != null && playerMainObject.activeSelf)
        {
            // Distance moved this step divided by the step time gives a speed, so the camera
            // copies the player's horizontal travel instead of jumping to its position.
            float xVel = playerMainObject.GetComponent<ActualDistanceMoved>().GetDistanceMoved().x
                / Time.deltaTime;
            rigidbody.velocity = new Vector3(xVel, 0, 0);
        }
    }
    
    public void Flip()
    {
        s_isFlipped = !s_isFlipped;
        // Negating z moves the rig to the mirrored side, and the 180° turns reverse the camera's
        // and light's facing to match.
        transform.position = new Vector3(transform.position.x, transform.position.y, 
                                         -transform.position.z);
        GetComponentInChildren<Camera>().gameObject.transform.Rotate(Vector3.up, 180);
        GetComponentInChildren<Light>().gameObject.transform.Rotate(Vector3.up, 180);

    }
    
    IEnumerator PanBackTowardsPlayer()
    {
        shouldIgnoreOrdinaryUpdate = true;
        float targetPosX = playerMainObject.transform.position.x + c_bufferFromCenter;
        // The speed is fixed from the starting gap: a camera at x 22 with target 10 moves at (10 -
        // 22) / 1.2 = -10 per second. The loop runs only while the camera is right of the target,
        // so a camera already behind it snaps straight to the target.
        float velX = (targetPosX - transform.position.x) / c_TargetTimeSpentScrolling;
        while (transform.position.x > targetPosX)
        {
            yield return null;
            targetPosX = playerMainObject.transform.position.x + c_bufferFromCenter;
            float currentVelX = Mathf.Min(velX, transform.position.x - targetPosX);
            rigidbody.velocity = new Vector3(currentVelX, 0, 0);
        }
        ResetToPlayerPosition();
        shouldIgnoreOrdinaryUpdate = false;
    }
    
    public void ResetToPlayerPosition()
    {
        float newPosX = playerMainObject.transform.position.x + c_bufferFromCenter;
        transform.position = new Vector3(newPosX, transform.position.y, transform.position.z);
    }

}

}
