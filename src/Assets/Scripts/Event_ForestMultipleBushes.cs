/*
 * Plays three bush rustles at random points 10 to 20 units around the player. The first gap is a
 * random 2 to 4 seconds and the second is 1 to 2 seconds. The event finishes after the third
 * rustle. One to two seconds later, if Timothy is present and a coin flip succeeds, it
 * force-starts the assigned run-by event and decrements that event's EncounterCounter.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Several bush rustles around the player, sometimes followed by a run-by
/// </summary>
public class Event_ForestMultipleBushes : EventBase
{
    public Event_TimothyRunBy mTimRunbyEvent = null;
    private System.Collections.IEnumerator TimedBushRustles()
    {
        float wait = Random.Range(2.0f, 4.0f);
        UnityEngine.Vector3 loc;
        FindLocation(out loc, GameManager.Instance.Player.transform, 10.0f, 20.0f, 0.0f, 359.0f);
        SoundManager.Instance.PlayRandomClipAtLocation(SoundBank.Instance.mBushRustles, loc, 0.5f, 30.0f);

        yield return new WaitForSeconds(wait);

        wait = Random.Range(1.0f, 2.0f);

        FindLocation(out loc, GameManager.Instance.Player.transform, 10.0f, 20.0f, 0.0f, 359.0f);
        SoundManager.Instance.PlayRandomClipAtLocation(SoundBank.Instance.mBushRustles, loc, 0.5f, 30.0f);

        yield return new WaitForSeconds(wait);

        FindLocation(out loc, GameManager.Instance.Player.transform, 10.0f, 20.0f, 0.0f, 359.0f);
        SoundManager.Instance.PlayRandomClipAtLocation(SoundBank.Instance.mBushRustles, loc, 0.5f, 30.0f);

		// Finishing here comes before the optional run-by, which is decided by the remaining steps
		// of this coroutine.
		EventManager.Instance.FinishEvent(null);

        wait = Random.Range(1.0f, 2.0f);
        yield return new WaitForSeconds(wait);

        if (EnemyManager.Instance.GetEnemy(Enemy.EENEMYID.TIMOTHY).IsPresent && Utils.RandBool)
        {
            EventManager.Instance.ForceStartEvent(mTimRunbyEvent);
            mTimRunbyEvent.EncounterCounter--;
        }
    }

    public override void OnEnter()
    {
        base.OnEnter();

        StartCoroutine(TimedBushRustles());        
    }
}
