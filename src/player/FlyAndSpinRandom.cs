/*
 * Launches its Rigidbody2D once at start with a random spin and a random rightward and upward
 * velocity.
 */
using System;
using UnityEngine;

namespace player
{
  [RequireComponent(typeof(Rigidbody2D))]
  public class FlyAndSpinRandom : MonoBehaviour
  {

    public void Start()
    {
      rigidbody2D.angularVelocity = UnityEngine.Random.Range(-250f, 250f);
      rigidbody2D.velocity = new Vector2(
          UnityEngine.Random.Range(2f, 14f),
          UnityEngine.Random.Range(7f, 15f));
    }
  }
}
