using UnityEngine;

/// <summary>
/// Sound data read by PlayerCollider; with mRunOnly set, clips play only while the player runs.
/// </summary>
public class PropCollisionSound : MonoBehaviour
{
	public AudioClip[] mCollisionAudioClips;
	public bool mRunOnly = true;
	public bool mWindzoneShake;
}
