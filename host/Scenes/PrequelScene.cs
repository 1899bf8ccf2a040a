// The "MainPrequel" scene, last year's night at the summer camp: GameManager with the HUD (and the GoBro camera's frame), the typewriter and the
// pause menu, the player, the sound, the camp (its gate with the lock and the key, the tree that falls across the road, the shack with its door,
// the map board, the lake), the graveyard beyond the gate where the candle waits, the five children's things (one of a few for each) and the
// places they belong, the voice barks, the guide ravens, the screaming lady, the enemies, and the events: the graveyard intro, the outro and a
// few scares.
//
// The ground is flat. North is +z: the camp lies south of its gate (200, 200), the graveyard north of it. The night starts on the camp road,
// walking north; beyond the graves the trail goes on north through the woods past each child's things (one of them is there, the intro picks
// which) and, a little further, the place they belong: Timothy's first, then Thomas's, Lillian's, Benny's and Caleb's.
using System.Collections.Generic;
using Colorful;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using static Wick.Host.Build;

namespace Wick.Host
{
	public static class PrequelScene
	{
		const float TERRAIN_SIZE = 400.0f;
		// The eye's height above the ground: the points the intro measures the player's camera against stand there
		const float EYE = PlayerRig.BODY_HEIGHT * 0.5f + PlayerRig.EYE_HEIGHT;

		static readonly Vector3 START = new Vector3(200.0f, PlayerRig.BODY_HEIGHT * 0.5f, 145.0f);
		static readonly Vector3 GATE = new Vector3(200.0f, 0.0f, 200.0f);
		// Where the player stands at the graves when the candle lights (the intro walks them up the path to within a step and a half of the stand
		// point), and the candle before them
		static readonly Vector3 STAND = new Vector3(200.0f, EYE, 236.0f);
		const float STAND_STEP = 1.5f;
		static readonly Vector3 GRAVE_CANDLE = new Vector3(200.0f, 0.0f, 242.0f);
		static readonly Vector3 SHACK = new Vector3(184.0f, 0.0f, 195.0f);

		// Each child's things: the enemy, the collectible type of each thing, the lost item its place unlocks
		struct Owner
		{
			public Enemy.EENEMYID mEnemy;
			public Collectible.COLLECTIBLETYPE[] mTypes;
			public LostItem.LOSTITEMTYPE mLostItem;

			public Owner(Enemy.EENEMYID enemy, LostItem.LOSTITEMTYPE lostItem, params Collectible.COLLECTIBLETYPE[] types)
			{
				mEnemy = enemy;
				mTypes = types;
				mLostItem = lostItem;
			}
		}

		static readonly Owner[] OWNERS =
		{
			new Owner(Enemy.EENEMYID.TIMOTHY, LostItem.LOSTITEMTYPE.LOSTITEM_06, Collectible.COLLECTIBLETYPE.COLLECTIBLE_TIMOTHY_1, Collectible.COLLECTIBLETYPE.COLLECTIBLE_TIMOTHY_2, Collectible.COLLECTIBLETYPE.COLLECTIBLE_TIMOTHY_3),
			new Owner(Enemy.EENEMYID.THOMAS, LostItem.LOSTITEMTYPE.LOSTITEM_07, Collectible.COLLECTIBLETYPE.COLLECTIBLE_THOMAS_1, Collectible.COLLECTIBLETYPE.COLLECTIBLE_THOMAS_2, Collectible.COLLECTIBLETYPE.COLLECTIBLE_THOMAS_3),
			new Owner(Enemy.EENEMYID.LILLIAN, LostItem.LOSTITEMTYPE.LOSTITEM_04, Collectible.COLLECTIBLETYPE.COLLECTIBLE_LILLIAN_1, Collectible.COLLECTIBLETYPE.COLLECTIBLE_LILLIAN_2, Collectible.COLLECTIBLETYPE.COLLECTIBLE_LILLIAN_3),
			new Owner(Enemy.EENEMYID.BENNY, LostItem.LOSTITEMTYPE.LOSTITEM_05, Collectible.COLLECTIBLETYPE.COLLECTIBLE_BENNY_1, Collectible.COLLECTIBLETYPE.COLLECTIBLE_BENNY_2, Collectible.COLLECTIBLETYPE.COLLECTIBLE_BENNY_3),
			new Owner(Enemy.EENEMYID.CALEB, LostItem.LOSTITEMTYPE.LOSTITEM_08, Collectible.COLLECTIBLETYPE.COLLECTIBLE_CALEB_1, Collectible.COLLECTIBLETYPE.COLLECTIBLE_CALEB_2),
		};
		// Along the trail north of the graves: where the first child's things begin, the metres between one child's stretch and the next, each thing's
		// metres into its child's stretch, the place's and the raven's waiting there
		const float TRAIL_START = 252.0f;
		const float TRAIL_STRETCH = 22.0f;
		/// <summary>
		/// MakeItems indexes this array by each thing's position in its owner's types, so no owner
		/// may list more than three types. Caleb's two use only the first two distances.
		/// </summary>
		static readonly float[] ITEM_DISTANCES = { 0.0f, 4.0f, 8.0f };
		const float DESTINATION_DISTANCE = 14.0f;
		const float RAVEN_DISTANCE = 17.0f;

		public static void Build()
		{
			GameObject hud;
			Player player;
			GameManager game = MainScene.MakeNight("FPSController_Prequel", out hud, out player);
			PrequelPage(game.mTypewriter);
			GoBroHud goBro = MakeGoBro(hud, player);
			ForestManager forest = MakeForest(player);
			forest.mTerrain = MakeTerrain();
			MakeEnemies();
			MakeAudioBanks();

			// The camp is built before the events and the ravens, both of which are handed its
			// parts.
			Camp camp = MakeCamp(hud);
			// The items must exist before MakeEvents, because the intro gathers each child's
			// things from this dictionary.
			Dictionary<Collectible.COLLECTIBLETYPE, ItemPickup> items = MakeItems();
			MakeEvents(hud, camp, goBro, items);
			MakeRavens(camp);
		}

		/// <summary>
		/// The argument order is x, z, then height, so callers pass a Vector3's y third, as START.y
		/// is for the start.
		/// </summary>
		static GameObject Spot(string name, GameObject parent, float x, float z, float up = 0.0f, float yaw = 0.0f)
		{
			GameObject go = Obj(name, parent, new Vector3(x, up, z));
			// Rotation is about the vertical axis only. A yaw of 0 faces +z (north), and 180 faces
			// south toward the camp.
			go.transform.rotation = Quaternion.Euler(0.0f, yaw, 0.0f);
			return go;
		}

