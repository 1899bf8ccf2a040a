/*
 * Stages a ghostly scene of the dad and his chair inside the shack. OnInit hides both objects.
 * OnEnter aborts if the shack is occupied or an enemy is close. OnUpdate then gives the player up
 * to 10 seconds to reach the encounter point while facing the dad. StartEvent then shows the
 * figures, the letterbox and the audio and turns the camera toward the dad. For 7.5 seconds the
 * rim color fades in and out while the player is held in place. EndEvent then hides everything and
 * unlocks a lost item the first time, and the event finishes with an achievement. OnLeave gives
 * the player full control again.
 */
using UnityEngine;

public class Event_HanginOutWithDad : EventBase
{
    const float ENEMY_PROXIMITY_MINIMUM = 80.0f;
    const float EVENT_DURATION = 7.5f;
    const float ENCOUNTER_RADIUS = 3.0f;
    const float TIMEOUT_TIME = 10f;

    public GameObject mDad;
    public GameObject mDadsChair;
    public Transform mEncounterPoint;
    public Transform mFocusPoint;
    public Transform mPlayerPoint;

    Player mPlayer;
    PlayerController mPlayerController;
    bool mEncountered;
    public Color mGhostlyColor;
    SkinnedMeshRenderer[] mDadMats;
    SkinnedMeshRenderer mChairMat;
    public AudioClip mEventAudio;
    public string mEvidenceUnlockedTerm;

    public override void OnInit()
    {
        base.OnInit();

        mDad.SetActive(false);
        mDadsChair.SetActive(false);
    }

    public override void OnEnter()
    {
        base.OnEnter();

        // Passing true includes inactive children, which is needed because OnInit has already
        // deactivated mDad and the chair; UpdateColor writes to these cached renderers every
        // frame.
        mDadMats = mDad.GetComponentsInChildren<SkinnedMeshRenderer>(true);
        mChairMat = mDadsChair.GetComponentInChildren<SkinnedMeshRenderer>(true);

        mPlayer = GameManager.Instance.Player;
        mPlayerController = mPlayer.Controller;

        // abort if the shack is occupied.
        if (EventManager.Instance.IsLocationOccupied(EventLocationType.INSIDESHACK))
        {
            EventManager.Instance.AbortEvent(this);
        }
        else
        {    
            // abort if an enemy is too close
            for (int i = 0; i < EnemyManager.Instance.mEnemyGOs.Length; i++)
            {
                if (Utils.PlayerDistToObject(EnemyManager.Instance.mEnemyGOs[i]) < ENEMY_PROXIMITY_MINIMUM)
                {
                    EventManager.Instance.AbortEvent(this);
                }
            }
        }
    }

    void StartEvent()
    {
        mEncountered = true;
        
        GameManager.Instance.mLetterbox.ShowLetterbox(true);

        // The timer is reused: before the encounter it counts toward TIMEOUT_TIME, and from here
        // it measures EVENT_DURATION.
        mEventTimer = 0f;

        mDad.SetActive(true);
        mDadsChair.SetActive(true);
        mDad.GetComponent<Animator>().SetTrigger("Fire");
        mDadsChair.GetComponent<Animator>().SetTrigger("Fire");

        // focus camera on dad
        mPlayerController.CameraFocusOnObject(mFocusPoint, 0.5f);

        // play audio
        SoundManager.Instance.PlayClip(mEventAudio);
    }

    void EndEvent()
    {
        GameManager.Instance.mLetterbox.ShowLetterbox(false);
        mDad.SetActive(false);
        mDadsChair.SetActive(false);
        // The save flag makes the unlocked message appear only the first time the item is earned.
        if (!SaveGameController.Instance.GetLostItem(LostItem.LOSTITEMTYPE.LOSTITEM_09))
        {
            LostItemsManager.Instance.DisplayUnlockedMessage(mEvidenceUnlockedTerm);
            SaveGameController.Instance.SaveLostItem(LostItem.LOSTITEMTYPE.LOSTITEM_09, true);
        }
    }


    void UpdateColor()
    {
        float alpha = 0f;

        // Alpha rises with the timer in the first half and falls with the remaining time in the
        // second half, capped at 0.5 each way; for example it is 0.2 at 0.2 s, 0.5 at 3 s and 0.2
        // at 7.3 s.
        if (mEventTimer < EVENT_DURATION / 2f)
        {
            alpha = Mathf.Clamp(mEventTimer, 0f, .5f);
        }
        else
        {
            alpha = Mathf.Clamp(EVENT_DURATION - mEventTimer, 0f, 0.5f);
        }

        Color customColor = new Color(mGhostlyColor.r, mGhostlyColor.g, mGhostlyColor.b, alpha);

        for (int i = 0; i < mDadMats.Length; i++)
        {
            mDadMats[i].material.SetColor("_RimColor", customColor);
        }

        mChairMat.material.SetColor("_RimColor", customColor);


    }


    public override void OnUpdate()
    {
        mEventTimer += Time.deltaTime;

        if (!mEncountered)
        {
            if (mEventTimer >= TIMEOUT_TIME)
            {
                EventManager.Instance.AbortEvent(this);
            }
            else if (Utils.PlayerDistToObject(mEncounterPoint.position) < ENCOUNTER_RADIUS)
            {
                // Standing inside the radius is not enough; the encounter starts only when
                // Utils.PlayerDotProductTo(mDad) is below -0.5.
                if (Utils.PlayerDotProductTo(mDad) < -0.5f)
                {
                    StartEvent();
                }
            }
        }
        else
        {
            UpdateColor();

            // The player is pulled toward mPlayerPoint on every frame of the scene, so they cannot
            // walk away during it.
            mPlayerController.OverrideMovement(mPlayerPoint.position, ENCOUNTER_RADIUS);

            if (mEventTimer >= EVENT_DURATION)
            {
                EncounterCounter += 1000;
                EndEvent();
                EventManager.Instance.FinishEvent(this);

                Achievements.SetAchievement(ACHIEVEMENTS.HANGIN_OUT_WITH_DAD);
            }
        }

    }

    public override void OnLeave()
    {
        mPlayerController.SetControllerState(PlayerController.EControlState.FULLCONTROL);
    }



    void OnDrawGizmos()
    {
        Gizmos.DrawWireSphere(mEncounterPoint.position, ENCOUNTER_RADIUS);
    }


}
