/*
 * Replays the player's button with a lag of Game.s_InputDelay seconds. Each fixed step records a
 * press or release as a timestamp in a queue, and once the oldest timestamp is that old, the
 * delayed state flips and the timestamp is dequeued.
 */
using System.Collections.Generic;
using UnityEngine;
using core;

namespace player
{


public class PlayerInputGetter : MonoBehaviour
{
    protected bool _isInputCurrentlyHeld = false;
    bool _isDelayedInputHeld = false;
    
    Queue<float> _timesOfPreviousInputChange = new Queue<float>();

    public virtual bool IsPlayerReceivingInput()
    {
        return _isDelayedInputHeld;
    }
    
    public void FixedUpdate()
    {
        InputReceiver.InputState newInputState = Game.GetInputReceiver().GetInputState();
        
        // Only changes that differ from the current held state are recorded, so repeated hits
        // while the button is held are ignored.
        if ((newInputState == InputReceiver.InputState.Hit && _isInputCurrentlyHeld == false)
                || 
            (newInputState == InputReceiver.InputState.JustReleased && _isInputCurrentlyHeld == true))
        {
            _isInputCurrentlyHeld = !_isInputCurrentlyHeld;
            _timesOfPreviousInputChange.Enqueue(Time.fixedTime);
        }
        
        if (_timesOfPreviousInputChange.Count > 0 && 
            _timesOfPreviousInputChange.Peek() <= Time.fixedTime - Game.s_InputDelay )
        {
            _isDelayedInputHeld = !_isDelayedInputHeld;
            _timesOfPreviousInputChange.Dequeue();
        }
    }
}

}
