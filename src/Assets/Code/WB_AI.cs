using UnityEngine;
using System.Collections.Generic;

public class WB_AI : MonoBehaviour {

	private enum AIState {
		Unspawned,
		SpawnAtMaxRange,
		Idle,
		Wander,
		OnScreen,
		TeleportOutOfView,
		Chase
	}

	public class TrackedCoroutine
	{
		public Coroutine routine;
		public bool isRunning;
	}

	public struct MovementProperties {
		public float speed;
		public float acceleration;
	}

	private MovementProperties _NavAgentMovement = new MovementProperties();
	private MovementProperties _CurrentMovementProperties = new MovementProperties();

	public NavMeshAgent mNavAgent;
	public Renderer mVisibleAvatar;
	public float mMinimumVisibleThreshold;

	#region Wander Attributes
	[Header("Wander Attributes")]
	public float mMaxWanderDistance = 200f;
	public float mMinWanderDistance = 50f;
	public float mMaxSightDistance = 100f;
	public float mWanderAngleVariance = 10f;
	public float mWanderDistanceThreshold = 1f;
	public float mWanderProjectionDistance = 10f;
	public float mWanderTime = 5f;
	#endregion

	#region Chase Attributes
	[Header("Chase Attributes")]
	public float mChaseDistanceThreshold = 1f;
	public float mChaseSpeedFactor = 2f;
	[Tooltip("Unity unit distance from target before a kill is triggered.")]
	public float mKillDistance = 2f;
	[Tooltip("Unity unit distance that the AI will stop from the target. Reduced to 0 at difficulty == 1")]
	public float mInitialChaseDistance = 20f;
	public float mSanityLossFactor = 0.1f;
	#endregion

	#region Misc.
	[SerializeField]
	private AIState _AIState = AIState.Unspawned;
	[Header("Misc.")]
	public LayerMask mStandableLayers;
	[SerializeField]
	private BoxCollider[] m_SpawnBounds;
	[SerializeField]
	private float _CurrentDistance;

	public float mAudioStabInterval = 5f;
	public float mBanterInterval = 10f;
	public int mSingSongChance = 5;
	public int mGiggleChance = 5;
	public int mSeeYouChance = 5;

	private Vector3 _InitialSpawn;
	private Vector3 _Spawn;
	private Vector3 _Target;

	private bool _CanSeePlayer = false;
	private bool _CanPlayerSee = false;
	private bool _OnScreen = false;

	private float _Timer;
	private float _BanterTimer;
	#endregion

	#region Player Seen
	public WB_PlayerController mPlayer;
	public WB_VisionCamera mVisionCamera;
	public Transform[] mAIVisionPoints;
	public Transform[] mPlayerVisionPoints;

	public AnimationCurve mSanityLossByDistance;
	public AnimationCurve mSanityLossByDirectVision;
	public AnimationCurve mSanityLossByDifficulty;

	public int mVisiblePixelTarget = 50;
	public float mMaxOnScreenTime;

	private float _LastSeenTime;
	private float _CurrentDifficulty = 0f;
	#endregion

	private WB_AI.TrackedCoroutine _BehaviourRoutine = new WB_AI.TrackedCoroutine();

	public void Start()
	{

		_InitialSpawn = transform.position;

		//reduce bounds so stares are experienced
		MeshFilter mesh_filter = mVisibleAvatar.GetComponent<MeshFilter>();
		// Reading .mesh gives this renderer its own mesh copy. Narrowing its bounds to 70% in x
		// shrinks the box tested in IsVisibleFromPlayer, so the AI counts as on screen only when
		// nearer the centre of view.
		Mesh m = mesh_filter.mesh;
		Bounds bounds = m.bounds;
		Vector3 extents = bounds.extents;
		extents.x *= 0.7f;
		bounds.extents = extents;
		m.bounds = bounds;

		// The inspector values are cached as the base, because BeginWander and BeginChase
		// overwrite the agent's speed.
		_NavAgentMovement.speed = mNavAgent.speed;
		_NavAgentMovement.acceleration = mNavAgent.acceleration;

		Reset ();
	}

