using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Runs a night in the forest (Main and MainPrequel): starts the night selected in the menu, the intro and outro typewriter cutscenes,
/// pausing, dawn, the player's death and the way back to the menu.
/// </summary>
public class GameManager : MonoBehaviour
{
	public enum EGameState
	{
		IN_GAME,			// In the gameplay scene, the night not running (cutscenes, suspended, leaving)
		GAMEPLAY,			// The night is running
		PAUSE,				// The pause menu is open
		TRANS_TO_DAYLIGHT,	// Fading out at dawn
		SHOW_DAYLIGHT,		// The sunrise is shown
	}

	private const int LAST_NORMAL_LEVEL = 4;
	private const int EPILOGUE_LEVEL = 5;
	private const float DAYLIGHT_FADE_TIME = 2.0f;
	private const float OUTRO_FADE_TIME = 1.0f;

	private const string FPS_CONTROLLER_NAME = "FPSController";
	private const string FPS_CONTROLLER_PREQUEL_NAME = "FPSController_Prequel";

	// HUD and cutscenes
	public TutorialText mTutorialText;
	public PickupIcon mPickupIcon;
	public MatchCounter mMatchCounter;
	public HourPopup mHourPopup;
	public GameObject mCutscene;
	public Typewriter mTypewriter;
	public PauseMenu mPauseMenu;

	// Found when the scene starts
	public Player mPlayer;
	public PlayerController mPlayerController;
	public Letterbox mLetterbox;

	public EGameState mCurrentGameState = EGameState.IN_GAME;
	public DeathHintText.HINTFLAGS mDeathHintFlags = DeathHintText.HINTFLAGS.RANDOM;

	static GameManager sInstance;
	public static GameManager Instance { get { return sInstance; } }

	int mLevel;
	bool mPrequelLevel;

	bool mShowingCutscene = false;
	bool mShowingOutro = false;
	Queue<Typewriter.TYPEWRITER_SCENE> mCutsceneQueue = new Queue<Typewriter.TYPEWRITER_SCENE>();

	float mTimeScaleBeforePause = 1.0f;

	public Player Player { get { return mPlayer; } }
	public int Level { get { return mLevel; } }
	public bool IsPrequellevel { get { return mPrequelLevel; } }
	public bool IsLastLevel { get { return !mPrequelLevel && mLevel == EPILOGUE_LEVEL; } }

	public EGameState GameState
	{
		get { return mCurrentGameState; }
		set { mCurrentGameState = value; }
	}

	private void Awake()
	{
		sInstance = this;

		// The night and the series picked in the menu (no night picked means the first one)
		mLevel = Mathf.Max(0, SceneManager.Instance.SelectedLevel);
		mPrequelLevel = SceneManager.Instance.SelectedLevelSeries == SceneManager.LevelSeries.PREQUEL;

		GameObject fpsController = GameObject.Find(mPrequelLevel ? FPS_CONTROLLER_PREQUEL_NAME : FPS_CONTROLLER_NAME);
		mPlayer = fpsController.GetComponentInChildren<Player>();
		mPlayerController = mPlayer.GetComponent<PlayerController>();

		mLetterbox = SceneManager.Instance.LetterBox;

		mCurrentGameState = EGameState.IN_GAME;
	}

	private void Start()
	{
		// The other managers get ready in their own Start (the enemy manager clears its enemies), so the night begins once they have.
		StartCoroutine(BeginNight());
	}

	IEnumerator BeginNight()
	{
		yield return null;

		StartLevel();
	}

	/// <summary>
	/// Starts the selected night: the world, the enemies and the player are reset and the intro typewriter plays.
	/// </summary>
	private void StartLevel()
	{
		Debug.Log("[GAME] Starting night " + mLevel + (mPrequelLevel ? " (prequel)" : ""));

		mCurrentGameState = EGameState.IN_GAME;
		mDeathHintFlags = DeathHintText.HINTFLAGS.RANDOM;

		ForestManager.Instance.ResetWorld();
		EnemyManager.Instance.InitializeEnemies();
		mPlayer.ResetPlayer();

		mShowingOutro = false;
		mCutsceneQueue.Clear();
		mCutsceneQueue.Enqueue((Typewriter.TYPEWRITER_SCENE)mLevel);
		PlayNextCutscene();
	}