		// A point on the trail, in the stretch of the child
		static Vector3 OnTrail(int child, float distance, float up = 0.0f)
		{
			// The trail follows the graveyard's line, x = STAND.x (200).
			return new Vector3(STAND.x, up, TRAIL_START + child * TRAIL_STRETCH + distance);
		}

		static AudioClip[] Clips(string name, int count, float length = 1.0f)
		{
			AudioClip[] clips = new AudioClip[count];
			for (int i = 0; i < count; i++)
			{
				// The clips are named name_0, name_1, and so on, with count entries.
				clips[i] = Clip(name + "_" + i, length);
			}
			return clips;
		}

		// Last year's page before the night: the time and the words
		static void PrequelPage(Typewriter typewriter)
		{
			Typewriter.SceneText page = typewriter.mSceneText[(int)Typewriter.TYPEWRITER_SCENE.INTRO_MIDNIGHT];
			page.time = "Cutscenes/Time_Prequel";
			page.messageTerms = new string[] { "Cutscenes/Prequel" };
			page.mEvidenceUnlocks = new Evidence.EVIDENCETYPE[0];
			typewriter.mSceneText[(int)Typewriter.TYPEWRITER_SCENE.INTRO_MIDNIGHT] = page;
		}

		// The GoBro camera's look while the walk is filmed: its frame, the REC sign and battery, the blinking red dot, and the camera's grey
		static GoBroHud MakeGoBro(GameObject hud, Player player)
		{
			GameObject go = UI("GoBroHud", hud);
			GoBroHud goBro = Add<GoBroHud>(go);
			goBro.mGrayScale = Add<Grayscale>(player.gameObject);
			// The three images are the frame, the REC sign and the battery, in that order.
			goBro.mImages = new UnityEngine.UI.Image[] { Image("GoBroFrame", go), Image("GoBroRec", go), Image("GoBroBattery", go) };
			goBro.mRedDot = Image("GoBroRedDot", go);
			goBro.mTransitionTime = 2.0f;
			return goBro;
		}

		// The forest of the camp: no clock to dawn (the prequel's time is endless), the candle spots in the woods either side of the trail, the start
		// on the road, the graveyard's candle and the screaming lady
		static ForestManager MakeForest(Player player)
		{
			GameObject go = Obj("ForestManager");
			ForestManager forest = Add<ForestManager>(go);
			Add<ForestTimer>(go);
			// All six hour times are the same value.
			forest.mHourTimes = new float[] { 6.0f, 6.0f, 6.0f, 6.0f, 6.0f, 6.0f };
			forest.mStandableLayers = PlayerRig.Mask("World");
			forest.mTimEvidenceUnlockedTerm = "Prequel/TimothyItemReturned";
			forest.mLillianEvidenceUnlockedTerm = "Prequel/LillianItemReturned";
			forest.mTomEvidenceUnlockedTerm = "Prequel/ThomasItemReturned";
			forest.mBennyEvidenceUnlockedTerm = "Prequel/BennyItemReturned";
			forest.mCalebEvidenceUnlockedTerm = "Prequel/CalebItemReturned";

			GameObject spots = Obj("CandleLocations");
			forest.mCandleLocations = new GameObject[24];
			for (int i = 0; i < 24; i++)
			{
				float side = i % 2 == 0 ? -1.0f : 1.0f;
				// Even i go west of the trail and odd i go east. The offset is 25, 35 or 45 m by i
				// % 3, and each pair shares a row 12 m further north. For example, i = 5 lands at
				// x 245, z 244, and the last row (i = 22, 23) is at z 352. The count 24 appears
				// both in the array size and the loop bound.
				forest.mCandleLocations[i] = Spot("CandleLocation_" + i.ToString("00"), spots, STAND.x + side * (25.0f + (i % 3) * 10.0f), 220.0f + (i / 2) * 12.0f);
			}

			ForestPositions positions = Add<ForestPositions>("ForestPositions");
			positions.mStartPositions = new StartPositions[1];
			positions.mStartPositions[0] = new StartPositions();
			// The start stands at body-centre height, 55 m south of the gate on the camp road.
			positions.mStartPositions[0].mStartPosition = Spot("Prequel_Start", positions.gameObject, START.x, START.z, START.y);
			positions.mStartPositions[0].mFirstCandlePosition = Spot("Prequel_FirstCandle", positions.gameObject, START.x + 0.5f, START.z + 1.0f);
			forest.mForestPositioner = positions;

			// The finish point is 5 m south of the start on the same road.
			forest.mPlayerFinishPoint = Spot("PlayerFinishPoint", null, 200.0f, 150.0f, START.y);
			forest.mFinalGravestone = Spot("FinalGravestone", null, 200.0f, 248.0f);
			forest.mEnemyDespawnPoint = Spot("EnemyDespawnPoint", null, 20.0f, 20.0f).transform;
			forest.mGraveyardCandleLocation = Spot("GraveyardCandleLocation", null, GRAVE_CANDLE.x, GRAVE_CANDLE.z).transform;
			forest.mPointsOfInterest = new GameObject[] { Spot("PointOfInterest_0", null, 230.0f, 280.0f), Spot("PointOfInterest_1", null, 160.0f, 270.0f) };
			forest.mCalebSpawnPositions = new GameObject[] { Spot("CalebSpawnPosition_0", null, 260.0f, 300.0f), Spot("CalebSpawnPosition_1", null, 140.0f, 300.0f) };

			GameObject sky = Obj("Sky Dome");
			forest.mTODSky = Add<TOD_Sky>(sky);
			// The sun's light is disabled, which keeps the sky dome at night.
			Add<Light>("Sun", sky).enabled = false;
			forest.mWindZone = Add<WindZone>("WindZone");
			forest.mMistFX = new ParticleLOD[] { Add<ParticleLOD>("Mist") };
			Add<ParticleSystem>("MistParticles", forest.mMistFX[0].gameObject);
			// The fog is read from the player, so it must already be on the player's object built
			// by MakeNight.
			forest.mGlobalFog = player.GetComponent<UnityStandardAssets.ImageEffects.GlobalFog>();

			// The ambience grows with each thing picked up
			MainScene.MakeAmbience(forest, go, "PrequelAmbience_");

			forest.mScreamingLady = MakeScreamingLady();
			return forest;
		}

