// The "Menu" scene, the front end: FELoop with its camera rig (CameraMover on the moving root, CameraShaker and the image effects on the camera below it),
// the main menu with the night selector and the findings preview, the options menu and its pages, the credits, the shack and cabin galleries with their
// camera paths, the epilogue ambience, the selection marker, the back/select buttons and the front end's sound, subtitles and findings managers.
using System;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using static Wick.Host.Build;

namespace Wick.Host
{
	public static partial class MenuScene
	{
		static readonly Vector3 MAIN_POSITION = new Vector3(0.0f, 2.0f, -10.0f);
		// Where the camera looks from the main menu, the first node of the focus paths back to it.
		static readonly Vector3 MAIN_FOCUS = new Vector3(0.0f, 2.0f, -5.0f);
		/// <summary>
		/// These points share the buildings' x of -8: the door at z 4, the inside at the buildings'
		/// z of 8, the wall at z 12.
		/// </summary>
		static readonly Vector3 BUILDING_DOOR = new Vector3(-8.0f, 1.5f, 4.0f);
		static readonly Vector3 BUILDING_INSIDE = new Vector3(-8.0f, 1.5f, 8.0f);
		static readonly Vector3 BUILDING_WALL = new Vector3(-8.0f, 1.5f, 12.0f);

		// What the scene's parts share while it is built.
		static FELoop sLoop;
		static GameObject sCamera;
		static CameraMover sMover;
		static CameraShaker sShaker;
		static Camera sMainCamera;
		static Camera sNoGammaCamera;
		static GameObject sFocus;
		static InterfaceTransitionManager sTransition;
		static GameObject s3DUI;
		static GameObject sCamUI;
		static GameObject sMainFX;
		static GameObject sPaths;
		static Light sMainSpotlight;
		static Light sMainCabinSpotlight;
		static Light sCreditsSpotlight;

		public static void Build()
		{
			Add<EventSystem>("EventSystem");
			Add<KeyCodeInputManager>("KeyCodeInputManager");
			// First, so that its Awake starts the camera shake the galleries read in theirs.
			sLoop = Add<FELoop>("FELoop");
			SelectionMarker();
			sTransition = Interface.TransitionManager(true);
			// The 3D menus go under the transition manager's 3D canvas. The subtitles, the fade
			// and the intro text go under its camera-space one.
			s3DUI = sTransition.m_3DUICanvas_Raycaster.gameObject;
			sCamUI = sTransition.m_CamSSCanvas_Raycaster.gameObject;
			// The gamma page reads this Canvas back with GetComponent.
			Add<Canvas>(sCamUI);
			// Runs after the transition manager because the subtitles are placed under sCamUI.
			Managers();
			CameraRig();
			Positions();
			// Runs after CameraRig because EpilogueSelection is handed the shaker.
			Environment();
			MainMenu();
			// Runs after CameraRig and Environment because the gamma page is handed the camera,
			// its effects and MainFX.
			Options();
			Credits();
			Shack();
			Cabin();
		}

		// The selection marker (world and overlay bars) and the flame cursor that follows the selected button.
		static void SelectionMarker()
		{
			GameObject root = UI("SelectionManager", null);
			GameObject worldBar = UI("WS_SelectBar", root);
			Add<SpriteRenderer>(worldBar).sprite = new Sprite("SelectBar", new Rect(0.0f, 0.0f, 256.0f, 64.0f));
			GameObject overlayBar = Image("OS_SelectBar", root).gameObject;
			FlameCursorSprite flame = Add<FlameCursorSprite>(UI("FlameCursorSprite", root));
			SelectionManager manager = Add<SelectionManager>(root);
			manager.m_WS_SelectBar = worldBar;
			manager.m_OS_SelectBar = overlayBar;
			manager.m_SelectionColorOverride = new Color(1.0f, 0.6f, 0.2f, 1.0f);
			flame.m_SelectionManager = manager;
			// The flame sits 0.1 to the left of the selection.
			flame.m_OffsetFromSelection = new Vector2(-0.1f, 0.0f);
		}

		// The front end's sound, subtitles and the findings managers (these two last across scenes).
		static void Managers()
		{
			GameObject soundObject = Obj("SoundManager");
			Add<AudioSource>(soundObject);
			SoundManager sound = Add<SoundManager>(soundObject);
			sound.mIsFrontEnd = true;
			// An empty array rather than null, since the front end has no chase music.
			sound.mChaseMusic = new AudioSource[0];
			// Part 1 plays once and part 2 loops.
			sound.m_MenuMusicPart1 = Source("MenuMusicPart1", soundObject, Clip("MenuMusicPart1", 40.0f), false);
			sound.m_MenuMusicPart2Loop = Source("MenuMusicPart2Loop", soundObject, Clip("MenuMusicPart2Loop", 60.0f), true);
			sound.m_SfxFEMenuStart = Source("SfxFEMenuStart", soundObject, Clip("SfxFEMenuStart", 2.0f), false);

			SoundBank bank = Add<SoundBank>("SoundBank");
			bank.mCabinDoorCreak = new AudioClip[] { Clip("CabinDoorCreak_0"), Clip("CabinDoorCreak_1") };
			bank.mCabinDoorSlam = new AudioClip[] { Clip("CabinDoorSlam_0"), Clip("CabinDoorSlam_1") };

			SubtitleManager subtitles = Add<SubtitleManager>("SubtitleManager");
			subtitles.mSubtitleText = Text("SubtitleText", sCamUI);

			CollectiblesManager collectibles = Add<CollectiblesManager>("CollectiblesManager");
			collectibles.m_BackingsLockedColor = new Color(0.3f, 0.3f, 0.3f, 1.0f);
			collectibles.m_BackingsUnLockedColor = new Color(1.0f, 0.8f, 0.5f, 1.0f);
			GameObject lostItemsObject = UI("LostItemsManager", null);
			LostItemsManager lostItems = Add<LostItemsManager>(lostItemsObject);
			lostItems.m_UnlockedMessage = Text("LostItemUnlockedMessage", lostItemsObject);
			// Copied from the collectibles manager so both show the same locked and unlocked
			// tints. Color is a struct, so a later change to one does not reach the other.
			lostItems.m_BackingsLockedColor = collectibles.m_BackingsLockedColor;
			lostItems.m_BackingsUnLockedColor = collectibles.m_BackingsUnLockedColor;
		}

