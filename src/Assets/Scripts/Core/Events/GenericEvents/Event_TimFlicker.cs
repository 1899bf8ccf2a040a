/*
 * Flashes Timothy for 0.1 s, three units ahead of the player and facing them, as soon as the
 * player's pitch is near level. He is then despawned and the event finishes. If that never happens
 * within 10 s, the event aborts.
 */
using UnityEngine;

public class Event_TimFlicker : EventBase
{
	private const float TIMEOUT_LENGTH = 10f;
	private const float FLICKER_LENGTH = 0.1f;
	
	Enemy mTim;
	
	bool mEncountered;
	
	void SpawnTim()
	{
		mEncountered = true;
		mTim.Animator.SetFloat("Direction", 0);
		mTim.Animator.SetFloat("Speed", 0);
		Transform xform = GameManager.Instance.Player.transform;
		Vector3 dir = Quaternion.Euler(0, Random.Range(-5, 5), 0) * xform.forward;
		Vector3 pos = ForestManager.Instance.FixTerrainPosition(xform.position + dir * 3);
		if (mTim.GetComponent<NavMeshAgent>().Warp(pos))
		{
			mTim.transform.rotation = Quaternion.LookRotation(-dir.normalized);
			mTim.mModelTransform.localRotation = Quaternion.identity;
			mTim.SetCharacterState(CharacterStates.IDLE);
			mTim.SetVisible(true);
			mTim.SetOpaque();
			mTim.mModelTransform.localPosition = Vector3.zero;
			// Turned off for the flicker and turned back on in OnLeave.
			mTim.GetComponentInChildren<CapsuleCollider>().enabled = false;
			SoundManager.Instance.PlayClip(SoundBank.Instance.mScrape, 0.25f);
		}
		else
		{
			EventManager.Instance.AbortEvent(this);
		}
		// Reset whether or not the warp worked, so FLICKER_LENGTH counts from the spawn.
		mEventTimer = 0;
	}
	
	public override void OnEnter ()
	{
		base.OnEnter();
		mEncountered = false;
		mTim = EnemyManager.Instance.GetEnemy(Enemy.EENEMYID.TIMOTHY);
	}
	
	// Update is called once per frame
	public override void OnUpdate ()
	{
		// Re-applied every frame so the model stays still at the root's position while visible.
		mTim.Animator.SetFloat("Direction", 0);
		mTim.Animator.SetFloat("Speed", 0);
		mTim.mModelTransform.localPosition = Vector3.zero;
		mTim.mModelTransform.localRotation = Quaternion.identity;
		
		mEventTimer += Time.deltaTime;
		if (!mEncountered)
		{
			if (mEventTimer >= TIMEOUT_LENGTH)
			{
				EventManager.Instance.AbortEvent(this);
				return;
			}
			
			// eulerAngles.x wraps into 0 to 360, so this test passes for pitch between -10 and 20
			// degrees.
			if (GameManager.Instance.Player.transform.rotation.eulerAngles.x < 20
				|| GameManager.Instance.Player.transform.rotation.eulerAngles.x > 350)
				SpawnTim();
		}
		else if (mEventTimer > FLICKER_LENGTH)
		{
			mTim.Despawn();
			EventManager.Instance.FinishEvent(this);
		}
	}
	
	public override void OnLeave ()
	{
		mTim.GetComponentInChildren<CapsuleCollider>().enabled = true;
		mTim.SetCharacterState(CharacterStates.DESPAWN);
	}
}
