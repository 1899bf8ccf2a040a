/*
 * Chooses and plays one voiced bark at a time from the AudioBank children under it. Start files
 * each bank into a list by content; PlayAudioBark filters those banks by availability, location
 * and tag, keeps barks that have sat out enough requests, and passes a random one from the highest
 * priority to AttemptToPlayAudioBark. That method can interrupt a lower-priority bark, and it
 * removes non-repeatable banks and barks once they play. Update steps through the intro story
 * lines and stops barks while grappling, and EnteredLocation and ExitedLocation keep a mask of
 * occupied places that drives discovery barks once the player looks toward them.
 */
using UnityEngine;
using System.Collections.Generic;

public class AudioBanksManager : MonoBehaviour
{
    /// <summary>
    /// A bark can be chosen only after this many matching requests since it last played; a played
    /// bark resets to 0 and each matching request adds one.
    /// </summary>
    public const int m_MinTimesBeforeRepeatingBank = 3;

    static AudioBanksManager sInstance = null;
    static public AudioBanksManager Instance
    {
        get
        {
            // Falls back to a scene search when read before Awake has run; Exists does no search,
            // so it reports false until then.
            if (sInstance == null)
            {
                sInstance = FindObjectOfType<AudioBanksManager>();
            }
            return sInstance;
        }
    }

    static public bool Exists()
    {
        return sInstance != null;
    }

    /// <summary>
    /// Indexed by (int)Content; the lists are created and filled in Start.
    /// </summary>
    private List<AudioBank>[] m_AllAudioBanks = new List<AudioBank>[(int)AudioBank.Content.Count];

    public float m_MinFlavorTime = 5.0f;
    public float m_MaxFlavorTime = 10.0f;

    public string m_IntroTag = "Intro";
    public string m_GraveyardFlickerTag = "GraveyardFlicker";
    public string m_FlashlightDieingTag = "FlashlightDieing";
    public string m_FlashlightDiesTag = "FlashlightDies";
    public string m_FindsCandleAtGraveyardTag = "FindsCandleAtGraveyard";
    public string m_ViewMap = "ViewMap";
    public string m_PlayerOpensGate = "PlayerOpensGate";
    public string m_TreeFalls = "TreeFalls";
    public string m_PicksUpKeyBeforeGate = "PicksUpKeyBeforeGate";
    public string m_PicksUpKeyAfterGate = "PicksUpKeyAfterGate";
    public string m_KidsCloseGate = "KidsCloseGate";
    public string m_DeliveryHints = "DeliveryHints";

    public float m_MinLocationDiscoverDist = 50.0f;
    public float m_MinLocationDiscoverAngle = 20.0f;
    public int m_CandleGlintCountLimit = 3;
    public float m_CandleGlintMinAngle = 30.0f;

    private AudioBank.Availability m_CurrentAvailability;
    public AudioBank.Availability CurrentAvailability
    {
        get { return m_CurrentAvailability; }
    }

    /// <summary>
    /// OR of the Location bits the player is inside right now, set by EnteredLocation and cleared
    /// by ExitedLocation.
    /// </summary>
    private AudioBank.Location m_CurrentLocation;

    private float m_Timer = 0.0f;
    private float m_Time = 0.0f;

    [HideInInspector]
    public bool m_HasBeenToGate = false;

    /// <summary>
    /// Number of the last intro line requested; Update turns it into a two-digit tag suffix.
    /// </summary>
    private int m_CurrentIntroLine = 0;
    private int m_CandleGlintCount = 0;

    void Awake()
    {
        sInstance = this;
    }

    // Use this for initialization
    void Start()
    {
        for (int i = 0; i < m_AllAudioBanks.Length; ++i)
        {
            m_AllAudioBanks[i] = new List<AudioBank>();
        }

        // Without the includeInactive argument, only banks on active objects are filed.
        AudioBank[] allBanks = GetComponentsInChildren<AudioBank>();
        foreach (AudioBank audioBank in allBanks)
        {
            m_AllAudioBanks[(int)audioBank.m_Content].Add(audioBank);
        }

        m_Time = Random.RandomRange(m_MinFlavorTime, m_MaxFlavorTime);
    }

