// The "Main" scene, a night in the forest: GameManager with the HUD, the typewriter cutscene and the pause menu, the player, the sound, the forest
// (its clock, candle spots, start positions per night, sky, wind and mist), the terrain with its trees and splat map, the enemies and their
// schedule, the scare events with the places they happen, the collectibles, drawings and lost items of each night, and the nine WickBUTTons.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Wick.Host.Build;

namespace Wick.Host
{
	public static class MainScene
	{
		public const int NIGHTS = 6;						// nights 1-5 and the epilogue (levels 0-5)
		const float TERRAIN_SIZE = 500.0f;
		const float TERRAIN_ORIGIN = -100.0f;				// the forest's corner: it spans -100 to 400, the game's teleports land within 75 of the origin

		// Where each night starts (the body's spot on the ground and its heading), the first candle half a step right and a step ahead.
		static readonly Vector3[] STARTS =
		{
			new Vector3(190.0f, 0.0f, 190.0f), new Vector3(230.0f, 300.0f, 160.0f), new Vector3(160.0f, 90.0f, 250.0f),
			new Vector3(250.0f, 200.0f, 250.0f), new Vector3(210.0f, 180.0f, 300.0f), new Vector3(300.0f, 270.0f, 290.0f),
		};
		// Seconds into each night each enemy comes (Timothy, Thomas, Lillian, Benny, Caleb; -1 not that night): Timothy from night 1, Lillian 2,
		// Thomas 3, Benny 4, Caleb 5 (Benny and Caleb after the start; the others' first night by their intro)
		static readonly float[][] SCHEDULE =
		{
			new float[] { 60.0f, -1.0f, -1.0f, -1.0f, -1.0f },
			new float[] { 0.0f, -1.0f, 60.0f, -1.0f, -1.0f },
			new float[] { 0.0f, 60.0f, 0.0f, -1.0f, -1.0f },
			new float[] { 0.0f, 0.0f, 0.0f, 30.0f, -1.0f },
			new float[] { 0.0f, 0.0f, 0.0f, 30.0f, 60.0f },
			new float[] { 0.0f, 0.0f, 0.0f, 10.0f, 20.0f },
		};
		// Minutes of each night (ForestManager.mHourTimes)
		static readonly float[] NIGHT_MINUTES = { 4.0f, 4.5f, 5.0f, 5.5f, 6.0f, 6.0f };

		public static void Build()
		{
			GameObject hud;
			Player player;
			MakeNight("FPSController", out hud, out player);
			Add<CollectiblesManager>("CollectiblesManager");
			ForestManager forest = MakeForest(player);
			forest.mTerrain = MakeTerrain();
			Enemies.Make(Ground(20.0f, 20.0f), SCHEDULE);
			Events.Make(hud, Ground);
			MakeFindings();
			MakeWickButtons(hud);
			EditorTools.Build(forest.mTerrain);
		}

		// What a night holds, in the forest or at the camp: GameManager first, the HUD, the player under its root, the pause menu with the
		// typewriter cutscene, and the sound
		public static GameManager MakeNight(string playerRoot, out GameObject hud, out Player player)
		{
			// GameManager wakes first: the player, the enemies and the candles ask it for the night in their Awake
			GameManager game = Add<GameManager>("GameManager");
			Add<EventSystem>("EventSystem");
			Add<DebugScript>("DebugScript");
			LostItemsManager lostItems = Add<LostItemsManager>("LostItemsManager");
			lostItems.m_UnlockedMessage = Text("LostItemUnlockedMessage", UI("LostItemsCanvas", lostItems.gameObject));

			hud = UI("HUD", null);
			Add<Canvas>(hud);
			game.mTutorialText = MakeTutorials(hud);
			game.mMatchCounter = Add<MatchCounter>(UI("MatchCounter", hud));
			Add<CanvasGroup>(game.mMatchCounter.gameObject);
			Text("MatchCount", game.mMatchCounter.gameObject, "6");
			Image("MatchIcon", game.mMatchCounter.gameObject);
			game.mPickupIcon = Add<PickupIcon>(UI("PickupIcon", hud));
			Image("PickupIconImage", game.mPickupIcon.gameObject).enabled = false;
			game.mHourPopup = MakeHourPopup(hud);
			Add<SubtitleManager>(UI("Subtitles", hud)).mSubtitleText = Text("SubtitleText", hud);

			player = PlayerRig.Build(playerRoot, game.mMatchCounter);
			game.mPauseMenu = MakePauseMenu();
			game.mTypewriter = MakeTypewriter(game.mPauseMenu);
			game.mCutscene = game.mTypewriter.transform.parent.gameObject;

			MakeSound();
			return game;
		}

