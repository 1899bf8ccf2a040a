/*
 * A Unity camera post-effect that draws damage overlays (staged blood, directional slashes,
 * droplets) and timed distortions (double vision, glitch, wave) over the rendered image. Gameplay
 * code calls the public setters, which pick textures, raise intensities or switch shader keywords
 * on the single overlay material. OnRenderImage then runs each frame: it advances effect timers,
 * fades intensities by deltaTime, uploads everything to the material and blits through the pass
 * chosen by blendMode. Gamma comes from saved settings in Awake, so SaveGameController must be
 * usable by then.
 */
using UnityEngine;
using System;

public class ScreenEffects : PostEffectsBase
{
    /// <summary>
    /// Cached singleton, filled lazily by the Instance getter.
    /// </summary>
    protected static ScreenEffects instance = null;

	/// <summary>
	/// Saved gamma outside this range is replaced by 1 in Awake.
	/// </summary>
	private const float GAMMA_MIN = 0.2f;
	private const float GAMMA_MAX = 2.5f;

	public enum Intensity
	{
		Light,
		Medium,
		Heavy,
		Count
	}

	public enum SlashDirection
	{
		UpLeft,
		UpRight,
		DownLeft,
		DownRight,
		Count
	}

	/// <summary>
	/// The numeric value is passed straight to Graphics.Blit as the shader pass index, so these
	/// numbers must match the pass order in the overlay shader.
	/// </summary>
	public enum OverlayBlendMode
	{
		Additive = 0,
		ScreenBlend = 1,
		AlphaBlend = 2
	}

	/// <summary>
	/// Droplets use these values as they are; slashes use them times 4 (doubled in
	/// GetValueForIntensity, then by SLASH_INTENSITY_MODIFIER), so a Heavy slash starts at 0.5*2*2
	/// = 2.
	/// </summary>
	private const float LIGHT_HIT_INTENSITY = 0.25f;
	private const float MEDIUM_HIT_INTENSITY = 0.375f;
	private const float HEAVY_HIT_INTENSITY = 0.5f;

	/// <summary>
	/// Fading intensities lose deltaTime*0.5 per frame, i.e. 0.5 per second, so a Heavy slash of 2
	/// takes 4 seconds to reach 0.
	/// </summary>
	private const float OVERLAY_TIME_CONSTANT = 0.5f;
	private const float SLASH_INTENSITY_MODIFIER = 2f;
	private const float BLOOD_INTENSITY_MODIFIER = 2f;
	private const string DOUBLE_VISION_KEYWORD = "DOUBLE_VISION_ON";
	private const string GLITCH_KEYWORD = "GLITCH_ON";
	private const string WAVE_KEYWORD = "WAVE_ON";

	[Header("Gamma Correction")]
	public float m_Gamma = 1f;

	[Header("Overlay Values")]
	public OverlayBlendMode blendMode = OverlayBlendMode.ScreenBlend;
	[Compact]
	public Vector4 m_BloodDropletsIntensity = new Vector4(1f, 1f, 1f, 1f);
	[Compact]
	public Vector4 m_SwipeIntensity = new Vector4(1f, 1f, 1f, 1f);
	/// <summary>
	/// SetSlash writes one component per direction: x UpLeft, y DownRight, z DownLeft, w UpRight.
	/// </summary>
	[Compact]
	public Vector4 m_BloodIntensity = new Vector4(1f, 1f, 1f, 1f);
	[Range(30f, 300f)]
	public float m_NoiseTiling = 300f;
	[Range(1f, 60f)]
	public float m_Speed = 10f;
	[Range(2f, 150f)]
	public float m_Amplitude = 20f;
	public Color m_BloodColor = new Color(0.97f, 0.27f, 0.27f, 1f);

	public Texture2D[] m_DamageStageTextures;
	public Texture2D[] m_SlashTextures;
	public Texture2D[] m_BloodDropletTextures;
	public Texture2D m_NoiseTexture;

	[Header("Glitch Values")]
	public float m_GlitchSpeed = 10f;
	public float m_GlitchDensity = 8f;
	public float m_GlitchMaxDisplacement = 10f;