		static AudioSource Source(string name, GameObject parent, AudioClip clip, bool loop)
		{
			AudioSource source = Add<AudioSource>(name, parent);
			source.clip = clip;
			source.loop = loop;
			return source;
		}

		// FELoop's front end camera: the moving root (followed along the galleries' paths) and the shaking camera below it with its image effects.
		static void CameraRig()
		{
			sCamera = Obj("FrontEndCamera", null, new Vector3(0.0f, 6.0f, -30.0f));
			sMover = Add<CameraMover>(sCamera);
			GameObject cameraObject = Obj("MainCamera", sCamera);
			sMainCamera = Add<Camera>(cameraObject);
			sMainCamera.isMainCamera = true;
			sShaker = Add<CameraShaker>(cameraObject);
			Add<AudioListener>(cameraObject);
			Add<GammaCorrectionEffect>(cameraObject);
			Add<BloomOptimized>(cameraObject);
			Add<ColorCorrectionLookup>(cameraObject);
			Add<ScreenOverlay>(cameraObject);
			Add<ScreenEffects>(cameraObject);
			// A second camera below the main one that carries none of the image effects added
			// above.
			sNoGammaCamera = Add<Camera>("NoGammaCamera", cameraObject);
			// A root object rather than a child of the camera, with its own CameraMover, so moving
			// the camera root does not carry it. It starts at MAIN_FOCUS.
			sFocus = Obj("CameraFocus", null, MAIN_FOCUS);
			Add<CameraMover>(sFocus);
			sPaths = Obj("CameraPaths");

			sLoop.mFrontEndCamera = sCamera;
			// These read the components added above on the same object. Adding the effects after
			// this point would leave these fields null.
			sLoop.mFrontEndBloom = cameraObject.GetComponent<BloomOptimized>();
			sLoop.mFrontEndCC = cameraObject.GetComponent<ColorCorrectionLookup>();
			sLoop.mFrontEndVignette = cameraObject.GetComponent<ScreenOverlay>();
			// When the options are shown, bloom drops from 0.75 to 0.3 and the vignette doubles
			// from 1 to 2.
			sLoop.mFrontEndBloomMainIntensity = 0.75f;
			sLoop.mFrontEndBloomOptionsIntensity = 0.3f;
			sLoop.mFrontEndVignetteMainIntensity = 1.0f;
			sLoop.mFrontEndVignetteOptionsIntensity = 2.0f;
		}

		// Where FELoop moves the camera: the opening shot, the menu, the options and the zoom into the night.
		static void Positions()
		{
			// This copies the camera's build position, so moving FrontEndCamera in CameraRig moves
			// the opening shot. That is why Positions runs after CameraRig.
			sLoop.mStartPosition = Obj("StartPosition", null, sCamera.transform.position).transform;
			sLoop.mMainPosition = Obj("MainPosition", null, MAIN_POSITION).transform;
			// x 4 matches the controls page's screen points. The position is turned 30 degrees
			// about y.
			sLoop.mOptionsPosition = Obj("OptionsPosition", null, new Vector3(4.0f, 2.0f, -9.0f)).transform;
			sLoop.mOptionsPosition.rotation = Quaternion.Euler(0.0f, 30.0f, 0.0f);
			sLoop.mPlayPosition = Obj("PlayPosition", null, new Vector3(0.0f, 1.5f, 5.0f)).transform;
			sLoop.mCreditsPosition = Obj("CreditsPosition", null, new Vector3(10.0f, 4.0f, 10.0f)).transform;
			// Both pans take 1.5 seconds.
			sLoop.mPanToOptionsTime = 1.5f;
			sLoop.mPanToMainTime = 1.5f;
		}

		// The clearing the menu stands in: the sky, the shack and cabin, the lights of each view, the wind, the mist and the falling leaves.
		static void Environment()
		{
			sLoop.mTOD_Sky = Add<TOD_Sky>("Sky Dome");
			GameObject assets = Obj("FEAssets");
			sLoop.mFEAssets = assets;
			// The shack and the cabin share one spot, (-8, 0, 8), which has the same x and z as
			// BUILDING_INSIDE.
			sLoop.mShack = Obj("ShackBuilding", assets, new Vector3(-8.0f, 0.0f, 8.0f));
			sLoop.mCabin = Obj("CabinBuilding", assets, new Vector3(-8.0f, 0.0f, 8.0f));

			sLoop.mMainScreenLightsParent = Obj("MainScreenLights", assets);
			// This light and the cabin spotlight below both stand at BUILDING_DOOR.
			sLoop.mMainScreenShackLight = Lamp("MainScreenShackLight", sLoop.mMainScreenLightsParent, BUILDING_DOOR, 1.5f);
			sMainSpotlight = Lamp("Main_Spotlight", sLoop.mMainScreenLightsParent, new Vector3(0.0f, 8.0f, 0.0f), 2.0f);
			sMainCabinSpotlight = Lamp("MainCabin_Spotlight", sLoop.mMainScreenLightsParent, BUILDING_DOOR, 1.2f);
			sLoop.mCreditsScreenLightsParent = Obj("CreditsScreenLights", assets);
			sCreditsSpotlight = Lamp("Credits_Spotlight", sLoop.mCreditsScreenLightsParent, new Vector3(10.0f, 10.0f, 20.0f), 2.0f);
			sLoop.mShackScreenLightsParent = Obj("ShackScreenLights", assets);
			// The mists go under MainFX, and the gamma screen gets this object as m_MainFX.
			GameObject mainFX = Obj("MainFX", assets);
			sMainFX = mainFX;

			EpilogueSelection epilogue = Add<EpilogueSelection>("EpilogueSelection", assets);
			sLoop.mEpilogueSelection = epilogue;
			epilogue.m_CamShake = sShaker;
			epilogue.m_WindZone = Add<WindZone>("WindZone", assets);
			epilogue.m_WindZone.windMain = 0.1f;
			epilogue.m_WindZone.windTurbulence = 0.1f;
			epilogue.m_BGParticle = Mist("BackgroundMist", mainFX);
			epilogue.m_FGParticles = new ParticleSystem[] { Mist("CliffMist", mainFX) };
			// The normal tints are grey-blue at alpha 0.5. The epilogue ones are red at alpha 0.6.
			epilogue.m_BGParticleColorNormal = new Color(0.5f, 0.5f, 0.6f, 0.5f);
			epilogue.m_FGParticleColorNormal = new Color(0.6f, 0.6f, 0.7f, 0.5f);
			epilogue.m_BGParticleColorEpilogue = new Color(0.6f, 0.1f, 0.1f, 0.6f);
			epilogue.m_FGParticleColorEpilogue = new Color(0.5f, 0.1f, 0.1f, 0.6f);
			// The light sits half a unit along its pivot's z: EpilogueSelection moves it along its local z from there.
			epilogue.m_ShackLight = Lamp("ShackLeakLight", Obj("ShackLeakLightPivot", sLoop.mShack, new Vector3(-8.0f, 1.0f, 4.5f)), new Vector3(-8.0f, 1.0f, 5.0f), 1.0f);
			Add<LightShafts>(epilogue.m_ShackLight.gameObject);
			// The range is 6 normally and 10 in the epilogue, where the z position becomes -1.
			epilogue.m_ShackLight.range = 6.0f;
			epilogue.m_ShackLightColorEpilogue = new Color(1.0f, 0.2f, 0.1f, 1.0f);
			epilogue.m_ShackLightRangeEpilogue = 10.0f;
			epilogue.m_ShackLightZPosEpilogue = -1.0f;

			FallingLeaves leaves = Add<FallingLeaves>("FallingLeaves", assets);
			leaves.m_LeafArea = Add<BoxCollider>("LeafArea", leaves.gameObject);
			// The box is centred on (0, 6, 0) at 8 by 6 by 1. At unit scale it spans x from -4 to
			// 4 and y from 3 to 9.
			leaves.m_LeafArea.transform.position = new Vector3(0.0f, 6.0f, 0.0f);
			leaves.m_LeafArea.size = new Vector3(8.0f, 6.0f, 1.0f);
			// Four leaves, Leaf0 to Leaf3, made at the root and moved under Leaves by Parents.
			leaves.m_LeafGOs = Parents("Leaves", leaves.gameObject, 4, i => Obj("Leaf" + i));
			// Each pair is a min-to-max range: fall speed 1 to 3, sway 0.2 to 0.6, sway speed 0.5
			// to 1.
			leaves.m_MinLeafFallSpeed = 1.0f;
			leaves.m_MaxLeafFallSpeed = 3.0f;
			leaves.m_MinLeafSway = 0.2f;
			leaves.m_MaxLeafSway = 0.6f;
			leaves.m_MinLeafSwaySpeed = 0.5f;
			leaves.m_MaxLeafSwaySpeed = 1.0f;
		}

