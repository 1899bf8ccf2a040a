// The scare events under EventManager, shared by Main and MainPrequel: the places they know of (triggers the player walks into, on the
// "Ignore Raycast" layer so the enemies see through them), every event of the game with its scare budget, the enemies it needs and the
// location it waits for, and the props the events work with (the shack and its door, the bus, the bridge, the well, the rocks, the ruined
// house, the water tower, the church the player is taken to, the dad in his chair, the epilogue's stage).
using System;
using System.Collections.Generic;
using UnityEngine;
using static Wick.Host.Build;

namespace Wick.Host
{
	/// <summary>
	/// Order matters. sGround is set first. Misc events build the bus and water tower that
	/// MakeChurch finds by name, and the "Terrain" object must already exist. TimothyEvents makes
	/// LargeRock before the Lillian and Thomas events look it up. The dual and build-up events are
	/// wired last, once the events they point to exist.
	/// </summary>
	public static class Events
	{
		/// <summary>
		/// Short aliases for the enemy IDs the events require.
		/// </summary>
		const Enemy.EENEMYID NONE = Enemy.EENEMYID.NONE;
		const Enemy.EENEMYID TIM = Enemy.EENEMYID.TIMOTHY;
		const Enemy.EENEMYID TOM = Enemy.EENEMYID.THOMAS;
		const Enemy.EENEMYID LILLIAN = Enemy.EENEMYID.LILLIAN;
		const Enemy.EENEMYID BENNY = Enemy.EENEMYID.BENNY;
		const Enemy.EENEMYID CALEB = Enemy.EENEMYID.CALEB;

		// Beyond any scare total: the events only EventManager's queues, other events or the debug menu start
		const int NEVER = 101;

		/// <summary>
		/// The ground function of the latest Make call, read by At and Spot, which need it set
		/// before use. The church floor's height lambda also reads it each time it is evaluated.
		/// </summary>
		static Func<float, float, float, Vector3> sGround;

		/// <summary>
		/// x and z are world coordinates on the ground plane, and up is added above the ground
		/// point there.
		/// </summary>
		static Vector3 At(float x, float z, float up = 0.0f)
		{
			return sGround(x, z, up);
		}

		static GameObject Spot(string name, GameObject parent, float x, float z, float up = 0.0f)
		{
			return Obj(name, parent, At(x, z, up));
		}

		/// <summary>
		/// The heading is a world rotation about Y in degrees, applied after placement.
		/// </summary>
		static GameObject Spot(string name, GameObject parent, float x, float z, float up, float heading)
		{
			GameObject go = Spot(name, parent, x, z, up);
			go.transform.rotation = Quaternion.Euler(0.0f, heading, 0.0f);
			return go;
		}

		// The Main scene's events and places (ground: the terrain point at x, z, raised by up)
		public static EventManager Make(GameObject hud, Func<float, float, float, Vector3> ground)
		{
			// Must come first: every Spot and At below reads it.
			sGround = ground;
			EventManager events = Add<EventManager>("EventManager");
			// The debug menu is a legacy UI Text on the HUD and starts hidden.
			UnityEngine.UI.Text debugMenu = Add<UnityEngine.UI.Text>(UI("DebugEventMenu", hud));
			debugMenu.enabled = false;
			events.mDebugMenu = debugMenu;

			// Each box is centred half its height above the ground at (x, z), so it rests on the
			// ground. The inside-shack box (6, 4, 6) at (200, 200) has its centre 2 m up and spans
			// the ground to 4 m.
			Location(events, ground, EventLocationType.INSIDESHACK, 200, 200, new Vector3(6, 4, 6));
			Location(events, ground, EventLocationType.OUTSIDESHACK, 200, 200, new Vector3(20, 6, 20));
			Location(events, ground, EventLocationType.CAMPFIRE, 170, 170, new Vector3(10, 6, 10));
			Location(events, ground, EventLocationType.BUS, 265, 230, new Vector3(20, 6, 20));
			Location(events, ground, EventLocationType.INSIDEBUS, 265, 230, new Vector3(10, 4, 3));
			Location(events, ground, EventLocationType.ONBRIDGE, 150, 260, new Vector3(4, 4, 14));
			// Under the bridge: the bank beside the deck's west edge, below it (the ground here has no gully)
			Location(events, ground, EventLocationType.UNDERBRIDGE, 145, 260, new Vector3(4, 4, 8));
			Location(events, ground, EventLocationType.AROUNDBRIDGE, 150, 260, new Vector3(30, 10, 30));
			Location(events, ground, EventLocationType.WELL, 230, 150, new Vector3(12, 6, 12));
			// The extra 1 m lifts this 2 m box to centre 2 m up, spanning 1 m to 3 m above the
			// ground at the well.
			Location(events, ground, EventLocationType.ONTOPOFWELL, 230, 150, new Vector3(2, 2, 2), 1.0f);
			Location(events, ground, EventLocationType.LARGEROCK, 120, 200, new Vector3(12, 8, 12));
			Location(events, ground, EventLocationType.SMALLROCK, 280, 180, new Vector3(8, 6, 8));
			Location(events, ground, EventLocationType.SOFA, 240, 280, new Vector3(8, 6, 8));
			Location(events, ground, EventLocationType.RUINEDHOUSE, 200, 300, new Vector3(16, 8, 16));
			Location(events, ground, EventLocationType.GRAVESTONES, 300, 300, new Vector3(16, 6, 16));
			Location(events, ground, EventLocationType.NEARGRAVESTONES, 300, 300, new Vector3(40, 10, 40));

			// The prequel's events of the shared event set, switched off here: the forest asks whether one of them runs before each gust and candle
			GameObject prequel = Obj("PrequelEvents", events.gameObject, false);
			events.mPrequelGraveyardEvent = Add<Event_PrequelGraveyardIntro>(prequel);
			events.mPrequelOutroEvent = Add<Event_PrequelOutro>(prequel);

			// The door exists before any event that is handed it.
			ShackDoor door = MakeShack();
			// Misc must precede MakeChurch's lookups, and it does so by building bus and tower
			// inside it. Timothy's set must precede Lillian's and Thomas's because of LargeRock.
			MiscEvents(events, door);
			TimothyEvents(events, door);
			LillianEvents(events, door);
			ThomasEvents(events, door);
			Event<Event_CalebBurstOut>(events, 15, 100, 12, CALEB);
			Event<Event_CalebDog>(events, 25, 100, 15, CALEB);
			// Benny wakes by himself to light; his chase only when asked for
			events.mBennyChaseEvent = Event<Event_BennyChase>(events, NEVER, 100, 20, BENNY);
			events.mBennyChaseEvent.mShackDoor = door;

			// The dual event (Timothy runs by, then Thomas flickers into view) and the build-up's follow-ups
			Event_DualEvent dual = Event<Event_DualEvent>(events, 30, 100, 15, TIM);
			dual.mRequiredSecondaryEnemy = TOM;
			dual.mDualEvent = true;
			// GetComponentInChildren returns the first active match, and there is only one run-by
			// event here.
			dual.mFirstEvent = events.GetComponentInChildren<Event_TimothyRunBy>();
			dual.mSecondEvent = events.mTomIntroEvent;
			dual.mSecondEventStartTime = 2.0f;
			// The build-up event is made in MiscEvents but linked here, once the Tim, Lillian and
			// Tom events it points to exist.
			Event_ForestBuildUp buildUp = events.GetComponentInChildren<Event_ForestBuildUp>();
			buildUp.mTimEvent = events.mTimSprintEvent;
			buildUp.mLillianEvent = events.mLillianFloatEvent;
			buildUp.mTomEvent = events.mTomCreepEvent;
			events.GetComponentInChildren<Event_ForestMultipleBushes>().mTimRunbyEvent = dual.mFirstEvent as Event_TimothyRunBy;
			return events;
		}

