/*
 * Drives the runner's physics each fixed step: a constant run speed whose sign follows facing,
 * plus jumps, wall slides and wall jumps, zip lines, water slowdown, fans and magnetic fields.
 * Collision and trigger callbacks only set flags and references, which FixedUpdate reads on its
 * next step. Jump input comes from playerInputGetter, and the velocity saved at the end of each
 * step detects landing and falling.
 */
using System;
using UnityEngine;

using sound;
using core;

namespace player
{

public class PlayerController : MonoBehaviour
{
	public const float c_runSpeed = 8;

	const float c_jumpSpeed = 12;
	const float c_jumpSpeedWater = 10;

	const float c_jumpTimeMax = .3f;
	const float c_waterTimeMax = .55f;

	/// <summary>
	/// Seconds of held jump left. Each held step subtracts fixedDeltaTime and jumping continues
	/// while the value is &gt;= 0, so 0.3 at a 0.02 s step gives about 15 steps; -1 blocks jumping.
	/// </summary>
	float _jumpTimeLeft = c_jumpTimeMax;
	float _waterTimeLeft = c_waterTimeMax;

	Vector3 _previousVelocity = Vector3.zero;

	bool _isMovingToLeft;

	bool _isOnGround;

	GameObject _currentWallJumpable;

	bool _isOnWater;

	bool _isInMagneticField;
	bool _isInFans;

	// golden frames used to: avoid one-shot death,
	// and make sure you don't die right after hitting a wall
	public float invulnerableTimer = 0;

	public bool canWallJump
	{
		get { return _currentWallJumpable != null; }
	}

	public bool isOnWater
	{
		get { return _isOnWater; }
	}

	/// <summary>
	/// True unless the player clings to a wall in the air, and only once invulnerableTimer has run
	/// out; PlayerDestroyer checks it.
	/// </summary>
	public bool CanDie()
	{
		return (canWallJump == false || _isOnGround)
		    && invulnerableTimer <= 0;
	}

	/// <summary>
	/// The integer values are what AnimatorState receives, so the order of the members matters.
	/// </summary>
	enum AnimationState
	{
		Running,
		Jumping,
		Falling,
		Landing,
		WallSliding,
		Watering,
		Zipping,
		Ending,
	}

	AnimatorState animatorState;

	void ChangeAnimationState(AnimationState newState)
	{
		if (animatorState == null)
		{
			return;
		}

		animatorState.ChangeState((int)newState);
	}

	public void ChangeToAnimationStateEnding()
	{
	    ChangeAnimationState(AnimationState.Ending);
	}

	public GameObject PlayerSpriteArmFront;
    public GameObject PlayerSpriteArmBack;
    Transform _currentZipLineTransform = null;
    
    public PlayerInputGetter playerInputGetter;
    
    public bool shouldPlaySfx = true;

	public void Start()
	{
		rigidbody2D.velocity = new Vector3(c_runSpeed, 0, 0);
		animatorState = gameObject.GetComponentInChildren<AnimatorState>();

	    PlayerSpriteArmFront.SetActive(false);
	    PlayerSpriteArmBack.SetActive(false);
	}

