/// <summary>
/// Stages a one-off burning-house scene near a fire. OnEnter aborts if the player is already within
/// 5 units of the target, if the save flag is set, or if the level is 1 or lower. OnUpdate then
/// waits up to 10 seconds for the player to come within range of the fire with a dot value to the
/// target below -0.7. When that happens it shows the props, plays the sounds, slows player control
/// and swaps the blood tint. For 6.5 seconds it ramps the effects and plays one scream, then
/// finishes and restores control and tint. The save flag set on encounter makes later entries
/// abort.
/// </summary>
public class Event_RuinsFlashback : EventBase
{
    public UnityEngine.Transform mTargetPosition;
    public UnityEngine.GameObject mBurningWoman;
    public UnityEngine.GameObject mFire;
    public UnityEngine.GameObject mHouse;
    public UnityEngine.AudioSource mSoundObject;
    public UnityEngine.AudioSource mFireSoundObject;
    public UnityEngine.Color mTintColor;
    public float mTargetProximityRange;
    public float mFireIntensityBuild;
    public float mCameraShake;

    private const float EVENT_DURATION = 6.5f;
    private const float TIMEOUT_TIMER = 10f;
    private const float FIRE_DELAY = 0.5f;
    private const float FIREPLACE_PROXIMITY = 5f;

    private bool mEncountered;
    private bool mScreamPlayed;
    private UnityEngine.ParticleSystem[] mParticleBits;
    private UnityEngine.Color mBloodColor;

    /// <summary>
    /// Inspector defaults: a 12-unit trigger radius, the blood overlay growth per second of frame
    /// time, and the shake strength reapplied every frame of the scene.
    /// </summary>
    public Event_RuinsFlashback()
    {
        mTargetProximityRange = 12f;
        mFireIntensityBuild = 1.025f;
        mCameraShake = 0.025f;
    }

    /// <summary>
    /// The half-second wait lets the fire show before the figure appears; the Burn trigger needs
    /// the object active first so its Animator can receive it.
    /// </summary>
    private System.Collections.IEnumerator SpawnLady()
    {
        yield return new UnityEngine.WaitForSeconds(0.5f);

        mBurningWoman.SetActive(true);
        mBurningWoman.GetComponent<UnityEngine.Animator>().SetTrigger("Burn");
    }

    /// <summary>
    /// Passing true starts every effect of the scene, while false only hides the fire and house and
    /// shows the trees again. Stopping the sounds and the figure is left to the end of OnUpdate.
    /// </summary>
    private void SetEventProps(bool onoff)
    {
        mFire.SetActive(onoff);
        mHouse.SetActive(onoff);

        if (onoff)
        {
            UnityEngine.AudioClip audioClip = Utils.GetRandomClip(SoundBank.Instance.mWomanSobbing);

            mSoundObject.clip = audioClip;
            mSoundObject.maxDistance = 100f;
            mSoundObject.volume = 0.25f;

            SoundManager.Instance.PlaySFXAudioSource(mSoundObject);

            mFireSoundObject.volume = 1f;

            SoundManager.Instance.PlaySFXAudioSource(mFireSoundObject);

            StartCoroutine(SpawnLady());

            // These cached systems are sped up every frame in the encountered branch of OnUpdate.
            // They are filled in the same step that sets mEncountered, so that branch never sees
            // the array unset.
            mParticleBits = mFire.GetComponentsInChildren<UnityEngine.ParticleSystem>();

            for (int i = 0; i < mParticleBits.Length; i++)
            {
                mParticleBits[i].playbackSpeed = 1f;
            }

            // Rotation scaled to 0.1 and movement to 0.05 while the scene runs; both are put back
            // to 1 when OnUpdate finishes the event.
            GameManager.Instance.mPlayerController.ModifyRotation(0.1f, 0.1f);
            GameManager.Instance.mPlayerController.ModifyMove(0.05f, 0.05f);

            // The previous tint is kept so ResetBloodColor can restore it after the scene.
            mBloodColor = ScreenEffects.Instance.m_BloodColor;
            ScreenEffects.Instance.m_BloodColor = mTintColor;
        }
        else
        {
            ForestManager.Instance.ShowTreesOnTerrain();
        }
    }

