/*
 * Makes Thomas appear to one side of the player and slide, over 0.35 s, to a point just ahead. The
 * slide repeats from a new spot when the player looks toward him or moves far away. SetupLocations
 * picks both points, warps Thomas to the start and resets the timer. OnUpdate drives the slide by
 * warping along a lerp, while a creep meter fills as the player faces him with line of sight and
 * triggers a dash.
 */
using UnityEngine;

public class Event_ThomasSlide : EventBase
{
	private Enemy mThomas;
	private const float MAX_DISTANCE = 20f;
	private const float SLIDE_TO_TIME = 0.35f;
	private const int MIN_SLIDES = 1;
	private const int MAX_SLIDES = 4;
	Vector3 mTargetLocation;
	Vector3 mStartLocation;
	bool mEncountered;
	bool mAttacking;
	int mNumLeaps;
	float mCreepAmount;
	private const float CREEP_THRESHHOLD = 7.0f;
	
	bool SetupLocations()
	{
		Vector3 loc = Vector3.zero;
		int tries = 0;
		bool found = false;
		while (!found && tries < 10)
		{
			// The target is 8 to 10 units out, within 5 degrees of the heading of the player's
			// parent. The start below is 15 to 18 units out, at 45 or 315 degrees.
			if (FindLocation(out loc, GameManager.Instance.Player.transform.parent, 8, 10, -5, 5))
				found = true;
			tries++;
		}
	
		NavMeshHit hit = new NavMeshHit();
		if (!NavMesh.SamplePosition(loc, out hit, 0.5f, -1))
		{
			return false;
		}
	
		if (!found)
			return false;
		mTargetLocation = loc;
		
		found = false;
		tries = 0;
		
		while (!found && tries < 10)
		{
			float spawnAngle = 45f;
			if (Utils.RandBool)
				spawnAngle = 315f;
			if (FindLocation(out loc, GameManager.Instance.Player.transform.parent, 15, 18, spawnAngle, spawnAngle))
				found = true;
			tries++;
		}
	
		if (!found)
			return false;
	
		mStartLocation = loc;
		
		SoundManager.Instance.PlayRandomClipAtLocation(SoundBank.Instance.mBushRustles, mStartLocation, 0.8f);
		
		mThomas.NavAgent.Warp(mStartLocation);
		mCreepAmount = 0;
		mEventTimer = 0;
		mEncountered = true;
		
		mThomas.Animator.SetTrigger("Slide");
		
		return true;
	}
	
	
	public override void OnEnter ()
	{
		base.OnEnter();
		
		mEncountered = false;
		mAttacking = false;
		// Integer Random.Range excludes the maximum, so this is 1 to 3. Each arrival sets up a new
		// slide before the count is checked, so the event finishes on arrival number mNumLeaps +
		// 1; for example, with 1 leap it finishes on the second arrival.
		mNumLeaps = Random.Range(MIN_SLIDES, MAX_SLIDES);
	
		mThomas = EnemyManager.Instance.GetEnemy(Enemy.EENEMYID.THOMAS);
	
		if (!SetupLocations())
		{
			EventManager.Instance.AbortEvent(this);
			return;
		}
		
		mThomas.Spawn();	
		mThomas.SetCharacterState(CharacterStates.THOMAS_FACETOWARDS);
		
		SoundManager.Instance.SetChaseMusic(mThomas.EnemyID, true);
	}	
	
	public override void OnUpdate ()
	{
		if (mAttacking)
			return;
		
		if (mEventTimer > 10)
		{
			EventManager.Instance.AbortEvent(this);
			return;
		}	
		
		if (Utils.PlayerDotProductTo(mThomas) < -0.8f && mThomas.HasLineOfSightToPlayer())
		{	
			float playerDist = Utils.PlayerDistToObject(mThomas);
			// The creep rate per second is MAX_DISTANCE minus the distance, clamped. At 17 units
			// it is 3, reaching the threshold of 7 in about 2.3 s. At 15 units or closer it is 5,
			// and from about 20 units out it is only 0.1.
			playerDist = Mathf.Clamp(MAX_DISTANCE - playerDist, 0.1f, 5f);
			mCreepAmount += playerDist * Time.deltaTime;
			
			if (mCreepAmount > CREEP_THRESHHOLD && Utils.HeightDifference(GameManager.Instance.Player.transform.position, mThomas.transform.position) < 3)
			{
				mThomas.SetCharacterState(CharacterStates.DASH);
				mAttacking = true;
			}
		}	
		
		mEventTimer += Time.deltaTime;
		if (mEncountered)
		{	
			if (Vector3.Distance(mThomas.transform.position, mTargetLocation) > 1)
			{
				// Vector3.Lerp clamps its factor, so from 0.35 s onward Thomas stays on the
				// target.
				mThomas.NavAgent.Warp(Vector3.Lerp(mStartLocation, mTargetLocation, mEventTimer / SLIDE_TO_TIME));
				if (Vector3.Distance(mThomas.transform.position, mTargetLocation) <= 1)
				{
					mThomas.Animator.SetTrigger("Reset");
				}
			}
			else
			{
			// if reached destination
				if (Utils.PlayerDotProductTo(mThomas) > 0f)
				{
					mEncountered = false;
					if (!SetupLocations())
					{
						EventManager.Instance.AbortEvent(this);
						return;
					}
				
					if (mNumLeaps <= 0)
						EventManager.Instance.FinishEvent(this);
					else
						mNumLeaps--;
				}
				else if (Utils.PlayerDistToObject(mThomas) > MAX_DISTANCE)
				{
					mEncountered = false;
					if (!SetupLocations())
					{
						EventManager.Instance.AbortEvent(this);
						return;
					}
					
					if (mNumLeaps <= 0)
						EventManager.Instance.FinishEvent(this);
					else
						mNumLeaps--;
				}
			}
		}
	}
	
	public override void OnLeave ()
	{
		mThomas.SetCharacterState(CharacterStates.DESPAWN);
		SoundManager.Instance.SetChaseMusic(mThomas.EnemyID, false);
	}
}