	public void FixedUpdate()
	{
	    // The run speed is reapplied before the magnetic-field early return, so inside a field
	    // only the horizontal speed is driven.
	    rigidbody2D.velocity = new Vector2(Direct(c_runSpeed), rigidbody2D.velocity.y);
	    if (_isInMagneticField)
	    {
	        return;
	    }
	    
	    // Grounded means a vertical speed within 0.01; justLanded needs that on two consecutive
	    // steps, or being in fans.
	    _isOnGround = Math.Abs(rigidbody2D.velocity.y) <= 0.01f;
	    bool justLanded = (Math.Abs(_previousVelocity.y) <= 0.01f &&
            Math.Abs(rigidbody2D.velocity.y) <= 0.01f) || _isInFans;
            
        // Water takes priority over a wall, and a wall over fans: 10, 18, 6, otherwise 12.
        float jumpSpeed = _isOnWater ? c_jumpSpeedWater :
            (canWallJump ? 18f :
            (_isInFans ? 6f :
            c_jumpSpeed));
	    
	    if (_isInFans)
	    {
	        rigidbody2D.AddForce(Physics.gravity * -0.75f * rigidbody2D.mass);
	    }

        // give player ability to jump
	    if (!playerInputGetter.IsPlayerReceivingInput() && justLanded)
	    {
	        // A refill needs the input released first, so holding the button does not chain jumps;
	        // water refills to 0, which allows a single step of jump.
	        _jumpTimeLeft = _isOnWater ? 0 : c_jumpTimeMax;
	    }
	    else if (!playerInputGetter.IsPlayerReceivingInput() && canWallJump)
	    {
            // Against a wall in the air, 0 allows exactly one step of jump: the wall jump.
            _jumpTimeLeft = 0;
	    }
	    
	    if (_jumpTimeLeft >= 0 && playerInputGetter.IsPlayerReceivingInput())
	    {
	        if (justLanded && shouldPlaySfx)
	        {
				AudioEventObserver.RaiseEvent(AudioEventType.SFXJump);
			}

	        ChangeAnimationState(AnimationState.Jumping);
            
	        if (canWallJump)
	        {
	            // A wall jump reverses direction and clears the wall, so canWallJump is false on
	            // the following steps.
	            _isMovingToLeft = !_isMovingToLeft;
	            FlipSprite();
	            _currentWallJumpable = null;
	        }
	        
	        rigidbody2D.velocity = new Vector3(Direct(c_runSpeed), jumpSpeed, 0);
	        _jumpTimeLeft -= Time.fixedDeltaTime;
	    }
	    else if (!justLanded && !canWallJump)
	    {
	        // Airborne and not jumping: -1 stops a mid-air jump, and the falling animation waits
	        // for two downward steps in a row.
	        _jumpTimeLeft = -1;
	        if (rigidbody2D.velocity.y < 0)
	        {
	            if (rigidbody2D.velocity.y < 0 && _previousVelocity.y < 0)
	            {
	                ChangeAnimationState(AnimationState.Falling);
	            }
	        }
	    }

	    // make player fall slower if they are in a wall jump and going down
	    if (canWallJump)
	    {
			if (shouldPlaySfx)
			{
				AudioEventObserver.RaiseEvent(AudioEventType.SFXWallSlide);
			}

	        ChangeAnimationState(AnimationState.WallSliding);

	        // Need to check if we're in fans, otherwise we'll get moved into the wall!
	        if (rigidbody2D.velocity.y < 0 && !_isInFans)
	        {
	            // An upward force of 0.9 × Physics.gravity × mass slows the slide down the wall.
	            rigidbody2D.AddForce(Physics.gravity * -0.9f * rigidbody2D.mass);
	        }
	    }

	    // land player on wall jumpable
	    if (canWallJump && _isOnGround)
	    {
	        // Reaching the ground while still touching the wall restores rightward running and the
	        // unflipped sprite.
	        if (_isMovingToLeft)
	        {
	            FlipSprite();
	        }
	        _isMovingToLeft = false;
	        rigidbody2D.velocity = new Vector2(Direct(c_runSpeed), rigidbody2D.velocity.y);

	        ChangeAnimationState(AnimationState.Landing);
	    }

	    // This resets every step, so zip-line zero gravity ends once the line is left; the
	    // magnetic field keeps its zero through the early return.
	    rigidbody2D.gravityScale = 1;
	    if (_currentZipLineTransform != null)
	    {
			if (shouldPlaySfx)
			{
				AudioEventObserver.RaiseEvent(AudioEventType.SFXZip);
			}
			if (playerInputGetter.IsPlayerReceivingInput())
			{
	            rigidbody2D.gravityScale = 0;
	            // The piece's rotation turns down into its slope direction, and the run speed is
	            // applied along it, negated when moving left.
	            Vector3 astrayDownVector = _currentZipLineTransform.rotation * Vector3.down;
	            Vector3 goalDownVector = astrayDownVector.normalized;
	            rigidbody2D.velocity = Direct(c_runSpeed) * goalDownVector;
	            ChangeAnimationState(AnimationState.Zipping);
	        }
	        else
	        {
	            rigidbody2D.gravityScale = 1;
	            _currentZipLineTransform = null;
	            PlayerSpriteArmFront.SetActive(false);
	            PlayerSpriteArmBack.SetActive(false);
	        }
	    }
		if (_isOnWater)
		{
			if (shouldPlaySfx)
			{
				AudioEventObserver.RaiseEvent(AudioEventType.SFXWater);
			}
			ChangeAnimationState(AnimationState.Watering);
			// Speed scales with the time left: at 0.275 of 0.55 s the player runs at 8 × 0.5 = 4,
			// and at 0 it stops.
			_waterTimeLeft = Math.Max(0, _waterTimeLeft - Time.fixedDeltaTime);
			rigidbody2D.velocity = new Vector2(
			    Direct(c_runSpeed) * _waterTimeLeft / (c_waterTimeMax), rigidbody2D.velocity.y);
		}
		
		_previousVelocity = rigidbody2D.velocity;
	}
	
	public void Update()
	{
	    invulnerableTimer -= Time.deltaTime;
	}