	[Header("Wave Distort Values")]
	[Range(0f, 1f), Tooltip("Wave amplitude.")]
	public float m_WaveAmplitude = 0.8f;
	[Tooltip("Amount of waves.")]
	public float m_WaveNumber = 8f;
	[Tooltip("Distortion state. Think of it as a bell curve going from 0 to 1, with 0.5 being the highest point.")]
	public float m_WavePhase = 0f;
	[Tooltip("Teleport blackout curve modifier. Higher values delay the fade longer and make it fade faster.")]
	public float m_TeleportCurveModifier = 8f;
	public Texture2D m_TeleportTexture;

	public Shader overlayShader;

	/// <summary>
	/// Created by CheckResources; every keyword toggle edits this one material.
	/// </summary>
	private Material overlayMaterial = null;

	/// <summary>
	/// Damage and slash textures are picked at random once and then reused; the droplet texture is
	/// re-picked on every SetBloodDrops call.
	/// </summary>
	private Texture2D m_DamageTexture;
	private Texture2D m_SlashTexture;
	private Texture2D m_DropletTexture;
	/// <summary>
	/// Kept in 0..3; each unit of it fills one of the three blood stages.
	/// </summary>
	private float m_BloodIntensityAccumulator;

	private bool m_DoubleVisionEnabled = false;
	/// <summary>
	/// Measured in pixels; OnRenderImage divides by the source size to get UV units.
	/// </summary>
	private Vector2 m_Displace = new Vector2(0.7f,0f);
	private float m_Amount = 1f;

	private bool m_GlitchEnabled = false;
	private float m_GlitchDurationTimer = 0;
	private float m_GlitchDurationTimerEnd = 0;

	private bool m_WaveDistortEnabled = false;
	private float m_WaveDistortTimer = 0;
	private float m_WaveDistortTimerEnd = 0;

	/// <summary>
	/// While true, neither the accumulator nor m_BloodIntensity changes, so the blood stays at its
	/// current level.
	/// </summary>
	private bool m_PauseBloodFadeOut;

	// Instance
	public static ScreenEffects Instance
	{
		get
		{
			// The search runs only while no instance is cached; if none is found, an error is
			// logged and null is returned.
			if (instance == null)
			{
				instance = (ScreenEffects)FindObjectOfType(typeof(ScreenEffects));
				if (instance == null)
				{
					Debug.LogError("An instance of " + typeof(ScreenEffects) + " is needed in the scene, but there is none.");
				}
			}
			return instance;
		}
	}

	void Awake()
	{
		m_Gamma = SaveGameController.Instance.GetFloat("Gamma", 1f);
		if (m_Gamma < GAMMA_MIN || m_Gamma > GAMMA_MAX)
		{
			m_Gamma = 1f;
		}
	}

	public bool PauseBloodFadeOut
	{
		get{ return m_PauseBloodFadeOut; }
		set{ m_PauseBloodFadeOut = value;}
	}

	public override bool CheckResources()
	{
		// Called every frame an effect is active and on every keyword toggle; the shader is looked
		// up by name only when none is assigned.
		CheckSupport(false);

		if (overlayShader == null)
			overlayShader = Shader.Find("Hidden/DamageOverlays");
		overlayMaterial = CheckShaderAndCreateMaterial(overlayShader,overlayMaterial);

		if (!isSupported)
			ReportAutoDisable();
		return isSupported;  
	}

	/// <summary>
	/// True if any overlay component is zero or above, or if any keyword effect is on; otherwise
	/// the frame is copied unchanged.
	/// </summary>
	public bool CheckActive()
	{
		if(m_BloodDropletsIntensity.x >= 0 || m_BloodDropletsIntensity.y >= 0 || m_BloodDropletsIntensity.z >= 0 || m_BloodDropletsIntensity.w >= 0)
		{ return true;}
		if(m_BloodIntensity.x >= 0 || m_BloodIntensity.y >= 0 || m_BloodIntensity.z >= 0 || m_BloodIntensity.w >= 0)
		{
			return true;
		}
		if(m_SwipeIntensity.x >= 0 || m_SwipeIntensity.y >= 0 || m_SwipeIntensity.z >= 0 || m_SwipeIntensity.w >= 0)
		{
			return true;
		}
		if(m_GlitchEnabled)
		{
			return true;
		}
		if(m_WaveDistortEnabled)
		{
			return true;
		}
		if(m_DoubleVisionEnabled)
		{
			return true;
		}
		return false;
	}

