/*
 * Runs one raven from its spawn to its removal as a per-frame state machine in three variants.
 * Normal ravens wait unseen, fly in to a perch when the player approaches within a view cone,
 * idle, and flee when the player comes close. Guide ravens caw at intervals while the player is
 * far away or facing elsewhere. Fly-by ravens cross in front of the player only if a raycast
 * reaches the player. Each frame UpdateLogic picks mNextState from the current state, and
 * UpdateState then runs the entry actions for that state and passes its number to the Animator.
 * Every path ends in FADE_AUDIO, then INVALID, and then the object is destroyed.
 */
using UnityEngine;
using System.Collections;

public class Raven : MonoBehaviour 
{
	//
	// Publics
	//

	public enum Type
	{
		INVALID = -1,

		NORMAL,
		GUIDE,
		FLY_BY,

		COUNT,
	}

	public enum GuideType
	{
		INVALID = -1,

		NIGHT_START,		//guides the player when it's dark.
		CAMP_MAP,			//guides the player to the camp map.
		BEGINNING_CAMPGATE,	//guides the player to the beginning of the camp.
		DELIVER_DESTINATION,//guides the player to a specific location for objective.
		ENDING_CAMPGATE,	//guides the player to the ending of the camp.
		ENDING_INSIDE_CABIN,//guides the player back to the cabin.

		COUNT,
	}

	public enum State
	{
		INVALID = -2,

		WAIT = -1,
		FLY_IN,
		IDLE,
		STARE,
		FLY_OUT,
		FADE_AUDIO,

		GUIDING_WAIT,
		GUIDING_ACTIVE,

		FLY_BY_ACTIVE,

		COUNT,
	}

	public State CurrentState {
		get { return mCurrentState; }
	}

	/// <summary>
	/// Counts ravens started through EncounterRaven, across all instances. OnDestroy lowers it and
	/// never lets it go below zero.
	/// </summary>
	public static int msCurrentRavensInWorld = 0;

	public Type m_RavenType = Type.GUIDE;
	//normal values
	public float mEncounterRadius = 10.0f;
	public float mEncounterAngle = 20.0f;
	public float mStartleRadius = 3.0f;
	public bool mStartsFromAbove = false;
	public bool mFlyOutDirectlyUp = false;
	public Transform mFlyOutForceDirection = null;
	public bool mCanOnlySpawnFacingStartingDirection = false;

	/// <summary>
	/// Set and cleared by TakeOwnership and OrphanObject. While it is true, a NORMAL raven no
	/// longer fades out when the player's dot-product check is positive.
	/// </summary>
	bool mOwnedByEvent = false;

	public GameObject mFeatherFXGO;
	ParticleSystem mFeatherFX;

	Transform mPerchPos;
	public Transform  m_ModelPos;
	SkinnedMeshRenderer mMesh;
	EventBase m_CallingEvent;

	//only used if it's a guide raven
	public float m_GuideCawTimer = 0;
	/// <summary>
	/// Interval the caw timer must reach. It is m_GuideStartCawTime on entering GUIDING_WAIT, and a
	/// random value between the min and max next-caw times on entering GUIDING_ACTIVE or after each
	/// caw.
	/// </summary>
	float m_GuideCawTime;
	public float m_GuideStartCawTime = 5;
	public float m_GuideMinNextCawTime = 5;
	public float m_GuideMaxNextCawTime = 10;
	public float m_GuideMinCawDist = 20;
	public float m_GuideCawThreshold = 50;
	public float m_GuideCawDistWeight = 1;
	public float m_GuideCawAngleWeight = 1;
	public float m_GuideEscapeRadius = 10000;
	public Collectible.COLLECTIBLETYPE m_GuideCollectibleType = Collectible.COLLECTIBLETYPE.INVALID;
	public GuideType m_GuideType = GuideType.DELIVER_DESTINATION;
	public Transform m_GuideSpawnPos;

	//this is for the fly_by type
	public bool m_IsFlyByRaven = false;
	/// <summary>
	/// Set once the fly-by raycast reaches the player. It is reset to false each time FLY_BY_ACTIVE
	/// is entered.
	/// </summary>
	bool m_PathApprovedForFlying = false;
	