    AudioBark m_CurrentPlayingBark = null;
    AudioSource m_CurrentPlayingAudioSource = null;
    public void StopBark(float fadeOut = 0.0f)
    {
        if (m_CurrentPlayingAudioSource == null)
        {
            return;
        }

        if (fadeOut > float.Epsilon)
        {
            StartCoroutine(StopBarkOverTime(fadeOut));
        }
        else
        {
            m_CurrentPlayingAudioSource.volume = 0.0f;
            m_CurrentPlayingAudioSource.Stop();

            m_CurrentPlayingAudioSource = null;
            m_CurrentPlayingBark = null;
        }
    }

    /// <summary>
    /// Keeps the source it started on and quits if another bark has replaced it, so an old fade
    /// never stops the newer bark. The volume falls linearly: with fadeOut 2 and a start volume of
    /// 1, it is 0.75 after 0.5 s.
    /// </summary>
    private System.Collections.IEnumerator StopBarkOverTime(float fadeOut = 0.0f)
    {
        AudioSource source = m_CurrentPlayingAudioSource;
        if (m_CurrentPlayingAudioSource == null)
        {
            yield break;
        }

        if (fadeOut > float.Epsilon)
        {
            float timer = 0.0f;
            float startVolume = m_CurrentPlayingAudioSource.volume;
            while (timer < fadeOut)
            {
                if (m_CurrentPlayingAudioSource == null || m_CurrentPlayingAudioSource != source)
                {
                    yield break;
                }

                timer += Time.deltaTime;
                m_CurrentPlayingAudioSource.volume = (1.0f - (timer / fadeOut)) * startVolume;
                yield return null;
            }
        }

        if (m_CurrentPlayingAudioSource == null || m_CurrentPlayingAudioSource != source)
        {
            yield break;
        }

        m_CurrentPlayingAudioSource.volume = 0.0f;
        m_CurrentPlayingAudioSource.Stop();

        m_CurrentPlayingAudioSource = null;
        m_CurrentPlayingBark = null;
    }

    public void TransitionAvailability(AudioBank.Availability availability)
    {
        m_CurrentAvailability = availability;
    }

    public bool IsPlaying()
    {
        return m_CurrentPlayingAudioSource != null;
    }

    /// <summary>
    /// A delay below float.Epsilon plays at once; otherwise the request runs after the delay has
    /// been counted in frame time.
    /// </summary>
    public void PlayAudioBark(float delay, AudioBank.Content content, AudioBank.Availability availability, AudioBank.Location location, string customTag = null)
    {
        if (delay >= float.Epsilon)
        {
            StartCoroutine(PlayAudioBarkWithDelay(delay, content, availability, location, customTag));
        }
        else
        {
            PlayAudioBark(content, availability, location, customTag);
        }
    }

    private System.Collections.IEnumerator PlayAudioBarkWithDelay(float delay, AudioBank.Content content, AudioBank.Availability availability, AudioBank.Location location, string customTag = null)
    {
        if (delay >= float.Epsilon)
        {
            float timer = 0.0f;
            while (timer < delay)
            {
                timer += Time.deltaTime;
                yield return null;
            }
        }
        
        PlayAudioBark(content, availability, location, customTag);
    }

    List<List<AudioBark>> tempList = new List<List<AudioBark>>();
     
