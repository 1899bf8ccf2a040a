/*
 * Holds one clip for its parent AudioBank; the counter starts at the repeat threshold, so a new
 * bark can be chosen at once.
 */
using UnityEngine;

public class AudioBark : MonoBehaviour
{
    public AudioClip m_AudioClip;      
    public bool m_Repeatable = false;

    [HideInInspector]
    public AudioBank m_ParentAudioBank;

    [HideInInspector]
    public int m_LastWasPlayed = AudioBanksManager.m_MinTimesBeforeRepeatingBank;
}