		static Light Lamp(string name, GameObject parent, Vector3 position, float intensity)
		{
			Light light = Add<Light>(Obj(name, parent, position));
			light.intensity = intensity;
			return light;
		}

		// A particle effect with its renderer (the game tints its material).
		static ParticleSystem Mist(string name, GameObject parent)
		{
			ParticleSystem mist = Add<ParticleSystem>(name, parent);
			Add<MeshRenderer>(mist.gameObject);
			return mist;
		}

		// The main menu: new game or continue with the night selector and the night's findings, findings, options, credits and quit; the Last Year messages and the logos.
		static void MainMenu()
		{
			GameObject container = UI("MainMenuContainer", s3DUI);
			sLoop.mMainMenuContainer = container;
			CanvasGroup menu = Group("MainMenu", container);
			sLoop.mMainMenuCanvasGroup = menu;
			GameObject menuObject = menu.gameObject;

			Button newGame = MenuButton("NewGameButton", menuObject, sLoop.NewGamePressed, "Menu/NewGame");
			newGame.transform.position = new Vector3(-2.0f, 3.0f, -6.0f);
			sLoop.mNewGameButton = newGame;
			// The same button is both the start button and the default selection.
			sLoop.mStartButton = newGame;
			sLoop.mDefaultSelectableGameObject = newGame.gameObject;

			GameObject continueGroup = UI("ContinueAndLevelSelect", menuObject);
			// The continue row sits 0.4 below New Game at y 3.
			continueGroup.transform.position = new Vector3(-2.0f, 2.6f, -6.0f);
			sLoop.mContinueAndLevelSelectObject = continueGroup;
			Button continueButton = MenuButton("ContinueButton", continueGroup, sLoop.ContinueGamePressed, "Menu/Continue");
			sLoop.mContinueButton = continueButton;
			// Beside Continue: a new game over the existing save.
			Button restart = MenuButton("NewGameButton", continueGroup, sLoop.NewGamePressed, "Menu/NewGame");
			// Navigate takes up, down, left, right. This button has no up or down, and both sides
			// lead back to Continue.
			Navigate(restart, null, null, continueButton, continueButton);
			// Seven entries, from index 0 the prequel to 6 the epilogue. The index is what
			// ChangeCurrentLevel receives.
			ArrowInput nights = Arrows("LevelSelect", continueGroup, Terms("Menu/Prequel", "Menu/Night1", "Menu/Night2", "Menu/Night3", "Menu/Night4", "Menu/Night5", "Menu/Epilogue"), sLoop.ChangeCurrentLevel, true);
			nights.m_DisableArrowsOnLimits = true;
			sLoop.m_CurrentLevelArrowInput = nights;
			// The value text is the first child Arrows makes and the only one given a term, so it
			// is the Localize found here.
			sLoop.m_CurrentLevelTextLocalize = nights.GetComponentInChildren<I2.Loc.Localize>();
			// The first and only term of the array.
			sLoop.m_NightTerm = Terms("Menu/Night1")[0];
			sLoop.mLeftLevelSelectArrow = nights.m_LeftArrow;
			sLoop.mRightLevelSelectArrow = nights.m_RightArrow;
			// Placed under the continue group, so it shows and hides with Continue.
			FindingsPreview(continueGroup);

			GameObject below = UI("FindingsAndBelow", menuObject);
			sLoop.mFindingsAndBelow_Transform = below;
			// FindingsAndBelow moves between these two: y 1.4 under the continue row, and 2.0 for
			// the epilogue, 0.6 higher.
			sLoop.mFindingsAndBelow_ContinueTransorm = Obj("FindingsAndBelow_ContinuePosition", menuObject, new Vector3(-2.0f, 1.4f, -6.0f)).transform;
			sLoop.mFindingsAndBelow_EpilogueTransorm = Obj("FindingsAndBelow_EpiloguePosition", menuObject, new Vector3(-2.0f, 2.0f, -6.0f)).transform;
			Button findings = MenuButton("FindingsButton", below, sLoop.FindingsWasClicked, "Menu/Findings");
			Button options = MenuButton("OptionsButton", below, sLoop.TransitionToOptions, "Menu/Options");
			Button credits = MenuButton("CreditsButton", below, sLoop.TransitionToCredits, "Menu/Credits");
			Button exit = MenuButton("ExitButton", below, sLoop.QuitPressed, "Menu/Quit");
			sLoop.mFindingsButton = findings;
			sLoop.mOptionsButton = options;
			sLoop.mCreditsButton = credits;
			sLoop.mExitButton = exit;
			// New Game, Findings, Options, Credits and Exit form a vertical loop: up from New Game
			// is Exit, and down from Exit is New Game.
			Navigate(newGame, exit, findings);
			// Continue goes up to Exit like New Game, right to the restart button, and has no
			// down.
			Navigate(continueButton, exit, null, null, restart);
			Navigate(findings, newGame, options);
			Navigate(options, findings, credits);
			Navigate(credits, options, exit);
			Navigate(exit, credits, newGame);

			// Last Year: locked until the three lost items of the nights are found, then a message leads to it.
			CanvasGroup locked = Group("NewContentLockedMessage", menuObject);
			Text("NewContentLockedText", locked.gameObject, "", "Menu/NewContentLocked");
			sLoop.mNewContentLockedMessageCanvasGroup = locked;
			// Three of each, matched index for index: backing i, not-found i and found i.
			sLoop.m_LostItemMessageBackings = Parents("LostItemMessageBackings", locked.gameObject, 3, i => Image("Backing" + i, null).gameObject);
			sLoop.m_LostItemMessageNotFounds = Parents("LostItemMessageNotFounds", locked.gameObject, 3, i => UI("NotFound" + i, null));
			sLoop.m_LostItemMessageFounds = Parents("LostItemMessageFounds", locked.gameObject, 3, i => UI("Found" + i, null));
			CanvasGroup unlocked = Group("NewContentUnlockedMessage", menuObject);
			sLoop.mNewContentUnLockedMessageCanvasGroup = unlocked;
			MenuButton("NewContentButton", unlocked.gameObject, sLoop.NewContentMessageClicked, "Menu/NewContentUnlocked");

			sLoop.m_WickLogo = Image("WickLogo", menuObject).gameObject;
			sLoop.m_WickNWOLogo = Image("WickNWOLogo", menuObject).gameObject;
			sLoop.mBrivirixPresentsCanvasGroup = Group("BrivirixPresents", sCamUI);
			Text("BrivirixPresentsText", sLoop.mBrivirixPresentsCanvasGroup.gameObject, "Brivirix presents");
			sLoop.mFadeScreenImage = Image("FrontEndFade", sCamUI);
			// Transparent black at the start, alpha 0.
			sLoop.mFadeScreenImage.color = new Color(0.0f, 0.0f, 0.0f, 0.0f);
		}