	private const int NUM_RAVEN_SHOO_COUNTS = 7; 
	//
	// Privates
	//

	private	Animator mAnimator;

	private const int mcMaxFlyInAnims = 2;
	private int[] mFlyInAnimHashes = new int[mcMaxFlyInAnims];
	private	int mCurrentFlyInAnim;
	public float mFlyInScreechDelay = 1.0f;

	private const int mcMaxIdleAnims = 3;
	private int[] mIdleAnimHashes = new int[mcMaxIdleAnims];
	private	int mCurrentIdleAnim;

	private const int mcMaxFlyOutAnims = 3;
	private int[] mFlyOutAnimHashes = new int[mcMaxFlyOutAnims];
	private	int mCurrentFlyOutAnim;
	public float mFlyOutHeightIncrease;
	int mFlyOutVerticalAnimHash;

	//audio
	public AudioSource mVoiceAudioSource;
	public AudioClip[] mVoice_FlyInAudioClips;
	public AudioClip[] mVoice_FlyOutAudioClips;
	public AudioClip[] mVoice_IdleAudioClips;
	float mScreechTimer;
	float mScreechTime;
	public float mStartleDampenPercent = 0.3f;
	public float mAudioFlyOutSpeed = 3.0f;
	
	public AudioSource mWingsAudioSource;
	public AudioClip[] mWings_FlyInAudioClips;
	public AudioClip[] mWings_FlyOutAudioClips;
	public AudioClip[] mWings_IdleAudioClips;
	public AudioSource mRustleAudioSource;
	public AudioClip[] mRustle_AudioClips;
	public AudioSource mGuidingAudioSource;

	/// <summary>
	/// Shared by all ravens and never reset here. The NEVERMORE achievement fires only when this
	/// count equals NUM_RAVEN_SHOO_COUNTS exactly.
	/// </summary>
	public static int msCurrentRavenShoos = 0;	// The total number of times the raven have been shooed away...
	//
	// state machine
	//

	State mCurrentState	= State.INVALID;
	/// <summary>
	/// Both fields start as INVALID. UpdateState commits mNextState only when the two differ.
	/// </summary>
	State mNextState	= State.INVALID;

	private const int mcMaxFlyByAnims = 1;
	private int[] mFlyByAnimHashes = new int[mcMaxFlyByAnims];
	public float mFlyByScreechDelay = 1.5f;
	public float mFlyByWingsDelay = 1.0f;

	//wait randomly
	public float mScreechTimeMin = 3.0f;
	public float mScreechTimeMax = 8.0f;

	//
	// methods
	//

	private void Awake ()
	{
		mAnimator = GetComponentInChildren<Animator>();
		mMesh = GetComponentInChildren<SkinnedMeshRenderer>( true );

		// Builds two-digit suffixes from i+1, so i=0 gives "01" and the hash of "FlyIn_01". The
		// same pattern is used for the idle, fly-out and fly-by clip names.
		for( int i=0; i<mcMaxFlyInAnims; ++i )
		{
			string animNum = ((i+1)/10).ToString() + ((i+1)%10).ToString();
			mFlyInAnimHashes[i] = Animator.StringToHash( "FlyIn_" + animNum );
		}

		for( int i=0; i<mcMaxIdleAnims; ++i )
		{
			string animNum = ((i+1)/10).ToString() + ((i+1)%10).ToString();
			mIdleAnimHashes[i] = Animator.StringToHash( "Idle_" + animNum );
		}

		for( int i=0; i<mcMaxFlyOutAnims; ++i )
		{
			string animNum = ((i+1)/10).ToString() + ((i+1)%10).ToString();
			mFlyOutAnimHashes[i] = Animator.StringToHash( "FlyOut_" + animNum );
		}
		mFlyOutVerticalAnimHash = Animator.StringToHash( "FlyOutVertical" );

		for( int i=0; i<mcMaxFlyByAnims; ++i )
		{
			string animNum = ((i+1)/10).ToString() + ((i+1)%10).ToString();
			mFlyByAnimHashes[i] = Animator.StringToHash( "FlyBy_" + animNum );
		}

		// Falls back to the raven's own transform when no guide spawn position is assigned.
		if( m_GuideSpawnPos == null )
		{
			m_GuideSpawnPos = this.transform;
		}
	}


