/*
 * Gives its Rigidbody2D a one-time downward velocity of sinkSpeed at start, with no horizontal
 * motion.
 */
using UnityEngine;

namespace player
{
[RequireComponent(typeof(Rigidbody2D))]
public class SinkSlowly : MonoBehaviour
{
    public float sinkSpeed;

    // Use this for initialization
    public void Start ()
    {
        rigidbody2D.velocity = new Vector2(0, -sinkSpeed);
    }
}

}
