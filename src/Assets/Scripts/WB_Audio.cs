/*
 * A central audio player for the scene, reached through a lazily found static instance. Start
 * groups the inspector-assigned sound and loop entries by ID, so each play request picks one entry
 * at random from its group. Looping beds go to dedicated sources: static, squeal, ambience and a
 * general loop. One-shot effects borrow the first idle source from a pool. Voice clips share a
 * single vocal source and are refused while it is busy, and the two-part sing-song uses a
 * coroutine to chain its halves.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WB_Audio : MonoBehaviour 
{
    public enum AudioID
    {
		Footsteps,
		Page_Pickup,
		Flashlight_On,
		Flashlight_Off,
		WickButt_Whispers,
		Breath_Heavy,
		ForestNoise,
		Footsteps_Dirt,
		Footsteps_Gravel,
		Footsteps_Dirt_Run,
		Footsteps_Gravel_Run,
		Breath_Light,
		Breath_Fast,
		WickButt_Seen,
		WickButt_Giggles,
		WickButt_ButtonClick,
        /// <summary>
        /// Placed last, so its value equals the number of IDs above it.
        /// </summary>
        SIZE
    }

    /// <summary>
    /// PlayStatic turns a level into an ID by offsetting from Static_01, so the three Static
    /// entries must stay consecutive and in this order.
    /// </summary>
    public enum LoopID
    {
        Static_01,
        Static_02,
        Static_03,
        HighPitcedSqueel,
        Ambience_01, 
        Ambience_02, 
        Ambience_03, 
        Ambience_04, 
        Ambience_05, 
        Ambience_06, 
        SIZE
    }

    public enum VocalType
    {
        Giggles, 
        Attack, 
        Yells, 
        Banter, 
        SpotsYou, 
        Spotted,
        SIZE
    }

    [System.Serializable]
    public class AudioObject
    {
        public string name;
        public AudioID ID;
        public AudioClip m_AudioClip;
        public float m_Volume = 1f;
    }
    
    [System.Serializable]
    public class LoopObject
    {
        public string name;
        public LoopID ID;
        public AudioClip m_AudioClip;
        public float m_Volume = 1f;
    }
    
    /// <summary>
    /// Two clips played back to back by SingsongRoutine, the second starting once the first has
    /// stopped.
    /// </summary>
    [System.Serializable]
    public class AudioPair
    {
        public string name;
        public AudioClip first;
        public AudioClip second;
    }


	private static WB_Audio s_Instance;

    public AudioSource m_LoopingAudio;
    public AudioSource m_StaticAudio;
    public AudioSource m_SqueelAudio;
    public AudioSource m_AmbienceAudio;
    public AudioSource m_VocalSource;

	/// <summary>
	/// Pool for one-shot effects; GetFreeSFXAudioSource scans it in array order for an idle entry.
	/// </summary>
	public AudioSource[] m_AudioSources;
	public AudioObject[] m_AudioObjects;
    public LoopObject[] m_LoopObjects;

    public AudioClip[] m_WickbuttGiggles;
    public AudioClip[] m_WickbuttStab;
    public AudioClip[] m_WickbuttYells;
    public AudioClip[] m_WickbuttBanter;
    public AudioClip[] m_WickbuttSpotsYou;
    public AudioClip[] m_WickbuttSpotted;
    public AudioPair[] m_WickbuttSingsongPairs;

    /// <summary>
    /// Only PlayVocals updates this, so the sing-song clips never count as the last vocal for
    /// repeat avoidance.
    /// </summary>
    public AudioClip m_LastVocalUsed;

    /// <summary>
    /// Filled once in Start; several entries may share an ID, and one of them is chosen at random
    /// on each play.
    /// </summary>
    private Dictionary<AudioID, List<AudioObject>> m_AudioObjectLookup = new Dictionary<AudioID, List<AudioObject>>();
    private Dictionary<LoopID, List<LoopObject>> m_LoopObjectLookup = new Dictionary<LoopID, List<LoopObject>>();

    public static WB_Audio Instance
	{
		get 
		{
			if (s_Instance == null)
			{
                // Returns null when no WB_Audio exists in the scene; the search runs again on the
                // next access until one is found.
                s_Instance = GameObject.FindObjectOfType<WB_Audio>();
			}

			return s_Instance;
		}	
	}

	public void Start()
	{
        //populate lookup
        for (int i = 0; i < m_AudioObjects.Length; ++i)
        {
            AudioID id = m_AudioObjects[i].ID;

            // Creates the list on first sight of an ID, so later entries with the same ID join the
            // existing group.
            if (!m_AudioObjectLookup.ContainsKey(id))
            {
                m_AudioObjectLookup.Add(id, new List<AudioObject>());
            }

            List<AudioObject> list = m_AudioObjectLookup[id];
            list.Add(m_AudioObjects[i]);
        }

        for (int i = 0; i < m_LoopObjects.Length; ++i)
        {
            LoopID id = m_LoopObjects[i].ID;

            if (!m_LoopObjectLookup.ContainsKey(id))
            {
                m_LoopObjectLookup.Add(id, new List<LoopObject>());
            }

            List<LoopObject> list = m_LoopObjectLookup[id];
            list.Add(m_LoopObjects[i]);
        }
	}
    
    public void PlayStatic(int level, float volume)
    {
        AudioSource source = m_StaticAudio;

        // Out-of-range levels are pulled to the nearest end: level 0 plays Static_01, and level 5
        // becomes 3 and plays Static_01 + 2 = Static_03.
        level = Mathf.Clamp(level, 1, 3);
        LoopID id = LoopID.Static_01 + (level - 1);
        PlayLoopOnSource(id, source, volume);
    }

    public void PlaySqueel(float volume)
    {
        AudioSource source = m_SqueelAudio;
        PlayLoopOnSource(LoopID.HighPitcedSqueel, source, volume);
    }

    public void PlayAmbience(int level)
    {
        AudioSource source = m_AmbienceAudio;

        // Levels outside 1 to 6 fall through without any effect, and whatever the ambience source
        // was playing keeps going.
        switch( level )
        {
            case 1:
                PlayLoopOnSource(LoopID.Ambience_01, source);
                break;
            case 2:
                PlayLoopOnSource(LoopID.Ambience_02, source);
                break;
            case 3:
                PlayLoopOnSource(LoopID.Ambience_03, source);
                break;
            case 4:
                PlayLoopOnSource(LoopID.Ambience_04, source);
                break;
            case 5:
                PlayLoopOnSource(LoopID.Ambience_05, source);
                break;
            case 6:
                PlayLoopOnSource(LoopID.Ambience_06, source);
                break;
        }


    }

    public void StopAmbience()
    {
        AudioSource source = m_AmbienceAudio;
        source.Stop();
    }

    /// <summary>
    /// The default of -1 means the entry's own volume is used, because PlayLoopOnSource treats any
    /// negative value as "no override".
    /// </summary>
    public bool PlayLoop(LoopID id, float volume = -1f)
    {
        AudioSource source = m_LoopingAudio;
        return PlayLoopOnSource(id, source, volume);
    }


    public void StopLoop()
    {
        m_LoopingAudio.Stop();
    }

    private bool PlayLoopOnSource(LoopID id, AudioSource source, float overrideVolume = -1f)
    {
        // The ID must have at least one entry from Start, because the dictionary indexer throws
        // for a key that was never added.
        List<LoopObject> list = m_LoopObjectLookup[id];
        if (list != null)
        {
            // The integer overload of Random.Range excludes its upper bound, so with three entries
            // this picks 0, 1 or 2.
            int rand = Random.Range(0, list.Count);
            LoopObject lo = list[rand];

            if (source != null && lo != null)
            {
                source.clip = lo.m_AudioClip;

                // Zero counts as an override and silences the source; only negative values fall
                // back to the entry volume.
                if (overrideVolume >= 0f)
                {
                    source.volume = overrideVolume;
                }
                else
                {
                    source.volume = lo.m_Volume;
                }


                source.Play();
                return true;
            }
        }
        
        return false;
    }

    public bool PlaySingSong(Transform target, float volume = -1f)
    {
        AudioSource source = GetVocalAudioSource();
        if (source == null)
        {
            return false;
        }

        // A busy vocal source rejects the request instead of interrupting the clip that is
        // playing.
        if (source.isPlaying)
        {
            return false;
        }

        StartCoroutine(SingsongRoutine(source, target, volume));
        return true;
    }

    IEnumerator SingsongRoutine(AudioSource source, Transform target, float volume)
    {
        // Picks one pair at random; the array must not be empty.
        int r = Random.Range(0, m_WickbuttSingsongPairs.Length);
        AudioPair pair = m_WickbuttSingsongPairs[r];

        source.clip = pair.first;
        
        if (volume >= 0f)
        {
            source.volume = volume;
        }
        else
        {
            // With no override the pair plays at full volume, since pairs carry no volume of their
            // own.
            source.volume = 1f;
        }
        
        source.transform.position = target.position;
        source.spatialBlend = 1f;
        source.Play();

        // Waits until the vocal source stops playing; CheckSingSongDone looks the source up again
        // instead of using this parameter.
        yield return new WaitUntil(CheckSingSongDone);

        source.clip = pair.second;
        // Reads the target's position again, so the second clip starts wherever the target has
        // moved during the first. The volume and 3D blend set above carry over.
        source.transform.position = target.position;
        source.Play();
    }

    /// <summary>
    /// Used as the WaitUntil condition and polled by the coroutine until the vocal source reports
    /// it is no longer playing.
    /// </summary>
    bool CheckSingSongDone()
    {
        AudioSource source = GetVocalAudioSource();
        if( source.isPlaying )
        {
            return false;
        }

        return true;
    }

    public bool IsVocalPlaying()
    {
        AudioSource source = GetVocalAudioSource();
        if (source == null)
        {
            return false;
        }

        return source.isPlaying;
    }

    public bool PlayVocals(VocalType type, Vector3 location, float volume = -1f)
    {
        AudioSource source = GetVocalAudioSource();

        if (source == null)
        {
            return false;
        }

        if( source.isPlaying )
        {
            return false;
        }

        // Returns null for VocalType.SIZE, and also when GetRandomClip runs out of tries.
        AudioClip clip = GetVocalClip(type);

        source.clip = clip;

        if( volume >= 0f )
        {
            source.volume = volume;
        }
        else
        {
            source.volume = 1f;
        }

        source.transform.position = location;
        // Fully 3D, so the voice is heard from the given location; GetVocalAudioSource does no
        // reset, so this setting remains on the source.
        source.spatialBlend = 1f;

        source.Play();

        m_LastVocalUsed = clip;

        return true;
    }

    public void PauseVocals()
    {
        AudioSource source = GetVocalAudioSource();
        if( source == null )
        {
            return;
        }

        source.Pause();
    }

    public void ResumeVocals()
    {
        AudioSource source = GetVocalAudioSource();
        if (source == null)
        {
            return;
        }

        source.UnPause();
    }

    /// <summary>
    /// Plays at a fixed volume of 1 and ignores the entry's own volume. The pooled source arrives
    /// already reset and is then switched to 3D at the location.
    /// </summary>
    public bool PlaySFX_AtLocation(AudioID id, Vector3 location)
    {
        AudioObject aobj = GetSFXObject(id);
        AudioSource source = GetFreeSFXAudioSource();
        if (source == null)
        {
            return false;
        }

        source.clip = aobj.m_AudioClip;
        source.volume = 1f;
        source.transform.position = location;
        source.spatialBlend = 1f;

        source.Play();
        return true;
    }

    public bool PlaySFX_Ex(AudioID id, float volumeMultiplier, float pitchMultiplier)
    {
        AudioObject aobj = GetSFXObject(id);
        // Scales the entry volume, for example 0.8 × 0.5 = 0.4. A negative product counts as no
        // override, so the entry volume is used instead.
        float vol = aobj.m_Volume * volumeMultiplier;

        AudioSource src = PlaySFX(aobj, vol);
        if (src != null)
        {
            // Pitch is set after Play and stays until GetFreeSFXAudioSource hands this source out
            // again and resets it to 1.
            src.pitch = 1f * pitchMultiplier;
        }
        return src != null;
    }

    public bool PlaySFX(AudioID id, float overrideVolume = -1f)
    {
        AudioObject aobj = GetSFXObject(id);
        return PlaySFX(aobj, overrideVolume) != null;
    }

    /// <summary>
    /// Returns false and plays nothing when the clip is null or every pooled source is busy. The
    /// delay is passed to PlayDelayed in seconds.
    /// </summary>
    public bool PlaySFX( AudioClip clip, Vector3 position, float volume, float delay = 0f )
    {
        AudioSource source = GetFreeSFXAudioSource();
        if (source != null && clip != null)
        {
            source.spatialBlend = 1f;
            source.transform.position = position;
            source.volume = volume;
            source.clip = clip;
            source.PlayDelayed(delay);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Returns the source it started, so that callers such as PlaySFX_Ex can adjust it further;
    /// null means nothing was played.
    /// </summary>
    private AudioSource PlaySFX(AudioObject aobj, float overrideVolume = -1f)
    {
        if (aobj != null)
        {
            AudioSource source = GetFreeSFXAudioSource();
            if (source != null && aobj != null)
            {
                source.clip = aobj.m_AudioClip;

                if (overrideVolume >= 0f)
                {
                    source.volume = overrideVolume;
                }
                else
                {
                    source.volume = aobj.m_Volume;
                }

                source.Play();
                return source;
            }

        }

        return null;
    }

    private AudioClip GetRandomClip(AudioClip[] clips)
    {
        // Redraws up to 30 times while the draw is a null entry, or is the last vocal when other
        // clips exist; if every try misses, null is returned.
        int tries = 30;
        AudioClip clip = null;
		for (; tries > 0 && clip == null;--tries )
        {
            // The array must not be empty: Random.Range(0, 0) yields 0, and indexing an empty
            // array throws.
            int r = Random.Range(0, clips.Length);
            clip = clips[r];

            // A single-clip array skips this rejection, so that clip repeats instead of failing.
            if (clip == m_LastVocalUsed && clips.Length > 1)
            {
                clip = null;
            }

        }
        return clip;
    }

    private AudioClip GetVocalClip(VocalType type)
    {
        AudioClip clip = null;
        switch (type)
        {

            case VocalType.Attack:
                clip = GetRandomClip(m_WickbuttStab);
                break;

            case VocalType.Banter:
                clip = GetRandomClip(m_WickbuttBanter);
                break;

            case VocalType.Giggles:
                clip = GetRandomClip(m_WickbuttGiggles);
                break;

            case VocalType.SpotsYou:
                clip = GetRandomClip(m_WickbuttSpotsYou);
                break;

            case VocalType.Spotted:
                clip = GetRandomClip(m_WickbuttSpotted);
                break;

            case VocalType.Yells:
                clip = GetRandomClip(m_WickbuttYells);
                break;
        }

        return clip;
    }

    private AudioObject GetSFXObject( AudioID id )
    {
        // Same precondition as for loops: an ID with no entries throws here, so the null branch
        // below is never reached for missing IDs.
        List<AudioObject> list = m_AudioObjectLookup[id];
        if (list != null)
        {
            int rand = Random.Range(0, list.Count);
            AudioObject aobj = list[rand];
            return aobj;
        }

        return null;
    }

    /// <summary>
    /// Stops only the pooled effect sources; the loop, static, squeal, ambience and vocal sources
    /// keep playing.
    /// </summary>
    public void StopAllSFXSources()
    {
        for (int i=0;i<m_AudioSources.Length;++i)
        {
            AudioSource source = m_AudioSources[i];
            if (source.isPlaying)
            {
                source.Stop();
            }
        }
    }

    private AudioSource GetVocalAudioSource()
    {
        return m_VocalSource;
    }

    /// <summary>
    /// Picks the first idle source in array order, or returns null when all are busy, in which case
    /// the request is dropped. The reset undoes pitch, 3D blend and position left by an earlier
    /// use.
    /// </summary>
    private AudioSource GetFreeSFXAudioSource()
    {
        for( int i=0;i<m_AudioSources.Length;++i )
		{
            AudioSource source = m_AudioSources[i];
			if( !source.isPlaying )
            {
                source.pitch = 1f;
                source.spatialBlend = 0f;
                source.transform.position = Vector3.zero;
                return source;
            }
		}

        return null;
    }

    /// <summary>
    /// Changes the volume of the static source in place without restarting or switching its clip.
    /// </summary>
    internal void SetStaticVolume(float v)
    {
        m_StaticAudio.volume = v;
    }

    internal void SetSqueelVolume(float v)
    {
        m_SqueelAudio.volume = v;
    }
}
