/*
 * Has Lillian blow out the player's candle. One second after entry, StartBlowOut shrinks the
 * candle flame and plays a blow sound. One second after that, her playing clip sounds and the
 * event finishes. On the last level, OnEnter finishes at once and increases EncounterCounter.
 */
using UnityEngine;

public class Event_LillianBlowOutCandle : EventBase
{

    const float WAIT_TIME = 1.0f;
    const float LAUGH_WAIT_TIME = 1.0f;


    bool mEncountered = false;

    void StartBlowOut()
    {
        Player player = GameManager.Instance.Player;
        // All conditions must hold: a lit candle with a lifetime above 25 and more than one match.
        // For example, a lifetime of 30 with 2 matches blows it out, but the same candle with 1
        // match aborts.
        if (player.EquippedCandle != null && player.EquippedCandle.IsLit && (player.EquippedCandle.LifeTime > 25) && (player.MatchCount > 1))
        {
            player.EquippedCandle.SetCandleState(Candle.CandleState.FLAME_SHRINK);
            SoundManager.Instance.PlayRandomClip(SoundBank.Instance.mBlowOut, 0.5f);
        }
        else
        {
            // The abort still increases EncounterCounter.
            EncounterCounter++;
            EventManager.Instance.AbortEvent(this);
            return;
        }
    }

    public override void OnEnter()
    {
        base.OnEnter();
        
        if (GameManager.Instance.IsLastLevel)
        {
            EncounterCounter++;
            EventManager.Instance.FinishEvent(null);
        }

        mEncountered = false;
    }

    public override void OnUpdate()
    {
        mEventTimer += Time.deltaTime;

        if (!mEncountered)
        {
            if (mEventTimer > WAIT_TIME)
            {
                mEncountered = true;
                // Resetting the timer makes LAUGH_WAIT_TIME count from the blow-out, not from
                // entry.
                mEventTimer = 0;
                StartBlowOut();
            }
        }
        else
        {
            if (mEventTimer > LAUGH_WAIT_TIME)
            {
                SoundManager.Instance.PlayRandomClip(SoundBank.Instance.mLilianPlaying, 0.5f);
                EventManager.Instance.FinishEvent(this);
            }
        }
    }
}
