/*
 * Drops an enemy in from above near the player. OnEnter aborts in certain areas, or if no spot 11
 * units away lies on the NavMesh. Otherwise Tim spawns in FALL state with his model raised, and a
 * rustle plays overhead. OnUpdate aborts after 10 s in all cases. Before Tim attacks, it sets his
 * speed from the player's facing and finishes if the player looks away after 7 s.
 */
using System.Linq;
using UnityEngine;

public class Event_TimothyDrop : EventBase
{
	private const float TIMEOUT_TIME = 10.0f;
	private const float SPAWN_DISTANCE = 11.0f;

	private Enemy mTim;
	private bool mEncounterStarted;
	private bool mAttacking;

	public override void OnEnter()
	{
		// This runs before base.OnEnter and before mTim is assigned, which is why OnLeave checks
		// mTim for null.
		if (EventManager.Instance.IsLocationOccupied(EventLocationType.BUS) ||
			EventManager.Instance.IsLocationOccupied(EventLocationType.ONBRIDGE) ||
			EventManager.Instance.IsLocationOccupied(EventLocationType.UNDERBRIDGE) ||
			EventManager.Instance.IsLocationOccupied(EventLocationType.OUTSIDESHACK))
        {
			EventManager.Instance.AbortEvent(this);
			return;
        }

		Vector3 pos;
		bool foundSpot = false;

		mEncounterStarted = false;
		mAttacking = false;
		base.OnEnter();

		mTim = EnemyManager.Instance.GetEnemy(Enemy.EENEMYID.TIMOTHY);
		if (FindLocation(out pos, GameManager.Instance.Player.transform.parent, SPAWN_DISTANCE, SPAWN_DISTANCE, 0, 0))
		{
			NavMeshHit hit = new NavMeshHit();
			// Requires a NavMesh point within 0.5 units of the found position in any area (mask
			// -1). The warp still goes to the unsampled position.
			if (NavMesh.SamplePosition(pos, out hit, 0.5f, -1))
			{
				if (mTim.NavAgent.Warp(pos))
				{
					foundSpot = true;
				}
			}
		}

		if (!foundSpot)
		{
			EventManager.Instance.AbortEvent(this);
			return;
		}

		mTim.Spawn();

		mTim.SetCharacterState(CharacterStates.FALL);
		mTim.SetOpaque();

		// play some bush rustling
		SoundManager.Instance.PlayRandomClipAtLocation(SoundBank.Instance.mBushRustles,
			mTim.transform.position + new Vector3(0, 10.0f, 0));

		// Turns the root toward the player. The model is then placed 30 units above the agent for
		// the FALL state.
		mTim.transform.forward = (GameManager.Instance.Player.transform.position - mTim.transform.position).normalized;
		mTim.mModelTransform.localRotation = Quaternion.identity;
		mEncounterStarted = true;
		mTim.mModelTransform.localPosition = new Vector3(0, 30.0f, 0);
		mTim.mModelTransform.localRotation = Quaternion.identity;
	}

	public override void OnUpdate()
	{
		mEventTimer += Time.deltaTime;

		// This timeout comes before the attack check, so it aborts even while Tim is attacking.
		if (mEventTimer > TIMEOUT_TIME)
		{
			EventManager.Instance.AbortEvent(this);
			return;
		}

		if (!mAttacking)
        {
			// Tim moves at 5 when the dot to him is above zero and at 8 otherwise.
			if (Utils.PlayerDotProductTo(mTim) > 0.0f)
				mTim.NavAgent.speed = 5.0f;
			else
				mTim.NavAgent.speed = 8.0f;

			// if player is looking away from tim after so long, then end
			if (mEventTimer > 7 && Utils.PlayerDotProductTo(mTim) > -0.5f)
            {
				EventManager.Instance.FinishEvent(this);
            }

			// is tim attacking?
			if (mTim.CurrentState == CharacterStates.DASH || mTim.CurrentState == CharacterStates.GRAPPLE)
            {
				mAttacking = true;
            }
		}
	}

	public override void OnLeave()
	{
		// After a completed setup, Tim is made to disappear. If setup aborted partway, he is
		// simply despawned.
		if (mTim != null)
        {
			if (mEncounterStarted)
            {
				mTim.SetCharacterState(CharacterStates.DISAPPEAR);
            }
			else
            {
				mTim.SetCharacterState(CharacterStates.DESPAWN);
			}
        }
	}
}