		// The selected night's three collectibles and its lost item, found or not, on their backings.
		static void FindingsPreview(GameObject parent)
		{
			GameObject collectibles = UI("CollectiblesPreview", parent);
			sLoop.m_CollectiblesPreviewContainer = collectibles;
			sLoop.m_CollectiblePreviewBackings = Parents("CollectiblePreviewBackings", collectibles, 3, i => Image("Backing" + i, null).gameObject);
			// One child per COLLECTIBLETYPE value below COUNT, each tagged with its type by Kind,
			// so index i holds type i.
			sLoop.m_CollectiblePreviewNotFounds = Parents("CollectiblePreviewNotFounds", collectibles, (int)Collectible.COLLECTIBLETYPE.COUNT,
				i => Kind(UI("NotFound_" + (Collectible.COLLECTIBLETYPE)i, null), (Collectible.COLLECTIBLETYPE)i));
			sLoop.m_CollectiblePreviewFounds = Parents("CollectiblePreviewFounds", collectibles, (int)Collectible.COLLECTIBLETYPE.COUNT,
				i => Kind(UI("Found_" + (Collectible.COLLECTIBLETYPE)i, null), (Collectible.COLLECTIBLETYPE)i));

			GameObject lostItems = UI("LostItemPreview", parent);
			sLoop.m_LostItemPreviewContainer = lostItems;
			sLoop.m_LostItemPreviewBacking = Image("LostItemPreviewBacking", lostItems).gameObject;
			// Only lost item types below PREREQ_LOSTITEMS_COUNT get a preview child.
			int count = (int)LostItem.LOSTITEMTYPE.PREREQ_LOSTITEMS_COUNT;
			sLoop.m_LostItemPreviewNotFounds = Parents("LostItemPreviewNotFounds", lostItems, count, i => Kind(UI("NotFound_" + (LostItem.LOSTITEMTYPE)i, null), (LostItem.LOSTITEMTYPE)i));
			sLoop.m_LostItemPreviewFounds = Parents("LostItemPreviewFounds", lostItems, count, i => Kind(UI("Found_" + (LostItem.LOSTITEMTYPE)i, null), (LostItem.LOSTITEMTYPE)i));
		}

		/// <summary>
		/// Only the collectible's type is set here, and m_Type keeps the value EnumComponent gives
		/// it. The lost item overload below sets m_Type to LOSTITEM.
		/// </summary>
		static GameObject Kind(GameObject go, Collectible.COLLECTIBLETYPE type)
		{
			Add<EnumComponent>(go).m_CollectibleType = type;
			return go;
		}

		static GameObject Kind(GameObject go, LostItem.LOSTITEMTYPE type)
		{
			EnumComponent kind = Add<EnumComponent>(go);
			kind.m_Type = EnumComponent.EnumType.LOSTITEM;
			kind.m_LostItemType = type;
			return go;
		}

