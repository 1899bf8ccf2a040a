using UnityEngine;

/// <summary>
/// Blends wind, mist, shack light and camera shake between the values captured in Start (lerp 0,
/// normal) and the epilogue values (lerp 1).
/// </summary>
public class EpilogueSelection : MonoBehaviour {

	#region Vars
	
	public CameraShaker m_CamShake;					// the camera shake script to control
	private float m_CamShakerMagLow = 1.0f;
	private float m_CamShakerRoughnessLow = 1.0f;
	public float m_CamShakerMagHigh = 2.0f;
	public float m_CamShakerRoughnessHigh = 2.0f;

	public WindZone m_WindZone;						// the in game wind zone
	private float m_WindSpeedLow;
	private float m_WindTurbLow;
	public float m_WindSpeedHigh = 0.3f;
	public float m_WindTurbHigh = 0.01f;

	public ParticleSystem m_BGParticle;				// the 'tree' like mist in the background
	public ParticleSystem[] m_FGParticles;			// the mist in front of the cliff
	private float m_FGParticlespeedLow = 1.0f;
	public float m_FGParticlespeedHigh = 2.0f;
	public Color m_BGParticleColorNormal;
	public Color m_FGParticleColorNormal;
	public Color m_BGParticleColorEpilogue;
	public Color m_FGParticleColorEpilogue;

	public Light m_ShackLight;						// thelight leaking from the shack
	private LightShafts m_ShackLightShafts;			// the light shafts script on the light
	private Color m_ShackLightColorNormal;
	private float m_ShackLightRangeNormal;
	private Vector3 m_ShackLightStartPos;
	private float m_ShackLightZPosNormal;
	private float m_ShackLightShaftsVolumeEndNormal;
	public Color m_ShackLightColorEpilogue;
	public float m_ShackLightRangeEpilogue;
	public float m_ShackLightZPosEpilogue;
	public float m_ShackLightShaftsVolumeEndEpilogue = 0.55f;

	public float m_TransitionTime = 1.0f;

	private float m_Timer = 0.0f;
	private bool m_Transitioning = false; 
	private bool m_On = false;

	#endregion

	/// <summary>
	/// Whatever the scene holds when Start runs becomes the normal end of every blend. The light's
	/// position is kept in world space.
	/// </summary>
	private void Start () 
	{
		// store the initial values
		m_WindSpeedLow = m_WindZone.windMain;
		m_WindTurbLow = m_WindZone.windTurbulence;
		m_ShackLightColorNormal = m_ShackLight.color;
		m_ShackLightRangeNormal = m_ShackLight.range;
		m_ShackLightZPosNormal = m_ShackLight.transform.localPosition.z;
		m_ShackLightStartPos = m_ShackLight.transform.position;
		m_ShackLightShafts = m_ShackLight.GetComponent<LightShafts> ();
		m_ShackLightShaftsVolumeEndNormal = m_ShackLightShafts.m_SpotFar;
	}
	
	private void Update () 
	{
		// Flipping the state mid-transition keeps m_Timer, so the blend reverses from its current
		// point instead of jumping.
		if (m_Transitioning) 
		{
			// SmoothStep clamps its input to 0..1, so a timer that overshoots on the last frame
			// cannot push past either end. For example, with m_TransitionTime 1 and m_Timer 0.25,
			// lerp is 0.15625.
			if (m_On) 
			{
				// if transition in then increment the timer
				m_Timer += Time.deltaTime; 
				// create a smooth lerp for the time
				float lerp = Mathf.SmoothStep (0.0f, 1.0f, m_Timer / m_TransitionTime);
				// update the effects
				UpdateEffects (lerp);

				// if the timer has reached the max value then stop the 
				// transition and set the variables accordingly
				if (m_Timer >= m_TransitionTime) 
				{
					StopTransition ();
				}
			} 
			else 
			{
				// if transition out then decrement the timer
				m_Timer -= Time.deltaTime; 

				// create a smooth lerp for the time
				float lerp = Mathf.SmoothStep (0.0f, 1.0f, m_Timer / m_TransitionTime);
				// update the effects
				UpdateEffects (lerp);

				// if the timer has reached the min value then stop the 
				// transition and set the variables accordingly
				if (m_Timer <= 0.0f) 
				{
					StopTransition ();
				}
			}
		}
	}

