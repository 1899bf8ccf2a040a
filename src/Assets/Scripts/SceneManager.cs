/*
 * Persistent singleton that carries the game across scene changes behind a fade to black and a
 * loading screen. LoadScene shuts down the outgoing gameplay scene and records the target.
 * StartLoad maps that target to a scene name, starts a fade to black and launches the DoLoadScene
 * coroutine, which sequences the loading images, the asynchronous load and the fade back in. Three
 * independent tweens (the black overlay, the loading icon with its text and hint, and the loading
 * background) are armed by SetFadeToBlack, SetLoadingImage and SetBackgroundImage and advanced
 * each frame in Update. The coroutine polls their flags to know when each step is done.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine.SceneManagement;
using System.Text;

/// <summary>
/// This class handles scene changes, fading and loading transitions.
/// </summary>
public class SceneManager : MonoBehaviour {
	/*======================================================================*/
	/* DEFINITIONS
	/*======================================================================*/
	public enum LoadingScene { MENU, CREDITS, CUTSCENE, GAMEPLAY, GAMEPLAY_PREQUEL, WICKBUTT };
    /// <summary>
    /// Exposed through SelectedLevelSeries; INVALID and COUNT bracket the valid values.
    /// </summary>
    public enum LevelSeries
    {
        INVALID = -1,
        NORMAL,
        PREQUEL,
        COUNT
    }

	/*======================================================================*/
	/* VARIABLES
	/*======================================================================*/

    private Letterbox mLetterbox;

    /// <summary>
    /// Set by the first instance to run Awake; later duplicates destroy themselves.
    /// </summary>
    private static SceneManager sInstance = null;

	private LoadingScene mLoadingScene;
	private AsyncOperation mAsync;

	/// <summary>
	/// Seconds between steps of the loading-text dot animation.
	/// </summary>
	public float mLoadingBlinkerTime = 0.5f;
	public DeathHintText mDeathHint;
	private TMPro.TextMeshProUGUI mDeathHintText;
	public Image mLoadingImage_Main;
	public Image mLoadingImage_Prequel;
	public Image mLoadingBackground;
	public Image mFadeImage;
	/// <summary>
	/// True when the prequel loading image replaces the main one; set by LoadScene and read by
	/// SetLoadingImage and Update.
	/// </summary>
	[HideInInspector] public bool mIsFallTime;
	public CanvasGroup mLoadingText_CanvasGroup;
	private TMPro.TextMeshProUGUI mLoadingText;
	private float mLoadingBlinkerTimer = 0.0f;
	private int mCurrentBlinker = 0;
	public TMPro.TextMeshProUGUI mCenterText;

	private string mSceneName = "";
	/// <summary>
	/// Each tween keeps a start alpha, a target alpha, a duration in seconds and a normalized timer
	/// that Update runs from 0 to 1.
	/// </summary>
	private float mFadeBackgroundStart = 1.0f;
	private float mFadeBackgroundTarget = 1.0f;
	private float mFadeBackgroundDuration = 1.0f;
	private float mFadeBackgroundTimer = 0.0f;
	private float mLoadingIconStart = 1.0f;
	private float mLoadingIconTarget = 1.0f;
	private float mLoadingIconDuration = 0.25f;
	private float mLoadingIconTimer = 0.0f;
	private float mFadeStart = 1.0f;
	private float mFadeTarget = 1.0f;
	private float mFadeDuration = 1.0f;
	private float mFadeTimer = 0.0f;
	private bool mIsFading = false;
	private bool mIsLoading = false;
	private bool mIsFadingLoadingIcon = false;
    private bool mIsFadingBackground = false;
	private bool mReturningToCredits = false;
	private bool mShowLoadingImage = true;
    /// <summary>
    /// -1 means no level chosen; LoadScene overwrites it only when levelNum is not -1.
    /// </summary>
    private int mSelectedLevel = -1;
    private LevelSeries mSelectedLevelSeries = LevelSeries.NORMAL;
	/// <summary>
	/// Time.time before which DoLoadScene keeps the loading screen up, even after the load has
	/// finished.
	/// </summary>
	private float mEndLoadingTime = 0.0f;

	public bool mAlreadyVisitedMainMenu = false;

	/// <summary>
	/// Reused across blinker steps rather than created for each one.
	/// </summary>
	private StringBuilder mLoadingTextStringBuilder = new StringBuilder(32);

	public ScreenResolutionManager mScreenResolutionManager = new ScreenResolutionManager();

    public int SelectedLevel
    {
        get { return mSelectedLevel; }
        set { mSelectedLevel = value; }
    }
    public LevelSeries SelectedLevelSeries
    {
        get { return mSelectedLevelSeries; }
        set { mSelectedLevelSeries = value; }
    }

	public bool ReturnToCredits { get { return mReturningToCredits; } }

    public Letterbox LetterBox { get { return mLetterbox; } }

    public static SceneManager Instance { get { return sInstance; } }

	public bool IsFinishedFading { get { return !mIsFading; } }
	public bool IsLoading { get { return mIsLoading; } }

	/*======================================================================*/
	/* METHODS
	/*======================================================================*/
	/// <summary>
	/// Fades the screen to black.
	/// </summary>
	/// <param name="onoff">If set to <c>true</c>, it fades to black.</param>
	/// <param name="fadeDuration">Fade duration.</param>
	public void SetFadeToBlack( bool onoff, float fadeDuration = 1.0f ) 
	{
		// The image is enabled even for a fade-out so it keeps drawing while alpha drops; Update
		// disables it once alpha reaches 0.
		mFadeImage.enabled = true;
		mIsFading = true;
		mFadeTimer = 0.0f;

		// Starting from the current alpha lets a new fade take over mid-fade without a jump, e.g.
		// a fade to black called at alpha 0.4 runs from 0.4 to 1 over the full duration.
		mFadeStart = mFadeImage.color.a;

		if ( onoff ) 
		{
			mFadeTarget = 1.0f;
		} 
		else 
		{
			mFadeTarget = 0.0f;
		}

		mFadeDuration = fadeDuration;
	}

	private void SetLoadingImage(bool onoff, float duration = 0.25f)
	{
		// Only the image for the current series is shown, chosen by mIsFallTime; the other is
		// disabled.
		if(mIsFallTime)
		{
			mLoadingImage_Prequel.enabled = true;
			mLoadingImage_Main.enabled = false;
		}
		else
		{
			mLoadingImage_Prequel.enabled = false;
			mLoadingImage_Main.enabled = true;
		}
		
		mLoadingText_CanvasGroup.gameObject.SetActive( true );
		mIsFadingLoadingIcon = true;
		mLoadingIconTimer = 0.0f;
		// The start alpha is read from the image being shown, because Update writes alpha only to
		// that one.
		if(mIsFallTime)
			mLoadingIconStart = mLoadingImage_Prequel.color.a;
		else
			mLoadingIconStart = mLoadingImage_Main.color.a;

		if ( onoff )
		{
			mLoadingIconTarget = 1.0f;
		} 
		else 
		{
			mLoadingIconTarget = 0.0f;
		}

		mLoadingIconDuration = duration;
	}

	private void SetBackgroundImage(bool onoff, float duration = 0.25f)
	{
		mLoadingBackground.enabled = true;
		mIsFadingBackground = true;
		mFadeBackgroundTimer = 0.0f;
		mFadeBackgroundStart = mLoadingBackground.color.a;

		if ( onoff )
		{
			mFadeBackgroundTarget = 1.0f;
		} 
		else 
		{
			mFadeBackgroundTarget = 0.0f;
		}

		mFadeBackgroundDuration = duration;
	}

	// PUBLIC METHODS

	/// <summary>
	/// Start up.
	/// </summary>
	private void Awake()
	{
		// grab the letterbox from our children
		mLetterbox = GetComponentInChildren<Letterbox>();

		// singleton creation
		if( sInstance == null )
		{
			// Only the first instance survives scene loads, because DontDestroyOnLoad keeps it and
			// its children alive across later LoadLevelAsync calls.
			sInstance = this;

			// Prevent the Loading Screen from Destroying on Load
			DontDestroyOnLoad( this );

			// Hack - enable the to avoid inspector behaviour
			mLoadingImage_Prequel.gameObject.SetActive( true );
			mLoadingImage_Main.gameObject.SetActive( true );
			mLoadingBackground.gameObject.SetActive( true );
			mFadeImage.gameObject.SetActive( true );
			mLoadingText_CanvasGroup.gameObject.SetActive( true );
			mLoadingText = mLoadingText_CanvasGroup.GetComponent<TMPro.TextMeshProUGUI>();
			mDeathHintText = mDeathHint.GetComponent<TMPro.TextMeshProUGUI>();

			// Setup the transition
			mFadeTarget = 1.0f;
			// The overlay starts fully black with the loading visuals transparent, and the
			// fade-out below reveals the first scene over one second.
			mFadeImage.color = new Color( 0.0f, 0.0f, 0.0f, 1.0f );
			mLoadingImage_Prequel.color = new Color( 1.0f, 1.0f, 1.0f, 0.0f );
			mLoadingImage_Main.color = new Color( 1.0f, 1.0f, 1.0f, 0.0f );
			mLoadingText_CanvasGroup.alpha = 0.0f;
			mLoadingBackground.color = new Color( 0.0f, 0.0f, 0.0f, 0.0f );

			SetFadeToBlack( false, 1.0f );
		}
		else
		{
			// A second copy removes its whole GameObject, so the first stays the sole instance.
			Destroy( gameObject );
		}
	}
	
	// Use this for initialization
	void Start () {
		mScreenResolutionManager.Initialize();

		// Initialize the QualitySettings settings
		SaveGameController saveGameController = SaveGameController.Instance;
		// -1 marks a value not yet saved; on a first run, quality level 3 is stored before the
		// settings are applied from the save.
		int qualityLevel = saveGameController.GetInt("QualityLevel", -1);
		if(qualityLevel == -1)
		{
			qualityLevel = 3;
			saveGameController.SetInt("QualityLevel", qualityLevel);
		}

		saveGameController.UpdateQualitySettingsFromSave();
	}
	
	/// <summary>
	/// Load a new scene with the loading transition.
	/// </summary>
	/// <param name="scene">Scene to load.</param>
	/// <param name="levelNum">Level number. If it's the gameplay scene. Defaults to -1.</param>
	public void LoadScene( LoadingScene scene, int levelNum = -1, bool showLoading = true )
	{
		// Figure out which archieve to load
		// And stop all the music, etc so there's no overlaps later on
		string currentLevel = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;

        // If we are going to the game, assume it is the main series dimension every time.
        if (scene == LoadingScene.GAMEPLAY_PREQUEL)
        {
            // Prequel loads always use the prequel loading image; other targets use it only when
            // leaving MainPrequel.
            mIsFallTime = true;
        }
        else
        {
            mIsFallTime = false;

            // Need to check if we are not in falling dimension during the end game.
            if (currentLevel == "MainPrequel")
            {
                mIsFallTime = true;
            }
        }

		// Leaving a gameplay scene stops the tutorial text, cutscene, HUD counters, pickup icon,
		// subtitles, prequel barks and chase music, so none of them carry into the loading screen.
		if( (currentLevel == "Main" || currentLevel == "MainPrequel") ) 
		{
			if(GameManager.Instance != null && GameManager.Instance.mTutorialText != null )
			{
				GameManager.Instance.mTutorialText.HideTutorial();
				GameManager.Instance.mCutscene.gameObject.SetActive( false );
				if(GameManager.Instance.mMatchCounter != null)
				{
					GameManager.Instance.mMatchCounter.Hide();
				}
				
				if(GameManager.Instance.mPickupIcon != null)
				{
					GameManager.Instance.mPickupIcon.ClearPickupIcon();
				}
			}
			
			if(SubtitleManager.Instance != null)
			{
				SubtitleManager.Instance.AbortSubtitle();
			}

			if(currentLevel == "MainPrequel" && AudioBanksManager.Instance != null)
			{
				AudioBanksManager.Instance.StopAllCoroutines();
				AudioBanksManager.Instance.StopBark();
				AudioBanksManager.Instance.enabled = false;
			}
			
			if(SoundManager.Instance != null)
			{
				SoundManager.Instance.StopAllChaseMusic();
			}
		}

		// -1 keeps the previously selected level, so non-gameplay loads do not clear it.
		if ( levelNum != -1 )
		{
			mSelectedLevel = levelNum;
		}
		mShowLoadingImage = showLoading;

		mLoadingScene = scene;
		StartLoad();
	}

	// PRIVATE METHODS

	/// <summary>
	/// Sets up the loading process by fading the screen to black and then loading the next scene
	/// </summary>
	private void StartLoad()
	{
		// An enum value without a case logs an error and leaves the name as invalid.
		mSceneName = "invalid";
		switch ( mLoadingScene )
		{
		case LoadingScene.MENU:
			{
				mSceneName = "Menu";
				mReturningToCredits = false;
			}
			break;
		case LoadingScene.CREDITS:
			{
				mSceneName = "Menu";
				mReturningToCredits = true;
			}
			break;
		case LoadingScene.CUTSCENE:
			{
				mSceneName = "Cutscene";
			}
			break;
		case LoadingScene.GAMEPLAY:
			{
				mSceneName = "Main";
			}
			break;
        case LoadingScene.GAMEPLAY_PREQUEL:
            {
                mSceneName = "MainPrequel";
            }
            break;
		case LoadingScene.WICKBUTT:
			{
				mSceneName = "WickButt";
			}
			break;
		default:
			{
				Debug.LogError( "ERROR: Invalid scene loaded" );
			}
			break;
		}

		// The coroutine is started by name, and its first step waits for this one-second fade to
		// black.
		SetFadeToBlack( true, 1.0f );
		StartCoroutine( "DoLoadScene" );
	}
	
	/// <summary>
	/// Coroutine that asynchronously loads the new scene.
	/// </summary>
	/// <returns>The load scene.</returns>
	private IEnumerator DoLoadScene()
	{
		// Set for the whole coroutine and cleared at its end; IsLoading exposes it.
		mIsLoading = true;

		// Wait until the fade is finished
		while ( !IsFinishedFading )
		{
			UpdateLoadingBlinker();
			yield return null;
		}
		
		// Taken once the screen is black, so the loading screen lasts at least 2 to 4 seconds from
		// here however fast the load is.
		mEndLoadingTime = Time.time + UnityEngine.Random.Range(2.0f, 4.0f);

		// With the loading image, the background fades in behind the black overlay, and one second
		// later the icon fades in while the overlay fades out; without it, the overlay simply
		// clears after one second.
		if ( mShowLoadingImage )
		{
			SetBackgroundImage( true, 0.25f );
			yield return new WaitForSeconds( 1.0f );
			SetLoadingImage( true, 0.25f );
			SetFadeToBlack( false, 1.0f );
		}
		else
		{
			yield return new WaitForSeconds( 1.0f );
			SetFadeToBlack( false, 1.0f );
		}

		mDeathHint.ShowHint();

		// Wait until the loading icon is done fading
		while ( mIsFadingLoadingIcon )
		{
			UpdateLoadingBlinker();
			yield return null;
		}

		// Setup the loading process
		mAsync = Application.LoadLevelAsync( mSceneName );
		
		// Wait until the loader has finished - this is all the progress hooks from Unity that exists.....
		while ( !mAsync.isDone )
		{
			UpdateLoadingBlinker();
			yield return null;
		}

		// Holds the loading screen until the minimum display time set earlier; the blinker does
		// not advance during this wait.
		while(Time.time < mEndLoadingTime)
		{
			yield return null;
		}

		mScreenResolutionManager.SceneWasLoaded();

		if ( mShowLoadingImage )
		{
			// Non-gameplay scenes hide the loading visuals behind a quick fade to black and then
			// fade in; gameplay scenes fade the visuals straight off over the new scene.
			if(mSceneName != "Main" && mSceneName != "MainPrequel")
			{
				SetFadeToBlack( true, 0.25f );
				yield return new WaitForSeconds( 0.25f );
				SetLoadingImage( false, 0.25f );
				SetBackgroundImage( false, 0.25f );
				mDeathHint.HideHint();
				yield return new WaitForSeconds( 0.25f );
				SetFadeToBlack( false, 1.0f );
			}
			else
			{
				mDeathHint.HideHint();
				SetLoadingImage( false, 0.25f );
				SetBackgroundImage( false, 0.25f );
			}
		}

		// Saved gamma is applied as grey ambient light after every load, e.g. 0.8 gives ambient
		// (0.8, 0.8, 0.8); zero or less leaves the scene's own ambient light.
		float gamma = SaveGameController.Instance.GetFloat("Gamma",1.0f);
		if(gamma > 0)
		{
			RenderSettings.ambientLight = new Color(gamma,gamma,gamma);
		}

		// No longer loading because we have successfully switched scenes
		// Set things to the default state
		mReturningToCredits = false;
		mIsLoading = false;
	}

	/// <summary>
	/// Called each frame from the waits in DoLoadScene. Every mLoadingBlinkerTime seconds it
	/// advances a dot counter and rebuilds the text from the localized term of the I2 Localize
	/// component on the loading text.
	/// </summary>
	private void UpdateLoadingBlinker()
	{
		mLoadingBlinkerTimer += Time.deltaTime;
		if ( mLoadingBlinkerTimer >= mLoadingBlinkerTime )
		{
			mLoadingBlinkerTimer = 0.0f;
			// Wraps after 3, so the counter cycles 0, 1, 2, 3, 0.
			mCurrentBlinker = ( ++mCurrentBlinker > 3 ) ? 0 : mCurrentBlinker;

			// Update the text
			mLoadingTextStringBuilder.Length = 0;
            string loadingText;
            I2.Loc.Localize localize = mLoadingText.GetComponent<I2.Loc.Localize>();
            if(I2.Loc.LocalizationManager.TryGetTermTranslation(localize.Term,out loadingText))
            {
			    mLoadingTextStringBuilder.Append(loadingText);
				// Three dots are always written, the first mCurrentBlinker of them plain and the
				// rest tagged black, so the text width stays fixed; with counter 1 the result is
				// the term, one dot, then two black dots.
				int i = 0;
		        for(; i < mCurrentBlinker; ++i)
                {
                    mLoadingTextStringBuilder.Append('.');
                }
				
                // Make the rest transparent
				for(int j = i; j < 3; ++j)
				{
					mLoadingTextStringBuilder.Append("<#000000>.");
				}
                mLoadingText.text = mLoadingTextStringBuilder.ToString();
            }
            else
            {
                Debug.LogError("Unable to translate text!");
                mLoadingText.text = System.String.Empty;
            }
		}
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	private void Update()
	{
		// Perform fades
		if ( mIsFading )
		{
			// Dividing by the duration normalizes the timer, so a one-second fade at 60 frames per
			// second ends after about 60 frames; Lerp clamps the alpha at the target once the
			// timer passes 1.
			mFadeTimer += Time.deltaTime / mFadeDuration;
			Color col = new Color( 0.0f, 0.0f, 0.0f, Mathf.Lerp( mFadeStart, mFadeTarget, mFadeTimer ) );
			mFadeImage.color = col;

			if ( mFadeTimer >= 1.0f )
			{
				mIsFading = false;

				if ( mFadeTarget <= 0.0f )
				{
					mFadeImage.enabled = false;
				}
			}
		}
		// The icon tween also drives the loading text group and the death hint text, so all three
		// share one alpha.
		if ( mIsFadingLoadingIcon )
		{
			mLoadingIconTimer += Time.deltaTime / mLoadingIconDuration;
			float alpha = Mathf.Lerp( mLoadingIconStart, mLoadingIconTarget, mLoadingIconTimer );

			if(mIsFallTime)
				mLoadingImage_Prequel.color = new Color( 1.0f, 1.0f, 1.0f, alpha );
			else
				mLoadingImage_Main.color = new Color( 1.0f, 1.0f, 1.0f, alpha );

			mLoadingText_CanvasGroup.alpha = alpha;
			mDeathHintText.color = new Color( 1.0f, 1.0f, 1.0f, alpha );

			if ( mLoadingIconTimer >= 1.0f )
			{
				mIsFadingLoadingIcon = false;

				// A completed fade-out turns off both loading images, the loading text object and
				// the background image.
				if ( mLoadingIconTarget <= 0.0f )
				{
					mLoadingImage_Prequel.enabled = false;
					mLoadingImage_Main.enabled = false;
					mLoadingText_CanvasGroup.gameObject.SetActive( false );
					mLoadingBackground.enabled = false;
				}
			}
		}
		if ( mIsFadingBackground )
		{
			mFadeBackgroundTimer += Time.deltaTime / mFadeBackgroundDuration;
			Color col = new Color( 0.0f, 0.0f, 0.0f, Mathf.Lerp( mFadeBackgroundStart, mFadeBackgroundTarget, mFadeBackgroundTimer ) );
			mLoadingBackground.color = col;

			if ( mFadeBackgroundTimer >= 1.0f )
			{
				mIsFadingBackground = false;

				if ( mFadeBackgroundTarget <= 0.0f )
				{
					mLoadingBackground.enabled = false;
				}
			}
		}

		// Runs every frame, whatever the fade state.
		mScreenResolutionManager.PostSetResolutionUpdate();
	}
}
