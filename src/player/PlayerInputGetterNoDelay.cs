/*
 * Reports the live held state, skipping its base class's delay queue.
 */
using UnityEngine;
using core;

namespace player
{


public class PlayerInputGetterNoDelay : PlayerInputGetter
{
    public override bool IsPlayerReceivingInput()
    {
        return _isInputCurrentlyHeld;
    }
}

}
