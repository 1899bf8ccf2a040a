/// <summary>
/// Spawns the enemy in the creep state with a fade-in and marks the encounter once that state is
/// reported. The event aborts if the enemy reaches DISAPPEAR and finishes when it returns to IDLE
/// after the encounter. OnLeave turns its light off and stops the chase music.
/// </summary>
public class Event_ThomasCreep : EventBase
{
    private Enemy mThomas;
    private bool mEncountered;

    public override void OnEnter()
    {
        base.OnEnter();

        mThomas = EnemyManager.Instance.GetEnemy(Enemy.EENEMYID.THOMAS);
        mThomas.Spawn();

        mThomas.SetCharacterState(CharacterStates.THOMAS_CREEP, false);
        mThomas.StartFadeIn();

        mEncountered = false;
    }

    public override void OnUpdate()
    {
        if (mThomas.CurrentState == CharacterStates.THOMAS_CREEP)
        {
            mEncountered = true;
        }

        if (mThomas.CurrentState == CharacterStates.DISAPPEAR)
        {
            EventManager.Instance.AbortEvent(this);
        }

        if (mEncountered && mThomas.CurrentState == CharacterStates.IDLE)
        {
            EventManager.Instance.FinishEvent(this);
        }
    }

    public override void OnLeave()
    {
        mThomas.SetLight(false);
        SoundManager.Instance.SetChaseMusic(mThomas.EnemyID, false, 0.1f);
    }
}