		public static void Location(EventManager events, Func<float, float, float, Vector3> ground, EventLocationType type, float x, float z, Vector3 size, float up = 0.0f)
		{
			// Named after the enum value, for example "EventLocation_WELL".
			GameObject go = Obj("EventLocation_" + type, events.gameObject, ground(x, z, size.y * 0.5f + up));
			go.layer = LayerMask.NameToLayer("Ignore Raycast");
			EventLocation location = Add<EventLocation>(go);
			location.mEventLocation = type;
			BoxCollider box = Add<BoxCollider>(go);
			box.isTrigger = true;
			box.size = size;
		}

		// An event: its scare window and cost, the enemy it needs and the place the player must be in for it
		public static T Event<T>(EventManager events, int minScare, int maxScare, int cost, Enemy.EENEMYID primary = NONE, EventLocationType location = EventLocationType.NONE) where T : EventBase
		{
			// Each event gets its own child of EventManager named after its type. EventManager
			// sits at the world origin, so the child does too, and Find reaches it as
			// "EventManager/Event_ForestOwl".
			T e = Add<T>(typeof(T).Name, events.gameObject);
			// The window is min to max on the scare total. A min of NEVER, 101, lies above every
			// max of 100 set here.
			e.mMinScare = minScare;
			e.mMaxScare = maxScare;
			e.mScareCost = cost;
			e.mRequiredPrimaryEnemy = primary;
			e.mEventLocation = location;
			return e;
		}

		// The shack: its door (open) and the volume inside that neither Benny nor Caleb can follow the player into
		static ShackDoor MakeShack()
		{
			// The shack stands at the inside-shack location's point. Its door is 3 m toward +z and
			// 1 m up.
			GameObject shack = Spot("Shack", null, 200, 200);
			Add<MeshRenderer>(shack);
			ShackDoor door = Add<ShackDoor>(Spot("ShackDoor", shack, 200, 203, 1.0f));
			Add<MeshRenderer>(door.gameObject);
			// The same size and centre as the inside-shack location, so being inside for events
			// and sheltered from enemies coincide.
			Shelter("ShackShelter", shack, 200, 200, new Vector3(6, 4, 6));
			return door;
		}

		public static void Shelter(string name, GameObject parent, float x, float z, Vector3 size)
		{
			// Centred half its height above the ground, like Location's boxes.
			GameObject go = Spot(name, parent, x, z, size.y * 0.5f);
			go.layer = LayerMask.NameToLayer("Ignore Raycast");
			Add<NavigationShelter>(go).mShelterType = NavigationShelter.ShelterType.BOTH;
			BoxCollider box = Add<BoxCollider>(go);
			box.isTrigger = true;
			box.size = size;
		}

		// A thing the event plays an animation on: its animator with the trigger's clip
		public static GameObject Animated(string name, GameObject parent, Vector3 position, bool active, params string[] triggers)
		{
			GameObject go = Obj(name, parent, position);
			Animator animator = Add<Animator>(go);
			// Idle is added first because every one-shot below returns to "Idle" at its end.
			animator.AddState("Idle", 1.0f);
			foreach (string trigger in triggers)
			{
				OneShot(animator, trigger, trigger, 2.0f);
			}
			Add<SkinnedMeshRenderer>(go);
			// Components are added while the object is active, and only then is its requested
			// activity applied.
			go.SetActive(active);
			return go;
		}

