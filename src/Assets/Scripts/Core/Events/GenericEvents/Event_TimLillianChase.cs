/*
 * Spawns Timothy 25 units ahead, approaching the player. When he comes within 19 units he taunts,
 * and Lillian is spawned 20 units behind the player, facing away. A facing reading under -0.8
 * toward Lillian within 8 units makes her dash while Timothy disappears. Otherwise the event
 * finishes once enough time has passed and Timothy is running toward the player. A failed
 * placement, or 10 s without contact, aborts the event.
 */
using UnityEngine;

public class Event_TimLillianChase : EventBase
{
	private const float TIMEOUT_TIME = 10f;
	private const float LILLIAN_ATTACK_DISTANCE = 8f;
	private const float SPAWN_DISTANCE = 25f;
	private const float TIM_DETECT_DISTANCE = 19f;
	Enemy mTim;
	Enemy mLillian;
	
	bool mEncounterStarted;
	bool mAttacking;
	bool mTaunted;
	
	void SpawnLillian()
	{
		mLillian = EnemyManager.Instance.GetEnemy(Enemy.EENEMYID.LILLIAN);
		mLillian.HasBeenSpotted = false;
        Vector3 pos = Vector3.zero;
        int tries = 0;
        bool found = false;
        // Up to ten tries at 179 to 181 degrees, which is behind the heading of the player's
        // parent. A try counts only if the warp also succeeds.
        for (; tries < 10 && !found; tries++)
        {
            if (FindLocation(out pos, GameManager.Instance.Player.transform.parent, mLillian, 20, 20, 179, 181))
            {
                if (mLillian.NavAgent.Warp(pos))
                    found = true;
            }
        }
        if (found)
        {
            mLillian.Spawn();
            mLillian.SetLight(true);
            mLillian.SetCharacterState(CharacterStates.LILLIAN_FACEAWAY);
        }
        else
        {
            // This undoes the flag the caller set just before, so neither OnUpdate nor OnLeave
            // touches Lillian after a failed spawn.
            mEncounterStarted = false;
            EventManager.Instance.AbortEvent(this);
        }
	}
	
	// Use this for initialization
	public override void OnEnter ()
	{
        Vector3 timSpawn;
        bool foundTimLoc = false;
		mEncounterStarted = false;
		mTaunted = false;
		mAttacking = false;
	
		base.OnEnter();
		mTim = EnemyManager.Instance.GetEnemy(Enemy.EENEMYID.TIMOTHY);
		mTim.HasBeenSpotted = false;
		if (FindLocation(out timSpawn, GameManager.Instance.Player.transform.parent, mTim, SPAWN_DISTANCE, SPAWN_DISTANCE, 0, 0))
        {
		    if (mTim.NavAgent.Warp(timSpawn))
                foundTimLoc = true;
        }
        if (!foundTimLoc)
		{
			EventManager.Instance.AbortEvent(this);
			return;
		}
			    
		
		mTim.Spawn();
		mTim.Animator.SetTrigger("Spawn");
		mTim.SetLight(true);
		mTim.SetCharacterState(CharacterStates.APPROACH);
		mTim.transform.forward = (GameManager.Instance.Player.transform.position - mTim.transform.position).normalized;
		mTim.mModelTransform.localRotation = Quaternion.identity;
	}
	
	// Update is called once per frame
	public override void OnUpdate ()
	{
		mEventTimer += Time.deltaTime;
		if (!mTaunted)
		{
			if (Utils.PlayerDistToObject(mTim) < TIM_DETECT_DISTANCE)
			{
				mTaunted = true;
				mEncounterStarted = true;
				mTim.SetCharacterState(CharacterStates.TIMOTHY_TAUNT);
				mEventTimer = 0;
				SpawnLillian();
			}
			else if (mEventTimer > TIMEOUT_TIME)
			{
				EventManager.Instance.AbortEvent(this);
				return;
			}
		}
		
		if (mEncounterStarted && !mAttacking)
		{
			if (Utils.PlayerDotProductTo(mLillian) < -0.8f && Utils.PlayerDistToObject(mLillian) < LILLIAN_ATTACK_DISTANCE)
			{	
				mTim.SetCharacterState(CharacterStates.DISAPPEAR);
				mLillian.SetCharacterState(CharacterStates.DASH);
				mAttacking = true;
				return;
			}
		
			// The timer was reset at the taunt, so with Level 4 this waits 12 s after it.
			if (mEventTimer > TIMEOUT_TIME + (GameManager.Instance.Level/2)
				&& Utils.PlayerDotProductTo(mTim) > -0.5f
				&& mTim.CurrentState == CharacterStates.RUNTOWARDS)
			{ 
                EventManager.Instance.FinishEvent(this);
            }
		
            // Once Timothy dashes or grapples, mAttacking stops every further check here.
            if (mTim.CurrentState == CharacterStates.DASH || mTim.CurrentState == CharacterStates.GRAPPLE)
            {
                mAttacking = true;
            }
        }
    }
	
	public override void OnLeave ()
	{
		mTim.SetCharacterState(CharacterStates.DISAPPEAR);
		if (mEncounterStarted)
			mLillian.SetCharacterState(CharacterStates.DISAPPEAR);
		mTim.SetLight(false);
	}
}