		// The ground's height: gentle rolls around the middle of the forest
		static float Height(float x, float z)
		{
			return 2.0f + 1.5f * Mathf.Sin(x * 0.03f) * Mathf.Cos(z * 0.025f);
		}

		public static Vector3 Ground(float x, float z, float up = 0.0f)
		{
			return new Vector3(x, Height(x, z) + up, z);
		}

		static GameObject Spot(string name, GameObject parent, float x, float z, float up = 0.0f)
		{
			return Obj(name, parent, Ground(x, z, up));
		}

		// The hints, one text each, keyboard ones naming the bound key where the term has "@"
		public static TutorialText MakeTutorials(GameObject hud)
		{
			TutorialText tutorials = Add<TutorialText>(UI("TutorialText", hud));
			foreach (FieldInfo field in typeof(TutorialText).GetFields())
			{
				if (field.FieldType == typeof(TMPro.TextMeshProUGUI))
				{
					string name = field.Name.Substring(2);
					field.SetValue(tutorials, Text(name, tutorials.gameObject, "", "Tutorials/" + name));
				}
			}
			return tutorials;
		}

		public static HourPopup MakeHourPopup(GameObject hud)
		{
			GameObject go = UI("HourPopup", hud);
			HourPopup popup = Add<HourPopup>(go);
			Add<UnityEngine.UI.Text>(go);
			go.AddComponent<I2.Loc.Localize>();
			popup.m_Terms = Terms("Hours/12AM", "Hours/1AM", "Hours/2AM", "Hours/3AM", "Hours/4AM", "Hours/5AM");
			return popup;
		}