		static GameObject Particles(string name, GameObject parent, Vector3 position, bool active)
		{
			GameObject go = Obj(name, parent, position);
			Add<ParticleSystem>(go);
			// A child "Embers" system under the main one.
			Add<ParticleSystem>("Embers", go);
			go.SetActive(active);
			return go;
		}

		static AudioSource Sound(string name, GameObject parent, float length)
		{
			AudioSource source = Add<AudioSource>(name, parent);
			// The clip takes the source's name.
			source.clip = Clip(name, length);
			return source;
		}

		// The events that need no enemy: sounds around the player, the places' scares, the finds that unlock lost items
		static void MiscEvents(EventManager events, ShackDoor door)
		{
			// The ambient sounds can run from a scare total of 0 and cost 2 to 6. The events below
			// them mostly open at 10 or more.
			Event<Event_ForestNoise>(events, 0, 100, 5);
			Event<Event_ForestOwl>(events, 0, 100, 2);
			Event<Event_ForestBushRustle>(events, 0, 100, 3);
			Event<Event_ForestDistantDog>(events, 0, 100, 3);
			Event<Event_ForestMiloHowling>(events, 0, 100, 3);
			Event<Event_ForestObviousWhisper>(events, 10, 100, 5);
			Event<Event_ForestWhispers>(events, 0, 100, 3);
			Event<Event_ForestWind>(events, 0, 100, 2);
			Event<Event_ForestSurroundingFootsteps>(events, 10, 100, 6);
			// Event returns the typed component, so a field can be set on the same line.
			Event<Event_ImpactNoise>(events, 0, 100, 4).mImpactNoise = Clip("ImpactNoise", 2.0f);
			Event_Noise noise = Event<Event_Noise>(events, 0, 100, 3);
			noise.m3DNoise = true;
			noise.mAudioClips = new AudioClip[] { Clip("BranchSnap", 1.0f), Clip("DistantThud", 2.0f) };
			Event<Event_ForestMultipleBushes>(events, 10, 100, 6);
			Event<Event_ForestBuildUp>(events, 30, 100, 10);
			Event_ForestFakeObject fake = Event<Event_ForestFakeObject>(events, 10, 100, 8);
			// A one-element array is created first, then its slot is filled.
			fake.mPrefabs = new Event_ForestFakeObject.SpawnablePrefab[] { new Event_ForestFakeObject.SpawnablePrefab() };
			fake.mPrefabs[0].mPrefab = FakeObjectPrefab("FakeStump");

			// The campfire flares up, its light and smoke under the event
			Event_CampfireBurst campfire = Event<Event_CampfireBurst>(events, 0, 100, 8, NONE, EventLocationType.CAMPFIRE);
			// Campfire, dad and church flashback are marked once-only.
			campfire.mMayOnlyOccurOnce = true;
			campfire.mCampfire = Spot("Campfire", null, 170, 170);
			Add<MeshRenderer>(campfire.mCampfire);
			// The fire's light starts disabled, 1 m above the campfire.
			Light fireLight = Add<Light>(Spot("CampfireLight", campfire.gameObject, 170, 170, 1.0f));
			fireLight.enabled = false;
			Particles("CampfireFlames", campfire.gameObject, At(170, 170, 0.3f), true);
			campfire.mSmokeParticleSystem = Add<ParticleSystem>(Spot("CampfireSmoke", campfire.gameObject, 170, 170, 1.5f));
			campfire.mSFX = Clip("CampfireWhoosh", 3.0f);
			campfire.mEvidenceUnlockedTerm = "LostItems/Unlocked";

			// The school bus: its headlights flash and honk, something beats on its sides; inside, a shelter
			GameObject bus = Spot("Bus", null, 265, 230, 0.0f, 90.0f);
			Add<MeshRenderer>(bus);
			Shelter("BusShelter", bus, 265, 230, new Vector3(10, 4, 3));
			Event_BusHonk honk = Event<Event_BusHonk>(events, 0, 100, 6, NONE, EventLocationType.BUS);
			// The front point is 11 m along +x from the bus centre. The two lights flank it at z
			// 229 and 231.
			honk.mTargetPosition = Spot("BusFront", bus, 276, 230).transform;
			honk.mLeftLight = Add<Light>(Spot("BusLeftLight", bus, 276, 229, 1.0f));
			honk.mRightLight = Add<Light>(Spot("BusRightLight", bus, 276, 231, 1.0f));
			honk.mLightCone = Spot("BusLightCone", bus, 278, 230, 1.0f);
			Add<MeshRenderer>(honk.mLightCone);
			Event_BusNoises busNoises = Event<Event_BusNoises>(events, 10, 100, 8, NONE, EventLocationType.INSIDEBUS);
			// Leaving the inside of the bus abandons the event that runs there.
			busNoises.mAbandonLocation = EventLocationType.INSIDEBUS;

			// The well, and the arms that reach out of it
			GameObject well = Spot("Well", null, 230, 150);
			Add<MeshRenderer>(well);
			// Both well events share one well object.
			Event<Event_WellNoise>(events, 0, 100, 5, NONE, EventLocationType.WELL).mWell = well;
			Event_WellArms arms = Event<Event_WellArms>(events, 20, 100, 10, NONE, EventLocationType.WELL);
			arms.mWell = well;
			arms.mArms = Animated("WellArms", well, At(230, 150, 0.5f), true, "ScareArms");

			// "WaterTower" must keep this name because MakeChurch finds it.
			GameObject tower = Spot("WaterTower", null, 120, 320);
			Add<MeshRenderer>(tower);
			Event<Event_WaterTowerNoise>(events, 0, 100, 3).mWaterTowerLocation = tower.transform;

			// Footsteps cross the bridge over the player's head
			GameObject bridge = Spot("Bridge", null, 150, 260, 0.0f, 0.0f);
			Add<MeshRenderer>(bridge);
			Event_UnderBridgeFootsteps footsteps = Event<Event_UnderBridgeFootsteps>(events, 0, 100, 8, NONE, EventLocationType.UNDERBRIDGE);
			// The same centre and size as the under-bridge location, 2 m up, which is half its
			// height.
			BoxCollider under = Add<BoxCollider>(Spot("UnderBridgeBounds", footsteps.gameObject, 145, 260, 2.0f));
			under.gameObject.layer = LayerMask.NameToLayer("Ignore Raycast");
			under.isTrigger = true;
			under.size = new Vector3(4, 4, 8);
			footsteps.mBounds = under;
			// The footsteps run 7 m either side of the bridge centre along z, from 253 to 267, 0.5
			// m up.
			footsteps.mStartLocation = Spot("BridgeSouthEnd", bridge, 150, 253, 0.5f).transform;
			footsteps.mEndLocation = Spot("BridgeNorthEnd", bridge, 150, 267, 0.5f).transform;

			// The ruined house: a woman sobbing, its fireplace burning again, and the night it burned
			GameObject ruin = Spot("RuinedHouse", null, 200, 300);
			Add<MeshRenderer>(ruin);
			Event<Event_HouseSobbing>(events, 0, 100, 5, NONE, EventLocationType.RUINEDHOUSE).mHouse = ruin;
			Event_RuinsFireplace fireplace = Event<Event_RuinsFireplace>(events, 10, 100, 10, NONE, EventLocationType.RUINEDHOUSE);
			// The fireplace stands 6 m into the ruin along +z. The fire starts inactive under it.
			fireplace.mTargetPosition = Spot("Fireplace", ruin, 200, 306).transform;
			fireplace.mFire = Particles("FireplaceFire", fireplace.mTargetPosition.gameObject, At(200, 306, 0.5f), false);
			fireplace.mSoundObject = Add<AudioSource>("FireplaceSobbing", fireplace.mTargetPosition.gameObject);
			fireplace.mTintColor = new Color(1.0f, 0.5f, 0.1f, 1.0f);
			Event_RuinsFlashback flashback = Event<Event_RuinsFlashback>(events, 20, 100, 15, NONE, EventLocationType.RUINEDHOUSE);
			flashback.mMayOnlyOccurOnce = true;
			// The flashback reuses the fireplace's point as its target.
			flashback.mTargetPosition = fireplace.mTargetPosition;
			flashback.mFire = Particles("HouseFire", ruin, At(200, 300, 1.0f), false);
			flashback.mHouse = Spot("HouseAsItWas", ruin, 200, 300);
			Add<MeshRenderer>(flashback.mHouse);
			// The house as it was stays hidden until the event shows it.
			flashback.mHouse.SetActive(false);
			flashback.mBurningWoman = Animated("BurningWomanInHouse", ruin, At(200, 304), false, "Burn");
			flashback.mSoundObject = Add<AudioSource>("HouseSobbing", ruin);
			flashback.mFireSoundObject = Sound("HouseFireRoar", ruin, 8.0f);
			flashback.mTintColor = new Color(1.0f, 0.4f, 0.1f, 1.0f);

			// The shack: a creak of its door, the door slammed, lights circling it, a noose hanging inside
			Event<Event_ShackNoise>(events, 0, 100, 3).mShackLocation = door.transform;
			Event<Event_ShackDoorSlam>(events, 0, 100, 4, NONE, EventLocationType.OUTSIDESHACK).mShackDoor = door;
			Event_ShackLights lights = Event<Event_ShackLights>(events, 10, 100, 12, NONE, EventLocationType.OUTSIDESHACK);
			lights.mEncounterLocation = EventLocationType.INSIDESHACK;
			lights.mAbandonLocation = EventLocationType.INSIDESHACK;
			lights.mShackDoor = door;
			// All four lights start disabled at the shack centre, 2 m up.
			lights.mLights = new Light[4];
			for (int i = 0; i < 4; i++)
			{
				lights.mLights[i] = Add<Light>(Spot("ShackSearchLight" + i, lights.gameObject, 200, 200, 2.0f));
				lights.mLights[i].enabled = false;
			}
			Event_ShackNoose noose = Event<Event_ShackNoose>(events, 10, 100, 10, NONE, EventLocationType.OUTSIDESHACK);
			noose.mPrefabs = new Event_ShackNoose.SpawnablePrefab[] { new Event_ShackNoose.SpawnablePrefab() };
			// The noose is built with the same prefab builder as the fake stump.
			noose.mPrefabs[0].mPrefab = FakeObjectPrefab("Noose");
			noose.mTargetPosition = Spot("NooseSpot", noose.gameObject, 199, 201, 1.2f).transform;

			// The last night's burning woman, standing where the player looks back
			Event_BurningWoman woman = Event<Event_BurningWoman>(events, 0, 100, 10);
			// The woman's spot faces +x. Her model starts inactive.
			woman.mTargetPosition = Spot("BurningWomanSpot", woman.gameObject, 160, 215, 0.0f, 90.0f).transform;
			woman.mBurningWoman = Animated("BurningWoman", woman.gameObject, At(160, 215), false, "Idle", "Run");
			woman.mSobbingAudio = Sound("BurningWomanSobbing", woman.gameObject, 6.0f);
			// The "World" layer mask.
			woman.mCollisionLayer = PlayerRig.Mask("World");
			woman.mTintColor = new Color(1.0f, 0.4f, 0.1f, 1.0f);

			Event_RavenFlyBy raven = Event<Event_RavenFlyBy>(events, 0, 100, 4);
			raven.m_RavenPrefab = RavenPrefab();
			raven.m_SpawnPos = Spot("RavenFlyBySpot", raven.gameObject, 175, 178, 4.0f).transform;

			// The dad in his chair by the sofa
			Event_HanginOutWithDad dad = Event<Event_HanginOutWithDad>(events, 0, 100, 10, NONE, EventLocationType.SOFA);
			dad.mMayOnlyOccurOnce = true;
			// Dad and his chair stand half a metre apart and start active.
			dad.mDad = Animated("Dad", dad.gameObject, At(240, 283), true, "Fire");
			dad.mDadsChair = Animated("DadsChair", dad.gameObject, At(240, 283.5f), true, "Fire");
			dad.mEncounterPoint = Spot("DadEncounterPoint", dad.gameObject, 240, 279).transform;
			dad.mFocusPoint = Spot("DadFocusPoint", dad.gameObject, 240, 283, 1.4f).transform;
			// Half the body height above the ground, the same rule as the epilogue's player point.
			dad.mPlayerPoint = Spot("DadPlayerPoint", dad.gameObject, 240, 279, PlayerRig.BODY_HEIGHT * 0.5f).transform;
			dad.mGhostlyColor = new Color(0.6f, 0.8f, 1.0f, 1.0f);
			dad.mEventAudio = Clip("HanginOutWithDad", 7.0f);
			dad.mEvidenceUnlockedTerm = "LostItems/Unlocked";

			MakeChurch(events);

			// The epilogue's stage at the graves: the five where the player faces them
			Event_EpilogueCutscene epilogue = Event<Event_EpilogueCutscene>(events, NEVER, 100, 0);
			events.mEpilogueEvent = epilogue;
			// The enemies face −z and the player +z, 8 m apart (z 306 and 298), so they face each
			// other.
			epilogue.mEnemyPositions = Spot("EpilogueEnemies", epilogue.gameObject, 300, 306, 0.0f, 180.0f).transform;
			epilogue.mPlayerPosition = Spot("EpiloguePlayer", epilogue.gameObject, 300, 298, PlayerRig.BODY_HEIGHT * 0.5f, 0.0f).transform;
			epilogue.mCutsceneLight = Add<Light>(Spot("EpilogueLight", epilogue.gameObject, 300, 302, 3.0f));
			epilogue.mCutsceneLight.enabled = false;
		}

