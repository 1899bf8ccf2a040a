// The "Splash" scene, the game's first: the persistent loading screen (SceneManager with its fades, loading images, hint and letterbox, and the LocalizationManager), the gamma and audio-levels screens, the logo, the back/select buttons and the input objects.
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using static Wick.Host.Build;

namespace Wick.Host
{
	public static class SplashScene
	{
		public static void Build()
		{
			// The loading screen's root is built before anything else in the scene, and it has no
			// parent, as do the event system, the input manager and the camera that follow.
			LoadingScreen();
			Add<EventSystem>("EventSystem");
			Add<KeyCodeInputManager>("KeyCodeInputManager");
			// The transition manager's select-button object supplies the continue button, which is
			// linked to the gamma slider further down.
			InterfaceTransitionManager transition = Interface.TransitionManager(false);

			GameObject cameraObject = Obj("Main Camera");
			Camera camera = Add<Camera>(cameraObject);
			camera.isMainCamera = true;
			// The gamma screen receives this camera and this effect, and its slider calls
			// SetGamma, so gamma changes are applied to this camera's image.
			GammaCorrectionEffect gammaEffect = Add<GammaCorrectionEffect>(cameraObject);

			SplashScreen splash = Add<SplashScreen>("SplashScreen");
			GameObject canvas = UI("Canvas_CamScreenSpace", null);
			Add<Canvas>(canvas);

			// The GammaScreen and its CanvasGroup share one UI object under the camera-space
			// canvas, and its panels, slider and buttons are built under it; MainFX is the
			// exception, a root object with no parent.
			GammaScreen gamma = Add<GammaScreen>(UI("GammaScreen", canvas));
			Add<CanvasGroup>(gamma.gameObject);
			gamma.m_MainSplashCamera = camera;
			gamma.m_SplashScreenRef = splash;
			// This is the Canvas added to the canvas object just above.
			gamma.m_Canvas_CamScreenSpace = canvas.GetComponent<Canvas>();
			gamma.m_Canvas_3DUI_Panel = UI("Canvas_3DUI_Panel", gamma.gameObject);
			gamma.m_Canvas_3DText_Panel = UI("Canvas_3DText_Panel", gamma.gameObject);
			gamma.m_GammaCorrection = gammaEffect;
			gamma.m_GammaSlider = Slider("GammaSlider", gamma.gameObject, gamma.SetGamma);
			gamma.m_GammaPage = Image("GammaPage", gamma.gameObject);
			gamma.m_SliderTextParent = UI("SliderText", gamma.gameObject);
			gamma.m_BG = UI("GammaBG", gamma.gameObject);
			gamma.m_MainFX = Obj("MainFX");
			Button("GammaDecrement", gamma.gameObject, gamma.DecrementSlider);
			Button("GammaIncrement", gamma.gameObject, gamma.IncrementSlider);
			// The continue button's first navigation target is the slider, and the slider's second
			// target is the continue button, so the two lead to each other.
			Selectable continueButton = transition.m_SelectButtonObject.GetComponent<Selectable>();
			Navigate(continueButton, gamma.m_GammaSlider, null, null, null);
			Navigate(gamma.m_GammaSlider, null, continueButton, null, null);

			// Each volume slider has its own sample AudioSource under the screen, and its handler
			// is the screen's SetMaxVolume or SetMinVolume.
			AudioLevelsScreen audioLevels = Add<AudioLevelsScreen>(UI("AudioLevelsScreen", canvas));
			audioLevels.m_SplashScreenRef = splash;
			audioLevels.m_MaxVolumeSlider = Slider("MaxVolumeSlider", audioLevels.gameObject, audioLevels.SetMaxVolume);
			audioLevels.m_MinVolumeSlider = Slider("MinVolumeSlider", audioLevels.gameObject, audioLevels.SetMinVolume);
			audioLevels.m_MaxVolumeAudioSource = Add<AudioSource>("MaxVolumeSample", audioLevels.gameObject);
			audioLevels.m_MinVolumeAudioSource = Add<AudioSource>("MinVolumeSample", audioLevels.gameObject);

			// SplashScreen is wired only after both screens are complete, so every reference it
			// holds already exists.
			splash.m_GammaScreen = gamma;
			splash.m_NoGammaScreenRelatedCanvasGroup = Group("GammaRelated", canvas);
			splash.m_AudioLevelsScreen = audioLevels;
			splash.m_BlackBG = Image("BlackBG", canvas).gameObject;
			splash.m_HellbentLogo = Image("HellbentLogo", canvas, false).gameObject;
			splash.m_TestScrollbar = Add<Scrollbar>(UI("TestScrollbar", canvas));
		}

