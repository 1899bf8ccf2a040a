/*
 * Draws a full-screen noise distortion on a camera, with strength driven by m_Transition in the
 * range 0 to 1. TurnOnEffect enables the component and starts a coroutine that ramps m_Transition
 * up, holds it, then ramps it down or snaps it to 0. Update disables the component once the value
 * reaches 0, which stops OnRenderImage from running. Each frame, OnRenderImage checks shader
 * support, derives shader vectors from the transition and the serialized settings, and blits
 * through the material.
 */
using System.Collections;
using UnityEngine;

// Simple noise displacement for whole screen.
// Likely usage example is TV/monitor screens or simple look within other games.

[ExecuteInEditMode]
[RequireComponent (typeof(Camera))]
[AddComponentMenu ("Image Effects/Displacement/Screen Distort")]

public class ScreenDistort : PostEffectsBase
{
    /// <summary>
    /// The coroutine writes this value, and every shader parameter is derived from it.
    /// </summary>
    [Range(0.0f, 1.0f )]
    [SerializeField] private float m_Transition;
    [SerializeField] private Texture2D m_NoiseTexture;
    [SerializeField] private Vector2 m_Strength = new Vector2(0.05f, 0.05f);
    [SerializeField] private Vector3 m_ColorConstants = new Vector3(1, 1, 1);
    [SerializeField] private float m_NoiseTiling = 300;
    [Range(1, 60f)]
    [SerializeField] private float m_Speed = 10;
    [Range(2, 300)]
    [SerializeField] private float m_Amplitude = 20;
    [SerializeField] private Shader screenDistortShader = null;
    /// <summary>
    /// Created lazily in CheckResources on the first rendered frame.
    /// </summary>
    private Material screenDistortMaterial = null;

          
    /// <summary>
    /// A transitionTime of 0 skips the ramp-up and leaves the value at 0, so the effect switches
    /// off on the next Update.
    /// </summary>
    public void Update()
    {
        if (m_Transition <= 0)
        {
            this.enabled = false;
        }
    }

    [ContextMenu("On for 3: fade out")]
    public void TestOnFadeOff()
    {
        // Ramps in over 2 s, holds for 3 s, then ramps out over 2 s.
        TurnOnEffect(2, 3, true);
    }

    [ContextMenu("On for 3: snap out")]
    public void TestOnOff()
    {
        TurnOnEffect(2, 3, false);
    }

    public void TurnOnEffect(float transitionTime, float activeTime, bool transitionOut)
    {
        this.enabled = true;
        // The bool overload reuses the ramp-in time for the ramp-out when true, and passes 0 when
        // false, which makes the effect snap off.
        StartCoroutine(EffectRoutine(transitionTime, activeTime, transitionOut ? transitionTime : 0));
    }

    public void TurnOnEffect(float transitionTime, float activeTime, float transitionOutTime)
    {
        this.enabled = true;
        StartCoroutine(EffectRoutine(transitionTime, activeTime, transitionOutTime));
    }
    
    public IEnumerator EffectRoutine(float transitionTime, float activeTime, float transitionOut)
    {
        // In
        float time = 0;
        // For example, with transitionTime 2 and frames of 0.6 s, the value steps 0.3, 0.6, 0.9,
        // 1.2; the overshoot past 1 is clamped later by SmoothStep.
        while(time < transitionTime)
        {
            time += Time.deltaTime;
            m_Transition = time / transitionTime;
            yield return null;
        }

        // Block for active time
        yield return new WaitForSeconds(activeTime);

        // Out
        if (transitionOut > 0)
        {
            time = transitionOut;
            while (time > 0)
            {
                time -= Time.deltaTime;
                // The last step can go below 0, which Update still treats as off.
                m_Transition = time / transitionOut;
                yield return null;
            }            
        }
        else
        {
            m_Transition = 0;
        }
        yield return null;
    }

    public override bool CheckResources()
    {
        CheckSupport(false);

        screenDistortMaterial = CheckShaderAndCreateMaterial(screenDistortShader, screenDistortMaterial);

        if (!isSupported)
            ReportAutoDisable();
        return isSupported;
    }


    void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        // When the shader is unsupported, the frame is copied through unchanged.
        if (CheckResources() == false)
        {
            Graphics.Blit(source, destination);
            return;
        }

        // To get a smooth animation
        float intensity = Mathf.SmoothStep(0, 1, m_Transition);

        // Lerp amplitude
        float amplitude = Mathf.Lerp(300, m_Amplitude, intensity);

        // Get breaking the image effect
        var offsets = new Vector4(m_NoiseTiling, 61 - m_Speed, amplitude, 0.0f);

        // This is because the example worked on a 16:9 display arrangement
        float baseAspect = 0.15625f;
        // For example, 1920x1080 gives an aspect of about 1.778, so a strength of 0.05 becomes
        // about 0.0139 on x and 0.0078 on y.
        float aspect = (float)source.width / source.height;

        // Align aspect with the screen
        var intensityMultiplier = new Vector4(m_Strength.x * aspect * baseAspect, m_Strength.y * baseAspect, m_Strength.x * aspect * baseAspect, m_Strength.y * baseAspect);

        // Assign the shader's properties
        screenDistortMaterial.SetVector("_ColorConstants", m_ColorConstants);
        // Scaling by the smoothed intensity brings the distortion to zero at transition 0.
        screenDistortMaterial.SetVector("_Intensity", intensityMultiplier * intensity);
        // The y component is 61 minus speed, so speeds 1 to 60 map to 60 down to 1.
        screenDistortMaterial.SetVector("_Offsets", offsets);
        screenDistortMaterial.SetTexture("_NoiseTex", m_NoiseTexture);
        screenDistortMaterial.SetFloat("_Transition", m_Transition);        

        // Copies the source RenderTexture to the destination RenderTexture.
        Graphics.Blit(source, destination, screenDistortMaterial);
    }
}
