/*
 * Plays the final cutscene as a state machine that locks player control. SetState runs each
 * state's one-time entry actions and then records the state, and OnUpdate checks when to leave
 * each state. PREPARE_CANDLE moves on at the first update. LIGHT_EXTINQUISH waits for the match
 * input or 10 seconds, and WAIT lasts 3 seconds before starting the enemies and the music.
 * LIGHT_MATCH waits until the candle is lit, FACE_OFF lasts 10 seconds, and FADE_OUT waits for the
 * fade to end. ENDGAME awards the achievement and shows the outro. mEventTimer is reset on entry
 * to each timed state, so every wait counts from its own start.
 */
using UnityEngine;

public class Event_EpilogueCutscene : EventBase
{
	// States
	public enum EVENT_STATE
	{
		PREPARE_CANDLE,
		LIGHT_EXTINQUISH,
		WAIT,
        LIGHT_MATCH,
        FACE_OFF,
        FADE_OUT,
        ENDGAME
	}

    public Transform mEnemyPositions;
    public Transform mPlayerPosition;

    private Player mPlayer;
    private Candle mCandle;

    public Light mCutsceneLight;
    public Event_EpilogueCutscene.EVENT_STATE mCurrentState;

    private const float WAIT_TIME = 3.0f;
    private const float FACEOFF_TIME = 10.0f;
    private const float CALEB_ACTION_TIME = 1.3f;
    private const float THOMAS_ACTION_TIME = 3.1f;
    private const float TIMOTHY_ACTION_TIME = 2.6f;

	/// <summary>
	/// PREPARE_CANDLE and ENDGAME's follow-up have no entry work beyond what is listed. Setting
	/// PREPARE_CANDLE only records the state.
	/// </summary>
	private void SetState(Event_EpilogueCutscene.EVENT_STATE state)
	{
		switch (state)
		{
            case Event_EpilogueCutscene.EVENT_STATE.LIGHT_EXTINQUISH:

                // Freezes forest time and silences ambience and chase music so only the cutscene
                // audio plays.
                ForestManager.Instance.SetFreezeForestTime(true);
                ForestManager.Instance.StopAmbience();
                SoundManager.Instance.StopAllChaseMusic();

                if (mPlayer.EquippedCandle != null)
                {
                    SoundManager.Instance.PlayRandomClip(SoundBank.Instance.mBlowOut, 0.8f);
                }

				SoundManager.Instance.PlayRandomClip(SoundBank.Instance.mLilianPlaying, 0.5f);
                
                // A negative start and a near end distance of 3 make the fog very tight while the
                // flame shrinks. LIGHT_MATCH later widens it to 0 to 15.
                RenderSettings.fogStartDistance = -20.0f;
                RenderSettings.fogEndDistance = 3.0f;
                mCandle.SetCandleState(Candle.CandleState.FLAME_SHRINK);

				// Moves the player's parent onto the marker and zeroes the player's local
				// rotation, so the view faces exactly along the marker.
				mPlayer.transform.parent.position = mPlayerPosition.position;
                mPlayer.transform.parent.rotation = mPlayerPosition.rotation;
                mPlayer.transform.localRotation = UnityEngine.Quaternion.identity;

                // Reads indexes 0 to 4 of GetEnemies, so that list must hold at least five
                // enemies.
                for(int i = 0; i < 5; i++)
                {
                    Enemy e = EnemyManager.Instance.GetEnemies()[i];
                    e.Spawn();
                    // Every enemy is warped to the same marker position, with both the root and
                    // the model rotation matched to it.
                    e.NavAgent.Warp(mEnemyPositions.position);
                    e.transform.rotation = mEnemyPositions.rotation;
                    e.mModelTransform.rotation = mEnemyPositions.rotation;
                    e.SetLight(false);

                    if(e.EnemyID == Enemy.EENEMYID.CALEB)
                    {
						// HACK! caleb uses an ambient noise instead of speech clips
						e.GetComponent<AudioSource>().Stop();
                    }
                    // The "Epilogue" trigger here sets the opening pose. The "EpilogueStart"
                    // trigger later in WAIT starts the enemies moving.
                    e.SetCharacterState(CharacterStates.IDLE);
                    e.Animator.SetTrigger("Epilogue");
                }


                mEventTimer = 0.0f;

                break;

            case Event_EpilogueCutscene.EVENT_STATE.WAIT:
                
				mEventTimer = 0.0f;
                mPlayer.mArmAnimator.SetTrigger("StartCandleMatch");
                SoundManager.Instance.PlayRandomClip(SoundBank.Instance.mMatchStrike, 0.6f);
                break;

            case Event_EpilogueCutscene.EVENT_STATE.LIGHT_MATCH:

                mPlayer.SetAlternateArmMaterial();

                RenderSettings.fogStartDistance = 0.0f;
                RenderSettings.fogEndDistance = 15.0f;

                break;

            case Event_EpilogueCutscene.EVENT_STATE.FACE_OFF:

                mCutsceneLight.enabled = true;

				PlayerController pc = mPlayer.GetComponent<PlayerController>();

				// Aims one unit along the parent's forward and half a unit to its right from the
				// player, then snaps that point to the terrain.
				pc.TargetCandlePosition = mPlayer.transform.position + mPlayer.transform.parent.forward + mPlayer.transform.parent.right * 0.5f;
                pc.TargetCandlePosition = ForestManager.Instance.FixTerrainPosition(pc.TargetCandlePosition, 3.0f);
                mPlayer.mArmAnimator.SetTrigger("StartPlaceCandleDown");
                mPlayer.mArmAnimator.SetTrigger("HandsReveal");
                mEventTimer = 0.0f;
				break;

            case Event_EpilogueCutscene.EVENT_STATE.FADE_OUT:
                SceneManager.Instance.SetFadeToBlack(true, 3.0f);
                break;

            case Event_EpilogueCutscene.EVENT_STATE.ENDGAME:
                Achievements.SetAchievement(ACHIEVEMENTS.SURVIVE_EPILOGUE);
                GameManager.Instance.ShowTypewriterOutro();
                break;
		}

		mCurrentState = state;
	}