	public Vector2 DoubleVisionDisplace
	{
		get{ return m_Displace;}
		set{ m_Displace = value;}
	}
	public float DoubleVisionAmount
	{
		get{ return m_Amount;}
		set
		{ 
			m_Amount = value;
			// Setting an amount of zero or less also switches the double vision keyword off.
			if(m_Amount <= 0)
			{
				SetDoubleVision(false,0);
			}
		}
	}
	public bool DoubleVisionEnabled
	{
		get{ return m_DoubleVisionEnabled; }
	}

	public void SetDoubleVision(bool enable,float amount)
	{
		// The helper returns false when resources are unavailable, so the flag never claims a
		// keyword the material lacks.
		m_DoubleVisionEnabled = SetShaderFeatureActive(DOUBLE_VISION_KEYWORD,enable,m_DoubleVisionEnabled);
		m_Amount = amount;
	}
	
	private float GetValueForIntensity(Intensity intensity)
	{
		float result = 0.0f;
		switch (intensity)
		{
			case Intensity.Light:
				// Doubled results: Light 0.5, Medium 0.75, Heavy 1; Count and any other value give
				// 0.
				result = LIGHT_HIT_INTENSITY *2;
				break;
			case Intensity.Medium:
				result = MEDIUM_HIT_INTENSITY *2;
				break;
			case Intensity.Heavy:
				result = HEAVY_HIT_INTENSITY *2;
				break;
		}
		return result;
	}

	public void IncreaseBloodOverlay(float intensityValue)
	{
		if(m_DamageTexture == null)
		{
			m_DamageTexture = m_DamageStageTextures[Utils.Random(m_DamageStageTextures.Length)];
		}

		// A null entry in the texture array clears the stage intensities and leaves the
		// accumulator unchanged.
		if(m_DamageTexture == null)
		{
			m_BloodIntensity = Vector4.zero;
			return;
		}
		
		// Accumulates hits: 2.4 plus 1 clamps to 3, the point at which all three stages are full.
		m_BloodIntensityAccumulator = Mathf.Clamp(m_BloodIntensityAccumulator + intensityValue,0f,3f);
	}

	public void SetSlash(SlashDirection direction, Intensity intensity)
	{
		if(m_SlashTexture == null)
		{
			m_SlashTexture = m_SlashTextures[Utils.Random(m_SlashTextures.Length)];
		}
		
		if(m_SlashTexture == null)
		{
			m_SwipeIntensity = Vector4.zero;
			return;
		}

		// Medium gives 0.375*2*2 = 1.5, which replaces, not adds to, the value for that direction.
		float intensityValue = GetValueForIntensity(intensity) * SLASH_INTENSITY_MODIFIER;
		
		// Slash intensity
		switch (direction)
		{
			case SlashDirection.UpLeft:
				m_SwipeIntensity.x = intensityValue;
				break;
			case SlashDirection.UpRight:
				m_SwipeIntensity.w = intensityValue;
				break;
			case SlashDirection.DownLeft:
				m_SwipeIntensity.z = intensityValue;
				break;
			case SlashDirection.DownRight:
				m_SwipeIntensity.y = intensityValue;
				break;
		}
	}

	public void SetBloodDrops(Intensity intensity)
	{
		if(m_BloodDropletTextures.Length > 0)
		{
			m_DropletTexture = m_BloodDropletTextures[Utils.Random(m_BloodDropletTextures.Length)];
		
			// Only x is set; when a droplet texture exists, OnRenderImage sends x for all four
			// droplet channels.
			switch (intensity)
			{
				case Intensity.Light:
					m_BloodDropletsIntensity.x = LIGHT_HIT_INTENSITY;
					break;
				case Intensity.Medium:
					m_BloodDropletsIntensity.x = MEDIUM_HIT_INTENSITY;
					break;
				case Intensity.Heavy:
					m_BloodDropletsIntensity.x = HEAVY_HIT_INTENSITY;
					break;
			}
		}
		else
		{
			// With no droplet textures, x is zeroed and m_DropletTexture is left as it was.
			m_BloodDropletsIntensity.x = 0f;
		}
	}

