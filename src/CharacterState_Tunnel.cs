/*
 * Runs an enemy's hidden underground approach to the player. OnEnter hides the mesh, starts the
 * tunnel audio and checks a candidate spot near the player's parent transform, despawning if that
 * spot is in a shack, bus or bridge area or off the navmesh. Each OnUpdate leaves dirt mounds,
 * taunts on a random timer, re-paths toward the player, pauses while the player is sheltered,
 * shows the KEEP_MOVING tutorial once, and switches to SURFACE near the player. OnLeave undoes the
 * hidden mesh and the forced audio volume.
 */
using UnityEngine;

public class CharacterState_Tunnel:CharacterStateBase {

	/// <summary>
	/// Serves two uses: it is the tutorial trigger radius and the range passed to
	/// FixTerrainPosition when re-pathing.
	/// </summary>
	private const float SHOW_TUTORIAL_DISTANCE = 30.0f;
	private const float NAVAGENT_RECALCULATE_TIME = 1.0f;
	private const float MOVEMENT_SPEED = 1.0f;
	private const float PLAYER_LEAP_RANGE = 5.0f;
	private const float DIRT_MOUND_MIN_RANGE = 12.0f;
	private const float DIRT_MOUND_GAP = 1.0f;
	private const float SPEECH_TIMER_MIN = 2.0f;
	private const float SPEECH_TIMER_MAX = 3.0f;

	private Transform mPlayerTransform;
	private Vector3 mLastDirtMoundPosition;
	private Vector3 mLastEmergePosition;
	private float mSpeechTimer;
	private AudioSource mTunnelAudio;
	
	/// <summary>
	/// Disabled in OnEnter so the enemy travels unseen, and re-enabled in OnLeave.
	/// </summary>
	private SkinnedMeshRenderer meshRenderer;
	
	private bool mFollowing;
	private bool mTutorialShown;

	public override void  OnEnter()
	{
		meshRenderer = mEnemy.GetComponentInChildren<SkinnedMeshRenderer>();
		meshRenderer.enabled = false;
		mTunnelAudio = mEnemy.GetComponent<AudioSource>();
		mTunnelAudio.volume = 1.0f;
		SoundManager.Instance.PlaySFXAudioSource(mTunnelAudio);
		
		mPlayerTransform = mPlayer.transform;

		bool validLocation = false;
		Vector3 targetLocation = Vector3.zero;
		
		// Find somewhere in the vicinity
		validLocation = FindLocation(out targetLocation, mPlayer.transform.parent, 60.0f, 100.0f, 1.0f, 359.0f);
		
		// Make sure we're not too close to the action (the shack or the bus), and sample on the ground
		if ( EventManager.Instance.PointInsideLocation (targetLocation, EventLocationType.INSIDESHACK) ||
		     EventManager.Instance.PointInsideLocation (targetLocation, EventLocationType.INSIDEBUS) || 
		     EventManager.Instance.PointInsideLocation (targetLocation, EventLocationType.ONBRIDGE) )
		{
			// A spot inside any of these areas forces a despawn below, even if FindLocation
			// reported success.
			validLocation = false;
		}
		
		// Find valid navmesh position
		NavMeshHit hit = new NavMeshHit();
		// The point must lie within 0.5 units of some navmesh area.
		if( !NavMesh.SamplePosition(targetLocation, out hit, 0.5f, NavMesh.AllAreas) )
		{
			validLocation = false;
		}
		
		// Despawning returns early, so the speed, timers and flags below are not set for this
		// entry.
		if(validLocation == false)
		{
			Debug.Log("Despawning Caleb");
			mEnemy.SetCharacterState(CharacterStates.DESPAWN, false);
			return;
		}
		
		mStateTimer = 0;
		// Speed grows by 0.5 per level; at level 2 it is 1 + 2 * 0.5 = 2.
		mNavMeshAgent.speed = MOVEMENT_SPEED + GameManager.Instance.Level * 0.5f;
		mFollowing = true;
		// Starting the mound marker here means the first mound appears only once the enemy has
		// moved more than DIRT_MOUND_GAP.
		mLastDirtMoundPosition = mEnemy.transform.position;
		mSpeechTimer = Random.Range( SPEECH_TIMER_MIN, SPEECH_TIMER_MAX );
		mEnemy.SetVisible( true );
		mEnemy.SetOpaque();
		
		mTutorialShown = SaveGameController.Instance.GetTutorial( TutorialText.TutorialType.KEEP_MOVING );
	}
	