	public void Reset()
	{
		_Spawn = _InitialSpawn;

		_LastSeenTime = Time.realtimeSinceStartup;

		_AIState = AIState.Unspawned;
		
		_CurrentDifficulty = 0f;
		if(_AIState == AIState.Unspawned)
		{
			// Deactivating runs OnDisable and stops the behaviour coroutine until Spawn
			// reactivates the object.
			gameObject.SetActive(false);
			mVisibleAvatar.enabled = false;
		}
		SetDifficultyLevel (_CurrentDifficulty);
	}

	public void OnEnable()
	{
		_BehaviourRoutine.routine = StartCoroutine (BehaviourCoroutine (_BehaviourRoutine));
	}

	[ContextMenu("Spawn")]
	public void Spawn()
	{
		mVisibleAvatar.enabled = false;
		// The state is set before activation so the coroutine started in OnEnable begins by
		// spawning.
		_AIState = AIState.SpawnAtMaxRange;
		gameObject.SetActive(true);

		if(UnityEngine.Random.Range(0, mSingSongChance) == 0)
		{
			WB_Audio.Instance.PlaySingSong(transform, 0.5f);
		}
	}

	public void SetDifficultyLevel(float difficulty)
	{

		difficulty = Mathf.Clamp01 (difficulty);
		_CurrentDifficulty = difficulty;
		difficulty++; //increase difficulty to above 1 so movement can be changed above inital speeds

		// At difficulty 0.5 speed and acceleration are 1.5 times the base; the range is 1 to 2
		// times.
		_CurrentMovementProperties.speed = (_NavAgentMovement.speed) * difficulty;
		_CurrentMovementProperties.acceleration = (_NavAgentMovement.acceleration) * difficulty;
	}

	private System.Collections.IEnumerator BehaviourCoroutine(WB_AI.TrackedCoroutine trackedRoutine)
	{
		trackedRoutine.isRunning = true;
		// Each inner loop holds while its state lasts, and every predicate returns true once the
		// state changes, so the coroutine falls through to the next state.
		while(gameObject.activeInHierarchy)
		{
			while(_AIState == AIState.SpawnAtMaxRange)
			{
				mVisibleAvatar.enabled = false;
				yield return new WaitUntil(CheckForSuccesfulSpawn);
				_AIState = AIState.Idle;
			}

			while(_AIState == AIState.TeleportOutOfView)
			{
				yield return new WaitUntil(TeleportOffScreen);
				_AIState = AIState.Idle;
			}

			while(_AIState == AIState.OnScreen)
			{
				// The timer resets on each entry; CheckOnScreen advances it only while the player
				// cannot see the AI.
				_Timer = 0f;
				yield return new WaitUntil(CheckOnScreen);
			}

			while(_AIState == AIState.Wander)
			{
				_Timer = 0f;
				yield return new WaitUntil(BeginWander);
				yield return new WaitUntil(CheckWandering);
			}

			while(_AIState == AIState.Chase)
			{
				yield return new WaitUntil(BeginChase);
				yield return new WaitUntil(CheckChasePlayer);
			}
			
			yield return null;
		}
		trackedRoutine.isRunning = false;
	}

	public void OnDisable()
	{
		//when unspawning, stop running the coroutine
		StopCoroutine (_BehaviourRoutine.routine);
		_BehaviourRoutine.isRunning = false;
	}

