using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Shakes its transform (a camera under a moving parent) around its rest local position with the sum of its shake instances.
/// </summary>
public class CameraShaker : MonoBehaviour
{
	//! The position influence a new shake starts with.
	public Vector3 mDefaultPosInfluence = new Vector3(0.15f, 0.15f, 0.15f);

	//! The shakes running now; a shake is removed once it has faded out.
	public List<CameraShakeInstance> ShakeInstances = new List<CameraShakeInstance>();

	private Vector3 mRestPosition;

	void Awake()
	{
		mRestPosition = transform.localPosition;
	}

	void Update()
	{
		Vector3 shakeOffset = Vector3.zero;
		for (int i = ShakeInstances.Count - 1; i >= 0; i--)
		{
			CameraShakeInstance shake = ShakeInstances[i];
			shakeOffset += shake.UpdateShake(Time.deltaTime);
			if (shake.State == CameraShakeInstance.ShakeState.INACTIVE)
			{
				ShakeInstances.RemoveAt(i);
			}
		}

		transform.localPosition = mRestPosition + shakeOffset;
	}

	/// <summary>
	/// Starts a shake of this magnitude and roughness (its speed), fading in over the given time.
	/// </summary>
	public CameraShakeInstance StartShake(float magnitude, float roughness, float fadeInTime)
	{
		CameraShakeInstance shake = new CameraShakeInstance(magnitude, roughness, fadeInTime);
		shake.PositionInfluence = mDefaultPosInfluence;
		ShakeInstances.Add(shake);
		return shake;
	}

	/// <summary>
	/// Whether a shake is running that is not fading out.
	/// </summary>
	public bool AnyActiveInstances()
	{
		foreach (CameraShakeInstance shake in ShakeInstances)
		{
			if (shake.State == CameraShakeInstance.ShakeState.FADING_IN || shake.State == CameraShakeInstance.ShakeState.SUSTAINED)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Sets how far each axis of every running shake moves.
	/// </summary>
	public void SetPositionInfluences(Vector3 influence)
	{
		foreach (CameraShakeInstance shake in ShakeInstances)
		{
			shake.PositionInfluence = influence;
		}
	}

	/// <summary>
	/// Fades every running shake out over the given time.
	/// </summary>
	public void StopShaking(float fadeOutTime)
	{
		foreach (CameraShakeInstance shake in ShakeInstances)
		{
			shake.StartFadeOut(fadeOutTime);
		}
	}
}
