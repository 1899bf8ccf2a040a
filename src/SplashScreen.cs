/*
 * Runs the startup sequence as a small state machine. Update runs the per-frame checks for the
 * current state and sets the next one; UpdateState then applies that state's entry actions and
 * resets the state timer. Without a saved gamma the path is FADEIN, GAMMA_SCREEN, then GAMMA_POST
 * once GammaScreenComplete is called, then the logo; with one, FADEIN goes straight to the logo.
 * After the logo and a fade to black, the menu scene loads.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// Serializable so this UnityEvent&lt;int&gt; can be set up in the Inspector.
/// </summary>
[System.Serializable]
public class EventCallback_Int : UnityEvent<int> { }

public class SplashScreen : MonoBehaviour {

	/// <summary>
	/// Seconds the logo stays before SPLASH_POST; WAIT_TIME is the length of the PAUSE state.
	/// </summary>
	private const float SPLASH_WAIT_TIME = 4.0f;
	private const float WAIT_TIME = 2.0f;

	public FullScreenFade m_ScreenFade;
	public GammaScreen m_GammaScreen;
	private CanvasGroup m_GammaCanvasGroup;
	public CanvasGroup m_NoGammaScreenRelatedCanvasGroup;
	/// <summary>
	/// Seconds over which the gamma screen and its related canvas fade out during GAMMA_POST.
	/// </summary>
	public float m_GammaScreenFadeTime = 0.5f;
	private float m_GammaScreenFadeTimer = 0.0f;

	public AudioLevelsScreen m_AudioLevelsScreen;

	public GameObject m_BlackBG;
	public GameObject m_HellbentLogo;
	public Scrollbar m_TestScrollbar;

	float mStateTimer = 0.0f;
	AsyncOperation mAsync;

	public enum SplashState
	{
		NONE, 
		FADEIN,
		PAUSE,
		FADEOUT,
		GAMMA_SCREEN,
		GAMMA_POST,
		SPLASH_LOGO,
		SPLASH_POST,
		LOAD
	}

	/// <summary>
	/// Update writes the next state; UpdateState copies it into the current state and runs entry
	/// actions whenever the two differ.
	/// </summary>
	SplashState mCurrentSplashState = SplashState.NONE;
	SplashState mNextSplashState = SplashState.NONE;
	bool m_GammaWasSet = false;

	void Awake()
	{
		m_GammaCanvasGroup = m_GammaScreen.gameObject.GetComponent<CanvasGroup>();
	}

	// Use this for initialization
	void Start () {
		mNextSplashState = SplashState.FADEIN;

		// -1 marks a missing value, so any other stored gamma counts as set; the gamma screen, its
		// UI and the cursor are then hidden.
		m_GammaWasSet = (SaveGameController.Instance.GetFloat("Gamma", -1.0f) != -1.0f) ? true : false;
		m_BlackBG.gameObject.SetActive(m_GammaWasSet);
		InterfaceTransitionManager.Instance.gameObject.SetActive(!m_GammaWasSet);
		m_GammaScreen.gameObject.SetActive(!m_GammaWasSet);
		m_NoGammaScreenRelatedCanvasGroup.gameObject.SetActive(!m_GammaWasSet);
		Cursor.visible = !m_GammaWasSet;

		m_AudioLevelsScreen.gameObject.SetActive(false);
	}

	/// <summary>
	/// Entry actions run once, at the end of the frame the state changes. FADEIN sets its successor
	/// immediately, so that state is entered on the following frame.
	/// </summary>
	void UpdateState ()
	{
		if (mNextSplashState != mCurrentSplashState)
		{
			mCurrentSplashState = mNextSplashState;

			switch (mCurrentSplashState)
			{
			case SplashState.FADEIN:
				if (m_GammaWasSet) { mNextSplashState = SplashState.SPLASH_LOGO; }
				else { mNextSplashState = SplashState.GAMMA_SCREEN; }
				SceneManager.Instance.SetFadeToBlack(false, 1.0f);
				break;
			case SplashState.GAMMA_SCREEN:
				m_GammaScreen.gameObject.SetActive(true);
				SceneManager.Instance.SetFadeToBlack(false, 1.0f);
				InterfaceTransitionManager.Instance.gameObject.SetActive(true);
				break;
			case SplashState.GAMMA_POST:
				InterfaceTransitionManager.Instance.gameObject.SetActive(false);
				SceneManager.Instance.SetFadeToBlack(true, 1.0f);
				break;
			case SplashState.SPLASH_LOGO:

				m_HellbentLogo.SetActive(true);

				SceneManager.Instance.SetFadeToBlack(false, 1.0f);

				break;
			case SplashState.SPLASH_POST:
				SceneManager.Instance.SetFadeToBlack(true, 1.0f);
				break;
			case SplashState.PAUSE:

				break;
			case SplashState.FADEOUT:
				SceneManager.Instance.SetFadeToBlack(true, 1.0f);
				break;
			case SplashState.LOAD:
				SceneManager.Instance.LoadScene(SceneManager.LoadingScene.MENU);
				break;

			}

			// Reset only on a change, so mStateTimer measures the time spent in the current state.
			mStateTimer = 0.0f;
		}
	}

	/// <summary>
	/// Called when the gamma screen is finished. It moves to GAMMA_POST and stops the gamma and
	/// related canvases taking input while they fade.
	/// </summary>
	public void GammaScreenComplete()
	{
		mNextSplashState = SplashState.GAMMA_POST;
		InterfaceTransitionManager.Instance.m_InterfaceTransitionManager_CanvasGroup.interactable = false;
		InterfaceTransitionManager.Instance.m_InterfaceTransitionManager_CanvasGroup.blocksRaycasts = false;
		m_GammaCanvasGroup.interactable = false;
		m_GammaCanvasGroup.blocksRaycasts = false;
		m_NoGammaScreenRelatedCanvasGroup.interactable = false;
		m_NoGammaScreenRelatedCanvasGroup.blocksRaycasts = false;
	}
	public void AudioScreenComplete()
	{
	}

	// Update is called once per frame
	void Update () {
		// Reselects the transition manager's select button whenever nothing is selected, e.g.
		// after a mouse click on empty space.
		if (EventSystem.current.currentSelectedGameObject == null)
		{
			EventSystem.current.SetSelectedGameObject(InterfaceTransitionManager.Instance.m_SelectButtonObject);
		}



		mStateTimer += Time.deltaTime;

		switch (mCurrentSplashState)
		{
		case SplashState.FADEIN:

			break;
		case SplashState.GAMMA_SCREEN:
			if (KeyCodeInputManager.Instance.GamepadMode == true)
			{
				Cursor.visible = false;
				Cursor.lockState = CursorLockMode.Locked;
			}
			else
			{
				Cursor.visible = true;
				Cursor.lockState = CursorLockMode.None;
			}
			break;
		// Alpha falls linearly with the fade timer; e.g. with a fade time of 0.5, alpha is 0.5
		// after 0.25 s. Once the scene fade reports done, the timer is forced to the full time so
		// alpha ends at 0.
		case SplashState.GAMMA_POST:
			m_GammaScreenFadeTimer += Time.deltaTime;
			if (SceneManager.Instance.IsFinishedFading == true)
			{
				mNextSplashState = SplashState.SPLASH_LOGO;
				m_GammaScreenFadeTimer = m_GammaScreenFadeTime;
			}
			m_GammaCanvasGroup.alpha = 1.0f - (m_GammaScreenFadeTimer / m_GammaScreenFadeTime);
			m_NoGammaScreenRelatedCanvasGroup.alpha = m_GammaCanvasGroup.alpha;
			Cursor.visible = false;
			Cursor.lockState = CursorLockMode.Locked;
			break;
		case SplashState.SPLASH_LOGO:
			if (mStateTimer > SPLASH_WAIT_TIME) {
				mNextSplashState = SplashState.SPLASH_POST;
			}
			break;
		case SplashState.SPLASH_POST:
			if (SceneManager.Instance.IsFinishedFading == true)
			{
				mNextSplashState = SplashState.LOAD;
			}
			break;
		case SplashState.PAUSE:
			if (mStateTimer > WAIT_TIME) {
				mNextSplashState = SplashState.FADEOUT;
			}
			break;
		case SplashState.FADEOUT:
			if (SceneManager.Instance.IsFinishedFading == true) {
				mNextSplashState = SplashState.LOAD;
			}
			break;

		}

		// Called last, so a next state set above takes effect on this same frame.
		UpdateState ();
	}
}