		// The options menu: a tab button and a page each for gameplay, controls, audio, graphics (with the gamma screen) and developer mode.
		static void Options()
		{
			sLoop.mOptionsBGCanvasGroup = Group("OptionsBG", s3DUI);
			Image("OptionsBGImage", sLoop.mOptionsBGCanvasGroup.gameObject);
			sLoop.mOptionsTextUICanvasGroup = Group("OptionsTextUI", s3DUI);
			GameObject root = UI("OptionsMenu", sLoop.mOptionsTextUICanvasGroup.gameObject);
			OptionsMenu menu = Add<OptionsMenu>(root);
			sLoop.mOptionsMenu = menu;
			menu.m_FELoopRef = sLoop;

			GameObject tabs = UI("OptionsTabs", root);
			// The order here is the tab index. The pages below are listed in the same order, and
			// Column and the pages' Navigate calls reach tabs 0 to 3 by these positions.
			string[] names = { "Gameplay", "Controls", "Audio", "Graphics", "Developer" };
			menu.m_TabButtons = new Selectable[names.Length];
			for (int i = 0; i < names.Length; i++)
			{
				// Each lambda needs its own copy. The loop's i is one shared variable, so
				// capturing it would hand every tab its final value, 5.
				int index = i;
				menu.m_TabButtons[i] = MenuButton(names[i] + "Tab", tabs, () => menu.TabButtonWasPressed(index), "Options/" + names[i]);
			}
			// This is a second pass because each tab's left and right neighbours must all exist
			// first. With five tabs, tab 0's left is tab 4 and tab 4's right is tab 0, so the row
			// wraps.
			for (int i = 0; i < names.Length; i++)
			{
				Navigate(menu.m_TabButtons[i], null, null, menu.m_TabButtons[(i + names.Length - 1) % names.Length], menu.m_TabButtons[(i + 1) % names.Length]);
			}

			GraphicsScreen graphics;
			// Built after the tab buttons, because every page navigates up to one of them. Index i
			// here belongs to tab i.
			menu.m_OptionsScreens = new MenuScreen[]
			{
				GameplayPage(root, menu),
				ControlsPage(root, menu),
				AudioPage(root, menu),
				graphics = GraphicsPage(root, menu),
				DeveloperPage(root, menu)
			};
			// Made after the page array because the gamma screen needs the graphics page. The tab
			// row is handed over as the 3D text panel.
			graphics.m_GammaScreen = GammaPage(root, menu, graphics, tabs);
			((DeveloperModeScreen)menu.m_OptionsScreens[4]).mOptionsScreen = menu.m_OptionsScreens[0];
		}

		static GameplayScreen GameplayPage(GameObject parent, OptionsMenu menu)
		{
			GameplayScreen page = Add<GameplayScreen>(UI("GameplayScreen", parent));
			page.m_OptionsMenuRef = menu;
			page.m_TutorialsArrowInput = Arrows("Tutorials", page.gameObject, OnOff(), page.EnableTutorials, true);
			page.m_SubtitlesArrowInput = Arrows("Subtitles", page.gameObject, OnOff(), page.EnableSubtitles, true);
			page.m_SteamCloudArrowInput = Arrows("SteamCloud", page.gameObject, OnOff(), page.EnableSteamCloud, true);
			page.m_DefaultSelectedGameObject = page.m_TutorialsArrowInput.m_RightArrow.gameObject;
			page.m_DefaultBottomSelection = page.m_SteamCloudArrowInput.m_RightArrow;
			Column(menu, 0, page.m_TutorialsArrowInput, page.m_SubtitlesArrowInput, page.m_SteamCloudArrowInput);
			return page;
		}