		// The church the player is taken to, far off in the forest's corner: its lights and the Tim and Tom that wait in it, the pews, the
		// paintings, the doors; its trigger by the door starts the lights
		static void MakeChurch(EventManager events)
		{
			// Never chosen by the scare total.
			Event_LillianChurchTeleport church = Event<Event_LillianChurchTeleport>(events, NEVER, 100, 20);
			church.mMayOnlyOccurOnce = true;
			// Needs an object named "Terrain" with a Terrain. The same terrain fills all three
			// terrain fields.
			Terrain terrain = GameObject.Find("Terrain").GetComponent<Terrain>();
			church.mTerrainGO = terrain;
			church.mCampTerrainGO = terrain;
			church.mIntroTerrainGO = terrain;
			// The lake and mountain range are empty objects made here.
			church.mLakeGO = Obj("Lake");
			church.mWaterTower = GameObject.Find("WaterTower");
			church.mBus = GameObject.Find("Bus");
			church.mMountainRange = Obj("MountainRange");

			GameObject go = Spot("Church", null, 40, 360);
			church.mChurchGO = go;
			// Its floor: the ground the player walks and hears (wood) while the forest's terrain is not drawn
			GameObject floor = Obj("ChurchFloor", go, new Vector3(30.0f, 0.0f, 338.0f));
			TerrainData floorData = new TerrainData();
			floorData.name = "ChurchFloor";
			floorData.size = new Vector3(20.0f, 60.0f, 40.0f);
			// The lambda gets local x and z and returns the forest ground's height at the matching
			// world point, so the floor follows the terrain.
			floorData.heightFunction = (x, z) => At(30.0f + x, 338.0f + z).y;
			// A single splat cell whose fourth layer has full weight.
			floorData.alphamaps = new float[1, 1, 4];
			floorData.alphamaps[0, 0, 3] = 1.0f;
			Add<Terrain>(floor).terrainData = floorData;
			church.mChurchLocation = Spot("ChurchEntrance", go, 40, 345, PlayerRig.BODY_HEIGHT * 0.5f, 0.0f).transform;
			church.mFrontOfChurchLocation = Spot("ChurchAltarFront", go, 40, 368).transform;
			church.mSpeechLocation = Spot("ChurchPulpit", go, 40, 372, 1.5f).transform;
			church.mTimTargetPosition = Spot("ChurchTimTarget", go, 40, 350).transform;
			church.mLadyGO = Animated("ChurchLady", go, At(40, 374), false);
			church.mBlockersGO = Obj("ChurchBlockers", go, false);
			church.mLights = new GameObject[8];
			for (int i = 0; i < 8; i++)
			{
				// Two columns and four rows: i % 2 gives x 36 or 44, and i / 2 gives z 348, 354,
				// 360 or 366, so light 5 is at (44, 360).
				church.mLights[i] = Spot("ChurchCandleLight" + i, go, 36 + (i % 2) * 8, 348 + (i / 2) * 6, 1.5f);
				Add<Light>(church.mLights[i]);
				Add<RandomLightFlicker>(church.mLights[i]);
			}
			// The group starts inactive while Tim and Tom themselves are active, so they appear
			// together when the group is enabled.
			church.mTimTomGO = Obj("ChurchTimTom", go, false);
			church.mTim = Animated("ChurchTim", church.mTimTomGO, At(40, 340), true);
			church.mTom = Animated("ChurchTom", church.mTimTomGO, At(41, 340), true, "ChurchAttack");
			Add<AnimationTwitch>(church.mTom);
			church.mTimTomLight = Add<Light>(Spot("ChurchTimTomLight", church.mTimTomGO, 40, 341, 2.0f));
			church.mPews = new Rigidbody[4];
			for (int i = 0; i < 4; i++)
			{
				// Pews at x 38 or 42 and z 352 or 358, so pew 3 is at (42, 358).
				church.mPews[i] = Add<Rigidbody>(Spot("ChurchPew" + i, go, 38 + (i % 2) * 4, 352 + (i / 2) * 6));
			}
			church.mExplosionForce = 400.0f;
			church.mTomPath = new Transform[3];
			for (int i = 0; i < 3; i++)
			{
				// Tom's path runs up the aisle at z 342, 346 and 350.
				church.mTomPath[i] = Spot("ChurchTomPath" + i, go, 40, 342 + i * 4).transform;
			}
			church.mPaintings = new PaintingFlasher[3];
			for (int i = 0; i < 3; i++)
			{
				// Three paintings on the x 34 wall at z 352, 358 and 364, 2 m up, with rigidbodies
				// that do not fall.
				GameObject painting = Spot("ChurchPainting" + i, go, 34, 352 + i * 6, 2.0f);
				Add<MeshRenderer>(painting);
				Add<Rigidbody>(painting).useGravity = false;
				church.mPaintings[i] = Add<PaintingFlasher>(painting);
			}
			church.mDoor1 = Spot("ChurchDoorLeft", go, 39, 343);
			church.mDoor2 = Spot("ChurchDoorRight", go, 41, 343);
			church.mPreacherClip = Clip("ChurchPreacher", 40.0f);
			church.mDoorOpenCreak = Clip("ChurchDoorCreak", 2.0f);
			church.mDoorOpenSlam = Clip("ChurchDoorSlam", 1.0f);
			church.mLightBumpAudio = Clip("ChurchLightBump", 1.0f);
			church.mEvidenceUnlockedTerm = "LostItems/Unlocked";
			// The event's own object moves to just inside the doors, 1 m up. Its 6 by 3 by 2
			// trigger there is left disabled here.
			church.transform.position = At(40, 347, 1.0f);
			church.gameObject.layer = LayerMask.NameToLayer("Ignore Raycast");
			BoxCollider trigger = Add<BoxCollider>(church.gameObject);
			trigger.isTrigger = true;
			trigger.size = new Vector3(6, 3, 2);
			trigger.enabled = false;
		}