		// The burning woman, south-west of the graveyard among the trees, away from every line the player walks
		static ScreamingLady MakeScreamingLady()
		{
			GameObject go = Spot("ScreamingLady", null, 175.0f, 212.0f);
			ScreamingLady lady = Add<ScreamingLady>(go);
			lady.mFarLadyGO = Spot("FarLady", go, 175.0f, 212.0f);
			Add<AudioSource>(lady.mFarLadyGO).clip = Clip("LadyHum", 10.0f);
			Add<Animator>(lady.mFarLadyGO);
			lady.mMeshRenderer = Add<SkinnedMeshRenderer>("FarLadyMesh", lady.mFarLadyGO);
			lady.mCloseLadyGO = Obj("CloseLady", go);
			Add<Animator>(lady.mCloseLadyGO);
			Add<SkinnedMeshRenderer>("CloseLadyMesh", lady.mCloseLadyGO);
			lady.mScreamClip = Clip("LadyScream", 2.0f);
			lady.mSpookClip = Clip("LadySpook", 1.0f);
			lady.mScareClip = Clip("LadyScare", 1.0f);
			lady.mEvidenceClip = Clip("Evidence_BurningWoman", 4.0f);
			lady.mBurningWomanEvidenceUnlockedTerm = "Prequel/BurningWomanFound";
			return lady;
		}

		// Flat ground, leaves in the woods (splat layers 0-3), dirt on the camp's road and paths (4-6), mud by the lake (7)
		static Terrain MakeTerrain()
		{
			Terrain terrain = Add<Terrain>("Terrain");
			TerrainData data = new TerrainData();
			data.name = "CampTerrain";
			data.size = new Vector3(TERRAIN_SIZE, 30.0f, TERRAIN_SIZE);
			const int SPLAT = 80;
			data.alphamaps = new float[SPLAT, SPLAT, 8];
			// 80 cells over 400 m gives 5 m per cell. The road column x = 40 is the line x = 200
			// m, and it runs for z cells 0-41, which is 0 to 205 m: up to the gate at 200 and just
			// past it. The lake cells (x 47-79, z 31-35) cover about x 235 m and up and z 155-175
			// m, around the lake at (240, 165).
			for (int z = 0; z < SPLAT; z++)
			{
				for (int x = 0; x < SPLAT; x++)
				{
					bool road = x == SPLAT / 2 && z * 5 < 210;
					bool lake = x > 46 && z > 30 && z < 36;
					// Exactly one of the eight layers is set to 1 in each cell, so the weights
					// always add up to one. The lake is tested before the road and wins where they
					// meet. Everywhere else, (x + z) % 2 alternates only layers 0 and 1.
					data.alphamaps[z, x, lake ? 7 : road ? 4 : (x + z) % 2] = 1.0f;
				}
			}
			terrain.terrainData = data;
			return terrain;
		}

		// The five enemies, away until a thing of theirs is picked up (the prequel's night brings nobody by the clock)
		static void MakeEnemies()
		{
			float[][] nobody = new float[MainScene.NIGHTS][];
			for (int night = 0; night < nobody.Length; night++)
			{
				// Five entries per night, one for each enemy. Every entry is -1, so no enemy
				// arrives by the clock on any night.
				nobody[night] = new float[] { -1.0f, -1.0f, -1.0f, -1.0f, -1.0f };
			}
			Enemies.Make(new Vector3(20.0f, 0.0f, 20.0f), nobody);
		}