		// The controls page: look inversion and sensitivities, and the key bindings and gamepad layout sub screens.
		static ControllerScreen ControlsPage(GameObject parent, OptionsMenu menu)
		{
			ControllerScreen page = Add<ControllerScreen>(UI("ControllerScreen", parent));
			GameObject pageObject = page.gameObject;
			page.m_OptionsMenuRef = menu;
			// Three points 3 units apart in y at x 4: top 5, centre 2, bottom -1. The main screen
			// starts at the centre, and the key bindings and gamepad screens start at the bottom.
			page.m_TransitionTime = 0.5f;
			page.m_CenterScreenPoint = Obj("CenterScreenPoint", pageObject, new Vector3(4.0f, 2.0f, -6.0f)).transform;
			page.m_TopScreenPoint = Obj("TopScreenPoint", pageObject, new Vector3(4.0f, 5.0f, -6.0f)).transform;
			page.m_BottomScreenPoint = Obj("BottomScreenPoint", pageObject, new Vector3(4.0f, -1.0f, -6.0f)).transform;
			page.m_MaskableParent = UI("MaskableParent", pageObject);

			page.m_ControlsMainScreen = Group("ControlsMainScreen", pageObject);
			page.m_ControlsMainScreen.transform.position = page.m_CenterScreenPoint.position;
			page.m_MainCanvasGroup = page.m_ControlsMainScreen;
			GameObject main = page.m_ControlsMainScreen.gameObject;
			page.m_ArrowInputLookInversion = Arrows("InvertLook", main, Terms("Options/Normal", "Options/Inverted"), page.EnableLookInversion, true);
			// Ten steps put the bar's value at 0, 1/9, 2/9 … 1.
			page.m_ControllerLookSensitivityScrollbar = Bar("ControllerLookSensitivity", main, 10, page.ControllerLookSensitivityChanged);
			page.m_ControllerLookSensitivityAmount = Add<TextMeshPro>("ControllerLookSensitivityAmount", main);
			page.m_MouseLookSensitivityScrollbar = Bar("MouseLookSensitivity", main, 10, page.MouseLookSensitivityChanged);
			page.m_MouseLookSensitivityAmount = Add<TextMeshPro>("MouseLookSensitivityAmount", main);
			Button controllerDown = MenuButton("ControllerLookSensitivityDown", main, () => page.AdjustControllerLookSensitivity(-1));
			Button controllerUp = MenuButton("ControllerLookSensitivityUp", main, () => page.AdjustControllerLookSensitivity(1));
			Button mouseDown = MenuButton("MouseLookSensitivityDown", main, () => page.AdjustMouseLookSensitivity(-1));
			Button mouseUp = MenuButton("MouseLookSensitivityUp", main, () => page.AdjustMouseLookSensitivity(1));

			page.m_KeyBindingsObject = UI("KeyBindings", pageObject);
			page.m_KeyBindingsObject.transform.position = new Vector3(4.0f, 1.0f, -6.0f);
			Button keyBindings = MenuButton("KeyBindingsButton", page.m_KeyBindingsObject, page.KeyBindingsWasPressed, "Options/KeyBindings");
			// The SelectionPanel that MenuButton put under the button.
			page.m_KeyBindingsSelectionPanel = keyBindings.GetComponentInChildren<SelectionPanel>();
			page.m_GamepadObject = UI("Gamepad", pageObject);
			page.m_GamepadObject.transform.position = new Vector3(4.0f, 0.6f, -6.0f);
			page.m_GamepadEndPos = Obj("GamepadEndPosition", pageObject, new Vector3(4.0f, 3.0f, -6.0f)).transform;
			Button gamepad = MenuButton("GamepadButton", page.m_GamepadObject, page.GamepadWasPressed, "Options/Gamepad");
			page.m_GamepadButton = gamepad;
			page.m_GamepadSelectionPanel = gamepad.GetComponentInChildren<SelectionPanel>();

			Selectable invertRight = page.m_ArrowInputLookInversion.m_RightArrow;
			page.m_DefaultSelectedGameObject = keyBindings.gameObject;
			page.m_DefaultBottomSelection = gamepad;
			// The column runs key bindings, gamepad, the look inversion's right arrow, then the
			// two Up buttons. Each Up button's left is its Down button, and up from the first is
			// the Controls tab, index 1.
			Navigate(keyBindings, menu.m_TabButtons[1], gamepad);
			Navigate(gamepad, keyBindings, invertRight);
			Navigate(invertRight, gamepad, controllerUp, page.m_ArrowInputLookInversion.m_LeftArrow);
			Navigate(controllerUp, invertRight, mouseUp, controllerDown);
			Navigate(mouseUp, controllerUp, null, mouseDown);

			page.m_ControlsKeyBindingsScreen = Group("ControlsKeyBindingsScreen", pageObject, false);
			page.m_ControlsKeyBindingsScreen.transform.position = page.m_BottomScreenPoint.position;
			KeyCodeInputManager.GAME_CONTROLS[] controls =
			{
				KeyCodeInputManager.GAME_CONTROLS.GC_MOVE_FORWARD, KeyCodeInputManager.GAME_CONTROLS.GC_MOVE_BACKWARD,
				KeyCodeInputManager.GAME_CONTROLS.GC_STRAFE_LEFT, KeyCodeInputManager.GAME_CONTROLS.GC_STRAFE_RIGHT,
				KeyCodeInputManager.GAME_CONTROLS.GC_RUN, KeyCodeInputManager.GAME_CONTROLS.GC_LIGHT_MATCH_OR_CANDLE,
				KeyCodeInputManager.GAME_CONTROLS.GC_PICKUP_OR_DROP
			};
			// Matched index for index with controls above: W forward, S back, A and D strafe, left
			// shift run, F match or candle, E pick up or drop. Both arrays must keep the same
			// length.
			KeyCode[] defaults = { KeyCode.W, KeyCode.S, KeyCode.A, KeyCode.D, KeyCode.LeftShift, KeyCode.F, KeyCode.E };
			Button previous = null;
			for (int i = 0; i < controls.Length; i++)
			{
				// The key's text is the first text below the row, KeyCodeInput's.
				GameObject row = UI(controls[i].ToString(), page.m_ControlsKeyBindingsScreen.gameObject);
				KeyCodeInput input = Add<KeyCodeInput>(row);
				input.m_GameControl = controls[i];
				input.m_DefaultKeyCode = defaults[i];
				Button bind = MenuButton(controls[i] + "Key", row, input.WaitForKey);
				Text(controls[i] + "KeyText", bind.gameObject);
				Text(controls[i] + "Label", row, "", "Controls/" + controls[i]);
				if (previous != null)
				{
					// Keeps the previous row's up and points its down at this row.
					Navigate(previous, previous.navigation.selectOnUp, bind);
				}
				// Up leads to the previous row, and the first row has none. Down is set when the
				// next row is made.
				Navigate(bind, previous);
				previous = bind;
			}
			MenuButton("ResetKeyBindingsButton", page.m_ControlsKeyBindingsScreen.gameObject, page.ResetToDefaultButtonWasPressed, "Options/ResetKeyBindings");

			page.m_ControlsGamepadScreen = Group("ControlsGamepadScreen", pageObject, false);
			page.m_ControlsGamepadScreen.transform.position = page.m_BottomScreenPoint.position;
			Image("GamepadLayout", page.m_ControlsGamepadScreen.gameObject);
			return page;
		}

		// The audio page: master, music and effects volumes from 0 to 10.
		static AudioScreen AudioPage(GameObject parent, OptionsMenu menu)
		{
			AudioScreen page = Add<AudioScreen>(UI("AudioScreen", parent));
			GameObject pageObject = page.gameObject;
			page.m_OptionsMenuRef = menu;
			// Eleven steps give 0, 0.1 … 1, the volumes 0 to 10.
			page.m_MasterVolumeScrollbar = Bar("MasterVolume", pageObject, 11, page.MasterVolumeChanged);
			page.m_MasterVolumeAmount = Add<TextMeshPro>("MasterVolumeAmount", pageObject);
			page.m_MusicVolumeScrollbar = Bar("MusicVolume", pageObject, 11, page.MusicVolumeChanged);
			page.m_MusicVolumeAmount = Add<TextMeshPro>("MusicVolumeAmount", pageObject);
			page.m_SFXVolumeScrollbar = Bar("SFXVolume", pageObject, 11, page.SFXVolumeChanged);
			page.m_SFXVolumeAmount = Add<TextMeshPro>("SFXVolumeAmount", pageObject);
			MenuButton("MasterVolumeDown", pageObject, () => page.AdjustMasterVolume(-1));
			MenuButton("MasterVolumeUp", pageObject, () => page.AdjustMasterVolume(1));
			MenuButton("MusicVolumeDown", pageObject, () => page.AdjustMusicVolume(-1));
			MenuButton("MusicVolumeUp", pageObject, () => page.AdjustMusicVolume(1));
			MenuButton("SFXVolumeDown", pageObject, () => page.AdjustSFXVolume(-1));
			MenuButton("SFXVolumeUp", pageObject, () => page.AdjustSFXVolume(1));
			Navigate(page.m_MasterVolumeScrollbar, menu.m_TabButtons[2], page.m_MusicVolumeScrollbar);
			Navigate(page.m_MusicVolumeScrollbar, page.m_MasterVolumeScrollbar, page.m_SFXVolumeScrollbar);
			Navigate(page.m_SFXVolumeScrollbar, page.m_MusicVolumeScrollbar, null);
			page.m_DefaultSelectedGameObject = page.m_MasterVolumeScrollbar.gameObject;
			page.m_DefaultBottomSelection = page.m_SFXVolumeScrollbar;
			return page;
		}