	/// <summary>
	/// A non-zero hash in the next-state info means the Animator is blending into a new state. That
	/// target is returned so normalizedTime refers to the clip being entered rather than the one
	/// being left.
	/// </summary>
	private AnimatorStateInfo GetActiveAnimatorStateInfo()
	{
		AnimatorStateInfo nextInfo = mAnimator.GetNextAnimatorStateInfo(0);
		if( nextInfo.shortNameHash != 0 )
			return nextInfo;
		else
			return mAnimator.GetCurrentAnimatorStateInfo(0);
	}


	/// <summary>
	/// Reports whether an animator state for the given logic state is current or being blended
	/// into. Only FLY_IN, IDLE, FLY_OUT and FLY_BY_ACTIVE have hash lists; any other state returns
	/// false.
	/// </summary>
	private bool IsAnimStateActive( State state )
	{
		AnimatorStateInfo currentInfo = mAnimator.GetCurrentAnimatorStateInfo(0);
		AnimatorStateInfo nextInfo = mAnimator.GetNextAnimatorStateInfo(0);

		switch( state )
		{
			case State.FLY_IN:
			{
				for( int i=0; i<mcMaxFlyInAnims; ++i )
				{
					if( currentInfo.shortNameHash == mFlyInAnimHashes[i] || nextInfo.shortNameHash == mFlyInAnimHashes[i] )
					{
						return true;
					}
				}
			}
			break;

			case State.IDLE:
			{
				for( int i=0; i<mcMaxIdleAnims; ++i )
				{
					if( currentInfo.shortNameHash == mIdleAnimHashes[i] || nextInfo.shortNameHash == mIdleAnimHashes[i] )
					{
						return true;
					}
				}
			}
			break;

			case State.FLY_OUT:
			{
				for( int i=0; i<mcMaxFlyOutAnims; ++i )
				{
					if( currentInfo.shortNameHash == mFlyOutAnimHashes[i] || nextInfo.shortNameHash == mFlyOutAnimHashes[i] )
					{
						return true;
					}
				}
				if( currentInfo.shortNameHash == mFlyOutVerticalAnimHash || nextInfo.shortNameHash == mFlyOutVerticalAnimHash )
				{
					return true;
				}
			}
			break;

			case State.FLY_BY_ACTIVE:
			{
				for( int i=0; i<mcMaxFlyByAnims; ++i )
				{
					if( currentInfo.shortNameHash == mFlyByAnimHashes[i] || nextInfo.shortNameHash == mFlyByAnimHashes[i] )
					{
						return true;
					}
				}
			}
			break;

			default: return false;
		}

		return false;
	}
	
	/// <summary>
	/// Runs the encounter only when an event is given. A null event leaves the raven untouched and
	/// does not activate it.
	/// </summary>
	public void EncounterRaven( Transform perchPos, EventBase callingEvent )
	{
		if( callingEvent != null )
		{
			m_CallingEvent = callingEvent;
			EncounterRaven( perchPos );
		}
	}
	
	public void EncounterRaven( Transform perchPos )
	{	
		gameObject.SetActive( true );
		msCurrentRavensInWorld++;
		mPerchPos = perchPos;
		// GUIDE starts in GUIDING_WAIT, NORMAL starts in WAIT, and any other type, such as FLY_BY,
		// starts in FLY_BY_ACTIVE. UpdateState is called right away so the entry actions run
		// before the next frame.
		mNextState = m_RavenType == Type.GUIDE ? State.GUIDING_WAIT : ( m_RavenType != Type.NORMAL ? State.FLY_BY_ACTIVE : State.WAIT );
		UpdateState();
	}


	void OnDestroy()
	{
		msCurrentRavensInWorld = (--msCurrentRavensInWorld) < 0 ? 0 : msCurrentRavensInWorld;
	}


