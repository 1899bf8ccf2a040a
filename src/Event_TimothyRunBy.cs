/*
 * Has one enemy run past the player, and aborts first if the player is in any of seven named
 * areas. After spawning in RUNBY state with a rustle, the event finishes once Tim leaves that
 * state. If he never shows the state, it aborts after 3 s.
 */
using UnityEngine;

public class Event_TimothyRunBy : EventBase
{
	private const float TIME_OUT_DURATION = 3.0f;

	private Enemy mTim;
	private bool mEncountered;

	public override void OnEnter()
	{
		base.OnEnter();

		mEncountered = false;
		mTim = EnemyManager.Instance.GetEnemy(Enemy.EENEMYID.TIMOTHY);

		// The spawn is fetched before this check, but nothing is spawned if the check aborts.
		if (EventManager.Instance.IsLocationOccupied(EventLocationType.OUTSIDESHACK) ||
			EventManager.Instance.IsLocationOccupied(EventLocationType.AROUNDBRIDGE) ||
			EventManager.Instance.IsLocationOccupied(EventLocationType.ONBRIDGE) ||
			EventManager.Instance.IsLocationOccupied(EventLocationType.UNDERBRIDGE) ||
			EventManager.Instance.IsLocationOccupied(EventLocationType.INSIDESHACK) ||
			EventManager.Instance.IsLocationOccupied(EventLocationType.INSIDEBUS) ||
			EventManager.Instance.IsLocationOccupied(EventLocationType.BUS))
        {
			EventManager.Instance.AbortEvent(this);
			return;
		}

		mTim.Spawn();
		mTim.SetCharacterState(CharacterStates.RUNBY);

		SoundManager.Instance.PlayRandomClip(SoundBank.Instance.mBushRustles, 0.2f);
	}

	public override void OnUpdate()
	{
		mEventTimer += Time.deltaTime;

		// Records that the run-by actually played. This separates finishing it from the state
		// never being entered.
		if (mTim.CurrentState == CharacterStates.RUNBY && !mEncountered)
        {
			mEncountered = true;
        }

		// Both outcomes wait for Tim to leave RUNBY. Without a recorded run-by, the 3 s timeout
		// applies.
		if (mTim.CurrentState != CharacterStates.RUNBY)
        {
			if (mEncountered)
            {
				EventManager.Instance.FinishEvent(this);
            }
			// after a few, there is a timeout
			else if (mEventTimer > TIME_OUT_DURATION)
            {
				EventManager.Instance.AbortEvent(this);
            }
        }
	}

	public override void OnLeave()
	{
		mTim.SetCharacterState(CharacterStates.DESPAWN);
	}
}
