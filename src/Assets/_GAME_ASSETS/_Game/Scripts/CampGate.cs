using UnityEngine;

// The prequel camp's gate: locked until the key is brought to it, its doors swing open and slam closed on their hinges.
public class CampGate : MonoBehaviour
{
	// The hinge of each door, and how far (degrees about the hinge's up axis) it turns to stand open.
	public Transform[] mDoorHinges;
	public float[] mOpenAngles;

	public float mOpenDuration = 3.0f;
	public float mCloseDuration = 0.5f;

	public AudioClip mOpenAudio;
	public AudioClip mCloseAudio;

	private Quaternion[] mClosedRotations;
	private bool mIsLocked = true;
	private float mOpenAmount = 0.0f;	// 0 closed, 1 open
	private float mTargetAmount = 0.0f;
	private float mSwingDuration = 1.0f;

	void Awake()
	{
		mClosedRotations = new Quaternion[mDoorHinges.Length];
		for (int i = 0; i < mDoorHinges.Length; ++i)
		{
			mClosedRotations[i] = mDoorHinges[i].localRotation;
		}
	}

	public void SetGateUnlocked()
	{
		mIsLocked = false;
	}

	public void SwingGateOpen()
	{
		if (mIsLocked)
		{
			Debug.Log("CampGate: the gate is locked.");
			return;
		}

		mTargetAmount = 1.0f;
		mSwingDuration = mOpenDuration;
		if (mOpenAudio != null)
		{
			SoundManager.Instance.PlayClipAtLocation(mOpenAudio, transform.position);
		}
	}

	public void SwingGateClosed()
	{
		mTargetAmount = 0.0f;
		mSwingDuration = mCloseDuration;
		if (mCloseAudio != null)
		{
			SoundManager.Instance.PlayClipAtLocation(mCloseAudio, transform.position);
		}
	}

	void Update()
	{
		if (mOpenAmount == mTargetAmount)
			return;

		float step = mSwingDuration > 0.0f ? Time.deltaTime / mSwingDuration : 1.0f;
		if (mOpenAmount < mTargetAmount)
		{
			mOpenAmount = Mathf.Min(mOpenAmount + step, mTargetAmount);
		}
		else
		{
			mOpenAmount = Mathf.Max(mOpenAmount - step, mTargetAmount);
		}

		float swing = Mathf.SmoothStep(0.0f, 1.0f, mOpenAmount);
		for (int i = 0; i < mDoorHinges.Length; ++i)
		{
			Quaternion openRotation = mClosedRotations[i] * Quaternion.Euler(0.0f, mOpenAngles[i], 0.0f);
			mDoorHinges[i].localRotation = Quaternion.Slerp(mClosedRotations[i], openRotation, swing);
		}
	}
}