	public override void OnUpdate( float timestep )
	{		
		mStateTimer += timestep;
		
		float distToPlayer = Vector3.Distance( mEnemy.transform.position, mPlayer.transform.position );
		
		// At most one mound per metre of travel, and only while the player is farther than
		// DIRT_MOUND_MIN_RANGE and the enemy has line of sight to the player.
		if( Vector3.Distance( mEnemy.transform.position, mLastDirtMoundPosition ) > DIRT_MOUND_GAP
		    && DistToPlayer > DIRT_MOUND_MIN_RANGE && mEnemy.HasLineOfSightToPlayer() )
		{
			mLastDirtMoundPosition = mEnemy.transform.position;
			Object.Instantiate( Resources.Load( "Prefabs/TunnelMound" ), mEnemy.transform.position, Quaternion.Euler( 0, Utils.Random(360), 0 ) );
		}
		
		mSpeechTimer -= timestep;
		if( mSpeechTimer <= 0 ){
			mEnemy.Speech.PlaySpeech( EnemySpeech.SpeechLibrary.TAUNT );
			mSpeechTimer = Random.Range( SPEECH_TIMER_MIN, SPEECH_TIMER_MAX);
		}
		
		// The timer resets only when CalculatePath succeeds, so a failed path is retried on every
		// following update.
		if(mStateTimer > NAVAGENT_RECALCULATE_TIME) {
			
			Vector3 possiblePosition = ForestManager.Instance.FixTerrainPosition( mPlayerTransform.position, SHOW_TUTORIAL_DISTANCE );
			if( CalculatePath(possiblePosition) )
				mStateTimer = 0;
		}
		
		if(mFollowing)
		{
			if(mPlayer.ShelteredBy != NavigationShelter.ShelterType.NONE)
			{
				mFollowing = false;
				mNavMeshAgent.speed = 0;
			}
		}
		else
		{
			// Resuming is tested more narrowly than stopping: following stops under any shelter
			// but restarts under any shelter other than FLOORED or BOTH.
			if(mPlayer.ShelteredBy != NavigationShelter.ShelterType.FLOORED && mPlayer.ShelteredBy != NavigationShelter.ShelterType.BOTH)
			{
				mFollowing = true;
				mNavMeshAgent.speed = MOVEMENT_SPEED + GameManager.Instance.Level * 0.5f;
			}
		}
		
		if( !mTutorialShown && distToPlayer < SHOW_TUTORIAL_DISTANCE )
		{
			mTutorialShown = true;
			GameManager.Instance.mTutorialText.ShowTutorial( TutorialText.TutorialType.KEEP_MOVING );
		}
		
		// Requiring the enemy to be more than PLAYER_LEAP_RANGE from its last emerge point keeps
		// it from surfacing again at the same spot.
		if( distToPlayer < PLAYER_LEAP_RANGE && Vector3.Distance( mEnemy.transform.position, mLastEmergePosition ) > PLAYER_LEAP_RANGE ){
			mLastEmergePosition = mEnemy.transform.position;
			mEnemy.SetCharacterState( CharacterStates.SURFACE );
		}
	}
	
	public override void OnLeave()
	{
		meshRenderer.enabled = true;
		// OnEnter forced the volume to 1, so it is set back to the sound manager's scale.
		mTunnelAudio.volume = SoundManager.Instance.SoundVolumeScale;
		mTunnelAudio.Stop();
	}
}
