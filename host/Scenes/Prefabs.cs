// The prefabs and assets the game loads from Resources by path: the candles, the match, the flashlight, Caleb's tunnel mound, the tree obstacle,
// the effects and the path nodes' materials.
using System;
using UnityEngine;
using static Wick.Host.Build;

namespace Wick.Host
{
	public static class Prefabs
	{
		public static void Register()
		{
			Resources.Builders["Prefabs/Candle"] = () => Candle("Candle");
			Resources.Builders["Prefabs/Candle_Prequel"] = () => Candle("Candle_Prequel");
			Resources.Builders["Prefabs/DarkCandle"] = () => Candle("DarkCandle");
			Resources.Builders["Prefabs/Match"] = Match;
			Resources.Builders["Prefabs/Flashlight"] = Flashlight;
			Resources.Builders["Prefabs/TunnelMound"] = () => Effect("TunnelMound");
			Resources.Builders["Prefabs/TreeColliderObstacle"] = TreeColliderObstacle;
			Resources.Builders["Prefabs/FX/portalEffect"] = () => Effect("portalEffect");
			Resources.Builders["Prefabs/FX/featherEffect"] = () => Effect("featherEffect");
			foreach (string material in new[] { "NodeSpot_Standby", "NodeSpot_Power", "NodeSpot_Damaged" })
			{
				string name = material;
				Resources.Builders["Materials/" + name] = () => new Material(name);
			}
		}

		// A candle standing on its base: the wax and wick (burning down by blend shape), the flame group with its light, flame and particles,
		// the locators the flame moves between, the glint's lens flare, a collider for the hand to find and a body for it to drop.
		static GameObject Candle(string name)
		{
			GameObject go = Obj(name);
			Candle candle = Add<Candle>(go);
			AudioSource loop = Add<AudioSource>(go);
			loop.clip = Clip("CandleLoop", 2.0f);
			loop.loop = true;
			Add<Rigidbody>(go);
			CapsuleCollider shape = Add<CapsuleCollider>(go);
			shape.radius = 0.1f;
			shape.height = 0.4f;
			shape.center = new Vector3(0.0f, 0.2f, 0.0f);

			candle.mCandleBase = Obj("CandleBase", go);
			Add<SkinnedMeshRenderer>("CandleBaseMesh", candle.mCandleBase);
			candle.mCandleWick = Obj("CandleWick", go);
			Add<SkinnedMeshRenderer>("CandleWickMesh", candle.mCandleWick);

			candle.mCandleFlameGroup = Obj("CandleFlameGroup", go, new Vector3(0.0f, 0.3f, 0.0f));
			candle.mFlameBaseTransform = Obj("FlameBase", candle.mCandleFlameGroup).transform;
			candle.mFlameTipTransform = Obj("FlameTip", candle.mFlameBaseTransform.gameObject).transform;
			candle.mCandleFlame = Obj("CandleFlame", candle.mCandleFlameGroup);
			SkinnedMeshRenderer flame = Add<SkinnedMeshRenderer>(candle.mCandleFlame);
			flame.sharedMaterials = new Material[] { new Material("CandleFlame_Outer"), new Material("CandleFlame_Inner") };
			Light light = Add<Light>("CandleLight", candle.mCandleFlameGroup);
			light.intensity = 1.3f;
			light.range = 45.0f;
			candle.mFlameParticle = Add<ParticleSystem>("FlameParticle", candle.mCandleFlameGroup);
			candle.mCardParticle = Add<ParticleSystem>("CardParticle", candle.mCandleFlameGroup);
			candle.mLensFlare = Add<LensFlare>("CandleGlint", candle.mCandleFlameGroup);

			candle.mFlameStartLocator = Obj("FlameStart", go, new Vector3(0.0f, 0.3f, 0.0f)).transform;
			candle.mFlameEndLocator = Obj("FlameEnd", go, new Vector3(0.0f, 0.05f, 0.0f)).transform;
			candle.mFlameTargetTransform = Obj("FlameTarget", go).transform;
			return go;
		}

		// A match: its stick (burning down by blend shape), the flame that moves from its head down the stick, the light and the particles.
		static GameObject Match()
		{
			GameObject go = Obj("Match");
			Match match = Add<Match>(go);
			Add<SkinnedMeshRenderer>("MatchStick", go);
			match.mMatchFlame = Obj("MatchFlame", go);
			match.mFlameBase = Obj("FlameBase", match.mMatchFlame).transform;
			match.mFlameTip = Obj("FlameTip", match.mFlameBase.gameObject).transform;
			match.mFlameStartLocation = Obj("FlameStart", go, new Vector3(0.0f, 0.05f, 0.0f)).transform;
			match.mFlameEndLocation = Obj("FlameEnd", go, new Vector3(0.0f, 0.0f, 0.0f)).transform;
			Light light = Add<Light>("MatchLight", go);
			light.range = 6.0f;
			match.mFlameParticle = Add<ParticleSystem>("FlameParticle", match.mMatchFlame);
			match.mCardParticle = Add<ParticleSystem>("CardParticle", match.mMatchFlame);
			return go;
		}

		static GameObject Flashlight()
		{
			GameObject go = Obj("Flashlight");
			Flashlight flashlight = Add<Flashlight>(go);
			Add<MeshRenderer>("FlashlightBody", go);
			flashlight.mLightRay = Obj("LightRay", go);
			Add<MeshRenderer>("LightRayCone", flashlight.mLightRay);
			flashlight.mLight = Add<Light>("FlashlightLight", go);
			flashlight.mLight.range = 30.0f;
			return go;
		}

		// What TreeCollisionGeneratorScript stands at each tree: a tall capsule on the "Tree" layer that the agents walk round.
		static GameObject TreeColliderObstacle()
		{
			GameObject go = Obj("TreeColliderObstacle");
			go.layer = LayerMask.NameToLayer("Tree");
			Add<CapsuleCollider>(go);
			Add<NavMeshObstacle>(go);
			return go;
		}

		// A mesh and a particle effect that play where they are put.
		static GameObject Effect(string name)
		{
			GameObject go = Obj(name);
			Add<MeshRenderer>(go);
			Add<ParticleSystem>(go);
			return go;
		}
	}
}