		// The voice: a bank of lines for each moment, picked by content, availability, location and tag. Intro lines play one after the other on
		// the walk; the places of the camp are named as the player first comes upon them with the torch; the things and the places they belong
		// each have their lines.
		static void MakeAudioBanks()
		{
			GameObject go = Obj("AudioBanksManager");
			AudioBanksManager manager = Add<AudioBanksManager>(go);
			const AudioBank.Availability ANY = AudioBank.Availability.Any;
			const AudioBank.Availability TORCH = AudioBank.Availability.HoldingFlashlight;
			const AudioBank.Location EVERYWHERE = AudioBank.Location.ANY;

			Bank(go, "Intro01", AudioBank.Content.Story, AudioBank.Priority.High, AudioBank.Availability.Intro, EVERYWHERE, manager.m_IntroTag + "01", "Bark_Intro01");
			Bank(go, "Intro02", AudioBank.Content.Story, AudioBank.Priority.High, AudioBank.Availability.Intro, EVERYWHERE, manager.m_IntroTag + "02", "Bark_Intro02");
			Bank(go, "TreeFalls", AudioBank.Content.Misc, AudioBank.Priority.Medium, TORCH, EVERYWHERE, manager.m_TreeFalls, "Bark_TreeFalls");
			Bank(go, "KeyBeforeGate", AudioBank.Content.Misc, AudioBank.Priority.Medium, TORCH, EVERYWHERE, manager.m_PicksUpKeyBeforeGate, "Bark_KeyBeforeGate");
			Bank(go, "KeyAfterGate", AudioBank.Content.Misc, AudioBank.Priority.Medium, TORCH, EVERYWHERE, manager.m_PicksUpKeyAfterGate, "Bark_KeyAfterGate");
			Bank(go, "OpensGate", AudioBank.Content.Misc, AudioBank.Priority.Medium, TORCH, EVERYWHERE, manager.m_PlayerOpensGate, "Bark_OpensGate");
			Bank(go, "KidsCloseGate", AudioBank.Content.Misc, AudioBank.Priority.High, ANY, EVERYWHERE, manager.m_KidsCloseGate, "Bark_KidsCloseGate");
			Bank(go, "ViewMap", AudioBank.Content.Misc, AudioBank.Priority.Medium, TORCH, AudioBank.Location.OUTSIDE, manager.m_ViewMap, "Bark_ViewMap");
			Bank(go, "FindsCandle", AudioBank.Content.Misc, AudioBank.Priority.High, TORCH, AudioBank.Location.Gravestones, manager.m_FindsCandleAtGraveyardTag, "Bark_FindsCandle");
			Bank(go, "FlashlightDies", AudioBank.Content.Flashlight, AudioBank.Priority.High, TORCH, AudioBank.Location.Gravestones, manager.m_FlashlightDiesTag, "Bark_FlashlightDies");
			// Repeatable banks can play again. The others say each line once.
			Bank(go, "FlashlightDieing", AudioBank.Content.Flashlight, AudioBank.Priority.Low, TORCH, EVERYWHERE, manager.m_FlashlightDieingTag, "Bark_FlashlightDieing").m_Repeatable = true;
			Bank(go, "DeliveryHints", AudioBank.Content.Misc, AudioBank.Priority.Medium, ANY, EVERYWHERE, manager.m_DeliveryHints, "Bark_DeliveryHints");
			Bank(go, "CandleGlint", AudioBank.Content.Misc, AudioBank.Priority.Low, ANY, EVERYWHERE, manager.m_GraveyardFlickerTag, "Bark_CandleGlint").m_Repeatable = true;
			Bank(go, "DiscoverRaven", AudioBank.Content.Misc, AudioBank.Priority.Low, ANY, EVERYWHERE, "DiscoverRaven", "Bark_DiscoverRaven").m_Repeatable = true;
			Bank(go, "ShooRaven", AudioBank.Content.Misc, AudioBank.Priority.Low, ANY, EVERYWHERE, "ShooRaven", "Bark_ShooRaven").m_Repeatable = true;
			Bank(go, "KidsOpenGate", AudioBank.Content.Misc, AudioBank.Priority.High, ANY, EVERYWHERE, "KidsOpenGate", "Bark_KidsOpenGate");
			Bank(go, "MeetsBenny", AudioBank.Content.Story, AudioBank.Priority.High, AudioBank.Availability.Finale, EVERYWHERE, "MeetsBenny", "Bark_MeetsBenny");
			Bank(go, "NoWayOut", AudioBank.Content.Story, AudioBank.Priority.High, AudioBank.Availability.Finale, EVERYWHERE, "NoWayOut", "Bark_NoWayOut");

			// Coming upon the places of the camp with the torch
			Bank(go, "DiscoverGate", AudioBank.Content.DiscoverLocation, AudioBank.Priority.Medium, TORCH, AudioBank.Location.Gate, null, "Bark_Gate");
			Bank(go, "DiscoverMap", AudioBank.Content.DiscoverLocation, AudioBank.Priority.Medium, TORCH, AudioBank.Location.Map, null, "Bark_Map");
			Bank(go, "DiscoverCabins", AudioBank.Content.DiscoverLocation, AudioBank.Priority.Medium, TORCH, AudioBank.Location.Cabins, null, "Bark_Cabins");
			Bank(go, "DiscoverGraves", AudioBank.Content.DiscoverLocation, AudioBank.Priority.Medium, TORCH, AudioBank.Location.NearGravestones, null, "Bark_NearGravestones");
			Bank(go, "DiscoverGravestones", AudioBank.Content.DiscoverLocation, AudioBank.Priority.Medium, TORCH, AudioBank.Location.Gravestones, null, "Bark_Gravestones");
			Bank(go, "DiscoverShack", AudioBank.Content.DiscoverLocation, AudioBank.Priority.Medium, TORCH, AudioBank.Location.Outside_Shack, null, "Bark_Shack");

			// Picking up each child's thing (its types in the tag), the last one whichever it is; putting them back: the first, the next ones, the last
			const AudioBank.Availability FIRST_OR_NEXT = AudioBank.Availability.DeliveringFirstItem | AudioBank.Availability.DeliveringNextItem;
			foreach (Owner owner in OWNERS)
			{
				// The tag is the owner's collectible type names joined by spaces, e.g.
				// "COLLECTIBLE_CALEB_1 COLLECTIBLE_CALEB_2".
				Bank(go, "Pickup_" + owner.mEnemy, AudioBank.Content.PickupItem, AudioBank.Priority.High, FIRST_OR_NEXT, EVERYWHERE, string.Join(" ", owner.mTypes), "Bark_Pickup_" + owner.mEnemy);
			}
			Bank(go, "PickupLast", AudioBank.Content.PickupItem, AudioBank.Priority.High, AudioBank.Availability.DeliveringLastItem, EVERYWHERE, null, "Bark_PickupLast");
			Bank(go, "DeliverFirst", AudioBank.Content.DeliverItem, AudioBank.Priority.High, AudioBank.Availability.DeliveringFirstItem, EVERYWHERE, null, "Bark_DeliverFirst");
			Bank(go, "DeliverNext", AudioBank.Content.DeliverItem, AudioBank.Priority.High, AudioBank.Availability.DeliveringNextItem, EVERYWHERE, null, "Bark_DeliverNext_1", "Bark_DeliverNext_2", "Bark_DeliverNext_3").m_Repeatable = true;
			Bank(go, "DeliverLast", AudioBank.Content.DeliverItem, AudioBank.Priority.High, AudioBank.Availability.DeliveringLastItem, EVERYWHERE, null, "Bark_DeliverLast");
		}

		// A bank of one-off lines (each line said once), 2.5 seconds each
		static AudioBank Bank(GameObject manager, string name, AudioBank.Content content, AudioBank.Priority priority, AudioBank.Availability availability,
			AudioBank.Location location, string tag, params string[] clips)
		{
			AudioBank bank = Add<AudioBank>("Bank_" + name, manager);
			bank.m_Content = content;
			bank.m_Priority = priority;
			bank.m_Availability = availability;
			bank.m_Location = location;
			// A null tag is stored as an empty string, so every bank always holds a string.
			bank.m_Tag = tag ?? "";
			foreach (string clip in clips)
			{
				Add<AudioBark>(clip, bank.gameObject).m_AudioClip = Clip(clip, 2.5f);
			}
			return bank;
		}

		// What the events and the ravens are given of the camp
		sealed class Camp
		{
			public CampGate mGate;
			public GameObject mLock;
			public ItemDestination mLockDestination;
			public ItemPickup mKey;
			public GameObject mUprightTree;
			public GameObject mDownedTree;
			public GameObject mFence;
			public GameObject mLake;
			public GameObject mBlocker;
			public ShackDoor mShackDoor;
			public GameObject mScratchings;
		}

