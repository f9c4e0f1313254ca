using UnityEngine;

namespace core
{
    /// <summary>
    /// Turns the Jump axis into edge states, sampled once per physics step.
    /// </summary>
    public class InputReceiver : MonoBehaviour
    {
        public enum InputState
        {
            JustHit,
            Hit,
            JustReleased,
            Released,
            End
        }

        private const string c_jumpInputName = "Jump";
        private InputState _jumpState = InputState.Released;
        /// <summary>
        /// Physics time of the last press or release edge, not of repeated held steps.
        /// </summary>
        private float _jumpStateMostRecentChangeTime;

        public bool IsUp(InputState input)
        {
            return input == InputState.JustReleased || input == InputState.Released;
        }

        public bool IsDown(InputState input)
        {
            return input == InputState.JustHit || input == InputState.Hit;
        }

        public InputState GetInputState()
        {
            return _jumpState;
        }

        public float GetTimeOfPreviousInputStateChange()
        {
            return _jumpStateMostRecentChangeTime;
        }

        public void FixedUpdate()
        {
            //only using jump button for game controls
            float jumpSignal  = Input.GetAxis(c_jumpInputName);

            // Any nonzero axis value counts as pressed, including partial analog input.
            if (jumpSignal != 0)
            {
                //if the previous input state was up, set it to justpressed, else set it to pressed
                _jumpState  = IsUp(_jumpState) ? InputState.JustHit : InputState.Hit;

                // Only the press edge records a time; staying held does not move it.
                if (_jumpState != InputState.Hit)
                {
                    _jumpStateMostRecentChangeTime = Time.fixedTime;
                }
            }

            else
            {
                //if the previous input state was down, set it to justrelease, else set it to relesed
                _jumpState  = IsDown(_jumpState) ? InputState.JustReleased : InputState.Released;

                // Only the release edge records a time, so the stored value marks the latest press
                // or release.
                if (_jumpState != InputState.Released)
                {
                    _jumpStateMostRecentChangeTime = Time.fixedTime;
                }
            }
        }
    }
}
