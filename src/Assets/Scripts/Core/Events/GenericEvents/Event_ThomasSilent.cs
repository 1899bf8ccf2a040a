/*
 * Places Thomas in a silent state 25 units from the player. While the two face each other at close
 * range, aggro time builds up, and at 2 s Thomas taunts, turns his head to the player and dashes a
 * second later through Attack. The event ends once he is over 30 units away: it finishes if the
 * player came within 15 units and aborts otherwise.
 */
using UnityEngine;
using System.Collections;

public class Event_ThomasSilent : EventBase {
	
	public Vector3 mHeadLookRotation = new Vector3(120,220,90);
	private const float EVENT_RADIUS = 30;
	private const float TIMEOUT_TIMER = 15;
	private const float AGGRO_PEAK_AMOUNT = 2f;
	
	public float mDetectionDistance = 10.0f;
	public float mPlayerDetectionRnage = -0.8f;
	public float mEnemyDetectionRange;
	
	private Enemy mThomas;
	private Player mPlayer;
	
	private float mAggroAmount;
	private bool mAggro;
	
	public IEnumerator Attack()
	{
		yield return new WaitForSeconds(1.0f);
		mThomas.SetCharacterState(CharacterStates.DASH);
	}
	
	public override void OnEnter ()
	{
		base.OnEnter();
		mPlayer = GameManager.Instance.Player;
		mThomas = EnemyManager.Instance.GetEnemy(Enemy.EENEMYID.THOMAS);
		
		Vector3 thomasLoc = new Vector3();
		if (!FindLocation(out thomasLoc, mPlayer.transform.parent, mThomas, 25, 25, 0, 0))
		{
			EventManager.Instance.AbortEvent(this);
			return;
		}
		mThomas.NavAgent.Warp(thomasLoc);
		mThomas.SetCharacterState(CharacterStates.THOMAS_SILENT);
	}
	
	public override void OnUpdate ()
	{
		mEventTimer += Time.deltaTime;
		
		float thomasDist = Utils.PlayerDistToObject(mThomas);
		
		if (!mAggro)
		{
			if (thomasDist < 15f)
				mEventEncountered = true;
		
			float plyrDotProd = Utils.PlayerDotProductTo(mThomas);
			// The vector points from the player to Thomas, so a negative value means Thomas's
			// forward points back toward the player.
			float thomasDotProd = Vector3.Dot(mThomas.transform.forward, (mThomas.transform.position - mPlayer.transform.position).normalized);
			// mAggroAmount is never reduced, so separate short moments of mutual facing add up
			// toward the 2 s peak.
			if (thomasDist < 10f && plyrDotProd < -0.8f && thomasDotProd < -0.2f)
				mAggroAmount += Time.deltaTime;
			
			if (mAggroAmount >= AGGRO_PEAK_AMOUNT)
			{
				for (int i = 0; i < 3; i++)
					SoundManager.Instance.PlayRandomClipAtLocation(SoundBank.Instance.mThomasCrackyBones, mThomas.transform.position, 0.5f);
				mThomas.Speech.PlaySpeech(EnemySpeech.SpeechLibrary.TAUNT, true);
				mThomas.HasBeenSpotted = false;
				Vector3 headDir = (mPlayer.transform.position - mThomas.mHeadTransform.position).normalized;
				mThomas.mHeadTransform.localRotation = Quaternion.LookRotation(headDir) * Quaternion.Euler(mHeadLookRotation);
			
				StartCoroutine(Attack());
			
				// Setting this after starting the coroutine means the taunt and Attack each run
				// only once.
				mAggro = true;	
			}
		}
		
		if (thomasDist > EVENT_RADIUS)
		{
			if (mEventEncountered)
				EventManager.Instance.FinishEvent(this);
			else
				EventManager.Instance.AbortEvent(this);
		}
	}
	
	public override void OnLeave ()
	{
		mThomas.SetCharacterState(CharacterStates.DESPAWN);
	}
}
