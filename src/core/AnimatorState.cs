/*
 * Drives an Animator through one integer parameter named "State". It can freeze the animator until
 * the parent Rigidbody2D's velocity crosses given limits, then apply a new state. A field holds at
 * most one pending wait coroutine. Starting a new wait replaces the old one, and a direct state
 * change cancels it. Helper methods encode the player's jump cases as y-velocity limits.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace core
{
    public class AnimatorState : MonoBehaviour
    {
        private const string c_animatorParameterName = "State";
        public Animator animator;
        /// <summary>
        /// Starts at 0, so an early ChangeState(0) does nothing.
        /// </summary>
        private int currentState = 0;
        private IEnumerator currentCoroutine;

        public void ChangeState(int newState)
        {
            if (currentState != newState)
            {
                currentState = newState;
                animator.SetInteger(c_animatorParameterName, newState);

                // A direct state change cancels any pending wait, so that wait can't apply its own
                // state later.
                if (currentCoroutine != null)
                {
                    StopCoroutine(currentCoroutine);
                }
            }
        }

        public void PauseForVelocity(float? targetX, float? targetY, bool shouldBeGreaterX, bool shouldBeGreaterY, int newState = -1)
        {
            // The animator stays frozen until the wait finds both velocity limits met and turns it
            // back on.
            animator.enabled = false;
            StartWaitForVelocity(targetX, targetY, shouldBeGreaterX, shouldBeGreaterY, newState);
        }

        private void StartWaitForVelocity(float? targetX, float? targetY, bool shouldBeGreaterX, bool shouldBeGreaterY, int newState = -1)
        {
            // A pending wait is replaced, so only the newest one can apply its state.
            if (currentCoroutine != null)
            {
                StopCoroutine(currentCoroutine);
            }
            this.currentCoroutine = WaitForVelocity(targetX, targetY, shouldBeGreaterX, shouldBeGreaterY, newState);
            StartCoroutine(currentCoroutine);
        }

        /// <summary>
        /// Checks once per frame until both axes are past their limits. A null limit counts as
        /// already met. With shouldBeGreater set, the limit is a minimum, otherwise it is a
        /// maximum.
        /// </summary>
        private IEnumerator WaitForVelocity(float? targetX, float? targetY, bool shouldBeGreaterX, bool shouldBeGreaterY, int newState = -1)
        {
            while (true)
            {
                // The Rigidbody2D is looked up on this object or a parent on every frame. If there
                // is none, this throws.
                float velX = this.gameObject.GetComponentInParent<Rigidbody2D>().velocity.x;
                float velY = this.gameObject.GetComponentInParent<Rigidbody2D>().velocity.y;
                bool isXPastTarget = !targetX.HasValue ||
                                      (shouldBeGreaterX && targetX.HasValue && velX >= targetX.Value) ||
                                      (!shouldBeGreaterX && targetX.HasValue && velX <= targetX.Value);
                bool isYPastTarget = !targetY.HasValue ||
                                      (shouldBeGreaterY && targetY.HasValue && velY >= targetY.Value) ||
                                      (!shouldBeGreaterY && targetY.HasValue && velY <= targetY.Value);

                if (isXPastTarget && isYPastTarget)
                {
                    break;
                }
                yield return null;
            }

            animator.enabled = true;

            // The default of -1, or any negative value, means no state is applied after the wait.
            if (newState >= 0)
            {
                ChangeState(newState);
            }
            
            yield return null;
        }

        public void PlayerWaitUntilJumpApexThenChangeState(int newState)
        {
            // Apex is the first frame with a y velocity of 0 or less. For example, it keeps
            // waiting at vy 3 and fires at vy -0.1.
            StartWaitForVelocity(null, 0, false, false, newState);
        }

        public void PlayerWaitUntilLandedThenChangeState(int newState)
        {
            // Landed is the first frame with a y velocity of 0 or more.
            StartWaitForVelocity(null, 0, false, true, newState);
        }

        public void PlayerDontChangeState()
        {
            // Applies no state and only replaces any pending wait. Its y limit of -100000 is met
            // only at a y velocity that low.
            StartWaitForVelocity(null, -100000, false, false);
        }
    }
}