	public void Update()
	{

		//scale difficulty to an offset linear range, with the max
		//being 1.25x max distance/speed
		float difficulty = _CurrentDifficulty * 1.25f;

		//if not playing, reset agent
		if(WB_Game.Instance.State != WB_Game.GameState.Playing)
		{
			mNavAgent.velocity = Vector3.zero;
			return;
		}
	
		//prevent run away behaviour
		if(!_BehaviourRoutine.isRunning)
		{
			_BehaviourRoutine.routine = StartCoroutine (BehaviourCoroutine (_BehaviourRoutine));
		}

		//calculate distance from player
		float distance = Vector3.Distance(this.transform.position, mPlayer.transform.position);
		_CurrentDistance = distance;

		//banter
		if(WB_Audio.Instance.IsVocalPlaying())
		{
			_BanterTimer -= Time.deltaTime;
			_BanterTimer = Mathf.Max(0f, _BanterTimer);
		}
		else
		{
			float banterModifier = Mathf.Max(0f, 0.5f - (difficulty * 0.5f)); //so bantering slows at high distances
			_BanterTimer += Time.deltaTime;
			// The modifier falls from 0.5 at difficulty 0 to 0 at difficulty 0.4 and above, so a
			// 10 second interval becomes 15 at the lowest difficulty.
			if(_BanterTimer >= mBanterInterval + (mBanterInterval * banterModifier))
			{
				WB_Audio.Instance.PlayVocals(WB_Audio.VocalType.Banter, transform.position, 0.4f);

				_BanterTimer = 0f;
			}
		}

		//prevents AI from pushing onto the player to cause repeat bantering
		float chaseDist = Mathf.Lerp (mInitialChaseDistance, 0f, difficulty);
		// The difficulty used here is pre-scaled by 1.25 and Lerp clamps, so the stop distance
		// reaches 0 at difficulty 0.8. With 20 units and difficulty 0.4 it is 10.
		if(distance < chaseDist)
		{
			mNavAgent.velocity = Vector3.zero;
		}

		//get within a kill distance away from the player
		if(distance < mKillDistance)
		{
			WB_Game.Instance.GameOver(WB_Game.GameOverType.DeathByWickbutt);
		}
		else if(distance <= mMaxSightDistance)
		{
			//update last seen if visible to player
			float visible = CanPlayerSee ();
			if(visible > 0.25f)
			{
				float deltaLastSeen = Time.realtimeSinceStartup - _LastSeenTime;
				if(deltaLastSeen > mAudioStabInterval)
				{
					// _LastSeenTime is refreshed every frame while visible, so the sting plays
					// only after the AI was unseen for longer than mAudioStabInterval.
					WB_Audio.Instance.PlaySFX(WB_Audio.AudioID.WickButt_Seen, -1f);
				}

				_LastSeenTime = Time.realtimeSinceStartup;
			}

			// This runs from 2 down to 0.75. With mSeeYouChance 5 the range is 0..9, one in ten,
			// at difficulty 0 and rounds to 0..3, one in four, at difficulty 1.
			float seeModifier = 2f - difficulty;
			bool canPlayerSee = visible > 0f;
			// This fires only on the frame the player goes from not seeing to seeing the AI.
			if(!_CanPlayerSee && canPlayerSee && (UnityEngine.Random.Range(0, Mathf.RoundToInt(mSeeYouChance * seeModifier)) == 0))
			{
				WB_Audio.Instance.PlayVocals(WB_Audio.VocalType.Spotted, transform.position, 0.4f);
			}
			_CanPlayerSee = canPlayerSee;

			mVisibleAvatar.enabled = true;

			//update player visible state - check distance first, then os.
			bool seenByPlayer = CanSeePlayer () > (mMinimumVisibleThreshold - (mMinimumVisibleThreshold * _CurrentDifficulty));
			// The threshold is mMinimumVisibleThreshold times (1 - difficulty), so at difficulty 1
			// any single clear ray counts.
			if(seenByPlayer && !_CanSeePlayer)
			{
				if(UnityEngine.Random.Range(0, Mathf.RoundToInt(mSeeYouChance * seeModifier)) == 0)
				{
					WB_Audio.Instance.PlayVocals(WB_Audio.VocalType.SpotsYou, transform.position, 0.4f);
				}
			}
			else if(!seenByPlayer && _CanSeePlayer)
			{
				// The doubled range makes losing sight half as likely to trigger a yell as gaining
				// it.
				if(UnityEngine.Random.Range(0, Mathf.RoundToInt(mSeeYouChance * seeModifier) * 2) == 0)
				{
					WB_Audio.Instance.PlayVocals(WB_Audio.VocalType.Yells, transform.position, 0.4f);
				}
			}
			_CanSeePlayer = seenByPlayer;

			//update on screen state
			_OnScreen = IsVisibleFromPlayer ();
		}
		else
		{
			_CanSeePlayer = false;
			_CanPlayerSee = false;
			mVisibleAvatar.enabled = false;
			_OnScreen = false; //ai not started to render
		}

		//change state
		if((_AIState == AIState.Wander || _AIState == AIState.Idle || _AIState == AIState.Chase))
		{
			// Only Wander, Idle and Chase are re-evaluated here, so the spawn, teleport and
			// on-screen states run to completion in the coroutine. On screen wins; chase needs the
			// AI to see the player while the player does not see it.
			if(_OnScreen)
			{
				_AIState = AIState.OnScreen;
			}
			else
			{
				if(_CanSeePlayer && !_CanPlayerSee)
				{
					_AIState = AIState.Chase;
				}
				else
				{
					_AIState = AIState.Wander;
				}
			}
		}

		//respawn when too far
		float maxDist = Mathf.Lerp(mMaxWanderDistance, mMinWanderDistance, _CurrentDifficulty);
		// This comes after the state choice, so being out of range overrides it. With 200 and 50,
		// difficulty 0.5 respawns beyond 125 units.
		if(distance > maxDist)
		{
			_AIState = AIState.SpawnAtMaxRange;
		}
	}

