using UnityEngine;

/// <summary>
/// Shows Tim and Tom at whichever of two location pairs is nearer. They vanish shortly after the
/// player looks at Tim.
/// </summary>
public class Event_TimTomWaterTower : EventBase
{
	private const float TIMEOUT_TIMER = 10.0f;
	private const float DETECTION_DISTANCE = 18.0f;
	private const float DETECTION_DOT = -0.9f;
	private const float TOM_DISAPPEARTIME = 1.0f;
	private const float TIM_DISAPPEARTIME = 2.0f;

	private Enemy mTim;
	private Enemy mTom;
	
	public Transform mTimLocation1;
    public Transform mTomLocation1;
    public Transform mTimLocation2;
    public Transform mTomLocation2;

	private bool mSpotted;

	public override void OnEnter()
    {
		base.OnEnter();

		// if player is seeing the first location already
		if (Utils.PlayerDotProductTo(mTimLocation1.position) < DETECTION_DOT && 
			Utils.PlayerDistToObject(mTimLocation1.position) < DETECTION_DISTANCE)
		{
			EventManager.Instance.AbortEvent(this);
			return;
		}

		// get closest position, and assume the other one is for Tom
		Vector3 timPos;
		Vector3 tomPos;
		// The pair is chosen by Tim's location distance alone. Tom takes the partner location
		// whatever its own distance.
		if (Utils.PlayerDistToObject(mTimLocation1.position) < Utils.PlayerDistToObject(mTimLocation2.position))
        {
			timPos = mTimLocation1.position;
			tomPos = mTomLocation1.position;
        }
		else
        {
			timPos= mTimLocation2.position;
			tomPos= mTomLocation2.position;
		}

		mTim = EnemyManager.Instance.GetEnemy(Enemy.EENEMYID.TIMOTHY);
		mTom = EnemyManager.Instance.GetEnemy(Enemy.EENEMYID.THOMAS);
		mTim.Spawn();
		mTom.Spawn();

		mTim.SetCharacterState(CharacterStates.TIM_TOM_FACING);
		mTom.SetCharacterState(CharacterStates.TIM_TOM_FACING);

		bool success = false;
		// Tom is warped only if Tim's warp succeeded. A failure of either despawns both.
		success = mTim.GetComponent<NavMeshAgent>().Warp(timPos);
		if (success)
        {
			success = mTom.GetComponent<NavMeshAgent>().Warp(tomPos);
		}

		// if it's invalid, don't show them
		if (!success)
        {
			mTim.SetCharacterState(CharacterStates.DESPAWN);
			mTom.SetCharacterState(CharacterStates.DESPAWN);
			EventManager.Instance.AbortEvent(this);
			return;
		}

		mTom.HasBeenSpotted = true;
		mTom.Speech.PlaySpeech(EnemySpeech.SpeechLibrary.TAUNT, true);
		mSpotted = false;
    }

    public override void OnUpdate()
    {
		mEventTimer += Time.deltaTime;

		// once spotted, make them disappear one after the other
		if (mSpotted && mEventTimer > TOM_DISAPPEARTIME && mTom.CurrentState == CharacterStates.TIM_TOM_FACING)
        {
			mTom.SetCharacterState(CharacterStates.DISAPPEAR);
		}
		if (mSpotted && mEventTimer > TIM_DISAPPEARTIME && mTim.CurrentState == CharacterStates.TIM_TOM_FACING)
        {
			mTim.SetCharacterState(CharacterStates.DISAPPEAR);
			EventManager.Instance.FinishEvent(this);
		}

		// timeout after certain period
		if (!mSpotted && mEventTimer > TIMEOUT_TIMER)
        {
			mTim.SetCharacterState(CharacterStates.DISAPPEAR);
			mTom.SetCharacterState(CharacterStates.DISAPPEAR);
			EventManager.Instance.AbortEvent(this);
		}

		// check for the player to be looking at one of them
		if (!mSpotted && Utils.PlayerDotProductTo(mTim) < DETECTION_DOT &&
			Utils.PlayerDistToObject(mTim) < DETECTION_DISTANCE)
        {
			mSpotted= true;
			// Reset so the disappear delays count from the moment of spotting.
			mEventTimer = 0.0f;

			// play taunt
			mTom.Speech.PlaySpeech(EnemySpeech.SpeechLibrary.TAUNT, true);
        }

		// end event once tim and tom are no longer visible
		if (mSpotted && mTim.CurrentState == CharacterStates.IDLE &&
			mTom.CurrentState == CharacterStates.IDLE)
        {
			EventManager.Instance.FinishEvent(this);
		}
	}
}