		// The camp: its places (event locations), the gate with its doors on their hinges, the padlock and the place the key goes, the key, the tree
		// over the road and the fence it closes, the lake and the graveyard's blocker, the shack and its door, the map board
		static Camp MakeCamp(GameObject hud)
		{
			Camp camp = new Camp();
			GameObject gate = Spot("CampGate", null, GATE.x, GATE.z);
			camp.mGate = Add<CampGate>(gate);
			GameObject left = Spot("GateHingeLeft", gate, GATE.x - 3.0f, GATE.z);
			GameObject right = Spot("GateHingeRight", gate, GATE.x + 3.0f, GATE.z);
			// Each door's centre is 1.5 m in from its hinge, so a door turns about its outer end
			// when the hinge rotates.
			Add<MeshRenderer>(Spot("GateDoorLeft", left, GATE.x - 1.5f, GATE.z, 1.0f));
			Add<MeshRenderer>(Spot("GateDoorRight", right, GATE.x + 1.5f, GATE.z, 1.0f));
			camp.mGate.mDoorHinges = new Transform[] { left.transform, right.transform };
			// The angles pair with the hinges by index, left then right. They have opposite signs
			// so the two doors open as mirror images.
			camp.mGate.mOpenAngles = new float[] { -100.0f, 100.0f };
			camp.mGate.mOpenAudio = Clip("GateOpen", 3.0f);
			camp.mGate.mCloseAudio = Clip("GateSlam", 1.0f);

			camp.mLock = Spot("GateLock", gate, GATE.x, GATE.z - 0.1f, 1.0f);
			Add<MeshRenderer>(camp.mLock);
			// This is the place the camp key goes, half a metre south of the gate on the camp
			// side, at lock height.
			camp.mLockDestination = Destination("KeyDestination", gate, new Vector3(GATE.x, 1.0f, GATE.z - 0.5f), LostItem.LOSTITEMTYPE.INVALID);
			camp.mLockDestination.mIsCampKey = true;

			// The key hangs on one of the lamp posts along the road to the gate (the intro moves it there when the tree falls)
			camp.mKey = Pickup("CampKey", null, new Vector3(200.0f, 1.2f, 189.0f), Enemy.EENEMYID.NONE, camp.mLockDestination);
			camp.mKey.mIsCampKey = true;

			camp.mUprightTree = Spot("UprightTree", null, 203.0f, 157.0f);
			Add<MeshRenderer>(camp.mUprightTree);
			camp.mDownedTree = Spot("DownedTree", null, 200.0f, 157.0f, 0.0f, 90.0f);
			Add<MeshRenderer>(camp.mDownedTree);
			Add<ParticleSystem>("TreeDust", camp.mDownedTree, false);
			// The downed tree, its dust and the fence start switched off. The intro swaps them in
			// for the upright tree.
			camp.mDownedTree.SetActive(false);
			camp.mFence = Spot("IntroFenceCollision", null, 200.0f, 157.0f);
			Add<BoxCollider>(camp.mFence).size = new Vector3(12.0f, 3.0f, 1.0f);
			camp.mFence.SetActive(false);
			camp.mLake = Spot("Lake", null, 240.0f, 165.0f);
			Add<MeshRenderer>(camp.mLake);
			camp.mBlocker = Spot("GraveyardBlocker", null, 200.0f, 203.0f);
			Add<BoxCollider>(camp.mBlocker).size = new Vector3(8.0f, 3.0f, 1.0f);
			// The blocker starts off and stands 3 m north of the gate at z 203.
			camp.mBlocker.SetActive(false);

			GameObject shack = Spot("Shack", null, SHACK.x, SHACK.z);
			Add<MeshRenderer>(shack);
			camp.mShackDoor = Add<ShackDoor>(Spot("ShackDoor", shack, SHACK.x + 2.0f, SHACK.z, 0.0f, 90.0f));
			camp.mShackDoor.mStartClosed = true;
			Add<MeshRenderer>("ShackDoorPanel", camp.mShackDoor.gameObject);
			camp.mScratchings = Spot("DoorScratchings", shack, SHACK.x + 2.0f, SHACK.z, 1.0f);
			Add<MeshRenderer>(camp.mScratchings);
			// The scratchings start hidden. The outro is given them.
			camp.mScratchings.SetActive(false);

			// The camp's map board: looked at, it fills the screen
			Drawing map = Add<Drawing>(Spot("CampMap", null, 185.0f, 175.0f, 1.2f));
			map.mIsMap = true;
			map.mMapImage = Image("CampMapImage", hud);
			// The map image starts hidden on the HUD.
			map.mMapImage.enabled = false;
			Add<MeshRenderer>(map.gameObject);
			Add<BoxCollider>(map.gameObject).size = new Vector3(1.2f, 0.8f, 0.1f);
			return camp;
		}

		// A thing to carry: its mesh (one MeshRenderer, the only renderer the fading code knows), the collider the reach finds, its pickup sounds
		static ItemPickup Pickup(string name, GameObject parent, Vector3 position, Enemy.EENEMYID owner, ItemDestination destination)
		{
			GameObject go = Obj(name, parent, position);
			ItemPickup item = Add<ItemPickup>(go);
			item.mEnemyID = owner;
			item.mDestination = destination;
			item.mPickupClips = Clips(name + "_Pickup", 2, 2.0f);
			item.mVisibleMat = new Material(name + "_Visible");
			item.mInvisibleMat = new Material(name + "_Cloudy");
			Add<MeshRenderer>(name + "Mesh", go);
			Add<BoxCollider>(go).size = new Vector3(0.4f, 0.4f, 0.4f);
			return item;
		}

		// A place a thing belongs: hidden until its thing is carried, then cloudy until it is put there
		static ItemDestination Destination(string name, GameObject parent, Vector3 position, LostItem.LOSTITEMTYPE lostItem)
		{
			GameObject go = Obj(name, parent, position);
			ItemDestination destination = Add<ItemDestination>(go);
			destination.mLostItemType = lostItem;
			// The camp key's place has no lost item (INVALID), so it gets no evidence clip.
			destination.mEvidenceAudioClip = lostItem == LostItem.LOSTITEMTYPE.INVALID ? null : Clip("Evidence_" + lostItem, 4.0f);
			Add<MeshRenderer>(name + "Mesh", go);
			Add<BoxCollider>(go).size = new Vector3(0.8f, 1.0f, 0.8f);
			return destination;
		}

		// The children's things along the trail, all hidden until the candle lights, and the places they belong
		static Dictionary<Collectible.COLLECTIBLETYPE, ItemPickup> MakeItems()
		{
			Dictionary<Collectible.COLLECTIBLETYPE, ItemPickup> items = new Dictionary<Collectible.COLLECTIBLETYPE, ItemPickup>();
			GameObject things = Obj("PickupItems");
			GameObject places = Obj("ItemDestinations");
			for (int child = 0; child < OWNERS.Length; child++)
			{
				Owner owner = OWNERS[child];
				// The enum name is written in title case for the object names, e.g. TIMOTHY
				// becomes Timothy.
				string name = owner.mEnemy.ToString().Substring(0, 1) + owner.mEnemy.ToString().Substring(1).ToLowerInvariant();
				ItemDestination destination = Destination("Destination_" + name, places, OnTrail(child, DESTINATION_DISTANCE, 0.5f), owner.mLostItem);
				for (int i = 0; i < owner.mTypes.Length; i++)
				{
					ItemPickup item = Pickup("Item_" + owner.mTypes[i], things, OnTrail(child, ITEM_DISTANCES[i], 0.2f), owner.mEnemy, destination);
					EnumComponent type = Add<EnumComponent>(item.gameObject);
					type.m_Type = EnumComponent.EnumType.COLLECTIBLE;
					type.m_CollectibleType = owner.mTypes[i];
					// The dictionary is keyed by collectible type, so a type listed twice in
					// OWNERS would keep only its last pickup.
					items[owner.mTypes[i]] = item;
				}
			}
			return items;
		}

