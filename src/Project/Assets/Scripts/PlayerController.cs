using UnityEngine;

/// <summary>
/// The first-person control of the player (on the camera, beside Player; it moves the CharacterController of the body above it):
/// walking, strafing, running with stamina and looking from KeyCodeInputManager's controls and the mouse, the camera focused on
/// objects, movement led by events, and the arm's actions: striking matches, picking up, placing, swapping and lighting candles
/// and picking up what is within reach (the arm Animator's animation events call PlayerAnimEvents, which finishes them).
/// </summary>
public class PlayerController : MonoBehaviour
{
	public enum EControlState
	{
		INACTIVE = 0,
		FULLCONTROL,	// moves and looks
		MOUSELOOK,		// looks around, does not move (unless an event leads it)
		FOCUSONOBJECT,	// the camera turns to an object and stays on it
	};

	// The arm Animator's triggers
	private const string TRIGGER_LIGHT_MATCH = "StartCandleMatch";
	private const string TRIGGER_PICKUP = "StartPickupCandle";
	private const string TRIGGER_SWAP_CANDLES = "StartSwapCandle";
	private const string TRIGGER_PLACE_CANDLE = "StartPlaceCandleDown";
	private const string TRIGGER_LIGHT_WORLD_CANDLE = "StartLightWorldCandle";
	private const string BOOL_IS_RUNNING = "IsRunning";

	private const float MAX_PITCH = 80.0f;
	private const float MOVING_SPEED = 0.1f;
	private const float CANDLE_TARGET_TEST_HEIGHT = 3.0f;

	// Movement
	public float mWalkSpeed = 2.0f;
	public float mRunSpeed = 4.5f;

	// Running: seconds of running when rested, stamina regained per second, and the part of it needed to run again once exhausted
	public float mMaxStamina = 6.0f;
	public float mStaminaRecoveryRate = 0.75f;
	public float mStaminaRecoveredFraction = 0.5f;

	// Looking: degrees per unit of mouse movement and degrees per second of a full stick, at sensitivity 1
	public float mMouseLookScale = 2.0f;
	public float mControllerLookSpeed = 120.0f;

	// Footsteps: the distance walked and run between two steps
	public float mWalkStepLength = 1.5f;
	public float mRunStepLength = 2.25f;

	// Seconds the camera takes to turn to what the arm picks up or lights
	public float mInteractFocusTime = 0.5f;
	// Degrees per second the body turns to where an event leads it while looking around
	public float mOverrideTurnSpeed = 180.0f;

	// The camera's collider that holds it on the ground when the player falls (off the rest of the time)
	public Collider mRagdollCollider;

	[HideInInspector]
	public CandleTrigger mCandleTrigger;
	[HideInInspector]
	public GameObject mFocusObject = null;
	[HideInInspector]
	public bool mPickingUpCandle = false;
	// The camera's turn from the body, in degrees (looking around while the body goes its way)
	[HideInInspector]
	public float mHorizontalRotation = 0.0f;

	private Player mPlayer;
	private CharacterController mCharacterController;
	private Transform mBody;
	private Rigidbody mRigidbody;

	private EControlState mControlState = EControlState.INACTIVE;

	private float mVerticalRotation = 0.0f;
	private float mVerticalVelocity = 0.0f;
	private float mStamina = 0.0f;
	private float mStepDistance = 0.0f;
	private bool mIsRunning = false;
	private bool mIsWalking = false;
	private bool mIsOutOfStamina = false;
	private Vector3 mMoveDirection = Vector3.zero;

	private Transform mFocusTransform = null;
	private float mFocusTime = 0.0f;
	private float mFocusTimer = 0.0f;
	private Quaternion mFocusStartRotation = Quaternion.identity;

	private bool mOverrideMovement = false;
	private Vector3 mOverridePosition = Vector3.zero;
	private float mOverrideSpeed = 0.0f;

	private float mMoveModifierForward = 1.0f;
	private float mMoveModifierStrafe = 1.0f;
	private float mRotationModifierHorizontal = 1.0f;
	private float mRotationModifierVertical = 1.0f;

	private bool mInvertY = false;
	private float mMouseSensitivity = 1.0f;
	private float mControllerSensitivity = 1.0f;

	private Vector3 mTargetCandlePosition = Vector3.zero;
	private bool mDisallowMatch = false;
	private bool mIsPlacingCandle = false;
	private bool mIsSwappingCandles = false;
	private bool mIsWorldLighting = false;
	private bool mIsGrabbingCollectible = false;