    public void PlayAudioBark(AudioBank.Content content, AudioBank.Availability availability, AudioBank.Location location = AudioBank.Location.ANY, string tag = null)
    {
        // tempList keeps one candidate list per priority and is reused across calls; this loop
        // creates any missing lists and empties the rest.
        tempList.Clear();
        for (int i = 0; i < (int)AudioBank.Priority.Count; ++i)
        {
            if (tempList.Count <= i)
            {
                tempList.Add(new List<AudioBark>());
            }
            else if (tempList[i] == null)
            {
                tempList[i] = new List<AudioBark>();
            }
            tempList[i].Clear();
        }
        
        int contentIndex = (int)content;
        for (int indexBank = 0; indexBank < m_AllAudioBanks[contentIndex].Count; ++indexBank)
        {
            AudioBank bank = m_AllAudioBanks[contentIndex][indexBank];

            // Check if the current availability and the location contain the bank's requirements
            if ((availability & bank.m_Availability) != 0 && (location & bank.m_Location) != 0)
            {
                // Check if this is a specific tag bark
                if (!string.IsNullOrEmpty(tag) && !bank.m_Tag.Contains(tag))
                {
                    continue;
                }

                // Candidates from this bank are appended after those already in this priority's
                // list.
                int tempListIndex = tempList[(int)bank.m_Priority].Count;
                for (int barkIndex = 0; barkIndex < bank.m_AudioBarks.Count; ++barkIndex)
                {
                    AudioBark audioBark = bank.m_AudioBarks[barkIndex];
                    // Example: a bark that has just played has a counter of 0; it is skipped on
                    // the next three matching requests, which bring it to 3, and can be chosen on
                    // the fourth.
                    if (audioBark.m_LastWasPlayed >= m_MinTimesBeforeRepeatingBank)
                    {
                        if (tempList[(int)bank.m_Priority].Count <= tempListIndex)
                        {
                            tempList[(int)bank.m_Priority].Add(audioBark);
                        }
                        else
                        {
                            tempList[(int)bank.m_Priority][tempListIndex] = audioBark;
                        }
                        ++tempListIndex;
                    }
                    // Every bark in a matching bank counts the request, whether or not it becomes
                    // a candidate or is chosen.
                    ++audioBark.m_LastWasPlayed;
                }

            }
        }

        // The highest priority with any candidate wins, and only one random bark from it is tried;
        // if AttemptToPlayAudioBark refuses it, nothing else is tried.
        for (int priority = (int)AudioBank.Priority.Count - 1; priority >= 0; --priority)
        {
            if (tempList[priority].Count > 0)
            {
                AudioBark bark = tempList[priority][Random.Range(0, tempList[priority].Count)];
                AttemptToPlayAudioBark(bark);
                break;
            }
        }
    }

    void Update()
    {
        // Any bark is cut off at once while the player is in the grapple state.
        if (GameManager.Instance.Player.CurrentState == Player.PlayerState.INGRAPPLE)
        {
            StopBark();
        }
        
        // When the playing source reads null, the bark record is dropped too, so
        // AttemptToPlayAudioBark treats nothing as playing.
        if (m_CurrentPlayingAudioSource == null)
        {
            m_CurrentPlayingBark = null;
        }
        if ((m_CurrentAvailability & AudioBank.Availability.Intro) != 0)
        {
            if (m_CurrentPlayingAudioSource == null)
            {
                ++m_CurrentIntroLine;
                string tag = m_IntroTag + (m_CurrentIntroLine / 10).ToString() + (m_CurrentIntroLine % 10).ToString();
                PlayAudioBark(AudioBank.Content.Story, AudioBank.Availability.Intro, AudioBank.Location.ANY, tag);

                // If no bank carries the next tag or the attempt was refused, the intro ends and
                // flashlight availability begins.
                if (m_CurrentPlayingAudioSource == null)
                {
                    m_CurrentAvailability &= ~AudioBank.Availability.Intro;
                    m_CurrentAvailability |= AudioBank.Availability.HoldingFlashlight;
                }
            }
        }

    }

    private bool AttemptToPlayAudioBark(AudioBark bark)
    {
        if (bark == null)
        {
            return false;
        }

        // Equal priority does not interrupt; only a bank of strictly higher priority replaces a
        // playing bark.
        if (m_CurrentPlayingBark == null ||
            m_CurrentPlayingBark.m_ParentAudioBank.m_Priority < bark.m_ParentAudioBank.m_Priority)
        {
            if (m_CurrentPlayingAudioSource != null)
            {
                m_CurrentPlayingAudioSource.Stop();
            }

            m_CurrentPlayingBark = bark;
            m_CurrentPlayingAudioSource = SoundManager.Instance.PlayClip_ReturnSource(bark.m_AudioClip);

            // HitTree barks play without a subtitle.
            if(m_CurrentPlayingBark.m_ParentAudioBank.m_Content != AudioBank.Content.HitTree)
                SubtitleManager.Instance.BeginSubtitle(m_CurrentPlayingAudioSource);

            m_CurrentPlayingBark.m_LastWasPlayed = 0;

            SoundManager.Instance.StopPanicAudio();

            // A non-repeatable bank leaves its content list, so none of its barks are offered
            // again; a non-repeatable bark leaves its own bank's list.
            if (!m_CurrentPlayingBark.m_ParentAudioBank.m_Repeatable)
            {
                m_AllAudioBanks[(int)m_CurrentPlayingBark.m_ParentAudioBank.m_Content].Remove(m_CurrentPlayingBark.m_ParentAudioBank);
            }

            if (!m_CurrentPlayingBark.m_Repeatable)
            {
                m_CurrentPlayingBark.m_ParentAudioBank.m_AudioBarks.Remove(bark);
            }
            return true;
        }

        return false;
    }

