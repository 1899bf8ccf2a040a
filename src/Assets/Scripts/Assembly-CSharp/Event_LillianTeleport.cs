using UnityEngine;
using System.Collections;

/// <summary>
/// After a creep sound and 1.5 s of distortion, moves the player to a random point in a 150 m
/// square around the world origin, at least 30 m from every enemy and from the start position.
/// </summary>
public class Event_LillianTeleport : EventBase
{
	const float STARTING_DISTANCE = 100.0f;
	const float DISTANCE_REDUCTION = 1.0f;
	const float WAIT_TIME_END = 1.5f;
	/// <summary>
	/// EndTeleport starts at the move and waits this long, so the event finishes at least 4.5 s
	/// after entry.
	/// </summary>
	const float TOTAL_TIME = WAIT_TIME_END + 1.5f;

	bool mWaitFinished;
	float mWaitTimer;

    UnityEngine.Vector3 mStartPosition;
	//------------------------------------------

	IEnumerator EndTeleport()
	{
		yield return new WaitForSeconds(TOTAL_TIME);
		EventManager.Instance.FinishEvent(this);
	}

	public override void OnEnter()
	{
		base.OnEnter ();

		//abort the event if in the prequel level and Lillian is not present
		if(GameManager.Instance.IsPrequellevel && !EnemyManager.Instance.GetEnemy(Enemy.EENEMYID.LILLIAN).IsPresent)
		{
			EventManager.Instance.AbortEvent(this);
			return;
		}

		SoundManager.Instance.PlayClip(SoundBank.Instance.mLillianCreep, 0.5f);
		ScreenEffects.Instance.ActivateWaveDistort(TOTAL_TIME);

		mWaitTimer = 0.0f;
		mWaitFinished = false;
        // The 30 m test compares against this entry position, not where the player is later.
        mStartPosition = GameManager.Instance.Player.transform.position;
	}
	
	//-----------------------------------------

	public override void OnUpdate()
	{
		mWaitTimer += Time.deltaTime;
		if(mWaitTimer >= WAIT_TIME_END && !mWaitFinished)
		{
			// A rejected candidate returns early, and a new one is drawn on the next frame.
			Vector3 NewPos = new Vector3(Random.Range(-75.0f, 75.0f), 0, Random.Range(-75.0f, 75.0f));

            //make sure we are at least 30 meters away from all enemies and the player
            bool NearEnemy = false;
            for(int enemyCounter = 0; enemyCounter < EnemyManager.Instance.mEnemyGOs.Length; ++enemyCounter)
            {
                if(UnityEngine.Vector3.Distance(EnemyManager.Instance.mEnemyGOs[enemyCounter].transform.position, NewPos) < 30.0f)
                {
                    NearEnemy = true;
                }
            }

            //check player
            if(UnityEngine.Vector3.Distance(NewPos, mStartPosition) < 30.0f)
            {
                NearEnemy = true;
            }

            //if near an enemy, early out and try again
            if(NearEnemy)
            {
                return;
            }

            //continue if not near an enemy
			mWaitFinished = true;
			EnemyManager.Instance.GetEnemy(Enemy.EENEMYID.LILLIAN).SetCharacterState(CharacterStates.DESPAWN);

			//position player back on terrain before setting it
			NewPos = ForestManager.Instance.FixTerrainPosition(NewPos + new Vector3(0.0f, 20.0f, 0.0f), 30.0f);
			GameManager.Instance.Player.transform.parent.position = NewPos + Vector3.up;
            

			if(Utils.RandBool)
			{
                SoundManager.Instance.PlayRandomClip(SoundBank.Instance.mLilianPlaying, 0.5f);
			}
			else
			{
                SoundManager.Instance.PlayRandomClip(SoundBank.Instance.mLilianFarDistance, 0.5f);
			}

			// mWaitFinished, set above, keeps the move and this coroutine to a single run.
			StartCoroutine(EndTeleport());
		}
	}
}
