/*
 * Drives one enemy as a state machine whose states are objects keyed by CharacterStates, along
 * with its material fades, light fades and player detection. Start registers every state, binds
 * each one to this enemy through Init, and forces the DESPAWN state. While the enemy is present
 * and not suspended, each frame checks whether the player sees it, runs the current state's
 * update, navigation and facing, advances the fades and sets the rim shader value. State changes
 * requested through SetCharacterState are applied last, at the end of that frame, unless forced.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Enemy : MonoBehaviour 
{    
	public enum EENEMYID
	{
		NONE,
		TIMOTHY,
		THOMAS,
		LILLIAN,
		BENNY,
		CALEB,
		COUNT
	};

	/// <summary>
	/// Used as the divisor for fade alpha, in seconds.
	/// </summary>
	public float mFadeDuration = 0.5f;
	public Enemy.EENEMYID mEnemyID;

	public int mAttackDamage = 25;
	public int mActingAttempts = 5;

	public Transform mModelTransform;
	public GameObject mWeapon;

	private const float SCARE_DISTANCE = 20.5f;
	/// <summary>
	/// A dot product above 0.8 between the player's forward and the unit direction to the enemy
	/// places the enemy within about 36.9 degrees of the player's view axis (acos 0.8).
	/// </summary>
	private const float VISION_DOTPRODUCTION_DETECTION = 0.8f;
	private const float VISION_DISTANCE_DETECTION = 20.0f;

	/// <summary>
	/// Filled once in RegisterStates. Every transition and per-frame call looks up the state object
	/// here, so a state value with no entry cannot be entered.
	/// </summary>
	private Dictionary<CharacterStates, CharacterStateBase> mCharacterStates = new Dictionary<CharacterStates, CharacterStateBase>();
	/// <summary>
	/// Holds the requested state, which becomes mCurrentState only when UpdateState runs.
	/// </summary>
	private CharacterStates mNextState;
	private CharacterStates mCurrentState;
	private CharacterStates mPreviousState;

	public GameObject mFadeEffect;
	private SkinnedMeshRenderer mRenderer;
	private CapsuleCollider mCollider;
	public Transform mHeadTransform;
	public Transform mCameraTransform;

	public Material[] mOpaqueMaterials;
	/// <summary>
	/// The fades write colours into the shared materials, which Unity shares with every renderer
	/// using the same material assets.
	/// </summary>
	public Material[] mFadeMaterials;
	public Material mAltMaterial;

	public LayerMask mIgnoreRaycastLayers;

	// variables for interruptable fading
	private bool mFadingIn;
	private bool mFadingOut;
	/// <summary>
	/// One timer serves both directions. StartFadeIn and StartFadeOut reset it to zero and clear
	/// the opposite flag, so reversing a fade midway restarts from the fully transparent or fully
	/// opaque end.
	/// </summary>
	private float mFadeTimer;
	/// <summary>
	/// Gates both Spawn and all per-frame work in Update.
	/// </summary>
	private bool mIsPresent;

	private bool mFirstSpawn = true;
	
	private AnimationTwitch mAnimationTwitch;
	private EnemySpeech mEnemySpeech;
	public int mAttackVariants;
	public float mLightDespawnIntensity;

	public int mRespawnsLeft = 0;

	public Light mLight;
	public float mLightOnIntensity = 1.6f;
	private bool mLightFadeOut;
	private bool mLightFadeIn;

	public int[] mFootstepCounters = new int[4];

	private Player mPlayer;
	/// <summary>
	/// Set by CheckAudioScare the first time the player sees this enemy, so the scare plays at most
	/// once until something sets it back to false.
	/// </summary>
	private bool mHasBeenSpotted;

	/// <summary>
	/// While true, Update skips detection, movement, fading and state changes entirely.
	/// </summary>
	private bool mSuspendedMovement;

	public Vector3 mTargetLocation;

	/// Public members
	public AnimationTwitch AnimationTwitch
	{
		get { return mAnimationTwitch; }
	}

	public bool IsPresent
	{
		get { return mIsPresent; }
		set { mIsPresent = value; }
	}

	public bool HasBeenSpotted
	{
		get { return mHasBeenSpotted; }
		set { mHasBeenSpotted = value; }
	}

	public bool FirstSpawn
	{
		get { return mFirstSpawn; }
		set { mFirstSpawn = value; }
	}

	public EnemySpeech Speech
	{
		get { return mEnemySpeech; }
	}

	/// <summary>
	/// Looks the agent up on every access rather than keeping it.
	/// </summary>
	public UnityEngine.NavMeshAgent NavAgent
	{
		get { return GetComponent<UnityEngine.NavMeshAgent>(); }
	}

	public CharacterStates CurrentState
	{
		get{ return mCurrentState; }
	}

	public CharacterStates NextState
	{
		get{ return mNextState; }
	}

	public CharacterStates PreviousState
	{
		get{ return mPreviousState; }
	}

	public Animator Animator
	{
		get 
		{
			// Searches the children on each access; when none is found it logs an error naming the
			// enemy and returns null.
			Animator anim = GetComponentInChildren<Animator>();
			if ( anim != null ) 
			{
				return anim;
			}

			Debug.LogError( "Missing Animator in Enemy : " + EnemyID.ToString() );
			return null;
		}
	}

	public EENEMYID EnemyID
	{
		get{ return mEnemyID; }
	}
	
	/// <summary>
	/// Does nothing unless IsPresent is already true. The renderer and collider are enabled before
	/// the fade-in so the model shows from alpha 0 upward.
	/// </summary>
	public void Spawn()
	{
		if ( mIsPresent ) 
		{
			mRenderer.enabled = true;
			mCollider.enabled = true;
			StartFadeIn();
			mEnemySpeech.ResetSpeechCooldown();
		}
	}

	/// <summary>
	/// Hides the enemy at once with no fade, and leaves every shared material at alpha 0 so a later
	/// fade-in starts from transparent.
	/// </summary>
	public void Despawn()
	{
		mRenderer.enabled = false;
		mCollider.enabled = false;
		
		for( int i=0; i<mRenderer.materials.Length; i++ )
		{
			mRenderer.sharedMaterials[i].color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
		}

		if ( mFadeEffect != null)
		{
			mFadeEffect.SetActive(false);

		}
	}

	public void SetVisible( bool onoff  )
	{
		mRenderer.enabled = onoff;
		mCollider.enabled = onoff;
	}

	public void SetOpaque()
	{
		mRenderer.materials = mOpaqueMaterials;
	}

	public void SetAltMaterial()
	{
		if ( mAltMaterial != null )
		{
			mRenderer.material = mAltMaterial;
		}
	}

	/// <summary>
	/// Switches to the fade materials; UpdateFading then raises alpha from 0 to 1 over
	/// mFadeDuration and puts mOpaqueMaterials back when done.
	/// </summary>
	public void StartFadeIn()
	{
		mFadingIn = true;
		mFadingOut = false;
		mFadeTimer = 0.0f;

		mRenderer.sharedMaterials = mFadeMaterials;

		if ( mFadeEffect != null )
		{
			mFadeEffect.SetActive(false);
		}
	}

	/// <summary>
	/// Keeps the fade materials after finishing, leaving the model at alpha 0 without disabling the
	/// renderer or collider.
	/// </summary>
	public void StartFadeOut()
	{
		mRenderer.sharedMaterials = mFadeMaterials;

		mFadingIn = false;
		mFadingOut = true;
		mFadeTimer = 0.0f;
	}

	/// <summary>
	/// Only sets flags; UpdateFading moves the intensity over later frames. Turning on enables the
	/// light at once, while turning off disables it only once intensity falls to 0.05 or below.
	/// </summary>
	public void SetLight( bool onoff )
	{
		mLightFadeIn = false;
		mLightFadeOut = false;
		if ( onoff ) 
		{
			mLightFadeIn = true;		
			mLight.enabled = true;
		} 
		else 
		{
			mLightFadeOut = true;
		}
	}
	
	/// <summary>
	/// Casts from the enemy's root toward the player's position, up to 50 units, against every
	/// layer except mIgnoreRaycastLayers. It is true only when the first collider hit is on the
	/// layer named Player, so anything in between blocks sight.
	/// </summary>
	public bool HasLineOfSightToPlayer()
	{
		RaycastHit hit = new RaycastHit();
		Vector3 ray = mPlayer.transform.position - transform.position;
		bool raycast = Physics.Raycast( transform.position, ray, out hit, 50.0f, ~mIgnoreRaycastLayers );

		if ( raycast ) 
		{
			if ( hit.collider.gameObject.layer == LayerMask.NameToLayer("Player") ) 
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Each call goes to whichever state is current at that moment, so saving and restoring should
	/// happen while the same state is current.
	/// </summary>
	public void SuspendMovement( bool onoff )
	{
		if ( onoff )
		{
			mCharacterStates[mCurrentState].SaveNavMeshMovement();
			NavAgent.speed = 0.0f;
		}
		else 
		{
			mCharacterStates[mCurrentState].RestoreNavMeshMovement();
		}

		mSuspendedMovement = onoff;
	}

	/// <summary>
	/// Checks every clip in the controller and keeps the last match; returns 0 when no clip has
	/// that name.
	/// </summary>
	public float GetAnimationLength( string animName )
	{
		float length = 0.0f;
		RuntimeAnimatorController rac = Animator.runtimeAnimatorController;
		for( int i=0; i<rac.animationClips.Length; i++ )
		{
			if ( rac.animationClips[i].name == animName ) 
			{
				length = rac.animationClips[i].length;
			}
		}

		return length;
	}

	public float GetCurrentAnimationLength()
	{
		// Reads the length of whatever is playing on layer 0 now, not a named clip.
		return Animator.GetCurrentAnimatorStateInfo(0).length;
	}
	
	/// <summary>
	/// Setting the destination to the current position and then warping there leaves the agent at
	/// rest where the enemy stands; does nothing if no agent is attached.
	/// </summary>
	public void HaltNavMeshMovement()
	{
		UnityEngine.NavMeshAgent agent = GetComponent<UnityEngine.NavMeshAgent>();
		if ( agent != null )
		{
			agent.SetDestination( transform.position );
			agent.Warp( transform.position );
		}
	}

	public void SetTargetLocation( Vector3 loc )
	{
		mTargetLocation = loc;
	}

	public float GetDistanceToTarget()
	{
		return Vector3.Distance(transform.position, mTargetLocation);
	}

	/// Private Members 
	private void Awake()
	{		
		mPlayer = GameManager.Instance.Player;

		mRenderer = GetComponentInChildren<SkinnedMeshRenderer>();
        mCollider = GetComponentInChildren<CapsuleCollider>();
		mAnimationTwitch = GetComponentInChildren<AnimationTwitch>();
		mEnemySpeech = GetComponent<EnemySpeech>();
	}
	
	// Use this for initialization
	private void Start () 
	{
        RegisterStates();
		SetCharacterState(CharacterStates.DESPAWN, true);

		if ( mWeapon != null ) 
		{
			mWeapon.SetActive( false );
		}
	}

	/// <summary>
	/// Records the current state as previous and stores the request, so the previous state is
	/// captured at request time rather than when the switch happens. A forced change calls OnLeave
	/// on the current state directly, so the current state must be a registered key. It then routes
	/// through INVALID, so UpdateState skips a second OnLeave and enters the new state at once,
	/// even out of GRAPPLE.
	/// </summary>
	public void SetCharacterState(CharacterStates characterState, bool forceChange = false)
	{
		if (mCharacterStates.ContainsKey(characterState))
		{
			// safe old state
			mPreviousState = mCurrentState;

			// Changes to a new state
			mNextState = characterState;
			Debug.Log("Enemy State [" + EnemyID.ToString() + "] > " + mNextState.ToString());
		}
		else
		{
			// The request is dropped and mNextState keeps its earlier value, though a forced
			// change below still runs.
			Debug.LogError("State '" + characterState.ToString() + "' has not been registered.");
		}

		// if true, leaves the current state immidiately
		if (forceChange)
		{
			mCharacterStates[mCurrentState].OnLeave();

			// Set the current state to a INVALID state to force the enemy to move to the new state bypassing exit conditiions
			mCurrentState = CharacterStates.INVALID;
			
			UpdateState(); // call update to instantly go to the next state
		}
	}

	/// <summary>
	/// Does nothing when no change is pending. Leaving GRAPPLE is refused here because the request
	/// is overwritten with GRAPPLE, so only a forced change can end it. On a real switch the order
	/// is OnLeave of the old state, then OnAwake and OnEnter of the new one.
	/// </summary>
	private void UpdateState()
	{
		if (mNextState != mCurrentState)
		{
			if ( mCurrentState == CharacterStates.GRAPPLE )
			{
				// stay in grapple
				mNextState = CharacterStates.GRAPPLE;
				return;
			}

			if (mCurrentState != CharacterStates.INVALID && mCharacterStates.ContainsKey(mCurrentState))
			{
				// Call OnLeave when exiting current state
				mCharacterStates[mCurrentState].OnLeave();
			}
			
			// Assigned before OnAwake and OnEnter, so those calls already see CurrentState as the
			// new state.
			mCurrentState = mNextState;

			if (mNextState != CharacterStates.INVALID && mCharacterStates.ContainsKey(mNextState))
			{
				// Call OnAwake and OnEnter when entering next state
				mCharacterStates[mNextState].OnAwake();
				mCharacterStates[mNextState].OnEnter();
			}
		}
	}

	/// <summary>
	/// Returns false outright in DESPAWN, IDLE and TUNNEL. Otherwise the enemy counts as seen when
	/// its root or head lies inside the player's view cone, it is closer than 20 units, and a ray
	/// reaches the player. Example: an enemy 10 units away at 30 degrees off the player's forward
	/// gives a dot of about 0.87, above 0.8, so only line of sight decides.
	/// </summary>
	private bool IsInPlayerVision()
	{
		bool hostile = false; 

		// hacky
		if ( mCurrentState == CharacterStates.DESPAWN || mCurrentState == CharacterStates.IDLE || mCurrentState == CharacterStates.TUNNEL )
		{
			return hostile;
		}

		Vector3 dir = this.transform.position - mPlayer.transform.position;

		Vector3 dir2 = mHeadTransform.position-mPlayer.transform.position;
		dir2.Normalize();
		dir.Normalize();
		float facing = Vector3.Dot( mPlayer.transform.forward, dir );
		float facing2 = Vector3.Dot( mPlayer.transform.forward, dir2 );

		float dis = Vector3.Distance(mPlayer.transform.position, this.transform.position);

		if ( facing > VISION_DOTPRODUCTION_DETECTION || facing2 > VISION_DOTPRODUCTION_DETECTION ) 
		{
			if ( dis < VISION_DISTANCE_DETECTION && HasLineOfSightToPlayer() )
			{
				hostile = true;
			}
		}

		return hostile;
	}

	private void CheckAudioScare()
	{
		// Requires the renderer to be enabled, so an enemy that is hidden never marks itself
		// spotted.
		if ( IsInPlayerVision() && !HasBeenSpotted && mRenderer.enabled )
		{
			HasBeenSpotted = true;

			// if close enough
			if ( Vector3.Distance( transform.position, mPlayer.transform.position ) < SCARE_DISTANCE ) 
			{
				// Scare sound
				SoundManager.Instance.PlayRandomClip( SoundBank.Instance.mScares, 0.2f );

				// play panticky heartbeat track
				SoundManager.Instance.PlayPanicAudio();
			}
		}
	}

	private void UpdateMovement()
    {
		// Runs the state's own update, then its navigation, then its facing step; only OnUpdate
		// receives deltaTime.
		if ( mCurrentState != CharacterStates.INVALID && mCharacterStates.ContainsKey(mCurrentState) )
		{
			mCharacterStates[mCurrentState].OnUpdate(Time.deltaTime);
			mCharacterStates[mCurrentState].UpdateNavigation();
			mCharacterStates[mCurrentState].UpdateFacingDirection();

			// Lillians floating depends on time. Kinda hacky, but needed to let her float alongside her animation
			if ( CurrentState == CharacterStates.LILLIAN_FLOATTOWARDS )
			{
				return;
			}

			// Snaps the model back onto the enemy's root each frame. FALL and LAND keep their
			// offset, as does LILLIAN_FLOATTOWARDS through the early return above.
			if ( CurrentState != CharacterStates.FALL && CurrentState != CharacterStates.LAND )
			{
				mModelTransform.localPosition = Vector3.zero;
			}
		}
    }

	private void UpdateFading()
	{
		// Alpha rises linearly: with mFadeDuration 0.5 and 0.2 s elapsed, alpha is 0.2 / 0.5 =
		// 0.4. Once the timer passes the duration, alpha is set to 1 and the opaque materials
		// replace the fade ones.
		if ( mFadingIn )
		{
			mFadeTimer += Time.deltaTime;
			if ( mFadeTimer > mFadeDuration ) 
			{
				mFadingIn = false;

				for( int i=0; i<mRenderer.materials.Length; i++ )
				{
					mRenderer.sharedMaterials[i].color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
				}
				mRenderer.sharedMaterials = mOpaqueMaterials;
			} 
			else 
			{
				for( int i=0; i<mRenderer.materials.Length; i++ )
				{
					mRenderer.sharedMaterials[i].color = new Color(1.0f, 1.0f, 1.0f, mFadeTimer / mFadeDuration);
				}
			}
		}

		// Mirrors the fade-in: at 0.2 of 0.5 s alpha is 1 - 0.4 = 0.6, and it ends at 0 with the
		// fade materials still assigned.
		if ( mFadingOut )
		{
			mFadeTimer += Time.deltaTime;
			if ( mFadeTimer > mFadeDuration ) 
			{
				for( int i=0; i<mRenderer.materials.Length; i++ )
				{
					mRenderer.sharedMaterials[i].color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
				}
				mFadingOut = false;
			} 
			else 
			{
				for( int i=0; i<mRenderer.materials.Length; i++ )
				{
					mRenderer.sharedMaterials[i].color = new Color(1.0f, 1.0f, 1.0f, 1.0f - mFadeTimer / mFadeDuration);
				}
			}
		}

		if ( mLightFadeIn ) 
		{
			// Lerp with t = deltaTime closes that fraction of the remaining gap each frame. Going
			// from 0 toward 1.6 at 0.02 s per frame, the first step gives 0.032. Because this
			// approach never reaches the target exactly, the 0.05 margin is what ends the fade.
			mLight.intensity = Mathf.Lerp( mLight.intensity, mLightOnIntensity, Time.deltaTime );
			if ( mLight.intensity >= mLightOnIntensity - 0.05f ) 
			{
				mLightFadeIn = false;
			}
		} 
		else if ( mLightFadeOut )
		{
			mLight.intensity = Mathf.Lerp( mLight.intensity, 0.0f, Time.deltaTime );
			if ( mLight.intensity <= 0.05f ) 
			{
				mLightFadeOut = false;
				mLight.enabled = false;
			}
		}
	}

	private void UpdateRimLight()
	{
		// Skipped during any fade and in DESPAWN. The value grows with distance: at 10 units it is
		// 10 / 20 = 0.5, and at 20 units or beyond it is clamped to 1.
		if ( !mFadingOut && !mFadingIn && mCurrentState != CharacterStates.DESPAWN )
		{
			float dis = Vector3.Distance(mPlayer.transform.position, this.transform.position);
			float fac = Mathf.Clamp(dis / VISION_DISTANCE_DETECTION, 0.0f, 1.0f);

			for( int i=0; i<mRenderer.materials.Length; i++ )
			{
				mRenderer.sharedMaterials[i].SetFloat("_RimFade", fac );
			}
		}
	}

	private void Update () 
	{
		// State changes run last, so a change requested during this frame's OnUpdate takes effect
		// after the rest of the frame has used the old state.
		if ( mIsPresent && !mSuspendedMovement )
		{
			CheckAudioScare();
			UpdateMovement();
			UpdateFading();
			UpdateRimLight();

			UpdateState();
		}
    }

    private void RegisterStates()
    {
		// Dictionary.Add throws on a duplicate key, so each state can be registered only once. The
		// states added here are the only ones SetCharacterState accepts.
		mCharacterStates.Add( CharacterStates.DESPAWN, new CharacterState_Despawn() );
        mCharacterStates.Add(CharacterStates.IDLE, new CharacterState_Idle());
		mCharacterStates.Add( CharacterStates.APPROACH, new CharacterState_Approach() );
		mCharacterStates.Add( CharacterStates.GRAPPLE, new CharacterState_Grapple() );
		mCharacterStates.Add( CharacterStates.RUNAWAY, new CharacterState_Runaway() );
		mCharacterStates.Add( CharacterStates.RUNBY, new CharacterState_RunBy() );
		mCharacterStates.Add( CharacterStates.RUNTOWARDS, new CharacterState_RunTowards() );
		mCharacterStates.Add( CharacterStates.FALL, new CharacterState_Fall() );
		mCharacterStates.Add( CharacterStates.LAND, new CharacterState_Land() );
		mCharacterStates.Add( CharacterStates.WAIT, new CharacterState_Wait() );
		mCharacterStates.Add( CharacterStates.SEARCHFORPOI, new CharacterState_SearchForPOI() );
		mCharacterStates.Add( CharacterStates.ACTATPOI, new CharacterState_ActAtPOI() );
		mCharacterStates.Add( CharacterStates.SLEEPING, new CharacterState_Sleeping() );
		mCharacterStates.Add( CharacterStates.SLEEPWALK, new CharacterState_Sleepwalking() );
		mCharacterStates.Add( CharacterStates.WAKEUP, new CharacterState_Wakeup() );
		mCharacterStates.Add( CharacterStates.CHASE, new CharacterState_Chase() );
		mCharacterStates.Add( CharacterStates.PURSUE, new CharacterState_Pursue() );
		mCharacterStates.Add( CharacterStates.BURROW, new CharacterState_Burrow() );
		mCharacterStates.Add( CharacterStates.TUNNEL, new CharacterState_Tunnel() );
		mCharacterStates.Add( CharacterStates.SURFACE, new CharacterState_Surface() );
		mCharacterStates.Add( CharacterStates.POPUP, new CharacterState_Popup() );
		mCharacterStates.Add( CharacterStates.LEAP, new CharacterState_Leap() );
		mCharacterStates.Add( CharacterStates.DASH, new CharacterState_Dash() );
		mCharacterStates.Add( CharacterStates.SPOTTED, new CharacterState_Spotted() );
		mCharacterStates.Add( CharacterStates.DISAPPEAR, new CharacterState_Disappear() );
		mCharacterStates.Add( CharacterStates.CALEB_LANDMINE, new CharacterState_CalebLandmine() );
		mCharacterStates.Add( CharacterStates.CALEB_DOG, new CharacterState_CalebDog() );
		mCharacterStates.Add( CharacterStates.CALEB_TAUNT, new CharacterState_CalebTaunt() );
		mCharacterStates.Add( CharacterStates.TIM_TOM_FACING, new CharacterState_TimTom_Facing() );
		mCharacterStates.Add( CharacterStates.LILLIAN_TEASE, new CharacterState_LillianTease() );
		mCharacterStates.Add( CharacterStates.LILLIAN_WITCH, new CharacterState_LillianWait() );
		mCharacterStates.Add( CharacterStates.LILLIAN_FACEAWAY, new CharacterState_LillianFaceAway() );
		mCharacterStates.Add( CharacterStates.LILLIAN_CRYING, new CharacterState_LillianCrying() );
		mCharacterStates.Add( CharacterStates.LILLIAN_GETUP, new CharacterState_LillianGetup() );
		mCharacterStates.Add( CharacterStates.LILLIAN_FLOATTOWARDS, new CharacterState_LillianFloatTowards() );
		mCharacterStates.Add( CharacterStates.THOMAS_FACEAWAY, new CharacterState_ThomasFaceAway() );
		mCharacterStates.Add( CharacterStates.THOMAS_FACETOWARDS, new CharacterState_ThomasFaceTowards() );
		mCharacterStates.Add( CharacterStates.THOMAS_CREEP, new CharacterState_ThomasCreep() );
		mCharacterStates.Add( CharacterStates.THOMAS_SILENT, new CharacterState_ThomasSilent() );
		mCharacterStates.Add( CharacterStates.TIMOTHY_WALK, new CharacterState_TimothyWalk() );
		mCharacterStates.Add( CharacterStates.TIMOTHY_TAUNT, new CharacterState_TimothyTaunt() );
		mCharacterStates.Add( CharacterStates.TIMOTHY_TREEJUMP, new CharacterState_TimothyTreeJump() );
		mCharacterStates.Add( CharacterStates.POUND_CANDLE, new CharacterState_PoundCandle() );

		// Setting attributes 
		mCharacterStates[CharacterStates.TUNNEL].SetAttribute( CharacterStateBase.StateAttributes.FACEPLAYER );	
		mCharacterStates[CharacterStates.ACTATPOI].SetAttribute( CharacterStateBase.StateAttributes.FACEPLAYER );		
		mCharacterStates[CharacterStates.FALL].SetAttribute( CharacterStateBase.StateAttributes.FACEPLAYER );		
		mCharacterStates[CharacterStates.LAND].SetAttribute( CharacterStateBase.StateAttributes.FACEPLAYER );	
		mCharacterStates[CharacterStates.SURFACE].SetAttribute( CharacterStateBase.StateAttributes.FACEPLAYER );
		mCharacterStates[CharacterStates.LEAP].SetAttribute( CharacterStateBase.StateAttributes.FACEPLAYER );	
		mCharacterStates[CharacterStates.APPROACH].SetAttribute( CharacterStateBase.StateAttributes.FACEPLAYER );
		mCharacterStates[CharacterStates.DASH].SetAttribute( CharacterStateBase.StateAttributes.FACEPLAYER );
		mCharacterStates[CharacterStates.SPOTTED].SetAttribute( CharacterStateBase.StateAttributes.FACEPLAYER );
		mCharacterStates[CharacterStates.TIM_TOM_FACING].SetAttribute( CharacterStateBase.StateAttributes.FACEPLAYER );
		mCharacterStates[CharacterStates.THOMAS_CREEP].SetAttribute( CharacterStateBase.StateAttributes.FACEPLAYER );
		mCharacterStates[CharacterStates.THOMAS_FACETOWARDS].SetAttribute( CharacterStateBase.StateAttributes.FACEPLAYER );
		mCharacterStates[CharacterStates.TIMOTHY_TREEJUMP].SetAttribute( CharacterStateBase.StateAttributes.FACEPLAYER );
		mCharacterStates[CharacterStates.TIMOTHY_TAUNT].SetAttribute( CharacterStateBase.StateAttributes.FACEPLAYER );
		mCharacterStates[CharacterStates.CALEB_LANDMINE].SetAttribute( CharacterStateBase.StateAttributes.FACEPLAYER );
		mCharacterStates[CharacterStates.POPUP].SetAttribute( CharacterStateBase.StateAttributes.FACEPLAYER );
			
		mCharacterStates[CharacterStates.GRAPPLE].SetAttribute( CharacterStateBase.StateAttributes.NOTURNING );
		mCharacterStates[CharacterStates.DISAPPEAR].SetAttribute( CharacterStateBase.StateAttributes.NOTURNING );

		mCharacterStates[CharacterStates.LILLIAN_WITCH].SetAttribute( CharacterStateBase.StateAttributes.FACEAWAY );
		mCharacterStates[CharacterStates.LILLIAN_FACEAWAY].SetAttribute( CharacterStateBase.StateAttributes.FACEAWAY );
		mCharacterStates[CharacterStates.LILLIAN_GETUP].SetAttribute( CharacterStateBase.StateAttributes.FACEAWAY );
		mCharacterStates[CharacterStates.LILLIAN_CRYING].SetAttribute( CharacterStateBase.StateAttributes.FACEAWAY );
		mCharacterStates[CharacterStates.THOMAS_FACEAWAY].SetAttribute( CharacterStateBase.StateAttributes.FACEAWAY );
			
		// Attributes are bit flags and can be combined with |, as this state takes both FACEPLAYER
		// and ISINVISIBLE.
		mCharacterStates[CharacterStates.LILLIAN_TEASE].SetAttribute( CharacterStateBase.StateAttributes.FACEPLAYER | 
																	  CharacterStateBase.StateAttributes.ISINVISIBLE );

		// Init runs last, after every state is added and its attributes set, and hands each state
		// this enemy.
		foreach( KeyValuePair<CharacterStates, CharacterStateBase> item in mCharacterStates)
		{
			item.Value.Init(this);
		}
    }
	
    void OnGUI()
	{
		// Draws only in debug builds with the enemy debug toggle on.
		if (Debug.isDebugBuild && DebugScript.Instance.mDebugShowEnemies)
		{
			// Labels only enemies roughly in front of the player: a dot above 0.5 means within 60
			// degrees of the player's forward.
			if ( mCurrentState != CharacterStates.DESPAWN && CurrentState != CharacterStates.INVALID && Vector3.Dot(mPlayer.transform.forward, (this.transform.position - mPlayer.transform.position).normalized) > 0.5f )
			{		
				float dis = Vector3.Distance(this.transform.position, mPlayer.transform.position);
				
				Vector3 screenPos = Camera.main.WorldToScreenPoint(this.transform.position);
				// Screen points have their origin at the bottom left while GUI rects use the top
				// left, hence Screen.height minus y. The 100-wide rect is shifted 50 left to
				// centre it on the enemy.
				GUI.Label( new Rect( screenPos.x-50, Screen.height-screenPos.y-10, 100, 40), dis.ToString() + "\n" + mCurrentState.ToString() );
			}
		}
	}
}