		// The graphics page: resolution, aspect, display mode, quality and the frame-rate lock, and the button to the gamma screen.
		static GraphicsScreen GraphicsPage(GameObject parent, OptionsMenu menu)
		{
			GraphicsScreen page = Add<GraphicsScreen>(UI("GraphicsScreen", parent));
			GameObject pageObject = page.gameObject;
			page.m_OptionsMenuRef = menu;
			page.m_MainCamera = sMainCamera;
			// A ScreenResolutionManager is made here only to read its list. Each entry becomes
			// text such as "1280 x 720".
			ScreenResolutionManager.ScreenResolution[] resolutions = new ScreenResolutionManager().m_AllScreenResolutions;
			string[] resolutionNames = new string[resolutions.Length];
			for (int i = 0; i < resolutions.Length; i++)
			{
				resolutionNames[i] = resolutions[i].m_Width + " x " + resolutions[i].m_Height;
			}
			page.m_ArrowInputScreenRes = Arrows("Resolution", pageObject, Terms(resolutionNames), page.ChangeResolution, false);
			// Shown as written, not localized.
			page.m_ArrowInputAspect = Arrows("Aspect", pageObject, Terms("4:3", "5:4", "16:9", "16:10", "21:9"), page.ChangeAspect, false);
			page.m_ArrowInputDisplayMode = Arrows("DisplayMode", pageObject, Terms("Options/Fullscreen", "Options/Windowed"), page.ChangeDisplayMode, true);
			page.m_ArrowInputQuality = Arrows("Quality", pageObject, Terms("Options/Low", "Options/Medium", "Options/High", "Options/Ultra"), page.ChangeQuality, true);
			page.m_ArrowInputFramerateLocked = Arrows("LockFramerate", pageObject, OnOff(), page.LimitFramerate, true);
			page.m_GammaButton = MenuButton("GammaButton", pageObject, page.GammaButtonWasPressed, "Options/Gamma");
			page.m_DefaultSelectedGameObject = page.m_ArrowInputScreenRes.m_RightArrow.gameObject;
			page.m_DefaultBottomSelection = page.m_GammaButton;
			// Column sets the navigation of both arrows of every row. The overrides below for the
			// last row and the gamma button must come after it, or Column would overwrite them.
			Column(menu, 3, page.m_ArrowInputScreenRes, page.m_ArrowInputAspect, page.m_ArrowInputDisplayMode, page.m_ArrowInputQuality, page.m_ArrowInputFramerateLocked);
			// Down from the last row, the frame-rate lock, to the gamma button below it
			Navigate(page.m_ArrowInputFramerateLocked.m_RightArrow, page.m_ArrowInputQuality.m_RightArrow, page.m_GammaButton, page.m_ArrowInputFramerateLocked.m_LeftArrow);
			Navigate(page.m_ArrowInputFramerateLocked.m_LeftArrow, page.m_ArrowInputQuality.m_RightArrow, page.m_GammaButton, null, page.m_ArrowInputFramerateLocked.m_RightArrow);
			Navigate(page.m_GammaButton, page.m_ArrowInputFramerateLocked.m_RightArrow, null);
			return page;
		}

		// The gamma screen as the options show it: the slider over a black page, the menu's 3D panels and effects hidden meanwhile.
		static GammaScreen GammaPage(GameObject parent, OptionsMenu menu, GraphicsScreen graphics, GameObject tabs)
		{
			GammaScreen page = Add<GammaScreen>(UI("OptionsGammaScreen", parent, false));
			GameObject pageObject = page.gameObject;
			page.m_IsOptionsScreen = true;
			page.m_OptionsMenuRef = menu;
			page.m_GraphicsScreen = graphics;
			page.m_MainSplashCamera = sMainCamera;
			// The Canvas added to sCamUI in Build.
			page.m_Canvas_CamScreenSpace = sCamUI.GetComponent<Canvas>();
			page.m_Canvas_3DUI_Panel = sLoop.mOptionsBGCanvasGroup.gameObject;
			page.m_Canvas_3DText_Panel = tabs;
			// Read from the main camera's object, where CameraRig added the effect.
			page.m_GammaCorrection = sMainCamera.GetComponent<GammaCorrectionEffect>();
			page.m_MainCamColorCorrection = sLoop.mFrontEndCC;
			page.m_MainCamBloom = sLoop.mFrontEndBloom;
			page.m_Vignette = sLoop.mFrontEndVignette;
			page.m_GammaSlider = Slider("OptionsGammaSlider", pageObject, page.SetGamma);
			page.m_GammaPage = Image("OptionsGammaPage", pageObject);
			page.m_SliderTextParent = UI("OptionsGammaSliderText", pageObject, false);
			page.m_BG = UI("OptionsGammaBG", pageObject, false);
			page.m_MainFX = sMainFX;
			MenuButton("OptionsGammaDecrement", pageObject, page.DecrementSlider);
			MenuButton("OptionsGammaIncrement", pageObject, page.IncrementSlider);
			return page;
		}

		// Developer mode: the debug switches, the unlocked night and the buttons that unlock the findings, reset the achievements and unlock the WickBUTTon.
		static DeveloperModeScreen DeveloperPage(GameObject parent, OptionsMenu menu)
		{
			DeveloperModeScreen page = Add<DeveloperModeScreen>(UI("DeveloperModeScreen", parent));
			GameObject pageObject = page.gameObject;
			// The toggle's value is dropped because the page's methods take none.
			page.mInGameDebugToggle = Toggle("InGameDebugMenuToggle", pageObject, on => page.ToggleInGameDebugMenu());
			page.mUltraGodModeToggle = Toggle("UltraGodModeToggle", pageObject, on => page.ToggleUltraGodMode());
			page.mGodHealthToggle = Toggle("GodModeHealthToggle", pageObject, on => page.ToggleGodModeHealth());
			page.mGodCandleToggle = Toggle("GodModeCandleToggle", pageObject, on => page.ToggleGodModeCandle());
			page.mPauseTimeToggle = Toggle("PauseTimeToggle", pageObject, on => page.TogglePauseTime());
			page.mNoHUDToggle = Toggle("NoHUDToggle", pageObject, on => page.ToggleNOHud());
			page.mOverrideCharacterSpawning = Toggle("OverrideCharacterSpawningToggle", pageObject, on => page.ToggleOverrideCharacterSpawning());
			page.mTimmyToggle = Toggle("TimmyToggle", pageObject, on => page.ToggleTimmy());
			page.mThomasToggle = Toggle("ThomasToggle", pageObject, on => page.ToggleThomas());
			page.mLilianToggle = Toggle("LilianToggle", pageObject, on => page.ToggleLilian());
			page.mBennyToggle = Toggle("BennyToggle", pageObject, on => page.ToggleBenny());
			page.mCalebToggle = Toggle("CalebToggle", pageObject, on => page.ToggleCaleb());
			// The enemy toggles are built and wired but hidden.
			foreach (Toggle enemy in new[] { page.mTimmyToggle, page.mThomasToggle, page.mLilianToggle, page.mBennyToggle, page.mCalebToggle })
			{
				enemy.gameObject.SetActive(false);
			}
			// Six steps give 0, 0.2, 0.4 … 1.
			page.mCurrentDayScrollbar = Bar("CurrentDay", pageObject, 6, page.CurrentDayChanged);
			page.mCurrentDayText = Add<TextMeshPro>("CurrentDayText", pageObject);
			MenuButton("UnlockAllCollectables", pageObject, page.UnlockAllCollectables);
			MenuButton("UnlockAllEvidence", pageObject, page.UnlockAllEvidence);
			MenuButton("UnlockAllDrawings", pageObject, page.UnlockAllDrawings);
			MenuButton("UnlockAllPrereqLostItems", pageObject, page.UnlockAllPrereqLostItems);
			MenuButton("UnlockAllLostItems", pageObject, page.UnlockAllLostItems);
			MenuButton("ResetSteamAchievements", pageObject, page.ResetSteamAchievements);
			MenuButton("UnlockWickBUTTon", pageObject, page.UnlockWickBUTTon);
			page.m_DefaultSelectedGameObject = page.mInGameDebugToggle.gameObject;
			return page;
		}