	public EControlState ControlState { get { return mControlState; } }
	public bool IsRunning { get { return mIsRunning; } }
	public bool IsWalking { get { return mIsWalking; } }
	public bool IsOutOfStamina { get { return mIsOutOfStamina; } }
	public Vector3 MoveDirection { get { return mMoveDirection; } }
	// Where a candle put down goes: the ground in front of the player
	public Vector3 TargetCandlePosition { get { return mTargetCandlePosition; } set { mTargetCandlePosition = value; } }
	public bool DisallowMatch { get { return mDisallowMatch; } set { mDisallowMatch = value; } }
	public bool IsPlacingCandle { get { return mIsPlacingCandle; } set { mIsPlacingCandle = value; } }
	public bool IsSwappingCandles { get { return mIsSwappingCandles; } set { mIsSwappingCandles = value; } }
	public bool IsWorldLighting { get { return mIsWorldLighting; } set { mIsWorldLighting = value; } }
	public bool IsGrabbingCollectible { get { return mIsGrabbingCollectible; } set { mIsGrabbingCollectible = value; } }

	void Awake()
	{
		mPlayer = GetComponent<Player>();
		mCharacterController = GetComponentInParent<CharacterController>();
		mBody = mCharacterController.transform;
		mRigidbody = GetComponent<Rigidbody>();
		mCandleTrigger = GetComponentInChildren<CandleTrigger>();

		mStamina = mMaxStamina;
		mTargetCandlePosition = transform.position;

		LoadLookSettings();
	}

	// The look settings of the controls options
	private void LoadLookSettings()
	{
		SaveGameController SGC = SaveGameController.Instance;

		mInvertY = SGC.GetInt("Controller_InvertY", 1) != 1;
		mControllerSensitivity = SGC.GetFloat("Controller_LookSensitivity", 1.0f);
		mMouseSensitivity = SGC.GetFloat("Mouse_Sensitivity", 1.0f);
	}

	public void SetControllerState(EControlState state)
	{
		// Keep looking where the camera looks now, whoever turned it
		SyncCameraRotation();

		mControlState = state;

		if (state != EControlState.FOCUSONOBJECT)
		{
			mFocusTransform = null;
		}

		if (state == EControlState.FULLCONTROL)
		{
			// The body turns to where the camera looks
			mBody.rotation = Quaternion.Euler(0.0f, mBody.eulerAngles.y + mHorizontalRotation, 0.0f);
			mHorizontalRotation = 0.0f;
			ApplyCameraRotation();

			// Whatever the arm was doing is over
			mFocusObject = null;
			mPickingUpCandle = false;
			mIsSwappingCandles = false;
			mIsPlacingCandle = false;
			mIsWorldLighting = false;
			mIsGrabbingCollectible = false;
		}
	}

	/// <summary>
	/// Turns the camera to the object in time seconds (at once for 0) and keeps it there, until the control is given back.
	/// </summary>
	public void CameraFocusOnObject(Transform target, float time)
	{
		SetControllerState(EControlState.FOCUSONOBJECT);

		mFocusTransform = target;
		mFocusTime = time;
		mFocusTimer = 0.0f;
		mFocusStartRotation = transform.rotation;
	}

	/// <summary>
	/// Walks the player to the position at this speed (metres per second) this frame; events call it each frame.
	/// </summary>
	public void OverrideMovement(Vector3 position, float speed)
	{
		mOverrideMovement = true;
		mOverridePosition = position;
		mOverrideSpeed = speed;
	}

	/// <summary>
	/// Scales the player's movement forwards and backwards, and sideways (1 for normal).
	/// </summary>
	public void ModifyMove(float forward, float strafe)
	{
		mMoveModifierForward = forward;
		mMoveModifierStrafe = strafe;
	}

	/// <summary>
	/// Scales the player's looking left and right, and up and down (1 for normal).
	/// </summary>
	public void ModifyRotation(float horizontal, float vertical)
	{
		mRotationModifierHorizontal = horizontal;
		mRotationModifierVertical = vertical;
	}

	/// <summary>
	/// Lets the camera fall as a body (when the player dies), or holds it back on the player.
	/// </summary>
	public void SetRagdoll(bool on)
	{
		mRigidbody.isKinematic = !on;
		mRigidbody.useGravity = on;

		if (mRagdollCollider != null)
		{
			mRagdollCollider.enabled = on;
		}

		if (on)
		{
			SoundManager.Instance.PlayRandomClip(SoundBank.Instance.mPlayerFallNoise, 0.5f);
		}
	}