	/// <summary>
	/// Chooses mNextState from the current state. The checks after the switch can override that
	/// choice with FADE_AUDIO.
	/// </summary>
	public void UpdateLogic()
	{
		switch (mCurrentState)
		{
			case State.WAIT:
			{
				//
				// check if all conditions are passed to encounter the raven
				//
				
				// 1 - is the player within SOME radius?
				Vector3 playerPos = GameManager.Instance.mPlayerController.transform.position;
				Vector2 playerXZPos = new Vector2(playerPos.x,playerPos.z);
				Vector2 xzPos = new Vector2(transform.position.x,transform.position.z);
				// The distance is taken on the XZ plane only, so height difference is ignored.
				// xzDir is normalised by dividing by that distance.
				Vector2 xzDir = playerXZPos - xzPos;
				float distToPlayer = xzDir.magnitude;
				xzDir /= distToPlayer;
				
				// 2 - is the player within SOME angle wrt the raven face?
				Vector2 xzFace = new Vector2( transform.forward.x, transform.forward.z );
				xzFace.Normalize();
				float dotAngle = Vector2.Angle( xzFace, xzDir );

				// Example: with radius 10, startle radius 3 and angle 20, a player 5 units away at
				// 15° from the raven's forward triggers FLY_IN. A player 2 units away does not,
				// because that falls inside the startle radius.
				if( distToPlayer <= mEncounterRadius
					&& distToPlayer > mStartleRadius
					&& dotAngle <= mEncounterAngle 
					)
				{
					mNextState = State.FLY_IN;
				}
				else if( m_RavenType == Type.GUIDE && distToPlayer >= m_GuideMinCawDist )
				{
					mNextState = State.GUIDING_ACTIVE;
				}
			}
			break;


			case State.GUIDING_WAIT:
				m_GuideCawTimer += Time.deltaTime;
				if(m_GuideCawTimer >= m_GuideCawTime)
				{
					mNextState = State.GUIDING_ACTIVE;
				}
			break;

			case State.GUIDING_ACTIVE:
				float xzDistToPlayer = GetXZPlayerDistToRaven();
				// The player has come close enough, so the raven drops to WAIT, where a fly-in can
				// be triggered.
				if(xzDistToPlayer < m_GuideMinCawDist)
				{
					mNextState = State.WAIT;
				}
				else
				{
					m_GuideCawTimer += Time.deltaTime;
					if(m_GuideCawTimer >= m_GuideCawTime)
					{
						float xzAngleToPlayer = GetXZPlayerAngleToRaven();
						// Example: distance 40 and angle 30 with both weights at 1 give 70, which
						// meets the default threshold of 50 and plays a caw. If the score is below
						// the threshold, the timer is not reset, so the check repeats every frame
						// until it passes.
						float totalGuideWeight = xzDistToPlayer * m_GuideCawDistWeight + xzAngleToPlayer * m_GuideCawAngleWeight;
						
						if(totalGuideWeight >= m_GuideCawThreshold)
						{
							StartCoroutine( PlayAudio( mGuidingAudioSource, GetRandomVoiceIdleAudioClip() ) );
							m_GuideCawTimer = 0;
							m_GuideCawTime = Random.Range(m_GuideMinNextCawTime, m_GuideMaxNextCawTime);
						}
					}
				}
			break;

			case State.FLY_BY_ACTIVE:
			{
				if( IsAnimStateActive( State.FLY_BY_ACTIVE ) )
				{
					// The line-of-sight test runs only until the path is approved. After that,
					// this branch only waits for the clip to finish.
					if(!m_PathApprovedForFlying)
					{
						Ray ray;
						ray = new Ray();
						ray.origin = m_ModelPos.position;
						Vector3 dir = GameManager.Instance.Player.transform.position - m_ModelPos.position;
						float distance = dir.magnitude;
						dir /= distance;
						ray.direction = dir;
						
						RaycastHit hit;
						Physics.Raycast (ray, out hit, distance);
						print (hit.collider);
						// The fly-by is shown only if the first collider hit on the way to the
						// player is on the "Player" layer. Otherwise the raven fades out and any
						// Event_RavenFlyBy that started it is aborted.
						if(hit.collider != null && hit.collider.gameObject.layer == LayerMask.NameToLayer("Player"))
						{
							m_PathApprovedForFlying = true;
							mMesh.enabled = true;
							StartCoroutine( PlayAudio( mVoiceAudioSource, GetRandomVoiceFlyInAudioClip(), mFlyByScreechDelay ) );
							StartCoroutine( PlayAudio( mWingsAudioSource, GetRandomWingsFlyInAudioClip(), mFlyByWingsDelay ) );
							StartCoroutine( PlayAudio( mRustleAudioSource, GetRandomRustleAudioClip() ) );
							
							GameObject spawnPrefab;
							// The feather effect is removed after 10 seconds.
							spawnPrefab = (GameObject)Instantiate( Resources.Load( "Prefabs/FX/featherEffect" ));
							if( spawnPrefab != null )
							{
								spawnPrefab.transform.position = transform.position;
								Destroy(spawnPrefab, 10f);
							}
						}
						else
						{
							//no path so auto destruct (fade out audio first)
							mNextState = State.FADE_AUDIO;
							if( m_CallingEvent != null && m_CallingEvent is Event_RavenFlyBy)
							{
								Event_RavenFlyBy callingFlybyEvent = m_CallingEvent as Event_RavenFlyBy;
								callingFlybyEvent.AbortEvent();
							}
						}
					}
					else
					{
						AnimatorStateInfo currentInfo = GetActiveAnimatorStateInfo();
						if( currentInfo.normalizedTime >= 1.0f )
						{
							mNextState = State.FADE_AUDIO;
						}
					}
				}
			}
			break;
			
			case State.FLY_IN:
			{
				//go to idle state when animation ends
				if( IsAnimStateActive( State.FLY_IN ) )
				{
					AnimatorStateInfo currentInfo = GetActiveAnimatorStateInfo();
					if( currentInfo.normalizedTime >= 1.0f )
					{
						mNextState = State.IDLE;
					}
				}
			}
			break;

			case State.IDLE:
			{
				AnimatorStateInfo currentInfo = GetActiveAnimatorStateInfo();

				//check if one idle loop ended
				if( currentInfo.normalizedTime >= 1.0f )
				{
					// Range(0, 2) returns 0 or 1. On a repeat the index is moved up one, so idle 2
					// is reached only when 1 was rolled while 1 was already playing, and 0 is
					// never repeated. mWings_IdleAudioClips needs an entry for every idle index.
					int nextIdleAnim = UnityEngine.Random.Range( 0, 2 );
					if( nextIdleAnim == mCurrentIdleAnim )
					{
						mCurrentIdleAnim = ++nextIdleAnim >= mcMaxIdleAnims ? 0 : nextIdleAnim;
					}
					else
					{
						mCurrentIdleAnim = nextIdleAnim;
					}

					mAnimator.SetInteger( "IdleAnim", mCurrentIdleAnim );
					StartCoroutine( PlayAudio( mWingsAudioSource, mWings_IdleAudioClips[ mCurrentIdleAnim ] ) );
				}

				mScreechTimer += Time.deltaTime;
				if( mScreechTimer >= mScreechTime )
				{
					StartCoroutine( PlayAudio( mVoiceAudioSource, GetRandomVoiceIdleAudioClip() ) );
					mScreechTimer = 0.0f;
					mScreechTime = UnityEngine.Random.Range( mScreechTimeMin, mScreechTimeMax );
				}

				//check if player can start shoo away the raven
				Vector3 playerPos = GameManager.Instance.mPlayerController.transform.position;
				float distToPlayer = Vector2.Distance( new Vector2( playerPos.x, playerPos.z ), new Vector2( transform.position.x, transform.position.z ) );
				// A shoo counts when the player comes within mStartleRadius on the XZ plane. It
				// increments the static shoo count and, with a 33% chance and no bark already
				// playing, requests the "ShooRaven" bark.
				if( distToPlayer <= mStartleRadius )
				{
					mNextState = State.FLY_OUT;
					msCurrentRavenShoos++;
					if( msCurrentRavenShoos == NUM_RAVEN_SHOO_COUNTS )
					{
						Achievements.SetAchievement( ACHIEVEMENTS.NEVERMORE );
					}

					if( AudioBanksManager.Exists()
						&& Utils.Rand100 < 33 )
					{
						if( !AudioBanksManager.Instance.IsPlaying() )
							AudioBanksManager.Instance.PlayAudioBark(0.0f, AudioBank.Content.Misc, AudioBank.Availability.Any, AudioBank.Location.ANY, "ShooRaven");
					}
				}
			}
			break;

			case State.STARE:
			{
			}
			break;

			case State.FLY_OUT:
			{
				//slight perturbation towards fly out direction
				if( mFlyOutForceDirection != null )
				{
					Vector3 flyOutDirection = mFlyOutForceDirection.forward;
					flyOutDirection.y = mFlyOutHeightIncrease;
					flyOutDirection.Normalize();
					transform.forward = Vector3.Lerp( transform.forward, flyOutDirection, mStartleDampenPercent );
				}
				else
				{
					Transform playerController = GameManager.Instance.mPlayerController.transform;
					Vector3 vDir = ( transform.position - playerController.position ).normalized;
					vDir.y = mFlyOutHeightIncrease;
					vDir.Normalize();
					transform.forward =  Vector3.Lerp( transform.forward, vDir, mStartleDampenPercent );
				}

				// The voice and wing sources are moved along the heading, so the sound drifts away
				// with the raven.
				mVoiceAudioSource.transform.position += transform.forward * mAudioFlyOutSpeed * Time.deltaTime;
				mWingsAudioSource.transform.position += transform.forward * mAudioFlyOutSpeed * Time.deltaTime;

				//once flyout animation finish, kill this raven and dissolve the audio
				if( IsAnimStateActive( State.FLY_OUT ) )
				{
					AnimatorStateInfo currentInfo = GetActiveAnimatorStateInfo();

					if( currentInfo.normalizedTime >= 1.0f )
					{
						mNextState = State.FADE_AUDIO;
					}
				}
			}
			break;

			case State.FADE_AUDIO:
			{
				mVoiceAudioSource.transform.position += transform.forward * mAudioFlyOutSpeed * Time.deltaTime;
				mWingsAudioSource.transform.position += transform.forward * mAudioFlyOutSpeed * Time.deltaTime;

				// The raven waits only for the voice source to stop. The wing and rustle sources
				// may still be fading when it is removed.
				bool bFinished = !mVoiceAudioSource.isPlaying;
				if( bFinished )
				{
					mNextState = State.INVALID;

					if( m_RavenType == Type.GUIDE )
					{
						GuideRavenManager.Instance.RemoveRaven( this );
					}

					// Returning here keeps the checks below from replacing INVALID with
					// FADE_AUDIO, which would stop Update from destroying the object.
					return;
				}
			}
			break;
		}

		//when player is looking at the raven facing, fly out fast
		//but don't check if this is FLY_BY RAVEN before doing it
		if( !mOwnedByEvent 
			&& m_RavenType == Type.NORMAL )
		{
			float dotProd = Utils.PlayerDotProductTo( transform.position );
			if( dotProd > 0.0f )
			{
				mNextState = State.FADE_AUDIO;
			}
		}
		else if( m_RavenType == Type.GUIDE )
		{
			// A guide raven gives up once the player is at least m_GuideEscapeRadius away on the
			// XZ plane.
			float distToPlayer = GetXZPlayerDistToRaven();
			if( distToPlayer >= m_GuideEscapeRadius )
			{
				mNextState = State.FADE_AUDIO;
			}
		}
	}