	public void LateUpdate()
	{
		if(WB_Game.Instance.State != WB_Game.GameState.Playing 
		   && WB_Game.Instance.State != WB_Game.GameState.Dead)
		   return;

		Vector3 aiPos = transform.position;
		Vector3 playerPos = mPlayer.transform.position;
		
		//update player's sanity
		if(_CanPlayerSee)
		{
			float distance = Vector3.Distance(aiPos, playerPos);
			Vector3 direction = aiPos - playerPos;
			float directDot = Vector3.Dot(mPlayer.transform.forward, direction.normalized);
			
			// 1 at the player and 0 at mMaxSightDistance; 25 of 100 units gives 0.75.
			float distanceRatio = Mathf.Max(0f, 1f - (distance / mMaxSightDistance));
			// 1 when the player faces the AI directly; anything to the side or behind counts as 0.
			float directRatio = Mathf.Max(0f, directDot);
			
			//get approximate loss via curves
			float loss = mSanityLossByDistance.Evaluate(distanceRatio);
			loss *= mSanityLossByDirectVision.Evaluate(directRatio);
			loss *= mSanityLossByDifficulty.Evaluate(_CurrentDifficulty);
			loss *= mSanityLossFactor * Time.deltaTime; //standardise through time
			
			mPlayer.Sanity -= loss;
		}
	}

	private float CanSeePlayer()
	{
		float pixelisableChance = 0f;
		// Each AI/player point pair adds an equal share, so the result is 0..1. With 2 and 3
		// points each clear ray adds 1/6. Empty arrays skip the loops and give 0.
		float val = (1f) / (mAIVisionPoints.Length * mPlayer.visionPoints.Length);

		for(int i = 0; i < mAIVisionPoints.Length; i++)
		{
			Transform visionPoint = mAIVisionPoints[i];

			//raycast using player's vision points
			for(int j = 0; j < mPlayer.visionPoints.Length; j++)
			{
				Vector3 point = mPlayer.visionPoints[j].position;
				Vector3 direction = point - visionPoint.position;

				Ray ray = new Ray(visionPoint.position, direction.normalized);
				RaycastHit hit;
				if(Physics.Raycast(ray, out hit, mMaxSightDistance))
				{
					// Anything else hit first blocks that ray.
					if(hit.collider.gameObject == mPlayer.gameObject)
					{
						pixelisableChance += val;
					}
				}
			}
		}
		return pixelisableChance;
	}