	public void ActivateGlitch(float activeTime)
	{
		SetGlitch(true);
		// Resetting the timer means a second call restarts the duration instead of adding to it.
		m_GlitchDurationTimer = 0;
		m_GlitchDurationTimerEnd = activeTime;	
	}
	private void SetGlitch(bool enable)
	{
		m_GlitchEnabled = SetShaderFeatureActive(GLITCH_KEYWORD,enable,m_GlitchEnabled);
	}

	public void ActivateWaveDistort(float activeTime)
	{
		SetWaveDistort(true);
		m_WaveDistortTimer = 0;
		// The 0.1 floor keeps the progress division in OnRenderImage from dividing by zero.
		m_WaveDistortTimerEnd = Mathf.Max(activeTime, 0.1f);	
	}
	private void SetWaveDistort(bool enable)
	{
		m_WaveDistortEnabled = SetShaderFeatureActive(WAVE_KEYWORD,enable,m_WaveDistortEnabled);
	}
	
	void OnRenderImage (RenderTexture source, RenderTexture destination)
	{
		if(!CheckActive())
		{
			Graphics.Blit (source, destination);
		}
		else
		{
			if (CheckResources ()==false){
				Graphics.Blit(source,destination);
				return;
			}

			if(m_DoubleVisionEnabled)
			{
				// Converts pixels to UV: a 0.7 px shift on a 1400 px wide source becomes 0.0005.
				overlayMaterial.SetVector("_Displace",new Vector2(m_Displace.x/source.width,m_Displace.y/source.height));
				overlayMaterial.SetFloat("_Amount",m_Amount);
			}

			if(m_GlitchEnabled)
			{
				m_GlitchDurationTimer += Time.deltaTime;
				// Turning the keyword off here still lets this frame upload the glitch parameters.
				if(m_GlitchDurationTimer >= m_GlitchDurationTimerEnd)
				{
					SetGlitch(false);
				}

				overlayMaterial.SetVector("_GlitchParams", new Vector3(m_GlitchSpeed, m_GlitchDensity, m_GlitchMaxDisplacement));
			}

			if (m_WaveDistortEnabled)
			{
				// Progress is read before the timer advances, so the first frame sends 0 and later
				// frames climb towards 1.
				float a = m_WaveDistortTimer / m_WaveDistortTimerEnd;
				m_WaveDistortTimer += Time.deltaTime;
				if(m_WaveDistortTimer > m_WaveDistortTimerEnd)
				{
					SetWaveDistort(false);
				}

				// With phase 0.8 and progress 0.5, Frac(1.3) gives a shift of 0.3.
				var waveShift = Colorful.CLib.Frac(m_WavePhase + a);

				overlayMaterial.SetVector("_WaveParams", new Vector4(m_WaveAmplitude, m_WaveNumber, a, waveShift));
				overlayMaterial.SetFloat("_TeleportCurve", m_TeleportCurveModifier);
			}

			float timeStep = Time.deltaTime*OVERLAY_TIME_CONSTANT;
			
			m_BloodDropletsIntensity.x = Mathf.Max(m_BloodDropletsIntensity.x - timeStep, 0f);
			m_BloodDropletsIntensity.y = Mathf.Max(m_BloodDropletsIntensity.y - timeStep, 0f);
			m_BloodDropletsIntensity.z = Mathf.Max(m_BloodDropletsIntensity.z - timeStep, 0f);
			m_BloodDropletsIntensity.w = Mathf.Max(m_BloodDropletsIntensity.w - timeStep, 0f);

			if(!m_PauseBloodFadeOut)
			{
				// Stages fill in order z, y, x: an accumulator of 2.5 gives z 1, y 1, x 0.5, and
				// 1.2 gives z 1, y 0.2, x 0.
				m_BloodIntensityAccumulator = Mathf.Max(m_BloodIntensityAccumulator - timeStep, 0f);
				m_BloodIntensity.z = Mathf.Clamp01(m_BloodIntensityAccumulator);
				m_BloodIntensity.y = Mathf.Clamp01(m_BloodIntensityAccumulator-1f);
				m_BloodIntensity.x = Mathf.Clamp01(m_BloodIntensityAccumulator-2f);
			}

			m_SwipeIntensity.x = Mathf.Max(m_SwipeIntensity.x - timeStep, 0f);
			m_SwipeIntensity.y = Mathf.Max(m_SwipeIntensity.y - timeStep, 0f);
			m_SwipeIntensity.z = Mathf.Max(m_SwipeIntensity.z - timeStep, 0f);
			m_SwipeIntensity.w = Mathf.Max(m_SwipeIntensity.w - timeStep, 0f);

			Vector4 noiseTransform = new Vector4(1f, 0f, 0f, 1f);
			Vector4 noiseParams = new Vector4(m_NoiseTiling, 61 - m_Speed, m_Amplitude, 0f);
			// Every channel carries the x droplet intensity, or 0 when no droplet texture has been
			// chosen.
			Vector4 bloodDrops = new Vector4(m_DropletTexture == null ? 0 : m_BloodDropletsIntensity.x,m_DropletTexture == null ? 0 : m_BloodDropletsIntensity.x,m_DropletTexture == null ? 0 : m_BloodDropletsIntensity.x,m_DropletTexture == null ? 0 : m_BloodDropletsIntensity.x);

			// The shader gets the reciprocal, so a saved gamma of 2 uploads 0.5.
			overlayMaterial.SetFloat("_Gamma", 1/m_Gamma);
			overlayMaterial.SetVector("_UV_Transform", noiseTransform);
			overlayMaterial.SetVector("_Offsets", noiseParams);
			overlayMaterial.SetVector("_Intensity", bloodDrops);
			overlayMaterial.SetVector("_SwipeIntensity", m_SwipeIntensity);
			overlayMaterial.SetVector("_BloodIntensity", m_BloodIntensity);
			overlayMaterial.SetTexture("_BloodOverlay", m_DamageTexture);
			overlayMaterial.SetTexture("_SwipeOverlay", m_SlashTexture);
			overlayMaterial.SetTexture("_BloodDropsOverlay", m_DropletTexture);
			overlayMaterial.SetTexture("_NoiseTex", m_NoiseTexture);
			overlayMaterial.SetTexture("_TeleportTex", m_TeleportTexture);
			overlayMaterial.SetColor("_BloodColor", m_BloodColor);
			Graphics.Blit (source, destination, overlayMaterial, (int)blendMode);
		}
	} 