		static void TimothyEvents(EventManager events, ShackDoor door)
		{
			// The intro flickers are never picked by the scare total and are referenced through
			// EventManager's fields.
			events.mTimIntroEvent = Event<Event_TimFlicker>(events, NEVER, 100, 5, TIM);
			// Intro events close at 60, so they can run only below that total.
			Event<Event_TimothyIntro>(events, 0, 60, 5, TIM);
			Event<Event_TimothyShriek>(events, 0, 100, 4, TIM);
			Event<Event_TimothyRunBy>(events, 10, 100, 8, TIM);
			Event<Event_TimothyStalk>(events, 15, 100, 12, TIM);
			events.mTimSprintEvent = Event<Event_TimothySprint>(events, 25, 100, 15, TIM);
			// The charge's orientation object starts at the world origin.
			Event<Event_TimothyCharge>(events, 25, 100, 15, TIM).mOrientation = Obj("TimothyChargeOrientation");
			Event<Event_TimothyDrop>(events, 20, 100, 12, TIM);
			Event<Event_TimothyTreeJump>(events, 20, 100, 12, TIM).mLayerMask = PlayerRig.Mask("Tree");
			// LargeRock is created here. The Lillian and Thomas rock events find it by this name.
			Event<Event_TimothyLargeRock>(events, 10, 100, 10, TIM, EventLocationType.LARGEROCK).mRock = Rock("LargeRock", 120, 200).transform;

			Event_TimothyShack shack = Event<Event_TimothyShack>(events, 15, 100, 12, TIM, EventLocationType.OUTSIDESHACK);
			shack.mShackDoor = door;
			// Tim stands 7 m from the shack centre along +z, past the door at 203, facing −z
			// toward it.
			shack.mTimLocation = Spot("TimothyShackSpot", shack.gameObject, 200, 207, 0.0f, 180.0f).transform;

			Event_TimothyBus bus = Event<Event_TimothyBus>(events, 15, 100, 12, TIM, EventLocationType.BUS);
			bus.mEncounterLocation = EventLocationType.INSIDEBUS;
			// The two doors are at x 259 and 271 on the bus's −z side, both facing +z.
			bus.mTimPos1 = Spot("TimothyBusDoorWest", bus.gameObject, 259, 228, 0.0f, 0.0f).transform;
			bus.mTimPos2 = Spot("TimothyBusDoorEast", bus.gameObject, 271, 228, 0.0f, 0.0f).transform;

			Event<Event_TimTomChase>(events, 35, 100, 20, TIM).mRequiredSecondaryEnemy = TOM;

			Event_TimTomWaterTower tower = Event<Event_TimTomWaterTower>(events, 15, 100, 10, TIM);
			tower.mRequiredSecondaryEnemy = TOM;
			// Tim's and Tom's spots lie 4 m either side of the tower in x and z.
			tower.mTimLocation1 = Spot("WaterTowerTim1", tower.gameObject, 116, 316).transform;
			tower.mTomLocation1 = Spot("WaterTowerTom1", tower.gameObject, 124, 316).transform;
			tower.mTimLocation2 = Spot("WaterTowerTim2", tower.gameObject, 116, 324).transform;
			tower.mTomLocation2 = Spot("WaterTowerTom2", tower.gameObject, 124, 324).transform;

			// The bridge: Tim comes from its south end, Tom from its north end, a hop at a time
			Event_TimTomBridgeAttack bridge = Event<Event_TimTomBridgeAttack>(events, 20, 100, 15, TIM, EventLocationType.AROUNDBRIDGE);
			bridge.mRequiredSecondaryEnemy = TOM;
			bridge.mEncounterLocation = EventLocationType.ONBRIDGE;
			bridge.mAbandonLocation = EventLocationType.ONBRIDGE;
			// Twelve spots every 4 m along z: spot 0 at 238 and spot 11 at 282, straddling the
			// bridge centre at 260.
			bridge.mLocations = new Transform[12];
			for (int i = 0; i < bridge.mLocations.Length; i++)
			{
				bridge.mLocations[i] = Spot("BridgeAttackSpot" + i, bridge.gameObject, 150, 238 + i * 4).transform;
			}

			Event<Event_TimLillianChase>(events, 35, 100, 20, TIM).mRequiredSecondaryEnemy = LILLIAN;
		}