	private static float WrapAngle(float angle)
	{
		angle = angle % 360.0f;

		if (angle > 180.0f)
		{
			angle -= 360.0f;
		}
		else if (angle < -180.0f)
		{
			angle += 360.0f;
		}

		return angle;
	}

	private void SyncCameraRotation()
	{
		Vector3 angles = transform.localRotation.eulerAngles;

		mVerticalRotation = Mathf.Clamp(WrapAngle(angles.x), -MAX_PITCH, MAX_PITCH);
		mHorizontalRotation = WrapAngle(angles.y);
	}

	private void ApplyCameraRotation()
	{
		transform.localRotation = Quaternion.Euler(mVerticalRotation, mHorizontalRotation, 0.0f);
	}

	// The mouse and the right stick: the body turns in full control, the camera alone while looking around
	private void UpdateLook(bool turnBody)
	{
		KeyCodeInputManager kcim = KeyCodeInputManager.Instance;

		float mouseScale = mMouseSensitivity * mMouseLookScale;
		float stickScale = mControllerSensitivity * mControllerLookSpeed * Time.deltaTime;

		float yaw = (Input.GetAxis("Mouse X") * mouseScale + kcim.GetAxis(KeyCodeInputManager.GAME_AXIS.GA_LOOK_X) * stickScale) * mRotationModifierHorizontal;
		float pitch = (Input.GetAxis("Mouse Y") * mouseScale + kcim.GetAxis(KeyCodeInputManager.GAME_AXIS.GA_LOOK_Y) * stickScale) * mRotationModifierVertical;

		if (mInvertY)
		{
			pitch = -pitch;
		}

		mVerticalRotation = Mathf.Clamp(mVerticalRotation - pitch, -MAX_PITCH, MAX_PITCH);

		if (turnBody)
		{
			mBody.rotation = Quaternion.Euler(0.0f, mBody.eulerAngles.y + yaw, 0.0f);
		}
		else
		{
			mHorizontalRotation = WrapAngle(mHorizontalRotation + yaw);
		}

		ApplyCameraRotation();
	}

	private void UpdateFocus()
	{
		if (mFocusTransform == null)
		{
			return;
		}

		Vector3 toTarget = mFocusTransform.position - transform.position;
		if (toTarget.magnitude < 0.001f)
		{
			return;
		}

		mFocusTimer += Time.deltaTime;
		float t = mFocusTime > 0.0f ? Mathf.Clamp01(mFocusTimer / mFocusTime) : 1.0f;

		Quaternion look = Quaternion.Slerp(mFocusStartRotation, Quaternion.LookRotation(toTarget), Mathf.SmoothStep(0.0f, 1.0f, t));
		Vector3 angles = look.eulerAngles;

		mBody.rotation = Quaternion.Euler(0.0f, angles.y, 0.0f);
		mHorizontalRotation = 0.0f;
		mVerticalRotation = Mathf.Clamp(WrapAngle(angles.x), -MAX_PITCH, MAX_PITCH);

		ApplyCameraRotation();
	}

	// The movement keys and the left stick; running needs stamina and goes forwards only
	private Vector3 UpdateMovementInput(out bool running)
	{
		KeyCodeInputManager kcim = KeyCodeInputManager.Instance;

		float forward = kcim.GetAxis(KeyCodeInputManager.GAME_AXIS.GA_MOVE_Y) * mMoveModifierForward;
		float strafe = kcim.GetAxis(KeyCodeInputManager.GAME_AXIS.GA_MOVE_X) * mMoveModifierStrafe;

		Vector3 move = mBody.forward * forward + mBody.right * strafe;
		if (move.magnitude > 1.0f)
		{
			move.Normalize();
		}

		running = forward > 0.0f && !mIsOutOfStamina && kcim.GetControl(KeyCodeInputManager.GAME_CONTROLS.GC_RUN);

		return move * (running ? mRunSpeed : mWalkSpeed);
	}

	private Vector3 UpdateOverrideMovement()
	{
		Vector3 toTarget = mOverridePosition - mBody.position;
		toTarget.y = 0.0f;

		float distance = toTarget.magnitude;
		if (distance < 0.01f || Time.deltaTime <= 0.0f)
		{
			return Vector3.zero;
		}

		// Looking around on the way: the body faces where it goes
		if (mControlState == EControlState.MOUSELOOK)
		{
			mBody.rotation = Quaternion.RotateTowards(mBody.rotation, Quaternion.LookRotation(toTarget), mOverrideTurnSpeed * Time.deltaTime);
		}

		float speed = Mathf.Min(mOverrideSpeed, distance / Time.deltaTime);
		return toTarget * (speed / distance);
	}