    /// <summary>
    /// Returns true only when the point is closer than minDist and less than minAngle degrees from
    /// the player controller's forward direction; both bounds exclude equality.
    /// </summary>
    public bool PlayerCanSeePoint(Vector3 pointLoc, float minDist, float minAngle)
    {
        Transform playerTransform = GameManager.Instance.mPlayerController.transform;
        Vector3 playerToPoint = pointLoc - playerTransform.position;
        float playerToPointMag = playerToPoint.magnitude;
        if (playerToPointMag >= minDist)
        {
            return false;
        }
        else
        {
            // After normalizing, the dot product is the cosine of the angle to the point; a point
            // 10 units straight ahead gives an angle of 0 and passes for any positive minAngle.
            playerToPoint /= playerToPointMag;

            float angle = Mathf.Acos(Vector3.Dot(playerTransform.forward, playerToPoint)) * Mathf.Rad2Deg;
            if (angle >= minAngle)
            {
                return false;
            }
        }
        return true;
    }

    public void CandleGlinted(Vector3 location)
    {
        // int.MaxValue as the distance leaves only the angle test.
        if (PlayerCanSeePoint(location, int.MaxValue, m_CandleGlintMinAngle))
        {
            // With the default limit of 3, the count runs 1, 2, 3 between barks, so a bark plays
            // on the 1st, 4th and 7th glint the player sees, each after 0.5 s.
            if (m_CandleGlintCount % m_CandleGlintCountLimit == 0)
            {
                PlayAudioBark(0.5f, AudioBank.Content.Misc, m_CurrentAvailability, AudioBank.Location.ANY, m_GraveyardFlickerTag);
                m_CandleGlintCount = 0;
            }
            ++m_CandleGlintCount;
        }
        
    }

    public void EnteredLocation(EventLocationType eventLocation, Vector3 locPos)
    {
        AudioBank.Location audioLocation = AudioBank.Convert_EventLocation_To_AudioLocation(eventLocation);
        // Exact comparison: only an event that maps to Gate alone sets the flag.
        if (audioLocation == AudioBank.Location.Gate)
        {
            m_HasBeenToGate = true;
        }

        // Re-entering a place already in the mask does nothing, so one stay triggers at most one
        // discovery attempt.
        if ((m_CurrentLocation & audioLocation) != 0)
        {
            return;
        }

        m_CurrentLocation |= audioLocation;

        // Discovery is only attempted while the availability includes HoldingFlashlight.
        if ((m_CurrentAvailability & AudioBank.Availability.HoldingFlashlight) != 0)
        {
            MovementEffects.Timing.RunCoroutine(AttemptToPlayEnteredLocationBark(audioLocation, locPos));
        }
    }

    /// <summary>
    /// Checks on each tick until the player looks toward locPos within the discovery distance and
    /// angle, or leaves the location; the first request ends the loop whether or not a bark
    /// actually played.
    /// </summary>
    private IEnumerator<float> AttemptToPlayEnteredLocationBark(AudioBank.Location location, Vector3 locPos)
    {
        bool wasPlayed = false;
        while ((m_CurrentLocation & location) != 0 &&
            !wasPlayed)
        {
            if (!PlayerCanSeePoint(locPos, m_MinLocationDiscoverDist, m_MinLocationDiscoverAngle))
            {
                yield return 0.0f;
            }
            else
            {
                PlayAudioBark(AudioBank.Content.DiscoverLocation, m_CurrentAvailability, location);
                wasPlayed = true;
            }
        }
    }

    public void ExitedLocation(EventLocationType eventLocation, Vector3 locPos)
    {
        AudioBank.Location audioLocation = AudioBank.Convert_EventLocation_To_AudioLocation(eventLocation);
        // Clearing the bits allows a later discovery for this place and also ends any pending
        // discovery loop for it.
        m_CurrentLocation &= ~audioLocation;
    }
}