		// The cutscene screen: the typewriter's time header and message, the skip/next prompt and the four speakers' lines.
		// Each night's intro is a typed page; the epilogue's has a voice page after it; the endings follow the last nights. Each scene unlocks its evidence.
		public static Typewriter MakeTypewriter(PauseMenu pauseMenu)
		{
			GameObject screen = UI("Cutscene", null, false);
			Add<Canvas>(screen);
			Image("CutsceneBackground", screen).color = Color.black;
			GameObject go = UI("Typewriter", screen);
			Typewriter typewriter = Add<Typewriter>(go);
			Add<AudioSource>(go);
			typewriter.mPauseMenu = pauseMenu;
			typewriter.mTypeSpeed = 1.0f;
			GameObject container = UI("TypewriterText", go);
			typewriter.mContainerTransform = (RectTransform)container.transform;
			typewriter.mTextMeshHeader = Text("TypewriterHeader", container);
			typewriter.mTextMeshMessage = Text("TypewriterMessage", container);
			typewriter.mTextMeshMessage.fontSize = 36.0f;
			typewriter.mTextMeshMessage.rectTransform.sizeDelta = new Vector2(1000.0f, 600.0f);
			typewriter.mContextButtonsText = Text("TypewriterPrompt", go);
			typewriter.mSubtitleText = new TMPro.TextMeshProUGUI[4];
			for (int i = 0; i < 4; i++)
			{
				typewriter.mSubtitleText[i] = Text("TypewriterSpeaker" + i, go);
			}

			string[] scenes = { "Midnight", "1AM", "2AM", "3AM", "4AM", "Epilogue", "End_4AM_Good", "End_Epilogue_1", "End_Epilogue_2" };
			typewriter.mSceneText = new Typewriter.SceneText[scenes.Length];
			for (int i = 0; i < scenes.Length; i++)
			{
				Typewriter.SceneText scene = new Typewriter.SceneText();
				scene.pages = 1;
				scene.time = i < 6 ? "Cutscenes/Time_" + scenes[i] : "";
				scene.messageTerms = new string[] { "Cutscenes/" + scenes[i] };
				scene.subtitles = new Typewriter.Subtitles[0];
				scene.audioClips = new AudioClip[0];
				scene.mEvidenceUnlocks = new Evidence.EVIDENCETYPE[] { (Evidence.EVIDENCETYPE)i };
				typewriter.mSceneText[i] = scene;
			}

			// The epilogue's intro goes on with a voice, two speakers' lines over it
			Typewriter.SceneText epilogue = typewriter.mSceneText[(int)Typewriter.TYPEWRITER_SCENE.INTRO_EPILOGUE];
			epilogue.pages = 2;
			epilogue.messageTerms = new string[] { "Cutscenes/Epilogue", "" };
			epilogue.audioClips = new AudioClip[] { null, Clip("Typewriter_Epilogue_Voice", 4.0f) };
			epilogue.subtitles = new Typewriter.Subtitles[]
			{
				Line(0, 0.5f, 2.0f, "Cutscenes/Epilogue_Voice_1"),
				Line(1, 2.2f, 1.6f, "Cutscenes/Epilogue_Voice_2"),
			};
			typewriter.mSceneText[(int)Typewriter.TYPEWRITER_SCENE.INTRO_EPILOGUE] = epilogue;
			return typewriter;
		}

		static Typewriter.Subtitles Line(int speaker, float time, float duration, string term)
		{
			Typewriter.Subtitles line = new Typewriter.Subtitles();
			line.speaker = speaker;
			line.displayTime = time;
			line.displayDuration = duration;
			line.term = term;
			return line;
		}