	private void UpdateStamina(bool running)
	{
		if (running)
		{
			mStamina -= Time.deltaTime;
			if (mStamina <= 0.0f)
			{
				mStamina = 0.0f;
				mIsOutOfStamina = true;
			}
		}
		else
		{
			mStamina = Mathf.Min(mMaxStamina, mStamina + Time.deltaTime * mStaminaRecoveryRate);
			if (mIsOutOfStamina && mStamina >= mMaxStamina * mStaminaRecoveredFraction)
			{
				mIsOutOfStamina = false;
			}
		}
	}

	private void UpdateTargetCandlePosition()
	{
		Vector3 position = transform.position + mBody.forward + mBody.right * 0.5f;
		mTargetCandlePosition = ForestManager.Instance.FixTerrainPosition(position, CANDLE_TARGET_TEST_HEIGHT);
	}

	private void UpdateInteraction()
	{
		if (mPlayer.CurrentState != Player.PlayerState.ACTIVE)
		{
			return;
		}

		KeyCodeInputManager kcim = KeyCodeInputManager.Instance;

		if (kcim.GetControlDown(KeyCodeInputManager.GAME_CONTROLS.GC_PICKUP_OR_DROP))
		{
			PickupOrDrop();
		}
		else if (kcim.GetControlDown(KeyCodeInputManager.GAME_CONTROLS.GC_LIGHT_MATCH_OR_CANDLE))
		{
			LightMatchOrCandle();
		}
	}

	// Picks up what is in reach (the arm's PickupCandle_Event takes it), else swaps candles, puts the candle down or picks one up
	private void PickupOrDrop()
	{
		GameObject pickup = mCandleTrigger.GetClosestPickup();
		if (pickup != null)
		{
			CameraFocusOnObject(pickup.transform, mInteractFocusTime);
			mFocusObject = pickup;
			mIsGrabbingCollectible = true;
			mPlayer.mArmAnimator.SetTrigger(TRIGGER_PICKUP);
			return;
		}

		// The flashlight fills the hand
		if (mPlayer.HasFlashlight)
		{
			return;
		}

		Candle closestCandle = mCandleTrigger.ClosestCandle;

		if (mPlayer.EquippedCandle != null)
		{
			if (closestCandle != null)
			{
				// The candle in hand is left where the hand puts it down, and the other one taken
				CameraFocusOnObject(closestCandle.transform, mInteractFocusTime);
				mFocusObject = closestCandle.gameObject;
				mIsSwappingCandles = true;
				mPickingUpCandle = true;
				mPlayer.mArmAnimator.SetTrigger(TRIGGER_SWAP_CANDLES);
			}
			else
			{
				// The player stands still while the candle goes down on the ground in front
				UpdateTargetCandlePosition();
				SetControllerState(EControlState.INACTIVE);
				mIsPlacingCandle = true;
				mPlayer.mArmAnimator.SetTrigger(TRIGGER_PLACE_CANDLE);
			}
		}
		else if (closestCandle != null)
		{
			CameraFocusOnObject(closestCandle.transform, mInteractFocusTime);
			mFocusObject = closestCandle.gameObject;
			mPickingUpCandle = true;
			mPlayer.mArmAnimator.SetTrigger(TRIGGER_PICKUP);
		}
	}

	// Lights one candle from the other (the one in hand or the one in reach, whichever is lit), else strikes a match
	private void LightMatchOrCandle()
	{
		Candle equippedCandle = mPlayer.EquippedCandle;
		Candle closestCandle = mCandleTrigger.ClosestCandle;

		if (equippedCandle != null && closestCandle != null && equippedCandle.IsLit != closestCandle.IsLit)
		{
			// The arm's LightWorldCandle_Event starts the lighting, Player finishes it
			CameraFocusOnObject(closestCandle.transform, mInteractFocusTime);
			mFocusObject = closestCandle.gameObject;
			mIsWorldLighting = true;
			mPlayer.mArmAnimator.SetTrigger(TRIGGER_LIGHT_WORLD_CANDLE);
			return;
		}

		if (mDisallowMatch || mPlayer.IsHoldingMatch || mPlayer.HasFlashlight)
		{
			return;
		}

		// A lit candle needs no match
		if (equippedCandle != null && equippedCandle.IsLit)
		{
			return;
		}

		if (mPlayer.MatchCount <= 0)
		{
			SoundManager.Instance.PlayClip(SoundBank.Instance.mMatchboxShake, 0.5f);
			return;
		}

		// The arm's events take a match out, light it and light the candle in hand
		mPlayer.IsHoldingMatch = true;
		mPlayer.mArmAnimator.SetTrigger(TRIGGER_LIGHT_MATCH);
		SoundManager.Instance.PlayRandomClip(SoundBank.Instance.mMatchStrike, 0.6f);
	}