		static void LillianEvents(EventManager events, ShackDoor door)
		{
			events.mLillianIntroEvent = Event<Event_LillianIntro>(events, NEVER, 100, 5, LILLIAN);
			Event<Event_LillianTaunt>(events, 0, 100, 4, LILLIAN);
			// Closes at 60, like the other intros.
			Event<Event_LillianFlicker>(events, 0, 60, 5, LILLIAN);
			Event<Event_LillianBlowOutCandle>(events, 10, 100, 8, LILLIAN);
			events.mLillianTeleportEvent = Event<Event_LillianTeleport>(events, 40, 100, 15, LILLIAN);
			events.mLillianFloatEvent = Event<Event_LillianFloatTowards>(events, 25, 100, 15, LILLIAN);
			Event<Event_LillianForestWitch>(events, 20, 100, 15, LILLIAN);

			Event_LillianHideNSeek hide = Event<Event_LillianHideNSeek>(events, 35, 100, 20, LILLIAN);
			events.mHideNSeekEvent = hide;
			hide.mPlayWithMeClip = Clip("Lillian_PlayWithMe", 3.0f);
			hide.mReadyOrNotClip = Clip("Lillian_ReadyOrNot", 2.0f);
			hide.mYouCantHideClip = Clip("Lillian_YouCantHide", 2.0f);
			// The countdown clip sits on an AudioSource on the event's own object.
			Add<AudioSource>(hide.gameObject).clip = Clip("Lillian_Countdown", 12.0f);

			// Relies on LargeRock already made by TimothyEvents.
			Event<Event_LillianLargeRock>(events, 10, 100, 10, LILLIAN, EventLocationType.LARGEROCK).mRock = GameObject.Find("LargeRock").transform;
			Event<Event_LillianLocation>(events, 10, 100, 10, LILLIAN, EventLocationType.SOFA).mSpawnLocation = Spot("LillianSofaSpot", null, 236, 296).transform;

			Event_LillianShack shack = Event<Event_LillianShack>(events, 15, 100, 12, LILLIAN, EventLocationType.OUTSIDESHACK);
			shack.mEncounterLocation = EventLocationType.INSIDESHACK;
			shack.mShackDoor = door;
			// Lillian waits 2 m toward −x and −z of the shack centre.
			shack.mLillianTransform = Spot("LillianShackSpot", shack.gameObject, 198, 198).transform;

			Event_LillianBus bus = Event<Event_LillianBus>(events, 15, 100, 12, LILLIAN, EventLocationType.BUS);
			bus.mEncounterLocation = EventLocationType.INSIDEBUS;
			// Her seat faces −x, 270°.
			bus.mLillianPos = Spot("LillianBusSeat", bus.gameObject, 268, 230, 0.0f, 270.0f).transform;
		}