		// The loading screen that SceneManager keeps across scenes, with the letterbox and the localisation manager under it.
		static void LoadingScreen()
		{
			// All the loading-screen parts hang under this one Canvas root, so they exist together
			// with SceneManager on the same object.
			GameObject root = UI("SceneManager", null);
			Add<Canvas>(root);
			Letterbox(root);
			GameObject localization = Obj("LocalizationManager", root);
			Add<I2.Loc.SetLanguage>(localization);
			// The manager is created here and immediately given a font setting for every language
			// field it has.
			Fonts(Add<LocalizationManager>(localization));

			TMPro.TextMeshProUGUI hintText = Text("DeathHintText", root);
			DeathHintText hint = Add<DeathHintText>(hintText.gameObject);
			// DeathHintText sits on the hint's own text object and receives the array that Hints
			// builds.
			hint.mHints = Hints();

			SceneManager manager = Add<SceneManager>(root);
			manager.mDeathHint = hint;
			manager.mLoadingImage_Main = Image("LoadingImage_Main", root);
			manager.mLoadingImage_Prequel = Image("LoadingImage_Prequel", root);
			manager.mLoadingBackground = Image("LoadingBackground", root);
			manager.mFadeImage = Image("FadeImage", root);
			TMPro.TextMeshProUGUI loadingText = Text("LoadingText", root, "", "UI/Loading");
			Add<LocalizeTextData>(loadingText.gameObject);
			manager.mLoadingText_CanvasGroup = Add<CanvasGroup>(loadingText.gameObject);
			manager.mCenterText = Text("CenterText", root);
		}

		// The font settings of each language (placeholder fonts named after their field, e.g. "Font_ChineseNormal").
		static void Fonts(LocalizationManager manager)
		{
			// GetFields with no arguments returns only the public fields, so only public
			// TextAssetSettings fields get a font; fields of any other type are left alone.
			foreach (System.Reflection.FieldInfo field in typeof(LocalizationManager).GetFields())
			{
				if (field.FieldType == typeof(TextAssetSettings))
				{
					TextAssetSettings settings = new TextAssetSettings();
					settings.m_TextAsset = new TMPro.TextMeshProFont();
					// The name keeps everything after the 12-character "m_TextAsset_" prefix, so
					// m_TextAsset_ChineseNormal becomes Font_ChineseNormal; Substring cuts by
					// length only, and a field name shorter than 12 characters would throw.
					settings.m_TextAsset.name = "Font_" + field.Name.Substring("m_TextAsset_".Length);
					field.SetValue(manager, settings);
				}
			}
		}

		static void Letterbox(GameObject root)
		{
			GameObject letterbox = UI("Letterbox", root);
			Letterbox bars = Add<Letterbox>(letterbox);
			bars.mTopBar = Image("LetterboxTop", letterbox).rectTransform;
			// Each bar is 1920 wide and 100 tall, centred 490 above or below its anchor, so each
			// spans 440 to 540 from it and the two outer edges are 1080 apart.
			bars.mTopBar.anchoredPosition = new Vector2(0.0f, 490.0f);
			bars.mTopBar.sizeDelta = new Vector2(1920.0f, 100.0f);
			bars.mBottomBar = Image("LetterboxBottom", letterbox).rectTransform;
			bars.mBottomBar.anchoredPosition = new Vector2(0.0f, -490.0f);
			bars.mBottomBar.sizeDelta = new Vector2(1920.0f, 100.0f);
		}

		// One death hint for each of the things that can kill the player.
		static DeathHintText.Hint[] Hints()
		{
			// There are ten flags, and the array below gets one hint per flag, in the same order.
			DeathHintText.HINTFLAGS[] flags =
			{
				DeathHintText.HINTFLAGS.STAMINA, DeathHintText.HINTFLAGS.MATCH, DeathHintText.HINTFLAGS.TIM, DeathHintText.HINTFLAGS.TOM,
				DeathHintText.HINTFLAGS.LILLIAN, DeathHintText.HINTFLAGS.BENNY, DeathHintText.HINTFLAGS.CALEB, DeathHintText.HINTFLAGS.CANDLE,
				DeathHintText.HINTFLAGS.INSIDEAREA, DeathHintText.HINTFLAGS.HIDENSEEK
			};
			DeathHintText.Hint[] hints = new DeathHintText.Hint[flags.Length];
			for (int i = 0; i < flags.Length; i++)
			{
				// Writing fields directly into the elements of a freshly made array relies on Hint
				// being a value type; if it were a class, every element would still be null.
				hints[i].flagType = flags[i];
				// The enum's name forms the localisation term, for example "Hints/STAMINA".
				hints[i].term = "Hints/" + flags[i];
			}
			return hints;
		}
	}
}
