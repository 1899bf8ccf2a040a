using UnityEngine;

// While enabled, the painting's picture flashes to mFlashColor at random moments; disabling it restores the painting.
public class PaintingFlasher : MonoBehaviour
{
	public Color mFlashColor = Color.red;
	public float mMinFlashDelay = 0.1f;
	public float mMaxFlashDelay = 0.8f;
	public float mFlashLength = 0.08f;

	private Renderer mRenderer;
	private Color mOriginalColor;
	private float mFlashTimer;
	private bool mFlashing;

	private void Awake()
	{
		mRenderer = GetComponentInChildren<Renderer>();
		// Renderer.material makes a per-renderer copy, so flashes don't affect other objects that
		// share the material.
		mOriginalColor = mRenderer.material.color;
	}

	private void Update()
	{
		mFlashTimer -= Time.deltaTime;
		if (mFlashTimer > 0.0f)
		{
			return;
		}

		// Each time the timer expires the state toggles. A flash lasts mFlashLength, and the gap
		// between flashes is random.
		mFlashing = !mFlashing;
		mRenderer.material.color = mFlashing ? mFlashColor : mOriginalColor;
		mFlashTimer = mFlashing ? mFlashLength : Random.Range(mMinFlashDelay, mMaxFlashDelay);
	}

	private void OnDisable()
	{
		if (mRenderer == null)
		{
			return;
		}

		mFlashing = false;
		// A zero timer makes the first Update after re-enabling start a flash immediately.
		mFlashTimer = 0.0f;
		mRenderer.material.color = mOriginalColor;
	}
}