		static void ThomasEvents(EventManager events, ShackDoor door)
		{
			events.mTomIntroEvent = Event<Event_TomFlicker>(events, NEVER, 100, 5, TOM);
			Event<Event_ThomasIntro>(events, 0, 60, 5, TOM);
			Event<Event_ThomasShriek>(events, 0, 100, 4, TOM);
			events.mTomCreepEvent = Event<Event_ThomasCreep>(events, 25, 100, 15, TOM);
			Event<Event_ThomasSilent>(events, 15, 100, 12, TOM);
			Event<Event_ThomasSlide>(events, 20, 100, 12, TOM);

			// Five false Thomases around the player (and, seen or not, the real one), the spots turned with the event to where he looks
			Event_ThomasMulti multi = Event<Event_ThomasMulti>(events, 30, 100, 18, TOM);
			multi.mShowRealTom = true;
			GameObject toms = Obj("ThomasMultiModels");
			multi.mDeadlyLocations = new Transform[5];
			multi.mDeadlyModels = new GameObject[5];
			multi.mDeadlyHeads = new Transform[5];
			for (int i = 0; i < 5; i++)
			{
				// Angles (i − 2) × 30°, from −60° to 60°, place the spots on a 9 m arc toward
				// local +z. Spot 0 is at about (−7.79, 0, 4.5). The event sits at the world
				// origin, so these world positions are also its local offsets.
				float angle = (i - 2) * 30.0f * Mathf.Deg2Rad;
				multi.mDeadlyLocations[i] = Obj("ThomasMultiSpot" + i, multi.gameObject, new Vector3(Mathf.Sin(angle) * 9.0f, 0.0f, Mathf.Cos(angle) * 9.0f)).transform;
				// The fakes are made under one group at the origin with a head 1.5 m up, then
				// hidden.
				multi.mDeadlyModels[i] = Animated("ThomasMultiFake" + i, toms, Vector3.zero, true, "Spawn");
				multi.mDeadlyHeads[i] = Obj("Head", multi.mDeadlyModels[i], new Vector3(0.0f, 1.5f, 0.0f)).transform;
				multi.mDeadlyModels[i].SetActive(false);
			}
			// The safe spot lies 9 m behind, on local −z.
			multi.mSafeLocation = Obj("ThomasMultiSafeSpot", multi.gameObject, new Vector3(0.0f, 0.0f, -9.0f)).transform;
			multi.mSafeModel = Animated("ThomasMultiReal", toms, Vector3.zero, false, "Spawn");
			// "as" gives null if the loaded asset is not a GameObject.
			multi.mPortalEffect = Resources.Load("Prefabs/FX/portalEffect") as GameObject;

			Event<Event_ThomasLargeRock>(events, 10, 100, 10, TOM, EventLocationType.LARGEROCK).mRock = GameObject.Find("LargeRock").transform;
			Event_ThomasLocation location = Event<Event_ThomasLocation>(events, 10, 100, 10, TOM, EventLocationType.SMALLROCK);
			location.mAbandonLocation = EventLocationType.SMALLROCK;
			// SmallRock sits 3 m off the small-rock location's centre in both x and z.
			location.mTargetLocation = Rock("SmallRock", 283, 183).transform;

			Event_ThomasShack shack = Event<Event_ThomasShack>(events, 15, 100, 12, TOM, EventLocationType.INSIDESHACK);
			shack.mShackDoor = door;
			// Thomas's corner is 2 m toward +x and −z of the shack centre.
			shack.mThomasTransform = Spot("ThomasShackCorner", shack.gameObject, 202, 198).transform;

			Event_ThomasBus bus = Event<Event_ThomasBus>(events, 15, 100, 12, TOM, EventLocationType.BUS);
			bus.mEncounterLocation = EventLocationType.INSIDEBUS;
			// The back of the bus, facing +x, with Thomas 3 m from its centre.
			bus.mThomasTransform = Spot("ThomasBusBack", bus.gameObject, 262, 230, 0.0f, 90.0f).transform;
		}