	// The hints for what the player can do here
	private void UpdateTutorials()
	{
		TutorialText tutorialText = GameManager.Instance.mTutorialText;

		GameObject pickup = mCandleTrigger.GetClosestPickup();
		if (pickup != null)
		{
			Drawing drawing = pickup.GetComponent<Drawing>();
			if (drawing != null)
			{
				tutorialText.ShowTutorial(drawing.mIsMap ? TutorialText.TutorialType.CHECK_MAP : TutorialText.TutorialType.COLLECT_DRAWING);
			}
			else if (pickup.GetComponent<Collectible>() != null || pickup.GetComponent<LostItem>() != null)
			{
				tutorialText.ShowTutorial(TutorialText.TutorialType.COLLECT_ITEM);
			}
			else if (pickup.GetComponent<ItemPickup>() != null)
			{
				tutorialText.ShowTutorial(TutorialText.TutorialType.PICK_UP_ITEM);
			}
			else if (pickup.GetComponent<ItemDestination>() != null)
			{
				tutorialText.ShowTutorial(TutorialText.TutorialType.PLACE_ITEM);
			}
		}

		Candle equippedCandle = mPlayer.EquippedCandle;
		Candle closestCandle = mCandleTrigger.ClosestCandle;

		if (equippedCandle == null)
		{
			if (closestCandle != null && !mPlayer.HasFlashlight)
			{
				tutorialText.ShowTutorial(TutorialText.TutorialType.PICKUP);
			}
		}
		else if (closestCandle != null && equippedCandle.IsLit != closestCandle.IsLit)
		{
			tutorialText.ShowTutorial(TutorialText.TutorialType.LIGHT_CANDLE_CANDLE);
		}
		else if (!equippedCandle.IsLit)
		{
			// The match hint: TutorialText has no text of its own for lighting the candle in hand from a match
			tutorialText.ShowTutorial(TutorialText.TutorialType.MATCH);
		}
	}

	void Update()
	{
		// The options may change in the pause menu
		if (GameManager.Instance.mCurrentGameState == GameManager.EGameState.PAUSE)
		{
			LoadLookSettings();
			return;
		}

		Vector3 move = Vector3.zero;
		bool running = false;

		switch (mControlState)
		{
			case EControlState.FULLCONTROL:
				UpdateLook(true);
				move = UpdateMovementInput(out running);
				UpdateTargetCandlePosition();
				UpdateInteraction();
				UpdateTutorials();
				break;
			case EControlState.MOUSELOOK:
				UpdateLook(false);
				break;
			case EControlState.FOCUSONOBJECT:
				UpdateFocus();
				break;
			default:
				break;
		}

		if (mOverrideMovement)
		{
			move = UpdateOverrideMovement();
			running = false;
			mOverrideMovement = false;
		}

		bool moving = move.magnitude > MOVING_SPEED;
		running = running && moving;
		UpdateStamina(running);

		if (mIsRunning != running)
		{
			mPlayer.mArmAnimator.SetBool(BOOL_IS_RUNNING, running);
		}
		mIsRunning = running;
		mIsWalking = moving && !running;
		mMoveDirection = move;

		// The body is away while an enemy holds the camera
		if (!mCharacterController.enabled || !mCharacterController.gameObject.activeInHierarchy)
		{
			return;
		}

		mVerticalVelocity += Physics.gravity.y * Time.deltaTime;
		mCharacterController.Move((move + Vector3.up * mVerticalVelocity) * Time.deltaTime);

		if (mCharacterController.isGrounded)
		{
			mVerticalVelocity = 0.0f;

			if (moving)
			{
				mStepDistance += move.magnitude * Time.deltaTime;

				float stepLength = running ? mRunStepLength : mWalkStepLength;
				if (mStepDistance >= stepLength)
				{
					mStepDistance -= stepLength;
					mPlayer.PlayFootstepSound();
				}
			}
		}
	}
}