	/// <summary>
	/// Runs entry actions only on a change of state, then stores the new state. The Animator's
	/// "State" integer gets the enum value, so WAIT is -1, FLY_IN is 0 and so on, and the
	/// controller's transitions must match those numbers.
	/// </summary>
	public void UpdateState()
	{
		if( mNextState != mCurrentState )
		{
			switch( mNextState )
			{
				case State.WAIT:
				{
					mMesh.enabled = false;
				}
				break;

				//for guide raven
				case State.GUIDING_WAIT:
				{
					mMesh.enabled = false;
					m_GuideCawTimer = 0;
					m_GuideCawTime = m_GuideStartCawTime;
				}
				break;

				case State.GUIDING_ACTIVE:
				{
					m_GuideCawTimer = 0;
					m_GuideCawTime = Random.Range(m_GuideMinNextCawTime, m_GuideMaxNextCawTime);
				}
				break;
					
				case State.FLY_BY_ACTIVE:
				{
					m_PathApprovedForFlying = false;
					mMesh.enabled = false;
				}
				break;

				case State.FLY_IN:
				{
					mMesh.enabled = true;
					// Fly-in clip 1 is used when the raven starts from above, and clip 0
					// otherwise.
					mCurrentFlyInAnim = mStartsFromAbove ? 1 : 0;
					mAnimator.SetInteger( "FlyInAnim", mCurrentFlyInAnim );

					StartCoroutine( PlayAudio( mVoiceAudioSource, GetRandomVoiceFlyInAudioClip(), mFlyInScreechDelay ) );
					StartCoroutine( PlayAudio( mWingsAudioSource, GetRandomWingsFlyInAudioClip() ) );

					if( AudioBanksManager.Exists()
						&& Utils.Rand100 < 33 )
					{
						if( !AudioBanksManager.Instance.IsPlaying() )
							AudioBanksManager.Instance.PlayAudioBark(0.5f, AudioBank.Content.Misc, AudioBank.Availability.Any, AudioBank.Location.ANY, "DiscoverRaven");
					}
				}
				break;

				case State.IDLE:
				{
					mCurrentIdleAnim = 0;
					mAnimator.SetInteger( "IdleAnim", mCurrentIdleAnim );

					StartCoroutine( PlayAudio( mWingsAudioSource, mWings_IdleAudioClips[ mCurrentIdleAnim ] ) );

					mScreechTimer = 0.0f;
					mScreechTime = UnityEngine.Random.Range( mScreechTimeMin, mScreechTimeMax );
				}
				break;

				case State.STARE:
				{
				}
				break;

				case State.FLY_OUT:
				{
					StartCoroutine( PlayAudio( mVoiceAudioSource, GetRandomVoiceFlyOutAudioClip() ) );
					StartCoroutine( PlayAudio( mWingsAudioSource, GetRandomWingsFlyOutAudioClip() ) );

					// Either a random flat fly-out clip from 0 to 2 or the vertical clip is
					// chosen. The vertical clip is also one of the hashes IsAnimStateActive
					// checks.
					if( !mFlyOutDirectlyUp )
					{
						mCurrentFlyOutAnim = UnityEngine.Random.Range( 0, mcMaxFlyOutAnims );
						mAnimator.SetInteger( "FlyOutAnim", mCurrentFlyOutAnim );
						mAnimator.SetBool( "FlyOutVertical", false );
					}
					else
					{
						mAnimator.SetBool( "FlyOutVertical", true );
					}

					//trigger feather effect
					GameObject featherGO = ( GameObject ) Instantiate ( Resources.Load ("Prefabs/FX/featherEffect" ));
					featherGO.transform.position = transform.position;
					Destroy( featherGO, 10f );
				}
				break;

				case State.FADE_AUDIO:
				{
					mMesh.enabled = false;
					// Each playing source fades to silence over the time left in its clip. For
					// example, a 3-second clip at 1 second fades over 2 seconds.
					if( mVoiceAudioSource.isPlaying )
					{
						StartCoroutine(FadeAudio(false, mVoiceAudioSource, mVoiceAudioSource.clip.length - mVoiceAudioSource.time));
					}
					if(mWingsAudioSource.isPlaying)
					{
						StartCoroutine(FadeAudio(false, mWingsAudioSource, mWingsAudioSource.clip.length - mWingsAudioSource.time));
					}
					if(mRustleAudioSource.isPlaying)
					{
						StartCoroutine(FadeAudio(false, mRustleAudioSource, mRustleAudioSource.clip.length - mRustleAudioSource.time));
					}
				}
				break;
			}

			mCurrentState = mNextState;
			mAnimator.SetInteger( "State", (int)mCurrentState );
		}
	}