	/// <summary>
	/// The intro is over: the night runs and the player takes control.
	/// </summary>
	private void BeginGameplay()
	{
		Debug.Log("[GAME] Night " + mLevel + " begins");

		mCurrentGameState = EGameState.GAMEPLAY;

		Cursor.visible = false;
		Cursor.lockState = CursorLockMode.Locked;

		mHourPopup.Show(mLevel);

		if (mPrequelLevel)
		{
			// The prequel starts with the on-rails walk to the camp, torch in hand; the event hands control over.
			mPlayer.EquipFlashlight();
			EventManager.Instance.ForceStartEvent(EventManager.Instance.mPrequelGraveyardEvent);
		}
		else
		{
			mPlayerController.SetControllerState(PlayerController.EControlState.FULLCONTROL);
			mTutorialText.ShowTutorial(TutorialText.TutorialType.SURVIVE_THE_NIGHT);
		}
	}

	private void PlayNextCutscene()
	{
		Typewriter.TYPEWRITER_SCENE scene = mCutsceneQueue.Dequeue();

		mCutscene.SetActive(true);
		mTypewriter.Clear();
		mTypewriter.SetTypewriterScene(scene);
		mTypewriter.StartTyping();

		mShowingCutscene = true;
	}

	private void UpdateCutscene()
	{
		if (KeyCodeInputManager.Instance.GetControlDown(KeyCodeInputManager.GAME_CONTROLS.GC_SUBMIT))
		{
			mTypewriter.AdvanceCutscene();
		}

		if (mTypewriter.IsTyping)
			return;

		mShowingCutscene = false;
		mTypewriter.ClearAll();

		if (mCutsceneQueue.Count > 0)
		{
			PlayNextCutscene();
		}
		else if (mShowingOutro)
		{
			ReturnToMenuAfterNight();
		}
		else
		{
			mCutscene.SetActive(false);
			BeginGameplay();
		}
	}

	/// <summary>
	/// Dawn (called by the ForestManager when the night is over): the next night is unlocked and saved and the sunrise is shown.
	/// </summary>
	public void FinishLevel()
	{
		Debug.Log("[GAME] Night " + mLevel + " survived!");

		mCurrentGameState = EGameState.TRANS_TO_DAYLIGHT;
		mPlayerController.SetControllerState(PlayerController.EControlState.INACTIVE);

		SaveGameController saveGameController = SaveGameController.Instance;
		if (mLevel >= LAST_NORMAL_LEVEL)
		{
			saveGameController.SaveBeatenLastNormalLevel(true);
		}
		else if (saveGameController.GetLevelUnlocked() < mLevel + 1)
		{
			saveGameController.SaveLevelUnlocked(mLevel + 1);
		}

		StartCoroutine(DoTransitionToDaylight());
	}

	IEnumerator DoTransitionToDaylight()
	{
		SceneManager.Instance.SetFadeToBlack(true, DAYLIGHT_FADE_TIME);
		while (!SceneManager.Instance.IsFinishedFading)
		{
			yield return null;
		}

		EnemyManager.Instance.RemoveEnemies();
		SoundManager.Instance.StopAllChaseMusic();
		mTutorialText.HideTutorial();

		mPlayer.SetDaytimePosition();
		ForestManager.Instance.SetDaylightMode();
		mPlayerController.SetControllerState(PlayerController.EControlState.INACTIVE);

		mCurrentGameState = EGameState.SHOW_DAYLIGHT;
		SceneManager.Instance.SetFadeToBlack(false, DAYLIGHT_FADE_TIME);
	}

	/// <summary>
	/// The end of a night (after the sunrise, or after the epilogue's finale): the ending typewriter plays if the night has one, then back to the menu.
	/// </summary>
	public void ShowTypewriterOutro()
	{
		Debug.Log("[GAME] Outro of night " + mLevel);

		mCurrentGameState = EGameState.IN_GAME;
		mPlayerController.SetControllerState(PlayerController.EControlState.INACTIVE);
		mTutorialText.HideTutorial();
		SoundManager.Instance.StopAllChaseMusic();

		mShowingOutro = true;
		mCutsceneQueue.Clear();
		if (IsLastLevel)
		{
			mCutsceneQueue.Enqueue(Typewriter.TYPEWRITER_SCENE.END_EPILOGUE_1);
			mCutsceneQueue.Enqueue(Typewriter.TYPEWRITER_SCENE.END_EPILOGUE_2);
		}
		else if (!mPrequelLevel && mLevel == LAST_NORMAL_LEVEL)
		{
			mCutsceneQueue.Enqueue(Typewriter.TYPEWRITER_SCENE.END_4AM_GOOD);
		}

		if (mCutsceneQueue.Count == 0)
		{
			ReturnToMenuAfterNight();
			return;
		}

		// The epilogue's finale leaves the screen faded out
		SceneManager.Instance.SetFadeToBlack(false, OUTRO_FADE_TIME);
		PlayNextCutscene();
	}