		// The pause menu: resume, the mini options (tutorials and subtitles), quit to the menu or the desktop, and its confirmation screen
		public static PauseMenu MakePauseMenu()
		{
			GameObject root = UI("PauseMenu", null, false);
			Add<Canvas>(root);
			PauseMenu pause = Add<PauseMenu>(root);
			pause.m_MainPauseMenuCanvasGroup = Add<CanvasGroup>(root);

			pause.m_PauseMenuCanvasGroup = Group("PauseButtons", root);
			GameObject buttons = pause.m_PauseMenuCanvasGroup.gameObject;
			Button resume = Button("ResumeButton", buttons, () => pause.OnButtonClick((int)PauseMenu.ButtonActions.RESUME_GAME), "Pause/Resume");
			Button options = Button("OptionsButton", buttons, () => pause.OnButtonClick((int)PauseMenu.ButtonActions.MINI_OPTIONS), "Pause/Options");
			Button toMenu = Button("QuitToMenuButton", buttons, () => pause.OnButtonClick((int)PauseMenu.ButtonActions.RETURN_TO_MAIN_MENU), "Pause/QuitToMenu");
			Button toDesktop = Button("QuitToDesktopButton", buttons, () => pause.OnButtonClick((int)PauseMenu.ButtonActions.EXIT_GAME), "Pause/QuitToDesktop");
			Navigate(resume, toDesktop, options);
			Navigate(options, resume, toMenu);
			Navigate(toMenu, options, toDesktop);
			Navigate(toDesktop, toMenu, resume);
			pause.m_ResumeGameButton = resume.gameObject;
			pause.m_OptionsButton = options.gameObject;
			pause.m_MainMenuButton = toMenu.gameObject;
			pause.m_ExitButton = toDesktop.gameObject;

			pause.m_ConfirmationMenuCanvasGroup = Group("PauseConfirmation", root, false);
			GameObject confirmation = pause.m_ConfirmationMenuCanvasGroup.gameObject;
			pause.m_ConfirmMessageObject = UI("PauseConfirmMessage", confirmation);
			pause.m_ConfirmMessageTextValue = Text("PauseConfirmMessageText", pause.m_ConfirmMessageObject);
			Button yes = Button("PauseYesButton", confirmation, () => pause.OnButtonClick((int)PauseMenu.ButtonActions.CONFIRM_YES), "UI/Yes");
			Button no = Button("PauseNoButton", confirmation, () => pause.OnButtonClick((int)PauseMenu.ButtonActions.CONFIRM_NO), "UI/No");
			Navigate(yes, null, null, null, no);
			Navigate(no, null, null, yes, null);
			pause.m_YesButton = yes.gameObject;
			pause.m_NoButton = no.gameObject;
			pause.m_ConfirmationTerms = Terms("Confirm/QUIT_TO_MENU", "Confirm/QUIT_TO_DESKTOP", "Confirm/SAVE_SETTINGS");

			pause.m_MiniOptionsCanvasGroup = Group("MiniOptions", root, false);
			MiniOptionsScreen mini = Add<MiniOptionsScreen>(pause.m_MiniOptionsCanvasGroup.gameObject);
			mini.m_PauseMenu = pause;
			pause.m_MiniOptions = mini;
			mini.m_TutorialsToggle = Toggle("TutorialsToggle", mini.gameObject, mini.EnableTutorials);
			Text("TutorialsLabel", mini.m_TutorialsToggle.gameObject, "", "Pause/Tutorials");
			mini.m_SubtitlesToggle = Toggle("SubtitlesToggle", mini.gameObject, mini.EnableSubtitles);
			Text("SubtitlesLabel", mini.m_SubtitlesToggle.gameObject, "", "Pause/Subtitles");
			mini.m_Back = Button("MiniOptionsBackButton", mini.gameObject, mini.BackWasPressed, "UI/Back");
			Navigate(mini.m_TutorialsToggle, mini.m_Back, mini.m_SubtitlesToggle);
			Navigate(mini.m_SubtitlesToggle, mini.m_TutorialsToggle, mini.m_Back);
			Navigate(mini.m_Back, mini.m_SubtitlesToggle, mini.m_TutorialsToggle);
			mini.m_DefaultSelectedGameObject = mini.m_TutorialsToggle.gameObject;
			mini.m_DefaultBottomSelection = mini.m_SubtitlesToggle;
			return pause;
		}

		// The in-game SoundManager (its own source plays the main theme), the ghostly wind, a chase track and its mixer snapshots for each enemy, and the bank
		public static void MakeSound()
		{
			GameObject go = Obj("SoundManager");
			Add<AudioSource>(go).clip = Clip("MainTheme", 120.0f);
			SoundManager sound = Add<SoundManager>(go);
			sound.mGhostlyWind = Add<AudioSource>("GhostlyWind", go);
			sound.mGhostlyWind.clip = Clip("GhostlyWind", 30.0f);
			string[] enemies = { "Timothy", "Thomas", "Lillian", "Benny", "Caleb" };
			sound.mChaseMusic = new AudioSource[enemies.Length];
			sound.mChaseMusicOn = new AudioMixerSnapshot[enemies.Length];
			sound.mChaseMusicOff = new AudioMixerSnapshot[enemies.Length];
			for (int i = 0; i < enemies.Length; i++)
			{
				sound.mChaseMusic[i] = Add<AudioSource>("ChaseMusic_" + enemies[i], go);
				sound.mChaseMusic[i].clip = Clip("Chase_" + enemies[i], 60.0f);
				sound.mChaseMusic[i].loop = true;
				sound.mChaseMusicOn[i] = AudioMixerSnapshot.Create("ChaseOn_" + enemies[i]);
				sound.mChaseMusicOff[i] = AudioMixerSnapshot.Create("ChaseOff_" + enemies[i]);
			}

			SoundBank bank = Add<SoundBank>("SoundBank");
			// Three of each kind: the random picks vary, and the banks picked by index have what they need (breathing by pace: still, walking,
			// running; kills by attack variant; two bush rustles)
			foreach (FieldInfo field in typeof(SoundBank).GetFields())
			{
				if (field.FieldType == typeof(AudioClip[]))
				{
					field.SetValue(bank, Clips(field.Name.Substring(1), 3));
				}
			}
			// Timothy's kills: his fourth is the one Thomas joins
			bank.mTimothyKill = Clips("TimothyKill", 4);
			bank.mBell = Clip("Bell", 4.0f);
		}