	private float CanPlayerSee()
	{
		// Update calls this before it refreshes _OnScreen, so this check uses the previous frame's
		// frustum result.
		if(!_OnScreen)
			return 0f;

		if(!mVisionCamera.Visible)
			return 0f;

		float visibleChance = 0f;
		// This ratio is not clamped. 25 of 50 pixels gives 0.5, and more pixels than the target
		// give over 1.
		visibleChance = (float)mVisionCamera.VisibleCount / (float)mVisiblePixelTarget;

		return visibleChance;
	}

	private bool CheckForSuccesfulSpawn()
	{
		//spawn AI around player
		if(SetValidSpawnPoint())
		{
			mNavAgent.Warp (_Spawn);
			mVisibleAvatar.enabled = true;
			return true;
		}
		return false;
	}

	private bool BeginChase()
	{
		// This scales the already difficulty-scaled values: base 3.5 at difficulty 0.5 with factor
		// 2 gives 10.5.
		mNavAgent.speed = _CurrentMovementProperties.speed * mChaseSpeedFactor;
		mNavAgent.acceleration = _CurrentMovementProperties.acceleration * mChaseSpeedFactor;
		return true;
	}

	private bool CheckChasePlayer()
	{
		if(_AIState != AIState.Chase)
			return true;

		_Target = mPlayer.transform.position;

		if(_OnScreen)
			mNavAgent.velocity = Vector3.zero;
		else
		{
			//check we are not within the minimum distance before moving closer
			float distToDest = Vector3.Distance(mNavAgent.destination, _Target);
			// The path is recomputed only when the player has moved farther than the threshold
			// from the current destination.
			if(distToDest > mChaseDistanceThreshold)
			{
				mNavAgent.SetDestination(_Target);
			}
		}

		return false;
	}

	private bool BeginWander()
	{
		if(_AIState != AIState.Wander)
			return true;

		if(SetWanderTarget())
		{
			//giggle
			float seeModifier = 2f - _CurrentDifficulty;
			if(UnityEngine.Random.Range(0, Mathf.RoundToInt(mGiggleChance * seeModifier)) == 0)
			{
				WB_Audio.Instance.PlayVocals(WB_Audio.VocalType.Giggles, transform.position, 0.4f);
			}

			//update movement speed and destination
			mNavAgent.speed = _CurrentMovementProperties.speed;
			mNavAgent.acceleration = _CurrentMovementProperties.acceleration;
			mNavAgent.SetDestination(_Target);

			return true;
		}

		return false;
	}

	private bool CheckWandering()
	{
		if(_AIState != AIState.Wander)
			return true;

		float distToGo = Vector3.Distance(transform.position, _Target);
		if(distToGo < mWanderDistanceThreshold)
			return true;

		//prevent the AI from moving if they are on screen
		if(_OnScreen)
			mNavAgent.velocity = Vector3.zero;
		else{
			mNavAgent.SetDestination(_Target);
		}

		_Timer += Time.deltaTime;
		if(_Timer > mWanderTime)
		{
			//path is getting dodgy
			return true;
		}

		return false;
	}

	private bool CheckOnScreen()
	{
		if(_AIState != AIState.OnScreen)
			return true;

		//prevent the AI from moving if they are on screen
		if(_OnScreen)
			mNavAgent.velocity = Vector3.zero;
		else
		{
			// Leaving the frustum hands control back to Update through Idle.
			_AIState = AIState.Idle;
			return true;
		}

		//tick
		if(!_CanPlayerSee)
			_Timer += Time.deltaTime;
		//teleport duration
		if(_Timer > mMaxOnScreenTime)
		{
			_AIState = AIState.TeleportOutOfView;
			return true;
		}

		return false;
	}

