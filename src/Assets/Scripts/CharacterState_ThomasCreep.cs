/*
 * Places the enemy just beside the player's view and lets it creep closer while watched. OnEnter
 * tries up to 10 warps to such a point and despawns if all fail. While it is on screen, in line of
 * sight and within 21 units, it lights up, taunts once per spotting and builds mCreepAmount. When
 * the player turns away it warps to a new point, and three teleports after being spotted end in
 * DASH or DESPAWN. Enough creep, a very close player or a long unseen stretch also end the state.
 */
using UnityEngine;

public class CharacterState_ThomasCreep: CharacterStateBase
{
	private const float SPAWN_ANGLE = 50f;
	private const float RESPAWN_DOT_PRODUCT = 0f;
	private const float MAX_DETECTION_DISTANCE = 21f;

	/// <summary>
	/// The creep needed to dash drops by 0.05 per level: on level 10 it is 2.0 - 0.5 = 1.5.
	/// </summary>
	private const float LEVEL_MODIFIER = 0.05f;
	private const float CREEP_AMOUNT = 2.0f;
	private const float DESPAWN_TIMER = 10.0f;
	private const int MAX_TELEPORTS = 3;

	private float mCreepAmount;
	private bool mHasSpotted;
    private bool mFirstSpot;
	private float mDifficulty; 
	private int mTeleports;
	private float mDespawnTimer = 5f;
	
	/// <summary>
	/// Rotates point about pivot by Euler angles in degrees. With (0, 50, 0), a point 3 units ahead
	/// swings 50 degrees around the vertical axis and stays 3 units away.
	/// </summary>
	public Vector3 RotatePointAroundPivot(Vector3 point, Vector3 pivot, Vector3 angles)
	{
		Vector3 dir = point - pivot; // get point direction relative to pivot   
		dir = Quaternion.Euler(angles) * dir; // rotate it   
		point = dir + pivot; // calculate rotated point  
				
		return point;
	}

	/// <summary>
	/// Takes a point 3 to 4 units ahead of the player's parent transform, turns it 50 degrees left
	/// or right at random and snaps it to the terrain. It also clears mCreepAmount, so every call,
	/// retries included, restarts the creep.
	/// </summary>
	private Vector3 FindTargetLocation ()
	{
		Vector3 result = new Vector3();
		Transform playerTransform = mPlayer.transform.parent;
		result = playerTransform.position + playerTransform.forward * Random.Range(3f, 4f);

		float spawnAngle = SPAWN_ANGLE;
		if (Utils.RandBool)
		{
			spawnAngle = -SPAWN_ANGLE;
		}
		
		Vector3 angle = new Vector3(0, spawnAngle, 0);
		
		result = RotatePointAroundPivot(result, playerTransform.position, angle);
		
		result = ForestManager.Instance.FixTerrainPosition(result, 30f);
		
		mCreepAmount = 0.0f;
		
		return result;
	}

	public override void OnEnter()
	{
		mTeleports 				= 0;
		mStateTimer 			= 0.0f;
		mDespawnTimer 			= 0.0f;
		mHasSpotted  			= false;
        mFirstSpot              = true;

		mDifficulty = LEVEL_MODIFIER * GameManager.Instance.Level;
		
		Vector3 target = FindTargetLocation();
        bool result = false;
        // A new target is computed after every warp attempt, including the successful one, so each
        // warp uses the previous target.
        for (int i = 0; i < 10 && !result; i++)
        {
			result = mNavMeshAgent.Warp(target);
			target = FindTargetLocation();
		}

		if (!result)
		{
			mEnemy.SetCharacterState(CharacterStates.DESPAWN);
		}
		
		mEnemy.HasBeenSpotted = false;
	}

	public override void OnUpdate(float timestep)
	{
		mStateTimer += timestep;
		mDespawnTimer += timestep;
		
		bool onScreen 	= Utils.EnemyOnScreen(mEnemy);
        float dotProductPlayer = Utils.PlayerDotProductTo(mEnemy);

		if (onScreen && mEnemy.HasLineOfSightToPlayer() && Utils.PlayerDistToObject(mEnemy) < MAX_DETECTION_DISTANCE)
		{
            ScreenEffects.Instance.ActivateGlitch(0.5f);
			if (!mHasSpotted)
			{
				mEnemy.SetLight(true);				
				if (mFirstSpot)
				{
        			if (mEnemy.AnimationTwitch != null)
        			{
        			    mEnemy.AnimationTwitch.EnableTwitching(true, false);
        			}
					mFirstSpot = false;
					SoundManager.Instance.SetChaseMusic(mEnemy.EnemyID, true, 0.1f);
				}
				mEnemy.Speech.PlaySpeech(EnemySpeech.SpeechLibrary.TAUNT);
				mDespawnTimer = 0;
				mHasSpotted = true;
			}
			
			// Creep grows by Time.deltaTime, not timestep, for each frame the enemy is seen.
			mCreepAmount += Time.deltaTime;
		}

		// Off screen for 10 seconds since entering or since the last spotting, the enemy
		// disappears.
		if (!onScreen && mDespawnTimer > DESPAWN_TIMER)
		{
			mEnemy.SetCharacterState(CharacterStates.DISAPPEAR);
			return;
		}

        // Player look away via dot product
        if (dotProductPlayer > 0f && mStateTimer > 1f)
		{
			Vector3 newTargetLocation = FindTargetLocation();
            int i = 0;
            bool result = false;

            for (; i < 10 && !result; i++)
            {
                result = mNavMeshAgent.Warp(newTargetLocation);

                if (result)
                {
                    if (mHasSpotted)
                    {
                        // Count number of teleports, die if reached teleport limit.
                        mTeleports++;
                        // Only teleports made after a spotting are counted. At three, a
                        // MoveYourButtTotalCount above 3 sends the enemy to DASH and the loop ends
                        // because result is true; otherwise it despawns.
                        if (mTeleports >= MAX_TELEPORTS)
                        {
                            // Easter egg character teleports in less than 3 tries with clever dot product 
                            if (EventManager.Instance.MoveYourButtTotalCount > 3)
                            {
                                mEnemy.SetCharacterState(CharacterStates.DASH);
                            }
                            else
                            {
                                mEnemy.SetCharacterState(CharacterStates.DESPAWN);
                                return;
                            }
                        }
                    }
                }
                else
                {
                    newTargetLocation = FindTargetLocation();
                }
            }

            if (result)
            {
                mStateTimer = 0;
                mHasSpotted = false;
            }
		}

		// Dashes once creep reaches the level-adjusted threshold while the player is ACTIVE, in
		// sight and within 3 units of height. The next check also dashes when creep passes 1 with
		// the player on screen and under 3 units away.
		if (mCreepAmount >= CREEP_AMOUNT - mDifficulty 
            && Utils.HeightDifference(GameManager.Instance.Player.transform.position, mEnemy.transform.position) < 3f
            && mPlayer.CurrentState == Player.PlayerState.ACTIVE
            && mEnemy.HasLineOfSightToPlayer())
		{
			mEnemy.SetCharacterState(CharacterStates.DASH);
		}
		
		if (mCreepAmount > 1f && Utils.PlayerDistToObject(mEnemy) < 3f && onScreen)
		{
			mEnemy.SetCharacterState(CharacterStates.DASH);
		}
	}


	public override void OnLeave()
	{
		mEnemy.SetLight(false);
	}

}
