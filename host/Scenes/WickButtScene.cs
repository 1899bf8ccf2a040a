// The "WickButt" scene, the hidden mini-game: a forest floor (the terrain, which is the stand-in's NavMesh) with the bounds Wickbutt may stand in, the player (WB_PlayerController with its camera, WB_VisionCamera and vision points), Wickbutt (WB_AI, its agent and visible avatar), WB_Game and WB_Audio.
using UnityEngine;
using static Wick.Host.Build;

namespace Wick.Host
{
	public static class WickButtScene
	{
		/// <summary>
		/// This is the side of the square forest; the centre, the spawn bounds and the positions
		/// below are all derived from it.
		/// </summary>
		const float FOREST_SIZE = 500.0f;
		/// <summary>
		/// Layer 2 is Unity's built-in "Ignore Raycast" layer.
		/// </summary>
		const int IGNORE_RAYCAST_LAYER = 2;

		public static void Build()
		{
			// With a side of 500, the centre is (250, 0, 250).
			Vector3 centre = new Vector3(FOREST_SIZE * 0.5f, 0.0f, FOREST_SIZE * 0.5f);

			GameObject terrainObject = Obj("Terrain");
			Terrain terrain = Add<Terrain>(terrainObject);
			terrain.terrainData = new TerrainData();
			terrain.terrainData.size = new Vector3(FOREST_SIZE, 100.0f, FOREST_SIZE);

			WB_Audio audio = Audio();
			WB_Game game = Add<WB_Game>("WB_Game");
			// The player starts at (250, 1, 250) and Wickbutt at (250, 0, 430), which is 180 ahead
			// and inside the spawn bounds, whose z range is 10 to 490.
			WB_PlayerController player = Player(centre + new Vector3(0.0f, 1.0f, 0.0f));
			WB_AI ai = WickButt(centre + new Vector3(0.0f, 0.0f, 180.0f), player);
			game.mAI = ai;
			// The camera's target can only be set here, once both the player's camera and
			// Wickbutt's avatar exist.
			player.m_MainCamera.GetComponent<WB_VisionCamera>().m_Target = ai.mVisibleAvatar;

			// where Wickbutt may spawn, wander and teleport to: the forest inside its edge
			GameObject spawnBounds = Obj("SpawnBounds");
			// The box is centred at (250, 25, 250) with size 480 by 100 by 480, so it covers x and
			// z from 10 to 490 (a 10-unit margin inside each edge) and y from -25 to 75.
			BoxCollider bounds = Add<BoxCollider>(Obj("SpawnBounds_Forest", spawnBounds, centre + new Vector3(0.0f, 25.0f, 0.0f)));
			bounds.size = new Vector3(FOREST_SIZE - 20.0f, 100.0f, FOREST_SIZE - 20.0f);
			bounds.isTrigger = true;
			bounds.gameObject.layer = IGNORE_RAYCAST_LAYER;
			// The bounds array holds exactly one box.
			Set(ai, "m_SpawnBounds", new BoxCollider[] { bounds });
		}

		static WB_PlayerController Player(Vector3 position)
		{
			GameObject root = Obj("WB_Player", null, position);
			CharacterController body = Add<CharacterController>(root);
			body.height = 2.0f;
			body.radius = 0.4f;
			WB_PlayerController player = Add<WB_PlayerController>(root);

			// The camera sits 0.6 above the player's position, and the head, chest and legs vision
			// points sit at +0.7, +0.2 and -0.5.
			GameObject eyes = Obj("WB_Camera", root, position + new Vector3(0.0f, 0.6f, 0.0f));
			Camera camera = Add<Camera>(eyes);
			camera.isMainCamera = true;
			Add<WB_VisionCamera>(eyes).m_Camera = camera;
			player.m_MainCamera = camera;
			player.visionPoints = new Transform[]
			{
				Obj("VisionPoint_Head", root, position + new Vector3(0.0f, 0.7f, 0.0f)).transform,
				Obj("VisionPoint_Chest", root, position + new Vector3(0.0f, 0.2f, 0.0f)).transform,
				Obj("VisionPoint_Legs", root, position + new Vector3(0.0f, -0.5f, 0.0f)).transform,
			};
			return player;
		}

