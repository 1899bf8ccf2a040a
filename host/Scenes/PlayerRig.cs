// The first-person player of Main and MainPrequel: the body ("FPSController" or "FPSController_Prequel") with its CharacterController, the camera with
// Player, PlayerController and the camera's effects, the reach trigger in front, and the arms' Animator running the clips PlayerController's
// triggers start, with the animation events those clips fire (PlayerAnimEvents, and Player's KillPlayer) and when.
using Colorful;
using UnityEngine;
using UnityStandardAssets.ImageEffects;
using static Wick.Host.Build;

namespace Wick.Host
{
	public static class PlayerRig
	{
		public const float EYE_HEIGHT = 0.8f;		// the camera above the body's centre
		public const float BODY_HEIGHT = 1.8f;

		// The rig under a root of this name; the arm events' match counter is the HUD's.
		public static Player Build(string name, MatchCounter matchCounter)
		{
			GameObject root = Obj(name);
			root.layer = LayerMask.NameToLayer("Player");
			CharacterController body = Add<CharacterController>(root);
			body.height = BODY_HEIGHT;
			body.radius = 0.4f;

			// Bumps into props and trees (the trees' obstacles are on the "Tree" layer)
			GameObject bumper = Obj("PlayerCollider", root);
			bumper.layer = root.layer;
			Add<PlayerCollider>(bumper);
			CapsuleCollider bumperShape = Add<CapsuleCollider>(bumper);
			bumperShape.isTrigger = true;
			bumperShape.radius = 0.5f;
			bumperShape.height = BODY_HEIGHT;
			Add<Rigidbody>(bumper).isKinematic = true;

			GameObject eye = Obj("FirstPersonCharacter", root);
			eye.transform.localPosition = new Vector3(0.0f, EYE_HEIGHT, 0.0f);
			eye.layer = root.layer;
			Camera camera = Add<Camera>(eye);
			camera.isMainCamera = true;
			Add<Rigidbody>(eye).isKinematic = true;
			SphereCollider ragdoll = Add<SphereCollider>(eye);
			ragdoll.radius = 0.2f;
			ragdoll.enabled = false;
			Add<AudioSource>(eye);
			Add<CameraScreenShake>(eye);
			Add<ScreenOverlay>(eye);
			Add<LensDistortionBlur>(eye);
			Add<HueFocus>(eye);
			Add<CameraMotionBlur>(eye);
			Add<GlobalFog>(eye);
			ScreenEffects effects = Add<ScreenEffects>(eye);
			effects.m_DamageStageTextures = Textures("DamageStage", 3);
			effects.m_SlashTextures = Textures("Slash", 4);
			effects.m_BloodDropletTextures = Textures("BloodDroplets", 3);
			ScreenDistort distort = Add<ScreenDistort>(eye);
			Set(distort, "screenDistortShader", Shader.Find("Hidden/ScreenDistort"));
			distort.enabled = false;

			// What is within reach: in front of the eye, down to the ground
			GameObject reach = Obj("CandleTrigger", eye);
			reach.layer = LayerMask.NameToLayer("Ignore Raycast");
			reach.transform.localPosition = new Vector3(0.0f, -1.0f, 1.1f);
			Add<CandleTrigger>(reach);
			BoxCollider reachShape = Add<BoxCollider>(reach);
			reachShape.isTrigger = true;
			reachShape.size = new Vector3(2.0f, 2.6f, 2.2f);

			// The arms' animator is on the camera with Player, which its kill clip's event reaches; the arm mesh and the hands below it
			Animator animator = Add<Animator>(eye);
			GameObject arms = Obj("Arms", eye);
			SkinnedMeshRenderer armRenderer = Add<SkinnedMeshRenderer>(arms);
			PlayerAnimEvents events = Add<PlayerAnimEvents>(eye);
			GameObject candleHand = Obj("CandleLocator", arms);
			candleHand.transform.localPosition = new Vector3(0.25f, -0.35f, 0.5f);
			GameObject matchHand = Obj("MatchLocator", arms);
			matchHand.transform.localPosition = new Vector3(-0.25f, -0.35f, 0.5f);
			ArmClips(animator);

			Player player = Add<Player>(eye);
			player.mCandleLocator = candleHand.transform;
			player.mMatchLocator = matchHand.transform;
			player.mArmAnimator = animator;
			player.mArmRenderer = armRenderer;
			player.mArmModel = arms;
			player.mArmCollidibleLayerMask = Mask("World", "Tree");
			PlayerController controller = Add<PlayerController>(eye);
			controller.mRagdollCollider = ragdoll;

			events.mPlayer = player;
			events.mMatchCounter = matchCounter;
			return player;
		}

		static Texture2D[] Textures(string name, int count)
		{
			Texture2D[] textures = new Texture2D[count];
			for (int i = 0; i < count; i++)
			{
				textures[i] = new Texture2D(name + "_" + i, 512, 512);
			}
			return textures;
		}

		// A layer mask as the inspector sets it.
		public static LayerMask Mask(params string[] layers)
		{
			LayerMask mask = new LayerMask();
			mask.value = LayerMask.GetMask(layers);
			return mask;
		}

		// The arm's clips: the trigger that starts each, its length, and the animation events it fires (method, seconds into the clip).
		static void ArmClips(Animator arm)
		{
			arm.AddState("Idle", 1.0f);
			// Takes a match out, strikes it, and holds it to the candle in hand
			OneShot(arm, "StartCandleMatch", "LightMatch", 1.6f, "DecreaseMatchCount_Event", 0.3f, "LightMatch_Event", 0.7f, "LightCandle_Event", 1.4f);
			OneShot(arm, "StartDiscardMatch", "DiscardMatch", 0.8f, "ExtinquishMatch_Event", 0.1f, "DropMatch_Event", 0.5f);
			// Reaches for the candle (or the thing) in focus and takes it
			OneShot(arm, "StartPickupCandle", "PickupCandle", 1.0f, "PickupCandle_Event", 0.5f);
			// Puts the candle in hand down where the other stood, and takes the other
			OneShot(arm, "StartSwapCandle", "SwapCandle", 1.4f, "DropCandle_Event", 0.4f, "PickupCandle_Event", 0.9f);
			OneShot(arm, "StartPlaceCandleDown", "PlaceCandleDown", 1.0f, "DropCandle_Event", 0.6f);
			OneShot(arm, "StartDiscardCandle", "DiscardCandle", 0.8f, "DropCandle_Event", 0.6f);
			// Holds the candle in hand to the one in focus; Player lights it and sets TargetLit
			OneShot(arm, "StartLightWorldCandle", "LightWorldCandle", 0.6f, "LightWorldCandle_Event", 0.4f);
			OneShot(arm, "TargetLit", "TargetLit", 0.5f);
			OneShot(arm, "PickupFlashlight", "PickupFlashlight", 1.2f, "LightFlashlight_Event", 0.8f);
			OneShot(arm, "DiscardFlashlight", "DiscardFlashlight", 1.0f, "DropFlashlight_Event", 0.6f);
			OneShot(arm, "FlashlightFlavor", "FlashlightFlavor", 1.0f);
			OneShot(arm, "HandsReveal", "HandsReveal", 2.0f);
			// An enemy's kill (the grapple sets its Killer): the camera held at its mount until Player.KillPlayer ends the night; the prequel
			// outro's blow at the shack (no killer) plays with no such event
			OneShot(arm, "Kill", "Kill", 3.0f);
			arm.AddEvent("Kill", 2.5f, "KillPlayer", null, a => a.GetInteger("Killer") != 0);
		}
	}
}