    public void OnCollisionEnter2D(Collision2D other)
    {
        _jumpTimeLeft = -1;
        
        if (_isInMagneticField)
        {
            // In a magnetic field the player bounces by reversing the last step's vertical speed,
            // and no tag handling runs.
            rigidbody2D.velocity = new Vector2(rigidbody2D.velocity.x, -_previousVelocity.y);
            return;
        }
        
        if (other.gameObject.CompareTag("Water"))
        {
            _waterTimeLeft = c_waterTimeMax;
            _isOnWater = true;
        }
        else if (other.gameObject.CompareTag("WallJumpable"))
        {
            // Extents come from position ± localScale.y / 2, and a wall counts only when it is
            // neither fully below nor fully above. For example, a player at y 0 with scale 1 has
            // its top at 0.5, and a wall at y 2 with scale 3 has its bottom at 0.5, so the player
            // is below it and the wall is ignored.
            bool isBelow = 
                gameObject.transform.position.y + gameObject.transform.localScale.y / 2
                    <= 
                other.gameObject.transform.position.y - other.gameObject.transform.localScale.y / 2;
 
            bool isAbove = 
                gameObject.transform.position.y - gameObject.transform.localScale.y / 2
                    >= 
                other.gameObject.transform.position.y + other.gameObject.transform.localScale.y / 2;
       
            if (isBelow == false && isAbove == false)
            {
                _currentWallJumpable = other.gameObject;
                _jumpTimeLeft = -1;
                rigidbody2D.velocity = new Vector3(0, rigidbody2D.velocity.y, 0);
            }
        }
        else if (other.gameObject.CompareTag("EndGenerator"))
        {
            // Reaching the end generator disables death checks, freezes the body and stops this
            // component's updates.
            gameObject.GetComponent<PlayerDestroyer>().enabled = false;
            rigidbody2D.isKinematic = true;
            enabled = false;
        }
    }
    
    public void OnCollisionExit2D(Collision2D other)
    {
        if (other.gameObject.CompareTag("WallJumpable"))
        {
            // Only leaving the wall currently held clears it, so touching two walls does not clear
            // the wrong one.
            if (_currentWallJumpable == other.gameObject)
            {
                _currentWallJumpable = null;
                if (_isMovingToLeft)
                {
                    FlipSprite();
                }                
                _isMovingToLeft = false;
            }
        }
        else if (other.gameObject.CompareTag("Water"))
        {
            _isOnWater = false;
            ChangeAnimationState(AnimationState.Running);
			rigidbody2D.velocity = new Vector2(
			    Direct(c_runSpeed), rigidbody2D.velocity.y);
        }
    }
    
    public void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.CompareTag("ZipLinePiece"))
        {
            _currentZipLineTransform = other.gameObject.transform;   
            
            PlayerSpriteArmFront.SetActive(true);
            PlayerSpriteArmBack.SetActive(true);  
        }
        else if (other.gameObject.CompareTag("MagneticFieldRegion"))
        {
            _isInMagneticField = true;
            rigidbody2D.gravityScale = 0;
        }
        else if (other.gameObject.CompareTag("FansRegion"))
        {
            _isInFans = true;   
        }
        else if (other.gameObject.CompareTag("Star"))
        {
            gameObject.GetComponent<PlayerFloorScore>().IncrementStarsCollected();
            Destroy(other.gameObject);
			if (shouldPlaySfx)
			{
				AudioEventObserver.RaiseEvent(AudioEventType.SFXStar);
			}
        }
    }
    
    public void OnTriggerExit2D(Collider2D other)
    {
        if (other.gameObject.CompareTag("ZipLinePiece"))
        {
            // Leaving an earlier piece after entering the next one keeps the newer piece.
            if (_currentZipLineTransform == other.gameObject.transform)
            {
                _currentZipLineTransform = null;
                PlayerSpriteArmFront.SetActive(false);
                PlayerSpriteArmBack.SetActive(false);
            }
        }
        else if (other.gameObject.CompareTag("MagneticFieldRegion"))
        {
            _isInMagneticField = false;
            rigidbody2D.gravityScale = 1;
        }
        else if (other.gameObject.CompareTag("FansRegion"))
        {
            _isInFans = false;
        }
    }

	float Direct(float value)
	{
		// Only the sign comes from facing: Direct(-8) while moving right returns 8.
		return (_isMovingToLeft ? -1 : 1) * Math.Abs(value);
	}

	void FlipSprite()
	{
	    transform.localScale = new Vector3(transform.localScale.x * -1, transform.localScale.y, transform.localScale.z);
	}
}
}