	private void UpdateEffects (float lerp)
	{
		// update the wind speed and turbulance values
		SetWinds (Mathf.Lerp (m_WindSpeedLow, m_WindSpeedHigh, lerp),
		          Mathf.Lerp (m_WindTurbLow, m_WindTurbHigh, lerp));
		// update the mist effect values
		SetMistEffectsSpeed (Mathf.Lerp (m_FGParticlespeedLow, m_FGParticlespeedHigh, lerp), lerp);
		// update the shack light values
		SetLightEffects (Color.Lerp (m_ShackLightColorNormal, m_ShackLightColorEpilogue, lerp),
		                 Mathf.Lerp (m_ShackLightRangeNormal, m_ShackLightRangeEpilogue, lerp),
		                 Mathf.Lerp (m_ShackLightShaftsVolumeEndNormal, m_ShackLightShaftsVolumeEndEpilogue, lerp),
		                 Mathf.Lerp(m_ShackLightZPosNormal, m_ShackLightZPosEpilogue, lerp));
		// update the camera shake
		SetCameraShakeSpeed (Mathf.Lerp (m_CamShakerMagLow, m_CamShakerMagHigh, lerp),
		                     Mathf.Lerp (m_CamShakerRoughnessLow, m_CamShakerRoughnessHigh, lerp));
	}

	// sets the transition state
	// also sets the transition flag and the on flag
	public void SetEpilogueState (bool on)
	{
		// if the same then do nothing
		if (on == m_On)
			return;

		// save off the in game state
		m_On = on;
		// set the transition flag
		m_Transitioning = true;
	}

	// updates the in game wind zone.
	private void SetWinds (float speed, float turbulence)
	{
		// sets the values
		m_WindZone.windMain = speed;
		m_WindZone.windTurbulence = turbulence;
	}

	// updates the colour and speed of the particle effects
	private void SetMistEffectsSpeed (float speed, float lerp)
	{
		// update the color of the mist
		// fore and background mist are different colours
	    Color bgMistColor = Color.Lerp(m_BGParticleColorNormal, m_BGParticleColorEpilogue, lerp);
	    Color fgMistColor = Color.Lerp(m_FGParticleColorNormal, m_FGParticleColorEpilogue, lerp);

		// update the background particles color
		m_BGParticle.GetComponent<Renderer>().material.SetColor("_TintColor", bgMistColor);

		// update the foreground mist speed and material color
		foreach (ParticleSystem p in m_FGParticles)
		{
			// All foreground systems share one speed. The background system keeps its own speed
			// and only changes colour.
			p.playbackSpeed = speed;
			p.GetComponent<Renderer>().material.SetColor("_TintColor", fgMistColor);
		}
	}

	// updates the shack light effects
	private void SetLightEffects (Color color, float range, float volumeEnd, float zPos)
	{
		// update the values
		m_ShackLight.color = color;
		m_ShackLight.range = range;

		// for the pos we need to calculat from local to world space
		// (the start position already holds the normal local z, so move by the difference from it)
		Vector3 vZPos = new Vector3 (0, 0, zPos - m_ShackLightZPosNormal);
	    // The Vector3 becomes a Vector4 with w = 0, so only rotation and scale apply, not
	    // translation. The result is a world offset added to the Start position.
	    vZPos = m_ShackLight.transform.localToWorldMatrix*vZPos;
		vZPos += m_ShackLightStartPos;

		// set the light position
		m_ShackLight.transform.position = vZPos;
		// set the light shafts effect value
		m_ShackLightShafts.m_SpotFar = volumeEnd;
	}

	// updates the cameras shake effects
	private void SetCameraShakeSpeed (float magnetude, float roughness)
	{
		// get the shake instances list
		System.Collections.Generic.List<CameraShakeInstance> instances = m_CamShake.ShakeInstances;

		// Only shake instances in the list during a transition frame get scaled. Ones added after
		// the transition ends are left untouched.
		foreach (CameraShakeInstance s in instances)
		{
			// set the magnetude and roughness scalars
			s.ScaleMagnitude = magnetude;
			s.ScaleRoughness = roughness;
		}
	}

	/// <summary>
	/// Snapping the timer to the exact end removes overshoot, so a later reversal starts from a
	/// clean 0 or m_TransitionTime.
	/// </summary>
	private void StopTransition()
	{
		// set the timer to the max on this state
		m_Timer = m_On ? m_TransitionTime : 0.0f;

		// reset the transition flag
		m_Transitioning = false;
	}
}