		static AudioClip[] Clips(string name, int count)
		{
			AudioClip[] clips = new AudioClip[count];
			for (int i = 0; i < count; i++)
			{
				clips[i] = Clip(name + "_" + i);
			}
			return clips;
		}

		// The forest: its clock per night, the candles' spots, the start of each night, the sky, wind, mist, ambience and the places the code sends things to
		static ForestManager MakeForest(Player player)
		{
			GameObject go = Obj("ForestManager");
			ForestManager forest = Add<ForestManager>(go);
			Add<ForestTimer>(go);
			forest.mHourTimes = NIGHT_MINUTES;
			forest.mStandableLayers = PlayerRig.Mask("World");

			// Six spots by the shack (the first candles go to the first four), the rest further out
			GameObject spots = Obj("CandleLocations");
			forest.mCandleLocations = new GameObject[24];
			for (int i = 0; i < 24; i++)
			{
				float angle = i * 97.0f * Mathf.Deg2Rad;
				float radius = i < 4 ? 7.0f : 15.0f + (i % 5) * 18.0f;
				forest.mCandleLocations[i] = Spot("CandleLocation_" + i.ToString("00"), spots, 200.0f + Mathf.Cos(angle) * radius, 200.0f + Mathf.Sin(angle) * radius);
			}

			ForestPositions positions = Add<ForestPositions>("ForestPositions");
			positions.mStartPositions = new StartPositions[NIGHTS];
			for (int i = 0; i < NIGHTS; i++)
			{
				Quaternion heading = Quaternion.Euler(0.0f, STARTS[i].y, 0.0f);
				GameObject start = Spot("Night" + (i + 1) + "_Start", positions.gameObject, STARTS[i].x, STARTS[i].z, PlayerRig.BODY_HEIGHT * 0.5f);
				start.transform.rotation = heading;
				Vector3 candle = new Vector3(STARTS[i].x, 0.0f, STARTS[i].z) + heading * new Vector3(0.5f, 0.0f, 1.0f);
				GameObject first = Spot("Night" + (i + 1) + "_FirstCandle", positions.gameObject, candle.x, candle.z);
				first.transform.rotation = heading;
				positions.mStartPositions[i] = new StartPositions();
				positions.mStartPositions[i].mStartPosition = start;
				positions.mStartPositions[i].mFirstCandlePosition = first;
			}
			forest.mForestPositioner = positions;

			forest.mPlayerFinishPoint = Spot("PlayerFinishPoint", null, 205.0f, 185.0f, PlayerRig.BODY_HEIGHT * 0.5f);
			forest.mFinalGravestone = Spot("FinalGravestone", null, 305.0f, 305.0f);
			Add<MeshRenderer>(forest.mFinalGravestone);
			forest.mEnemyDespawnPoint = Spot("EnemyDespawnPoint", null, 20.0f, 20.0f).transform;
			forest.mGraveyardCandleLocation = Spot("GraveyardCandleLocation", null, 300.0f, 300.0f).transform;
			forest.mPointsOfInterest = Spots("PointOfInterest", new Vector2(170, 170), new Vector2(265, 230), new Vector2(150, 260), new Vector2(230, 150), new Vector2(200, 300));
			forest.mCalebSpawnPositions = Spots("CalebSpawnPosition", new Vector2(120, 120), new Vector2(280, 120), new Vector2(120, 280), new Vector2(280, 280));

			GameObject sky = Obj("Sky Dome");
			forest.mTODSky = Add<TOD_Sky>(sky);
			Add<Light>("Sun", sky).enabled = false;
			forest.mWindZone = Add<WindZone>("WindZone");
			forest.mMistFX = new ParticleLOD[2];
			for (int i = 0; i < 2; i++)
			{
				forest.mMistFX[i] = Add<ParticleLOD>("Mist" + i);
				Add<ParticleSystem>("MistParticles", forest.mMistFX[i].gameObject);
			}
			forest.mGlobalFog = player.GetComponent<UnityStandardAssets.ImageEffects.GlobalFog>();

			// The ambience grows through the night, a level a sixth of the night
			MakeAmbience(forest, go, "Ambience_");
			return forest;
		}