		static GameObject Rock(string name, float x, float z)
		{
			GameObject rock = Spot(name, null, x, z);
			Add<MeshRenderer>(rock);
			return rock;
		}

		// A thing that stands where it shouldn't, and dissolves into ash when looked at up close
		public static GameObject FakeObjectPrefab(string name)
		{
			// The builder closure captures the name, so each call yields a differently named
			// prefab.
			return Engine.BuildPrefab(() =>
			{
				GameObject go = Obj(name);
				Add<MeshRenderer>(go);
				Add<BoxCollider>(go).size = new Vector3(0.6f, 1.2f, 0.6f);
				FakeObject fake = Add<FakeObject>(go);
				// The ash starts inactive.
				fake.mParticles = Obj("Ash", go, false);
				Add<ParticleSystem>(fake.mParticles);
				fake.mAudioSource = Add<AudioSource>(go);
				fake.mAudioClips = new AudioClip[] { Clip(name + "Dissolve", 2.0f) };
				return go;
			});
		}

		// The raven that flies past the player: unseen until its path to the player is clear, then its fly-by clip, its screech and wings
		public static GameObject RavenPrefab()
		{
			return Engine.BuildPrefab(() =>
			{
				GameObject go = Obj("Raven");
				Raven raven = Add<Raven>(go);
				GameObject model = Obj("RavenModel", go);
				Animator animator = Add<Animator>(model);
				animator.AddState("Idle_01", 2.0f);
				animator.AddState("FlyBy_01", 3.0f);
				// A null source means from any state. The fly-by plays while the integer "State"
				// equals FLY_BY_ACTIVE.
				animator.AddTransition(null, "FlyBy_01", a => a.GetInteger("State") == (int)Raven.State.FLY_BY_ACTIVE);
				// Any other State value returns the model to Idle_01.
				animator.AddTransition("FlyBy_01", "Idle_01", a => a.GetInteger("State") != (int)Raven.State.FLY_BY_ACTIVE);
				Add<SkinnedMeshRenderer>(model);
				raven.m_ModelPos = model.transform;
				raven.mVoiceAudioSource = Add<AudioSource>("RavenVoice", go);
				raven.mWingsAudioSource = Add<AudioSource>("RavenWings", go);
				raven.mRustleAudioSource = Add<AudioSource>("RavenRustle", go);
				raven.mGuidingAudioSource = Add<AudioSource>("RavenGuiding", go);
				raven.mVoice_FlyInAudioClips = new AudioClip[] { Clip("RavenScreech", 1.5f) };
				raven.mWings_FlyInAudioClips = new AudioClip[] { Clip("RavenWings", 1.0f) };
				return go;
			});
		}
	}
}