		/// <summary>
		/// The result follows the dictionary's enumeration order, which is not promised to match
		/// the trail order.
		/// </summary>
		static GameObject[] ItemsOf(Dictionary<Collectible.COLLECTIBLETYPE, ItemPickup> items, Enemy.EENEMYID owner)
		{
			List<GameObject> set = new List<GameObject>();
			foreach (KeyValuePair<Collectible.COLLECTIBLETYPE, ItemPickup> item in items)
			{
				if (item.Value.mEnemyID == owner)
				{
					set.Add(item.Value.gameObject);
				}
			}
			return set.ToArray();
		}

		// The events under EventManager: the places they know of, the prequel's intro and outro (run only when the night calls them), and the
		// scares: a noise, an owl, a rustling bush, a raven on a perch by the firepit, the shack's door slamming, and a noose hanging from the old
		// oak on the path below the graves that is gone when looked at up close
		static void MakeEvents(GameObject hud, Camp camp, GoBroHud goBro, Dictionary<Collectible.COLLECTIBLETYPE, ItemPickup> items)
		{
			EventManager events = Add<EventManager>("EventManager");
			UnityEngine.UI.Text debugMenu = Add<UnityEngine.UI.Text>(UI("DebugEventMenu", hud));
			debugMenu.enabled = false;
			events.mDebugMenu = debugMenu;

			Location(events, EventLocationType.NEAR_CAMP, 200, 180, new Vector3(80, 6, 44));
			Location(events, EventLocationType.CAMP_GATE, GATE.x, GATE.z, new Vector3(14, 6, 12));
			Location(events, EventLocationType.CAMP_MAP, 185, 175, new Vector3(8, 6, 8));
			Location(events, EventLocationType.CAMP_CABINS, 222, 175, new Vector3(16, 6, 16));
			Location(events, EventLocationType.CAMP_FIREPIT, 225, 150, new Vector3(8, 6, 8));
			Location(events, EventLocationType.CAMP_DOCK, 240, 160, new Vector3(10, 6, 10));
			Location(events, EventLocationType.INSIDESHACK, SHACK.x, SHACK.z, new Vector3(5, 4, 5));
			// INSIDESHACK and CAMP_INDOORS share one box, the same 5 × 4 × 5 space.
			Location(events, EventLocationType.CAMP_INDOORS, SHACK.x, SHACK.z, new Vector3(5, 4, 5));
			Location(events, EventLocationType.OUTSIDESHACK, SHACK.x, SHACK.z, new Vector3(14, 6, 14));
			Location(events, EventLocationType.GRAVESTONES, 200, 244, new Vector3(20, 6, 12));
			Location(events, EventLocationType.NEARGRAVESTONES, 200, 240, new Vector3(60, 10, 50));

			events.mPrequelGraveyardEvent = MakeIntro(events, camp, goBro, items);
			events.mPrequelOutroEvent = MakeOutro(events, camp, hud);

			MainSceneEvent<Event_ForestNoise>(events, 0, 100, 5);
			MainSceneEvent<Event_ForestOwl>(events, 0, 100, 2);
			MainSceneEvent<Event_ForestBushRustle>(events, 0, 100, 3);

			RavenEvent raven = MainSceneEvent<RavenEvent>(events, 0, 100, 3);
			raven.mEventLocation = EventLocationType.CAMP_FIREPIT;
			raven.mPrefab = new RavenEvent.SpawnablePrefab();
			raven.mPrefab.mPrefab = Engine.BuildPrefab(() => MakeRaven("Raven", null, Vector3.zero, 0.0f).gameObject);
			// Both perches are 2 m up beside the firepit at (225, 150). The second faces the other
			// way.
			raven.mPerchPositions = new Transform[] { Spot("RavenPerch_0", raven.gameObject, 228, 152, 2.0f).transform, Spot("RavenPerch_1", raven.gameObject, 222, 147, 2.0f, 180.0f).transform };

			Event_ShackDoorSlam slam = MainSceneEvent<Event_ShackDoorSlam>(events, 0, 100, 5);
			slam.mEventLocation = EventLocationType.OUTSIDESHACK;
			slam.mShackDoor = camp.mShackDoor;

			Event_ShackNoose noose = MainSceneEvent<Event_ShackNoose>(events, 0, 100, 5);
			noose.mEventLocation = EventLocationType.NEARGRAVESTONES;
			// The noose hangs 1.5 m up, 4 m south of the stand point (z 232), on the path below
			// the graves.
			noose.mTargetPosition = Spot("NooseSpot", noose.gameObject, STAND.x, STAND.z - 4.0f, 1.5f).transform;
			noose.mPrefabs = new Event_ShackNoose.SpawnablePrefab[] { new Event_ShackNoose.SpawnablePrefab() };
			noose.mPrefabs[0].mPrefab = Engine.BuildPrefab(FakeNoose);
		}

		static T MainSceneEvent<T>(EventManager events, int minScare, int maxScare, int cost) where T : EventBase
		{
			T e = Add<T>(typeof(T).Name, events.gameObject);
			e.mMinScare = minScare;
			e.mMaxScare = maxScare;
			e.mScareCost = cost;
			return e;
		}

		static void Location(EventManager events, EventLocationType type, float x, float z, Vector3 size)
		{
			// The box is raised by half its height so it rests on the flat ground at y 0.
			GameObject go = Spot("EventLocation_" + type, events.gameObject, x, z, size.y * 0.5f);
			// Trigger boxes on the Ignore Raycast layer are skipped by the default raycasts, so
			// they never get in the way of the player's look or reach.
			go.layer = LayerMask.NameToLayer("Ignore Raycast");
			Add<EventLocation>(go).mEventLocation = type;
			BoxCollider box = Add<BoxCollider>(go);
			box.isTrigger = true;
			box.size = size;
		}