		// The forest's seven ambience levels and the epilogue's, on the forest manager's object
		public static void MakeAmbience(ForestManager forest, GameObject go, string clipName)
		{
			forest.mAmbientAudioSources = new AudioSource[7];
			forest.mAudioMixerSnapshots = new AudioMixerSnapshot[7];
			for (int i = 0; i < 7; i++)
			{
				forest.mAmbientAudioSources[i] = Add<AudioSource>("Ambience_" + i, go);
				forest.mAmbientAudioSources[i].clip = Clip(clipName + i, 60.0f);
				forest.mAmbientAudioSources[i].loop = true;
				forest.mAudioMixerSnapshots[i] = AudioMixerSnapshot.Create("Ambience_" + i);
			}
			forest.mEpilogueAudioSource = Add<AudioSource>("EpilogueAmbience", go);
		}

		static GameObject[] Spots(string name, params Vector2[] points)
		{
			GameObject parent = Obj(name + "s");
			GameObject[] spots = new GameObject[points.Length];
			for (int i = 0; i < points.Length; i++)
			{
				spots[i] = Spot(name + "_" + i, parent, points[i].x, points[i].y);
			}
			return spots;
		}

		// The terrain: gentle heights, the splat map the footsteps read (leaves on layers 0-1, dirt on the paths, layers 2-3), and a few trees
		static Terrain MakeTerrain()
		{
			GameObject go = Obj("Terrain", null, new Vector3(TERRAIN_ORIGIN, 0.0f, TERRAIN_ORIGIN));
			Terrain terrain = Add<Terrain>(go);
			Add<TreeCollisionGeneratorScript>(go);
			TerrainData data = new TerrainData();
			data.name = "ForestTerrain";
			data.size = new Vector3(TERRAIN_SIZE, 60.0f, TERRAIN_SIZE);
			data.heightFunction = (x, z) => Height(x + TERRAIN_ORIGIN, z + TERRAIN_ORIGIN);
			const int SPLAT = 50;
			data.alphamaps = new float[SPLAT, SPLAT, 4];
			for (int z = 0; z < SPLAT; z++)
			{
				for (int x = 0; x < SPLAT; x++)
				{
					bool path = x == 30 || z == 30;
					data.alphamaps[z, x, path ? 2 : (x + z) % 2] = 1.0f;
				}
			}

			data.treePrototypes = new TreePrototype[] { TreeKind("DouglasFir_Small", 0.4f, 8.0f), TreeKind("Bush_Fern", 0.0f, 0.0f), TreeKind("Pine_Large", 1.2f, 20.0f) };
			Vector2[] trees = { new Vector2(180, 205), new Vector2(215, 215), new Vector2(175, 180), new Vector2(230, 190), new Vector2(200, 240), new Vector2(160, 200), new Vector2(245, 270), new Vector2(140, 150) };
			// The big pines Timothy hides behind (one a few steps ahead of night 2's start)
			Vector2[] pines = { new Vector2(222, 165), new Vector2(185, 226), new Vector2(250, 200), new Vector2(140, 240), new Vector2(290, 250), new Vector2(210, 130) };
			TreeInstance[] instances = new TreeInstance[trees.Length + pines.Length];
			for (int i = 0; i < instances.Length; i++)
			{
				Vector2 at = i < trees.Length ? trees[i] : pines[i - trees.Length];
				instances[i].position = new Vector3((at.x - TERRAIN_ORIGIN) / TERRAIN_SIZE, Height(at.x, at.y) / data.size.y, (at.y - TERRAIN_ORIGIN) / TERRAIN_SIZE);
				instances[i].prototypeIndex = i >= trees.Length ? 2 : i % 3 == 2 ? 1 : 0;
			}
			TreeObstacles(go, data, instances, new float[] { 0.4f, 0.0f, 1.2f });
			data.treeInstances = instances;
			terrain.terrainData = data;
			return terrain;
		}