	/// <summary>
	/// Waits for the delay by adding up frame times, then assigns the clip and passes the source to
	/// SoundManager. A delay at or below Epsilon starts playback in the same frame.
	/// </summary>
	IEnumerator PlayAudio( AudioSource source, AudioClip clip, float delay = 0.0f )
	{
		if( delay > Mathf.Epsilon )
		{
			float timer = 0.0f;
			while( timer < delay )
			{
				timer += Time.deltaTime;
				yield return null;
			}
		}

		source.clip = clip;
		SoundManager.Instance.PlaySFXAudioSource( source );
	}


	/// <summary>
	/// Lerps the volume from its current level to 1 when on is true, or to 0 otherwise, over the
	/// duration. The final assignment sets the exact end value even when the duration is zero.
	/// </summary>
	IEnumerator FadeAudio( bool on, AudioSource source, float duration = 0.0f )
	{
		float startVolume = source.volume;
		float finalVolume = on ? 1.0f : 0.0f;
		if( duration > Mathf.Epsilon )
		{
			float timer = 0.0f;
			while( timer < duration )
			{
				timer += Time.deltaTime;
				source.volume = Mathf.Lerp( startVolume, finalVolume, timer / duration );
				yield return null;
			}
		}

		source.volume = finalVolume;
	}