	/// <summary>
	/// Returns enable, or false when resources fail; the keyword array is rebuilt only when the
	/// requested state differs from currentState.
	/// </summary>
	private bool SetShaderFeatureActive(string featureKeyword, bool enable, bool currentState)
	{
		if(!CheckResources())
			return false;
		if (currentState != enable)
		{
			string[] keywords = overlayMaterial.shaderKeywords;
			bool found = false;
			for (int i = 0; i < keywords.Length; i++)
			{
				if (string.Equals(keywords[i],featureKeyword))
				{
					found = true;
					break;
				}
			}
			string[] newKeywords = keywords;
			// Appends the keyword only when it is missing, so it never appears twice.
			if (enable && !found)
			{
				newKeywords = new string[keywords.Length +1];
				for(int i = 0; i < keywords.Length; i ++)
				{
					newKeywords[i] = keywords[i];
				}
				newKeywords[keywords.Length] = featureKeyword;
			}
			else if(!enable && found)
			{
				// Copies every entry except the keyword; j stops writes past the shortened array
				// if the keyword appeared more than once.
				newKeywords = new string[keywords.Length -1];
				int j = 0;
				for(int i = 0; i < keywords.Length; i++)
				{
					if(!string.Equals(keywords[i],featureKeyword) && j < newKeywords.Length)
					{
						newKeywords[j] = keywords[i];
						j++;
					}
				}
			}
			// The whole array is assigned back because editing the returned array does not change
			// the material.
			overlayMaterial.shaderKeywords = newKeywords;
		}
		
		return enable;
	}
	
}