	private bool TeleportOffScreen()
	{
		if(_AIState != AIState.TeleportOutOfView)
			return true;
		
		// The integer range gives 90 to 269 degrees from the player's facing, so the warp lands
		// beside or behind at the same distance.
		int angle = UnityEngine.Random.Range(90, 270);
		float dist = Vector3.Distance(mPlayer.transform.position, transform.position);
		Vector3 fwd = mPlayer.transform.forward;
		fwd *= dist;

		fwd = Quaternion.Euler(0f, angle, 0f) * fwd;
		fwd += mPlayer.transform.position;
		
		if(IsValidNavMeshLocation(fwd))
		{
			mNavAgent.Warp(fwd);
			mNavAgent.velocity = Vector3.zero;
			
			_AIState = AIState.Idle;

			return true;
		}
		else
		{
			Debug.DrawLine(mPlayer.transform.position, fwd, Color.red);
		}

		return false;
	}

	private bool IsVisibleFromPlayer()
	{
		Camera cam = mPlayer.m_MainCamera;
		Plane[] planes = GeometryUtility.CalculateFrustumPlanes(cam);
		return GeometryUtility.TestPlanesAABB(planes, mVisibleAvatar.bounds);
	}

	private bool SetWanderTarget()
	{
		//get random angle within variance and use to set target
		float angle = Random.Range(-mWanderAngleVariance, mWanderAngleVariance);
		Vector3 dest = Quaternion.Euler(0f, angle, 0f) * this.transform.forward;
		dest *= mWanderProjectionDistance;
		_Target = this.transform.position + dest;
		
		//check if valid
		bool valid = IsValidNavMeshLocation(_Target);
		if(!valid)
		{
			// The fallback mirrors the target behind the AI.
			_Target = this.transform.position - dest;
			valid = IsValidNavMeshLocation(_Target);
		}

		return valid;
	}

	private bool SetValidSpawnPoint()
	{
		//find position between min and max distance
		_Spawn = Random.onUnitSphere;
		_Spawn.y = 0f;
		_Spawn.Normalize();
		float avgDist = Mathf.Lerp(mMaxWanderDistance, mMinWanderDistance, _CurrentDifficulty);
		// The 0.9 factor keeps the spawn inside the respawn radius in Update, e.g. 180 against 200
		// at difficulty 0, so it does not respawn again at once.
		_Spawn *= avgDist * 0.9f;
		_Spawn += mPlayer.transform.position;

		//set height
		float height = Terrain.activeTerrain.SampleHeight(_Spawn);
		_Spawn.y = height;

		bool valid = IsValidNavMeshLocation (_Spawn);
		return valid;
	}

	private bool IsValidNavMeshLocation(Vector3 loc)
	{
		//previously found closest edge if a wander point
		//this might have been an ok check b/c ai would remove edge offsets from navmesh
		//this allowed for checks without height, but with the new built in navmesh it's fubar
		NavMeshHit hit;
		// A point must have nearby NavMesh and lie inside one of m_SpawnBounds; with no bounds
		// nothing is valid.
		if(NavMesh.FindClosestEdge(loc, out hit ,-1))
		{
			//make sure terrain can reach
			for(int i = 0; i < m_SpawnBounds.Length; i++)
			{
				if(m_SpawnBounds[i].bounds.Contains(loc))
					return true;
			}
			return false;
		}

		return false;
	}

	public void OnDrawGizmos()
	{
		//radius of aggro + spawn min/max
		float avgDist = Mathf.Lerp(mMaxWanderDistance, mMinWanderDistance, _CurrentDifficulty);
		Utils.DrawCircleGizmo(transform.position, avgDist, Color.white);
		Utils.DrawCircleGizmo(_Spawn, 2f, Color.yellow);

		NavMeshHit hit;
		if(NavMesh.FindClosestEdge(_Spawn, out hit, -1))
		{
			Utils.DrawCircleGizmo(transform.position, hit.distance, Color.red);
			Gizmos.color = Color.red;
			Gizmos.DrawRay(hit.position, Vector3.up);
		}

		Gizmos.color = Color.yellow;
		Gizmos.DrawWireSphere(_Target, 1f);

		//debug for hold
		Gizmos.DrawWireCube(mVisibleAvatar.bounds.center, mVisibleAvatar.bounds.size);
	}
}