    public override void OnEnter()
    {
        base.OnEnter();
        mEncountered = false;

        // A player already standing this close to the target skips the scene.
        if (Utils.PlayerDistToObject(mTargetPosition.position) < FIREPLACE_PROXIMITY)
        {
            EventManager.Instance.AbortEvent(this);

            return;
        }

        if (SaveGameController.Instance.GetBool("EVENT_FLASHBACK", false) || GameManager.Instance.Level <= 1)
        {
            EventManager.Instance.AbortEvent(null);

            return;
        }
    }

    public override void OnUpdate()
    {
        // The same timer first measures the wait for an encounter and is then reset to zero to
        // time the scene itself.
        mEventTimer += UnityEngine.Time.deltaTime;

        if (!mEncountered)
        {
            if (mEventTimer > TIMEOUT_TIMER)
            {
                EventManager.Instance.AbortEvent(this);

                return;
            }

            if (Utils.PlayerDistToObject(mFire.transform.position) < mTargetProximityRange && Utils.PlayerDotProductTo(mTargetPosition.transform.position) < -0.7f)
            {
                mEncountered = true;
                mEventTimer = 0f;
                mScreamPlayed = false;

                SetEventProps(true);

                SaveGameController.Instance.SetBool("EVENT_FLASHBACK", true);
            }
        }
        else
        {
            // Example at 3.25 s: pct 0.5 gives a particle speed of 1.625 and a volume of 0.575
            // times the global scale; at 6.5 s these reach 2.25 and 0.9 times scale.
            float eventTimerPct = mEventTimer / EVENT_DURATION;

            for (int i = 0; i < mParticleBits.Length; i++)
            {
                mParticleBits[i].playbackSpeed = 1f + eventTimerPct * 1.25f;
            }

            mSoundObject.volume = (0.25f + 0.65f * eventTimerPct) * SoundManager.Instance.SoundVolumeScale;

            GameManager.Instance.Player.StartCameraShake(mCameraShake);

            // The overlay grows by mFireIntensityBuild per second of frame time, about 6.7 over
            // the 6.5-second scene.
            ScreenEffects.Instance.IncreaseBloodOverlay(mFireIntensityBuild * UnityEngine.Time.deltaTime);

            // The flag keeps the scream to a single play even though the timer stays above 5 on
            // every later frame.
            if (!mScreamPlayed && mEventTimer > 5f)
            {
                SoundManager.Instance.PlayClipAtLocation(SoundBank.Instance.mWomanScream, mFire.transform.position, 0.9f);

                mScreamPlayed = true;
            }

            if (mEventTimer > EVENT_DURATION)
            {
                EventManager.Instance.FinishEvent(this);

                SetEventProps(false);

                mSoundObject.Stop();
                mFireSoundObject.Stop();
                mBurningWoman.SetActive(false);

                GameManager.Instance.mPlayerController.ModifyRotation(1f, 1f);
                GameManager.Instance.mPlayerController.ModifyMove(1f, 1f);

                // The tint saved in SetEventProps is passed in, and the coroutine puts it back 2
                // seconds later.
                StartCoroutine(ResetBloodColor(mBloodColor));

                GameManager.Instance.Player.StartCameraShake(0f);

                Achievements.SetAchievement(ACHIEVEMENTS.TOASTY);
            }
        }
    }

    private System.Collections.IEnumerator ResetBloodColor(UnityEngine.Color mBloodColor)
    {
        yield return new UnityEngine.WaitForSeconds(2f);

        ScreenEffects.Instance.m_BloodColor = mBloodColor;
    }

    /// <summary>
    /// Shows the trigger radius as a yellow wire sphere around the target transform in the editor.
    /// </summary>
    public void OnDrawGizmosSelected()
    {
        if (mTargetPosition != null)
        {
            UnityEngine.Gizmos.color = UnityEngine.Color.yellow;
            UnityEngine.Gizmos.DrawWireSphere(mTargetPosition.position, mTargetProximityRange);
        }
    }
}
