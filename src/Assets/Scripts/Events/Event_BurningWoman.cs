/*
 * Stages a last-level scare. Once the player turns their back on a fixed spot, a burning woman
 * appears there sobbing, slows the player and blurs the view, then after three seconds screams and
 * rushes at the player. Other levels, or Benny or Caleb nearby, abort it in OnEnter, and waiting
 * more than ten seconds for the spawn aborts it too.
 */
using System.Collections;		 
using System.Collections.Generic;
using UnityEngine;

public class Event_BurningWoman : EventBase
{
    private const float IDLE_TIMER = 3.0f;
    private const float RUN_TOWARDS_TIMER = 0.5f;
    private const float EVENT_DURATION = 6.5f;
    private const float TIMEOUT_TIMER = 10f;
    private const float FIRE_DELAY = 0.5f;
    private const float CHECK_SPAWN_TIME = 0.1f;

    public float mCameraShake = 0.025f;
    public LayerMask mCollisionLayer;
    public Transform mTargetPosition;
	public GameObject mBurningWoman;
	public AudioSource mSobbingAudio;
    public Color mTintColor;

	private Player mPlayer;
	private bool mEncountered = false;
	private bool mIsRunning = false;

    private ParticleSystem[] mParticleBits;

	private Color mBloodColor;

    private float mStateTimer;

    private void SpawnLady()
    {
        mEncountered = true;
        mBurningWoman.SetActive( true );
        mBurningWoman.GetComponent<Animator>().SetTrigger("Idle");
        mBurningWoman.transform.position = mTargetPosition.position;
        SoundManager.Instance.PlaySFXAudioSource( mSobbingAudio );
        mBurningWoman.transform.LookAt(mPlayer.transform);
        SetFire(true);

        ScreenEffects.Instance.SetDoubleVision(true, 0.2f);
    }

    /// <summary>
    /// Passes 0.05 and 0.1 to the player controller's rotation and move modifiers; the run phase
    /// passes 1 to both once it ends.
    /// </summary>
    private void SetFire( bool onoff )
    {
		GameManager.Instance.mPlayerController.ModifyRotation(0.05f, 0.05f);
		GameManager.Instance.mPlayerController.ModifyMove(0.1f, 0.1f);
    }

	public override void OnEnter()
	{
		mSobbingAudio.volume = SoundManager.Instance.SoundVolumeScale;

        base.OnEnter();
		mEncountered = false;
		mIsRunning = false;

		mPlayer = GameManager.Instance.Player;

		if (!GameManager.Instance.IsLastLevel)
		{
            // Adding 1000 to the encounter count keeps this event out of SelectEvent's
            // fewest-encounters shortlist.
            EncounterCounter += 1000;
            EventManager.Instance.AbortEvent(this);
            return;
		}

		if (Utils.PlayerDistToObject(EnemyManager.Instance.GetEnemy(Enemy.EENEMYID.BENNY)) < 60f || Utils.PlayerDistToObject(EnemyManager.Instance.GetEnemy(Enemy.EENEMYID.CALEB)) < 30f)
		{
			EventManager.Instance.AbortEvent(this);
			return;
		}
        mStateTimer = 0f;
    }

    /// <summary>
    /// Spawns only when Utils.PlayerDotProductTo gives below -0.8, the spot is more than 10 units
    /// away, and the player stands on the side the spot's forward axis faces.
    /// </summary>
    private void CheckSpawn()
    {
        // dot with back of player
        if (Utils.PlayerDotProductTo(mTargetPosition.position) < -0.8f
            && Utils.PlayerDistToObject(mTargetPosition.position) > 10f
            && Vector3.Dot(mTargetPosition.forward, mPlayer.transform.position - mTargetPosition.position) > 0f)
        {
            SpawnLady();
        }
    }

	public override void OnUpdate()
	{
		mEventTimer += Time.deltaTime;
        mStateTimer += Time.deltaTime;

		if (!mEncountered)
		{
			if (mEventTimer > TIMEOUT_TIMER)
			{
                EventManager.Instance.AbortEvent(this);
				return;
			}

            if (mStateTimer > CHECK_SPAWN_TIME)
            {
                CheckSpawn();

                // Checks run at most every 0.1 seconds; resetting here also starts the idle
                // phase's three-second count when the spawn succeeds.
                mStateTimer = 0f;
            }
		}
		else if (!mIsRunning)
		{
            mPlayer.StartCameraShake( mCameraShake );

			if (mStateTimer > IDLE_TIMER)
			{
                mStateTimer = 0f;
				mIsRunning = true;
				mSobbingAudio.Stop();
				mBurningWoman.GetComponent<Animator>().SetTrigger("Run");
				SoundManager.Instance.PlayClip(SoundBank.Instance.mWomanScream, 0.7f, false);
			}
		}
		else
		{
			// Vector3.Lerp clamps its factor, so the woman covers the path from the spot to the
			// player in 0.5 seconds and then holds there.
			mBurningWoman.transform.position = Vector3.Lerp(mTargetPosition.position, ForestManager.Instance.FixTerrainPosition(mPlayer.transform.position, 30f), mStateTimer / RUN_TOWARDS_TIMER);

            if (mStateTimer > RUN_TOWARDS_TIMER)
            {
				EventManager.Instance.FinishEvent(this);
			    // The extra 1000 comes on top of FinishEvent's own increment.
			    EncounterCounter += 1000;
                SetFire( false );
                mBurningWoman.SetActive( false );

                GameManager.Instance.mPlayerController.ModifyRotation(1f, 1f);
                GameManager.Instance.mPlayerController.ModifyMove(1f, 1f);
                mPlayer.StartCameraShake(0f);
            }
		}
	}

	private IEnumerator ResetBloodColor(Color mBloodColor)
	{
		yield return new WaitForSeconds(2f);

		ScreenEffects.Instance.m_BloodColor = mBloodColor;
	}
}