		static WB_AI WickButt(Vector3 position, WB_PlayerController player)
		{
			GameObject root = Obj("WickButt", null, position);
			NavMeshAgent agent = Add<NavMeshAgent>(root);
			WB_AI ai = Add<WB_AI>(root);
			ai.mNavAgent = agent;
			ai.mPlayer = player;
			ai.mVisionCamera = player.m_MainCamera.GetComponent<WB_VisionCamera>();
			// WB_AI receives the same array instance as the player, not a copy of it.
			ai.mPlayerVisionPoints = player.visionPoints;
			// Wickbutt looks out from a single eye point, 1.9 above its root.
			ai.mAIVisionPoints = new Transform[] { Obj("VisionPoint_Eyes", root, position + new Vector3(0.0f, 1.9f, 0.0f)).transform };
			ai.mMinimumVisibleThreshold = 0.5f;
			ai.mMaxOnScreenTime = 3.0f;

			// sanity is lost faster close up, looked straight at, and the longer the game has gone on
			ai.mSanityLossByDistance = Linear(0.2f, 1.0f);
			ai.mSanityLossByDirectVision = Linear(0.5f, 1.0f);
			ai.mSanityLossByDifficulty = Linear(1.0f, 3.0f);

			GameObject avatar = Obj("WickButt_Mesh", root);
			MeshFilter filter = Add<MeshFilter>(avatar);
			filter.sharedMesh = new Mesh("WickButt");
			// The mesh bounds reach from the root's height up to 2.2 above it, and are 0.9 wide
			// and 0.6 deep, so the renderer the vision camera watches has a real size.
			filter.sharedMesh.bounds = new Bounds(new Vector3(0.0f, 1.1f, 0.0f), new Vector3(0.9f, 2.2f, 0.6f));
			ai.mVisibleAvatar = Add<MeshRenderer>(avatar);
			return ai;
		}

		static AnimationCurve Linear(float from, float to)
		{
			// Both keys have a tangent equal to the slope (to - from), so the Hermite curve
			// between them is a straight line; for example, Linear(0.2, 1.0) evaluates to 0.6 at
			// 0.5.
			return new AnimationCurve(new Keyframe(0.0f, from, to - from, to - from), new Keyframe(1.0f, to, to - from, to - from));
		}

		static WB_Audio Audio()
		{
			GameObject root = Obj("WB_Audio");
			WB_Audio audio = Add<WB_Audio>(root);
			audio.m_LoopingAudio = Add<AudioSource>("LoopingAudio", root);
			audio.m_StaticAudio = Add<AudioSource>("StaticAudio", root);
			audio.m_SqueelAudio = Add<AudioSource>("SqueelAudio", root);
			audio.m_AmbienceAudio = Add<AudioSource>("AmbienceAudio", root);
			audio.m_VocalSource = Add<AudioSource>("VocalSource", root);
			audio.m_AudioSources = new AudioSource[] { Add<AudioSource>("SFXSource_0", root), Add<AudioSource>("SFXSource_1", root), Add<AudioSource>("SFXSource_2", root) };

			WB_Audio.AudioObject seen = new WB_Audio.AudioObject();
			seen.name = "WickButt_Seen";
			seen.ID = WB_Audio.AudioID.WickButt_Seen;
			seen.m_AudioClip = Clip("WickButt_Stab", 1.5f);
			// Only WickButt_Seen is registered, and it plays the stab clip; the loop objects are
			// an empty array, not null.
			audio.m_AudioObjects = new WB_Audio.AudioObject[] { seen };
			audio.m_LoopObjects = new WB_Audio.LoopObject[0];

			audio.m_WickbuttGiggles = Clips("WickButt_Giggle", 2.0f);
			audio.m_WickbuttStab = Clips("WickButt_Attack", 1.5f);
			audio.m_WickbuttYells = Clips("WickButt_Yell", 1.5f);
			audio.m_WickbuttBanter = Clips("WickButt_Banter", 3.0f);
			audio.m_WickbuttSpotsYou = Clips("WickButt_SpotsYou", 1.5f);
			audio.m_WickbuttSpotted = Clips("WickButt_Spotted", 1.5f);
			WB_Audio.AudioPair singsong = new WB_Audio.AudioPair();
			singsong.name = "Singsong";
			singsong.first = Clip("WickButt_Singsong_A", 2.0f);
			singsong.second = Clip("WickButt_Singsong_B", 2.0f);
			audio.m_WickbuttSingsongPairs = new WB_Audio.AudioPair[] { singsong };
			return audio;
		}

		static AudioClip[] Clips(string name, float length)
		{
			// Each set has three clips named with _01 to _03, for example WickButt_Giggle_01, and
			// all of them share the given length.
			return new AudioClip[] { Clip(name + "_01", length), Clip(name + "_02", length), Clip(name + "_03", length) };
		}
	}
}