		// A kind of tree the terrain paints: its prefab with a trunk capsule (none for a bush, radius 0)
		public static TreePrototype TreeKind(string name, float trunkRadius, float trunkHeight)
		{
			TreePrototype prototype = new TreePrototype();
			prototype.prefab = Engine.BuildPrefab(() =>
			{
				GameObject tree = Obj(name);
				Add<MeshRenderer>(tree);
				if (trunkRadius > 0.0f)
				{
					CapsuleCollider trunk = Add<CapsuleCollider>(tree);
					trunk.radius = trunkRadius;
					trunk.height = trunkHeight;
				}
				return tree;
			});
			return prototype;
		}

		// The tree colliders TreeCollisionGeneratorScript made in the editor and the scene kept: a tall capsule on the "Tree" layer for each tree whose
		// prototype has a trunk (radius by prototype), with its collision sound
		static void TreeObstacles(GameObject terrain, TerrainData data, TreeInstance[] instances, float[] radii)
		{
			for (int i = 0; i < instances.Length; i++)
			{
				float radius = radii[instances[i].prototypeIndex];
				if (radius <= 0.0f)
				{
					continue;
				}
				Vector3 at = terrain.transform.position + new Vector3(instances[i].position.x * data.size.x, instances[i].position.y * data.size.y, instances[i].position.z * data.size.z);
				GameObject obstacle = Obj("TreeColliderObstacle " + i, terrain, at);
				obstacle.layer = LayerMask.NameToLayer("Tree");
				CapsuleCollider capsule = Add<CapsuleCollider>(obstacle);
				capsule.radius = radius;
				capsule.height = 100.0f;
				NavMeshObstacle navObstacle = Add<NavMeshObstacle>(obstacle);
				navObstacle.radius = radius;
				navObstacle.height = 100.0f;
				PropCollisionSound sound = Add<PropCollisionSound>(obstacle);
				sound.mRunOnly = radius < 1.0f;
				sound.mWindzoneShake = radius < 1.0f;
			}
		}

