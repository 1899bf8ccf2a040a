using UnityEngine;

/// <summary>
/// Drives the playback speed of the particle effect on this object (the forest's mist, sped up by the wind).
/// </summary>
public class ParticleLOD : MonoBehaviour
{
	public float playbackSpeed = 1.0f;

	ParticleSystem[] mParticleSystems;

	void Awake()
	{
		mParticleSystems = GetComponentsInChildren<ParticleSystem>(true);
	}

	void Update()
	{
		for (int i = 0; i < mParticleSystems.Length; i++)
		{
			mParticleSystems[i].playbackSpeed = playbackSpeed;
		}
	}
}