	//
	//
	//

	AudioClip GetRandomVoiceIdleAudioClip()
	{
		if( mVoice_IdleAudioClips != null && mVoice_IdleAudioClips.Length > 0 )
		{
			return mVoice_IdleAudioClips[ Utils.Random( mVoice_IdleAudioClips.Length )];
		}

		return null;
	}

	AudioClip GetRandomVoiceFlyInAudioClip()
	{
		if( mVoice_FlyInAudioClips != null && mVoice_FlyInAudioClips.Length > 0 )
		{
			return mVoice_FlyInAudioClips[ Utils.Random( mVoice_FlyInAudioClips.Length )];
		}

		return null;
	}

	AudioClip GetRandomVoiceFlyOutAudioClip()
	{
		if( mVoice_FlyOutAudioClips != null && mVoice_FlyOutAudioClips.Length > 0 )
		{
			return mVoice_FlyOutAudioClips[ Utils.Random( mVoice_FlyOutAudioClips.Length )];
		}

		return null;
	}

	AudioClip GetRandomWingsFlyInAudioClip()
	{
		if( mWings_FlyInAudioClips != null && mWings_FlyInAudioClips.Length > 0 )
		{
			return mWings_FlyInAudioClips[ Utils.Random( mWings_FlyInAudioClips.Length )];
		}

		return null;
	}