		// What can be found: three collectibles a night (the spawner shows the night's ones not found yet), a drawing a night, a lost item on the first
		// three nights; the first night's collectibles lie along the path west of its start, its drawing a few steps east
		static void MakeFindings()
		{
			CollectibleSpawner collectibles = Add<CollectibleSpawner>("CollectibleSpawner");
			Vector2[] collectibleSpots =
			{
				new Vector2(182, 190), new Vector2(174, 190), new Vector2(120, 240), new Vector2(166, 190), new Vector2(225, 165), new Vector2(155, 270),
				new Vector2(250, 300), new Vector2(165, 245), new Vector2(290, 260), new Vector2(260, 240), new Vector2(130, 130), new Vector2(210, 320),
				new Vector2(280, 140), new Vector2(245, 245), new Vector2(320, 300),
			};
			for (int i = 0; i < (int)Collectible.COLLECTIBLETYPE.COUNT; i++)
			{
				Collectible.COLLECTIBLETYPE type = (Collectible.COLLECTIBLETYPE)i;
				Collectible collectible = Add<Collectible>(Spot(type.ToString(), collectibles.gameObject, collectibleSpots[i].x, collectibleSpots[i].y, 0.2f));
				collectible.mCollectibleType = type;
				collectible.mCollectAudio = Clip(type.ToString(), 6.0f);
				Pickable(collectible.gameObject, new Vector3(0.4f, 0.4f, 0.4f));
			}

			DrawingSpawner drawings = Add<DrawingSpawner>("DrawingSpawner");
			Vector2[] drawingSpots = { new Vector2(198, 190), new Vector2(235, 175), new Vector2(170, 255), new Vector2(245, 240), new Vector2(205, 295), new Vector2(295, 285) };
			drawings.mDrawings = new DrawingSpawner.DrawingSpawnData[drawingSpots.Length];
			for (int i = 0; i < drawingSpots.Length; i++)
			{
				Drawing.DRAWINGTYPE type = (Drawing.DRAWINGTYPE)i;
				Drawing drawing = Add<Drawing>(Spot(type.ToString(), drawings.gameObject, drawingSpots[i].x, drawingSpots[i].y, 1.0f));
				drawing.mDrawingType = type;
				Add<Cloth>("Paper", drawing.gameObject);
				Pickable(drawing.gameObject, new Vector3(0.4f, 0.5f, 0.05f));
				drawings.mDrawings[i].mLevel = i;
				drawings.mDrawings[i].mDrawing = drawing;
			}

			LostItemSpawner lostItems = Add<LostItemSpawner>("LostItemSpawner");
			Vector2[] lostSpots = { new Vector2(140, 150), new Vector2(270, 170), new Vector2(180, 290) };
			for (int i = 0; i < lostSpots.Length; i++)
			{
				LostItem.LOSTITEMTYPE type = (LostItem.LOSTITEMTYPE)i;
				LostItem item = Add<LostItem>(Spot(type.ToString(), lostItems.gameObject, lostSpots[i].x, lostSpots[i].y, 0.2f));
				item.mLostItemType = type;
				item.mCollectAudios = new AudioClip[] { Clip(type.ToString(), 5.0f) };
				item.mUnlockedTerm = "LostItems/Unlocked";
				Pickable(item.gameObject, new Vector3(0.4f, 0.4f, 0.4f));
			}
		}

		// A thing the hand can take: its mesh and the collider the reach trigger finds
		static void Pickable(GameObject go, Vector3 size)
		{
			Add<MeshRenderer>(go);
			Add<BoxCollider>(go).size = size;
		}

		// The nine hidden buttons along the bus's side (each a named object with the collider the reach finds) and their manager: the lights that
		// show which are pressed, and the loading panel of the way into WickButt
		static void MakeWickButtons(GameObject hud)
		{
			GameObject go = Obj("WickBUTTonManager");
			Add<AudioSource>(go).clip = Clip("WickBUTTonTeleport", 2.0f);
			WickBUTTonManager manager = Add<WickBUTTonManager>(go);
			manager.m_LoadingPanel = Image("WickBUTTonLoadingPanel", hud).gameObject;
			manager.m_TeleportLocation = new Vector3(265.0f, 0.0f, 225.0f);
			manager.mButtonLights = new GameObject[9];
			for (int i = 0; i < 9; i++)
			{
				float x = 249.0f + i * 4.0f;
				GameObject button = Spot("WickBUTTon_" + (i + 1), null, x, 235.0f, 1.0f);
				WickBUTTon wick = Add<WickBUTTon>(button);
				wick.mEnum = (WickBUTTonManager.WICKBUTTON_NUM)i;
				Add<MeshRenderer>(button);
				Add<BoxCollider>(button).size = new Vector3(0.2f, 0.2f, 0.1f);
				manager.mButtonLights[i] = Spot("WickBUTTonLight_" + (i + 1), go, x, 235.0f, 1.3f);
				manager.mButtonLights[i].SetActive(false);
				Add<Light>(manager.mButtonLights[i]);
			}
		}
	}
}
