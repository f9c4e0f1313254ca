/*
 * When the player enters this trigger, it stops the main camera, turns off its controller and
 * switches the player to its ending animation. Destroying the region turns the controller back on.
 */
using UnityEngine;

namespace block
{
    public class StopCameraRegion : MonoBehaviour
    {
        private player.CameraController mainCameraController;

        public void OnTriggerEnter2D(Collider2D other)
        {
            if (other.gameObject.CompareTag("Player"))
            {
                // The controller reference is only set when a player has entered, so OnDestroy
                // does nothing otherwise.
                mainCameraController = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<player.CameraController>();
                // The velocity is zeroed before the controller is disabled, so the camera stops
                // instead of drifting at its last speed.
                mainCameraController.rigidbody.velocity = Vector3.zero;
                mainCameraController.enabled = false;
                other.gameObject.GetComponent<player.PlayerController>().ChangeToAnimationStateEnding();
            }
        }

        public void OnDestroy()
        {
            if (mainCameraController != null)
            {
                mainCameraController.enabled = true;
            }
        }
    }
}