	AudioClip GetRandomWingsFlyOutAudioClip()
	{
		if( mWings_FlyOutAudioClips != null && mWings_FlyOutAudioClips.Length > 0 )
		{
			return mWings_FlyOutAudioClips[ Utils.Random( mWings_FlyOutAudioClips.Length )];
		}

		return null;
	}

	AudioClip GetRandomRustleAudioClip()
	{
		if( mRustle_AudioClips != null && mRustle_AudioClips.Length > 0 )
		{
			return mRustle_AudioClips[ Utils.Random( mRustle_AudioClips.Length )];
		}

		return null;
	}

	//
	//
	//

	float GetXZPlayerDistToRaven()
	{
		Vector3 playerPos = GameManager.Instance.mPlayerController.transform.position;
		Vector2 playerXZPos = new Vector2(playerPos.x,playerPos.z);
		Vector2 xzPos = new Vector2(transform.position.x,transform.position.z);
		
		Vector2 xzDir = playerXZPos - xzPos;
		return xzDir.magnitude;
	}

	/// <summary>
	/// Returns the XZ angle between the player's facing and the direction from the player to the
	/// raven. The angle is 0 when the player looks straight at the raven and can reach 180 when the
	/// raven is behind.
	/// </summary>
	float GetXZPlayerAngleToRaven()
	{
		Transform playerController = GameManager.Instance.mPlayerController.transform;
		Vector2 playerXZPos = new Vector2(playerController.position.x, playerController.position.z);
		Vector2 xzPos = new Vector2(transform.position.x, transform.position.z);
		
		Vector2 xzDir = xzPos - playerXZPos;
		xzDir.Normalize();
		Vector2 xzFace = new Vector2( playerController.forward.x, playerController.forward.z );
		xzFace.Normalize();

		return Vector2.Angle( xzFace, xzDir );
	}

	
	//
	//
	//

	public void TakeOwnership()
	{
		mOwnedByEvent = true;
	}


	public void OrphanObject()
	{
		mOwnedByEvent = false;
	}

	
	/// <summary>
	/// Logic runs before state so that a change chosen this frame takes effect in the same frame.
	/// The object is destroyed once the committed state is INVALID.
	/// </summary>
	public void Update ()
	{
		UpdateLogic();
		UpdateState();

		if (CurrentState == State.INVALID) {
			Destroy( gameObject );
		}
	}
}