	private void ReturnToMenuAfterNight()
	{
		if (IsLastLevel)
		{
			SaveGameController.Instance.SaveBeatenEpilogue(true);
		}

		SceneManager.Instance.LoadScene(SceneManager.LoadingScene.MENU);
	}

	/// <summary>
	/// The player was killed (called by Player.KillPlayer): the hint for this death is kept for the loading screen and the night starts again.
	/// </summary>
	public void SetPlayerDead()
	{
		// Already leaving the scene
		if (SceneManager.Instance.IsLoading)
			return;

		Debug.Log("[GAME] Player died on night " + mLevel + " (" + mDeathHintFlags + "), restarting the night");

		mCurrentGameState = EGameState.IN_GAME;
		mPlayer.SetPlayerState(Player.PlayerState.DEAD);

		// A death with no flags has no hint: DeathHintText only picks among hints that share a flag with the death
		if (mDeathHintFlags != DeathHintText.HINTFLAGS.RANDOM)
		{
			SceneManager.Instance.mDeathHint.PresentHint(mDeathHintFlags);
		}
		SceneManager.Instance.LoadScene(mPrequelLevel ? SceneManager.LoadingScene.GAMEPLAY_PREQUEL : SceneManager.LoadingScene.GAMEPLAY, mLevel);
	}

	/// <summary>
	/// Opens the pause menu, or closes it and goes back to where the game was.
	/// </summary>
	public void SetPause()
	{
		if (mCurrentGameState == EGameState.PAUSE)
		{
			mCurrentGameState = mPauseMenu.m_PrevGameState;
			mPauseMenu.Exit();
			Time.timeScale = mTimeScaleBeforePause;

			if (mShowingCutscene && mTypewriter.IsTyping)
			{
				mTypewriter.TogglePause();
			}

			Cursor.visible = false;
			Cursor.lockState = CursorLockMode.Locked;
		}
		else
		{
			mPauseMenu.m_PrevGameState = mCurrentGameState;
			mCurrentGameState = EGameState.PAUSE;
			mTimeScaleBeforePause = Time.timeScale;
			Time.timeScale = 0.0f;

			if (mShowingCutscene && mTypewriter.IsTyping)
			{
				mTypewriter.TogglePause();
			}

			mPauseMenu.Enter();
		}
	}

	/// <summary>
	/// Leaves the night for the main menu (from the pause menu).
	/// </summary>
	public void ResumeToMainMenu()
	{
		if (mCurrentGameState == EGameState.PAUSE)
		{
			SetPause();
		}

		mCurrentGameState = EGameState.IN_GAME;
		Time.timeScale = 1.0f;
		mPlayerController.SetControllerState(PlayerController.EControlState.INACTIVE);

		SceneManager.Instance.LoadScene(SceneManager.LoadingScene.MENU);
	}

	/// <summary>
	/// Holds the night (the clock, events and random sounds) while something is looked at, and lets it run again; t is the delay before it applies.
	/// </summary>
	public void SuspendGameplay(bool suspend, float t)
	{
		if (t > 0.0f)
		{
			StartCoroutine(DoSuspendGameplay(suspend, t));
		}
		else
		{
			ApplySuspendGameplay(suspend);
		}
	}

	IEnumerator DoSuspendGameplay(bool suspend, float t)
	{
		yield return new WaitForSeconds(t);

		ApplySuspendGameplay(suspend);
	}

	private void ApplySuspendGameplay(bool suspend)
	{
		EGameState state = suspend ? EGameState.IN_GAME : EGameState.GAMEPLAY;

		// When paused, the state comes back on resume
		if (mCurrentGameState == EGameState.PAUSE)
		{
			mPauseMenu.m_PrevGameState = state;
		}
		else
		{
			mCurrentGameState = state;
		}
	}

	private void Update()
	{
		if (KeyCodeInputManager.Instance.GetControlDown(KeyCodeInputManager.GAME_CONTROLS.GC_PAUSE) && !SceneManager.Instance.IsLoading)
		{
			// The quit confirmation answers for itself
			if (mCurrentGameState != EGameState.PAUSE || !mPauseMenu.IsInSubMenu())
			{
				SetPause();
			}
		}

		if (mShowingCutscene && mCurrentGameState != EGameState.PAUSE)
		{
			UpdateCutscene();
		}
	}
}