		// The walk to the graveyard: the road's nodes, the tree behind, the key's spots, the gate, the graves, the things of each child
		static Event_PrequelGraveyardIntro MakeIntro(EventManager events, Camp camp, GoBroHud goBro, Dictionary<Collectible.COLLECTIBLETYPE, ItemPickup> items)
		{
			Event_PrequelGraveyardIntro intro = Add<Event_PrequelGraveyardIntro>("Event_PrequelGraveyardIntro", events.gameObject);
			GameObject go = intro.gameObject;
			// Forced by the night, never picked by the scare budget
			intro.mMinScare = 101;
			intro.mMayOnlyOccurOnce = true;
			intro.mIntroPath = new Transform[]
			{
				Spot("IntroPath_0", go, 200, 152, EYE).transform,
				Spot("IntroPath_1", go, 200, 160, EYE).transform,
				Spot("IntroPath_2", go, 200, 168, EYE).transform,
			};
			intro.mTreeLookPoint = Spot("TreeLookPoint", go, 200, 157, 1.0f).transform;
			// These are the key's two possible spots, 2 m apart on the road short of the gate. The
			// second is turned 90°.
			intro.mKeyLocations = new Transform[] { Spot("KeyLocation_0", go, 200, 189, 1.2f).transform, Spot("KeyLocation_1", go, 200, 191, 1.2f, 90.0f).transform };
			intro.mSkipStartPoint = Spot("SkipStartPoint", go, 200, 210, START.y).transform;
			intro.mEncounterTransform = Spot("GraveyardEncounter", go, 200, 240, EYE).transform;
			// STAND_STEP puts the stand point at z 237.5, a step and a half behind STAND (236).
			// The candle is at 242, so the player stops 4.5 m short of it.
			intro.mPlayerStandPoint = Spot("GraveyardStandPoint", go, STAND.x, STAND.z + STAND_STEP, STAND.y).transform;
			intro.mFocusTransform = Spot("GraveyardFocus", go, GRAVE_CANDLE.x, GRAVE_CANDLE.z, 0.3f).transform;
			intro.mIntroFenceCollisionGO = camp.mFence;
			intro.mCampGate = camp.mGate;
			intro.mUprightTreeGO = camp.mUprightTree;
			intro.mDownedTreeGO = camp.mDownedTree;
			intro.mKeyGO = camp.mKey.gameObject;
			intro.mLockGO = camp.mLock;
			intro.mLakeGO = camp.mLake;
			intro.mBlockerGO = camp.mBlocker;
			intro.mPickupItemsTim = ItemsOf(items, Enemy.EENEMYID.TIMOTHY);
			intro.mPickupItemsTom = ItemsOf(items, Enemy.EENEMYID.THOMAS);
			intro.mPickupItemsLillian = ItemsOf(items, Enemy.EENEMYID.LILLIAN);
			intro.mPickupItemsBenny = ItemsOf(items, Enemy.EENEMYID.BENNY);
			intro.mPickupItemsCaleb = ItemsOf(items, Enemy.EENEMYID.CALEB);
			intro.mFogEffects = Spot("GraveyardFog", null, 200, 244);
			Add<ParticleSystem>("FogBank_0", intro.mFogEffects);
			Add<ParticleSystem>("FogBank_1", intro.mFogEffects);
			// The roll-in particles are created switched off, unlike the two standing fog banks.
			intro.mRollInParticles = Add<ParticleSystem>("FogRollIn", intro.mFogEffects, false);
			intro.mGoBro = goBro;
			intro.mTreeFallAudio = Clip("TreeFall", 3.0f);
			intro.mCandleLightAudio = Clip("GraveCandleLight", 2.0f);
			return intro;
		}

		// The end: the gate's trigger (on the event, off until the kids open the gate), the walk in, Benny, the shack and its door, the shovel, the
		// crow over the smashed camera
		static Event_PrequelOutro MakeOutro(EventManager events, Camp camp, GameObject hud)
		{
			Event_PrequelOutro outro = Add<Event_PrequelOutro>(Spot("Event_PrequelOutro", events.gameObject, GATE.x, GATE.z + 3.0f, 2.0f));
			GameObject go = outro.gameObject;
			// Set to 101 for the same reason as the intro, so only the night can start it.
			outro.mMinScare = 101;
			outro.mMayOnlyOccurOnce = true;
			// The trigger sits 3 m north of the gate at z 203, the same line as the graveyard
			// blocker. Its 8 m width matches the blocker's.
			outro.mGateTrigger = Add<BoxCollider>(go);
			outro.mGateTrigger.isTrigger = true;
			outro.mGateTrigger.size = new Vector3(8.0f, 4.0f, 2.0f);
			// The trigger starts disabled and stays off until the kids open the gate.
			outro.mGateTrigger.enabled = false;
			outro.mCampGate = camp.mGate;
			outro.mWalkToPosition = Spot("OutroWalkTo", go, 200, 188).transform;
			outro.mLookAtTransform = Spot("OutroLookAt", go, 200, 180, EYE).transform;
			outro.mBennySpawnPoint = Spot("BennySpawnPoint", go, 216, 180).transform;
			outro.mGoal = Spot("ShackGoal", go, SHACK.x + 3.0f, SHACK.z, EYE).transform;
			outro.mDoorStandTransform = Spot("ShackDoorStand", go, SHACK.x, SHACK.z).transform;
			outro.mDoorLookAtTransform = Spot("ShackDoorLookAt", go, SHACK.x + 2.0f, SHACK.z, 1.5f).transform;
			outro.mLillianDockKillTransform = Spot("LillianDockKill", go, 240, 160).transform;
			// The crow's-eye camera is 0.4 m up inside the shack, facing west (yaw 270).
			outro.mNewCameraTransform = Spot("CrowCamera", go, SHACK.x + 0.5f, SHACK.z, 0.4f, 270.0f).transform;
			outro.mDoor = camp.mShackDoor.gameObject;
			outro.mDoorScratchings = camp.mScratchings;
			outro.mBlockerGO = camp.mBlocker;
			outro.mLakeGO = camp.mLake;

			outro.mShovelObject = Obj("Shovel", go);
			Add<Animator>(outro.mShovelObject);
			Add<SkinnedMeshRenderer>("ShovelMesh", outro.mShovelObject);
			outro.mCrowGO = Spot("Crow", go, SHACK.x - 0.5f, SHACK.z);
			Add<Animator>(outro.mCrowGO);
			Add<SkinnedMeshRenderer>("CrowMesh", outro.mCrowGO);
			outro.mCrowGO.SetActive(false);
			// The smashed camera's image starts hidden on the HUD.
			outro.mSmashedGoProImage = Image("SmashedGoPro", hud);
			outro.mSmashedGoProImage.enabled = false;

			outro.mFinaleAudioClip = Clip("PrequelFinale", 10.0f);
			outro.mShovelSwing = Clip("ShovelSwing", 1.0f);
			outro.mShovelSlam = Clip("ShovelSlam", 1.0f);
			outro.mNowWayOutEvidenceUnlockedTerm = "Prequel/NoWayOutFound";
			return outro;
		}

