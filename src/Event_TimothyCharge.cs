/*
 * Makes an enemy close in by teleporting. mOrientation follows the player's position but keeps the
 * facing it had on entry. Each cycle hides Tim for 0.5 s and then uses FindLocation relative to
 * mOrientation to place him at mDistance. He then flickers at random for 0.5 s. Each placement
 * brings him 2 units closer. The player ends the event by looking away once Tim has appeared.
 * Facing him while he is visible within 5 units starts his dash instead.
 */
using UnityEngine;

public class Event_TimothyCharge : EventBase
{
	private const float MAX_STARTING_DISTANCE = 25.0f;
	private const float DISTANCE_REDUCTION = 2.0f;
	private const float ATTACK_RANGE = 5.0f;
	private const float INVISIBLE_TIME = 0.5f;
	private const float VISIBLE_TIME = 0.5f;
	private const float DESPAWN_TIMER = 3.0f;

	public GameObject mOrientation;

	private Enemy mTim;
	private float mDistance;
	private bool mIsVisible;
	private bool mEncountered;
	private bool mIsTeleporting;

	public override void OnEnter()
	{
		base.OnEnter();

		mDistance = MAX_STARTING_DISTANCE;

		mTim = EnemyManager.Instance.GetEnemy(Enemy.EENEMYID.TIMOTHY);
		mTim.Spawn();
		mTim.SetCharacterState(CharacterStates.TIM_TOM_FACING);

		// The rotation is captured only here. OnUpdate updates just the position, so later
		// placements are measured against the player's facing at entry.
		mOrientation.transform.position = GameManager.Instance.Player.transform.position;
		mOrientation.transform.rotation = GameManager.Instance.Player.transform.rotation;

		mIsVisible = false;
		mEncountered = false;
		mIsTeleporting = true;
	}

	public override void OnUpdate()
	{
		mEventTimer += Time.deltaTime;

		mOrientation.transform.position = GameManager.Instance.Player.transform.position;

		// Checked every frame, so walking into any of these areas during the charge aborts it.
		if (EventManager.Instance.IsLocationOccupied(EventLocationType.INSIDESHACK) ||
			EventManager.Instance.IsLocationOccupied(EventLocationType.ONBRIDGE) ||
			EventManager.Instance.IsLocationOccupied(EventLocationType.BUS))
        {
			EventManager.Instance.AbortEvent(this);
        }

		// face player
		mTim.Animator.SetFloat("Direction", 0.0f);
		mTim.Animator.SetFloat("Speed", 0.0f);

		if (mIsTeleporting)
		{
			// flick visibility on and off
			if (mIsVisible)
			{
				mTim.SetVisible(Utils.RandBool);

				// Each frame of this phase shows or hides Tim at random, which gives the flicker.
				// Once the phase ends, he is hidden and unlit.
				if (mEventTimer >= INVISIBLE_TIME)
				{
					mTim.SetVisible(false);
					mEventTimer = 0.0f;
					mIsVisible = false;
					mTim.SetLight(false);
				}
			}
			else
			{
				// While hidden, the placement is retried every frame until FindLocation succeeds.
				// The timer is reset only on success.
				if (mEventTimer >= VISIBLE_TIME)
				{
					Vector3 pos = Vector3.zero;
					// The angle spread is based on how far away Tim currently is. At 20 units, the
					// range passed is -10 to 10.
					float rotAmount = Utils.PlayerDistToObject(mTim);
					
					if (FindLocation(out pos, mOrientation.transform, mTim,
						mDistance, mDistance, -rotAmount / 2.0f, rotAmount / 2.0f))
					{
						mTim.mModelTransform.localPosition = Vector3.zero;
						mEncountered = true;
						mIsVisible = true;
						mTim.SetVisible(true);
						mTim.SetLight(true);
						mEventTimer = 0.0f;
						// Distances go 25, 23, 21 and so on, so the tenth placement is at 7 units.
						mDistance -= DISTANCE_REDUCTION;
						mTim.Speech.PlaySpeech(EnemySpeech.SpeechLibrary.TAUNT, false);
					}
				}
			}

			// did the player see him?
			if (mEncountered)
			{
				if (mIsVisible && Utils.PlayerDistToObject(mTim) < ATTACK_RANGE &&
					Utils.PlayerDotProductTo(mTim) < -0.8f)
				{
					mIsTeleporting = false;
					mTim.SetVisible(true);
					mTim.SetCharacterState(CharacterStates.DASH);
				}
				else if (Utils.PlayerDotProductTo(mTim) > -0.3f)
                {
					// This look-away check also runs during the hidden phase, so it can end the
					// event between appearances.
					EventManager.Instance.FinishEvent(this);
                }
			}
			else if (!mEncountered && mEventTimer > DESPAWN_TIMER)
			{
				// Because the timer is only reset when Tim is placed, this measures 3 s from entry
				// with no successful placement.
				EventManager.Instance.AbortEvent(this);
			}
		}
	}

	public override void OnLeave()
	{
		mTim.Despawn();
	}
}