		// Options pages' rows of arrows: up and down through them, the tab above the first.
		static void Column(OptionsMenu menu, int tab, params ArrowInput[] rows)
		{
			for (int i = 0; i < rows.Length; i++)
			{
				// Both arrows of a row lead up and down to the right arrows of the neighbouring
				// rows. The first row's up is the page's tab.
				Selectable up = i > 0 ? rows[i - 1].m_RightArrow : menu.m_TabButtons[tab];
				Selectable down = i + 1 < rows.Length ? rows[i + 1].m_RightArrow : null;
				// The right arrow's left is its own left arrow, and the left arrow's right is its
				// own right arrow.
				Navigate(rows[i].m_RightArrow, up, down, rows[i].m_LeftArrow);
				Navigate(rows[i].m_LeftArrow, up, down, null, rows[i].m_RightArrow);
			}
		}

		static TermData[] OnOff()
		{
			return Terms("Options/Off", "Options/On");
		}

		// A button of the menus: the pointer over it or the keys onto it move the selection marker there.
		static Button MenuButton(string name, GameObject parent, Action onClick, string term = null)
		{
			Button button = Button(name, parent, onClick, term);
			// No enter or exit calls are passed, so only the marker follows the button.
			Hover(button.gameObject, null, null);
			SelectionPanel panel = Add<SelectionPanel>(UI(name + "SelectionPanel", button.gameObject));
			panel.m_SelectableCollider = button;
			panel.m_SelectableDrawRect = button.GetComponent<RectTransform>();
			return button;
		}

		// The inspector's EventTrigger of a selectable: pointer enter and select hover it in the SelectionManager, with the screen's own calls.
		static EventTrigger Hover(GameObject go, Action enter, Action exit)
		{
			EventTrigger trigger = Add<EventTrigger>(go);
			// This hooks select as well as pointer enter, so moving with the keys or a pad moves
			// the marker as the pointer does. The SelectionManager's call is added before the
			// screen's own.
			trigger.pointerEnter.AddPersistent(() => SelectionManager.Instance.OnHover(go));
			trigger.select.AddPersistent(() => SelectionManager.Instance.OnHover(go));
			if (enter != null)
			{
				trigger.pointerEnter.AddPersistent(enter);
				trigger.select.AddPersistent(enter);
			}
			if (exit != null)
			{
				// Exit is hooked to both pointer exit and deselect, to match enter.
				trigger.pointerExit.AddPersistent(exit);
				trigger.deselect.AddPersistent(exit);
			}
			return trigger;
		}

		// A row of terms stepped by its left and right arrows; the value's text comes first (ArrowInput shows its term in the first text below it).
		static ArrowInput Arrows(string name, GameObject parent, TermData[] terms, Action<int> onChanged, bool localized)
		{
			GameObject go = UI(name, parent);
			// terms must hold at least one entry, since terms[0] is the starting text. Unlocalized
			// rows such as resolution and aspect show the term as plain text, e.g. "16:9", with no
			// Localize term.
			Text(name + "Value", go, terms[0].Term, localized ? terms[0].Term : null);
			ArrowInput arrows = Add<ArrowInput>(go);
			arrows.m_Terms = terms;
			arrows.m_LeftArrow = MenuButton(name + "Left", go, arrows.Decrease);
			arrows.m_RightArrow = MenuButton(name + "Right", go, arrows.Increase);
			arrows.m_EventCallback = new EventCallback_Int();
			arrows.m_EventCallback.AddPersistent(onChanged);
			return arrows;
		}

		static Scrollbar Bar(string name, GameObject parent, int steps, Action onChanged)
		{
			Scrollbar bar = Add<Scrollbar>(UI(name, parent));
			bar.numberOfSteps = steps;
			// The bar's value is dropped because the handler takes none.
			bar.onValueChanged.AddPersistent(value => onChanged());
			Hover(bar.gameObject, null, null);
			return bar;
		}

		// A ParentArray over new children.
		static ParentArray Parents(string name, GameObject parent, int count, Func<int, GameObject> make)
		{
			ParentArray array = Add<ParentArray>(UI(name, parent));
			array.m_ChildObjects = new GameObject[count];
			for (int i = 0; i < count; i++)
			{
				GameObject child = make(i);
				// The child is made without a parent and moved under the array here. SetParent
				// keeps its world position. Index i of m_ChildObjects is the child made with i,
				// and a count of zero leaves an empty array.
				child.transform.SetParent(array.transform);
				array.m_ChildObjects[i] = child;
			}
			return array;
		}

		// A camera path: the PathManager's nodes through the points, as the editor's path tool makes them.
		static PathManager Path(string name, GameObject parent, params Vector3[] points)
		{
			PathManager path = Add<PathManager>(name, parent);
			foreach (Vector3 point in points)
			{
				// Nodes are created in the order of the points. No points leaves a path with no
				// nodes.
				path.CreateNode().transform.position = point;
			}
			return path;
		}
	}
}