		// A vanishing noose: it dissolves in, and away again with a sound and dust when looked at up close
		static GameObject FakeNoose()
		{
			GameObject go = Obj("FakeNoose");
			FakeObject fake = Add<FakeObject>(go);
			Add<MeshRenderer>("NooseMesh", go);
			Add<BoxCollider>(go).size = new Vector3(0.3f, 1.0f, 0.3f);
			fake.mParticles = Obj("NooseDust", go, false);
			Add<ParticleSystem>(fake.mParticles);
			fake.mAudioSource = Add<AudioSource>(go);
			fake.mAudioClips = Clips("NooseVanish", 2, 1.5f);
			return go;
		}

		// The guide ravens, waiting under their manager: at the start of the night, at the map and at the gate; at each child's place (one for each
		// of their things, waiting for that one); at the end by the gate and at the shack. Each faces the way the player comes.
		static void MakeRavens(Camp camp)
		{
			GameObject go = Obj("GuideRavenManager");
			Add<GuideRavenManager>(go);
			Guide(MakeRaven("Raven_NightStart", go, new Vector3(204, 3, 176), 180.0f), Raven.GuideType.NIGHT_START);
			Guide(MakeRaven("Raven_CampMap", go, new Vector3(185, 2, 177), 180.0f), Raven.GuideType.CAMP_MAP);
			Guide(MakeRaven("Raven_CampGate", go, new Vector3(197, 3, 200.5f), 180.0f), Raven.GuideType.BEGINNING_CAMPGATE);
			for (int child = 0; child < OWNERS.Length; child++)
			{
				foreach (Collectible.COLLECTIBLETYPE type in OWNERS[child].mTypes)
				{
					// These ravens stand 1.5 m up and face south (yaw 180), toward a player coming
					// north up the trail. There is one raven per thing, all at the same spot 3 m
					// past the child's place.
					Raven raven = MakeRaven("Raven_" + type, go, OnTrail(child, RAVEN_DISTANCE, 1.5f), 180.0f);
					// The collectible type set just below tells the raven which one thing it waits
					// for.
					Guide(raven, Raven.GuideType.DELIVER_DESTINATION);
					raven.m_GuideCollectibleType = type;
				}
			}
			// Yaw 0 faces north, toward the graveyard side of the gate.
			Guide(MakeRaven("Raven_EndingGate", go, new Vector3(203, 3, 201), 0.0f), Raven.GuideType.ENDING_CAMPGATE);
			Guide(MakeRaven("Raven_EndingCabin", go, new Vector3(SHACK.x, 3, SHACK.z - 2.0f), 90.0f), Raven.GuideType.ENDING_INSIDE_CABIN);
		}

		static void Guide(Raven raven, Raven.GuideType type)
		{
			raven.m_RavenType = Raven.Type.GUIDE;
			raven.m_GuideType = type;
		}

		// A raven: its model (the animator whose states follow the raven's State, FlyInAnim, IdleAnim and FlyOutAnim) and its voice, wings,
		// rustle and guiding caw sources
		static Raven MakeRaven(string name, GameObject parent, Vector3 position, float yaw)
		{
			GameObject go = Obj(name, parent, position);
			go.transform.rotation = Quaternion.Euler(0.0f, yaw, 0.0f);
			Raven raven = Add<Raven>(go);
			GameObject model = Obj("RavenModel", go);
			raven.m_ModelPos = model.transform;
			RavenStates(Add<Animator>(model));
			Add<SkinnedMeshRenderer>("RavenMesh", model);
			raven.mVoiceAudioSource = Add<AudioSource>("RavenVoice", go);
			raven.mWingsAudioSource = Add<AudioSource>("RavenWings", go);
			raven.mRustleAudioSource = Add<AudioSource>("RavenRustle", go);
			raven.mGuidingAudioSource = Add<AudioSource>("RavenCaw", go);
			raven.mVoice_IdleAudioClips = Clips("RavenCaw", 2);
			raven.mVoice_FlyInAudioClips = Clips("RavenScreech", 2);
			raven.mVoice_FlyOutAudioClips = Clips("RavenFlee", 2);
			raven.mWings_IdleAudioClips = Clips("RavenWingsIdle", 3);
			raven.mWings_FlyInAudioClips = Clips("RavenWingsIn", 2);
			raven.mWings_FlyOutAudioClips = Clips("RavenWingsOut", 2);
			raven.mRustle_AudioClips = Clips("RavenRustle", 2);
			raven.mFeatherFXGO = Obj("Feathers", go, false);
			return raven;
		}

		/// <summary>
		/// Each loop copies i into anim before the lambda captures it. A C# for loop has one
		/// variable for all passes, so a lambda that captured i would see its final value (2 or 3),
		/// and no raven would ever reach FlyIn_01 or Idle_01.
		/// </summary>
		static void RavenStates(Animator animator)
		{
			animator.AddState("Perched", 1.0f);
			for (int i = 0; i < 2; i++)
			{
				int anim = i;
				animator.AddState("FlyIn_0" + (i + 1), 1.5f);
				animator.AddTransition(null, "FlyIn_0" + (i + 1), a => a.GetInteger("State") == (int)Raven.State.FLY_IN && a.GetInteger("FlyInAnim") == anim);
			}
			for (int i = 0; i < 3; i++)
			{
				int anim = i;
				animator.AddState("Idle_0" + (i + 1), 2.0f);
				animator.AddTransition(null, "Idle_0" + (i + 1), a => a.GetInteger("State") == (int)Raven.State.IDLE && a.GetInteger("IdleAnim") == anim);
				animator.AddState("FlyOut_0" + (i + 1), 1.5f);
				// The three plain fly-outs also require FlyOutVertical to be false, so they never
				// compete with the FlyOutVertical state below for the same State value.
				animator.AddTransition(null, "FlyOut_0" + (i + 1), a => a.GetInteger("State") == (int)Raven.State.FLY_OUT && !a.GetBool("FlyOutVertical") && a.GetInteger("FlyOutAnim") == anim);
			}
			animator.AddState("FlyOutVertical", 1.5f);
			animator.AddTransition(null, "FlyOutVertical", a => a.GetInteger("State") == (int)Raven.State.FLY_OUT && a.GetBool("FlyOutVertical"));
			animator.AddState("FlyBy_01", 3.0f);
			animator.AddTransition(null, "FlyBy_01", a => a.GetInteger("State") == (int)Raven.State.FLY_BY_ACTIVE);
		}
	}
}