    public override void OnEnter()
    {
        base.OnEnter();

        mPlayer = GameManager.Instance.Player;
        mCandle = mPlayer.EquippedCandle;

        if(mCandle == null)
        {
            // Used when no candle is equipped. It instantiates the prefab at the player, gives it
            // a 20-second lifetime, picks it up, and then rereads EquippedCandle so mCandle refers
            // to the held candle.
            GameObject f = Instantiate(Resources.Load("Prefabs/DarkCandle"), mPlayer.transform.position, mPlayer.transform.rotation) as GameObject;
            Candle newCandle = f.GetComponent<Candle>();
            newCandle.LifeTime = 20.0f;
            mPlayer.TryPickUpCandle(newCandle);
            mCandle = mPlayer.EquippedCandle;
            mCandle.SetCandleState(Candle.CandleState.ACTIVE);
            mCandle.UpdateCandleHeight();
        }
 
        mPlayer.SetPlayerState(Player.PlayerState.INACTIVE);
		mPlayer.GetComponent<PlayerController>().SetControllerState(PlayerController.EControlState.INACTIVE);

        // start whole process
        SetState(EVENT_STATE.PREPARE_CANDLE);
    }

    public override void OnUpdate()
    {
        mEventTimer += Time.deltaTime;

        switch(mCurrentState)
        {
            case Event_EpilogueCutscene.EVENT_STATE.PREPARE_CANDLE:
                
                // Because this runs on the first update, the extinguish setup happens after
                // OnEnter has already disabled player control.
                SetState(EVENT_STATE.LIGHT_EXTINQUISH);
                GameManager.Instance.mTutorialText.ShowTutorial(TutorialText.TutorialType.MATCH, true);
                break;

            case Event_EpilogueCutscene.EVENT_STATE.LIGHT_EXTINQUISH:

                // Both the input and the 10-second timeout lead to WAIT, so the cutscene moves on
                // even if the player does nothing.
                if (KeyCodeInputManager.Instance.GetControlDown(KeyCodeInputManager.GAME_CONTROLS.GC_LIGHT_MATCH_OR_CANDLE))
                {
                    SetState(EVENT_STATE.WAIT);
                }
                else if (mEventTimer > FACEOFF_TIME)
                {
                    SetState(EVENT_STATE.WAIT);
                }    
                break;

            case Event_EpilogueCutscene.EVENT_STATE.WAIT:

                if (mEventTimer > WAIT_TIME)
                {
					// enemies
					for(int i = 0; i < 5; i++)
					{
                        Enemy e = EnemyManager.Instance.GetEnemies()[i];
                        e.Animator.SetTrigger("EpilogueStart");
                    }
                    SoundManager.Instance.PlayMusicAudioSource(ForestManager.Instance.mEpilogueAudioSource);
                    SetState(EVENT_STATE.LIGHT_MATCH);
                }
                break;

            case Event_EpilogueCutscene.EVENT_STATE.LIGHT_MATCH:

                // There is no timeout here, so the cutscene waits as long as the candle stays
                // unlit.
                if (mCandle.IsLit)
                {
                    SetState(EVENT_STATE.FACE_OFF);
                }
                break;

            case Event_EpilogueCutscene.EVENT_STATE.FACE_OFF:

                if (mEventTimer > FACEOFF_TIME)
                {
                    SetState(EVENT_STATE.FADE_OUT);
                }
                break;

            case Event_EpilogueCutscene.EVENT_STATE.FADE_OUT:

                if (SceneManager.Instance.IsFinishedFading)
                {
                    SetState(EVENT_STATE.ENDGAME);
                }
                break;

            // Nothing further happens here; the event stays in ENDGAME.
            case Event_EpilogueCutscene.EVENT_STATE.ENDGAME:

                break;
        }
    }

    public override void OnLeave()
    {
        
	}
}
