// The five enemies under EnemyManager, shared by Main and MainPrequel: each with its agent, speech, model and animator, and the night's schedule.
using System;
using System.Collections.Generic;
using UnityEngine;
using static Wick.Host.Build;

namespace Wick.Host
{
	public static class Enemies
	{
		// The five enemies, away at the despawn point until the night's schedule brings them (the seconds into each night each enemy comes, in
		// the order Timothy, Thomas, Lillian, Benny, Caleb; below 0 not that night), and the names on the graves that each night's enemies light up
		public static EnemyManager Make(Vector3 away, float[][] schedule)
		{
			EnemyManager manager = Add<EnemyManager>("EnemyManager");
			Enemy.EENEMYID[] ids = { Enemy.EENEMYID.TIMOTHY, Enemy.EENEMYID.THOMAS, Enemy.EENEMYID.LILLIAN, Enemy.EENEMYID.BENNY, Enemy.EENEMYID.CALEB };
			manager.mEnemyGOs = new Enemy[ids.Length];
			manager.mEnemyNames = new GameObject[ids.Length];
			GameObject names = Obj("GraveNames");
			for (int i = 0; i < ids.Length; i++)
			{
				manager.mEnemyGOs[i] = Make(ids[i], manager.gameObject, away);
				manager.mEnemyNames[(int)ids[i] - 1] = Obj("Name_" + ids[i], names, false);
			}
			manager.mPlayerName = Obj("Name_Player", names, false);

			manager.mEnemyLevelData = new EnemyManager.LevelSpawnData[schedule.Length];
			for (int night = 0; night < schedule.Length; night++)
			{
				List<EnemyManager.EnemySpawnData> spawns = new List<EnemyManager.EnemySpawnData>();
				for (int i = 0; i < ids.Length; i++)
				{
					if (schedule[night][i] >= 0.0f)
					{
						EnemyManager.EnemySpawnData spawn = new EnemyManager.EnemySpawnData();
						spawn.mSpawnTime = schedule[night][i];
						spawn.mEnemyGO = manager.mEnemyGOs[i];
						spawns.Add(spawn);
					}
				}
				manager.mEnemyLevelData[night].mEnemySpawnData = spawns.ToArray();
			}
			return manager;
		}

		// An enemy: the agent, its loop sound (Benny's snoring, Caleb's tunnelling, Lillian's crying), speech and the body box on the root; the model
		// (animator, skinned mesh, capsule, the body the fall drops) with the head and the camera mount the grapple takes the player's camera to, the
		// weapon, the fade effect and the light. Its colliders are on the "Ignore Raycast" layer: the enemies' sight rays pass them.
		public static Enemy Make(Enemy.EENEMYID id, GameObject parent, Vector3 away)
		{
			string name = id.ToString().Substring(0, 1) + id.ToString().Substring(1).ToLowerInvariant();
			int layer = LayerMask.NameToLayer("Ignore Raycast");
			GameObject go = Obj(name, parent, away);
			go.layer = layer;
			Add<NavMeshAgent>(go);
			AudioSource loop = Add<AudioSource>(go);
			loop.clip = Clip(name + "_Loop", 5.0f);
			loop.loop = true;
			Enemy enemy = Add<Enemy>(go);
			enemy.mEnemyID = id;
			// Timothy's fourth kill is the one Thomas joins
			enemy.mAttackVariants = id == Enemy.EENEMYID.TIMOTHY ? 4 : 3;
			enemy.mIgnoreRaycastLayers = PlayerRig.Mask("Ignore Raycast");
			Add<EnemySpeech>(go);
			BoxCollider body = Add<BoxCollider>(go);
			body.isTrigger = true;
			body.size = new Vector3(0.8f, 1.8f, 0.8f);
			body.center = new Vector3(0.0f, 0.9f, 0.0f);

			GameObject model = Obj(name + "Model", go);
			model.layer = layer;
			enemy.mModelTransform = model.transform;
			Animator animator = Add<Animator>(model);
			Controller(animator, id);
			Add<Rigidbody>(model).isKinematic = true;
			Add<EnemyAnimator>(model);
			SkinnedMeshRenderer mesh = Add<SkinnedMeshRenderer>(model);
			enemy.mOpaqueMaterials = new Material[] { new Material(name + "_Opaque") };
			enemy.mFadeMaterials = new Material[] { new Material(name + "_Fade") };
			mesh.sharedMaterials = enemy.mOpaqueMaterials;
			CapsuleCollider capsule = Add<CapsuleCollider>(model);
			capsule.height = 1.6f;
			capsule.radius = 0.35f;
			capsule.center = new Vector3(0.0f, 0.8f, 0.0f);
			if (id == Enemy.EENEMYID.THOMAS)
			{
				Add<AnimationTwitch>(model);
			}
			enemy.mHeadTransform = Obj("Head", model, away + Vector3.up * 1.5f).transform;
			enemy.mCameraTransform = Obj("CameraMount", model, away + new Vector3(0.0f, 1.4f, 0.6f)).transform;
			enemy.mCameraTransform.localRotation = Quaternion.Euler(0.0f, 180.0f, 0.0f);
			enemy.mWeapon = Obj("Weapon", model);
			enemy.mFadeEffect = Obj("FadeEffect", go, false);
			Add<ParticleSystem>(enemy.mFadeEffect);
			enemy.mLight = Add<Light>("EnemyLight", go);
			enemy.mLight.transform.localPosition = new Vector3(0.0f, 2.0f, 0.5f);
			enemy.mLight.enabled = false;
			return enemy;
		}

		// The model's controller: the clip a trigger plays (from any state, back to idle at its end), the poses a bool holds (from idle, back when
		// it clears; the grapple from anywhere), and the clips whose length the states wait on.
		static void Controller(Animator animator, Enemy.EENEMYID id)
		{
			animator.AddState("Idle", 1.0f);
			animator.AddTransition("Reset", "Idle");
			OneShot(animator, "Spawn", "Spawn", 1.0f);
			OneShot(animator, "Threaten", id == Enemy.EENEMYID.CALEB ? "caleb_threaten_event" : "Threaten", 2.0f);
			OneShot(animator, "LeapAttack", "LeapAttack", 0.5f);
			OneShot(animator, "Epilogue", "EpilogueStand", 1.0f);
			OneShot(animator, "EpilogueStart", "EpilogueAct", 2.5f);
			Pose(animator, "IsGrappling", "Grapple", null);
			switch (id)
			{
			case Enemy.EENEMYID.TIMOTHY:
				OneShot(animator, "Taunt", "Taunt", 2.0f);
				OneShot(animator, "TreeJumpLeft", "TreeJumpLeft", 1.2f);
				OneShot(animator, "TreeJumpRight", "TreeJumpRight", 1.2f);
				Pose(animator, "IsFalling", "Fall", "Idle");
				animator.AddState("Land", 0.6f);
				animator.AddTransition("Fall", "Land", a => !a.GetBool("IsFalling"));
				animator.AddTransition("Land", "Idle", a => a.NormalizedTime >= 1.0f);
				break;
			case Enemy.EENEMYID.THOMAS:
				OneShot(animator, "KillAssist", "KillAssist", 2.5f);
				OneShot(animator, "Slide", "Slide", 0.35f);
				Pose(animator, "IsSilent", "Silent", "Idle");
				break;
			case Enemy.EENEMYID.LILLIAN:
				OneShot(animator, "Shriek", "Shriek", 2.0f);
				OneShot(animator, "Burn", "Burn", 2.0f);
				OneShot(animator, "Flicker", "Flicker", 0.1f);
				Pose(animator, "IsSitting", "Sit", "Idle");
				Pose(animator, "IsFloating", "Float", "Idle");
				break;
			case Enemy.EENEMYID.BENNY:
				OneShot(animator, "Roar", "benny_roar_event", 2.5f);
				OneShot(animator, "Pound", "Pound", 1.33f);
				OneShot(animator, "Sleepwalk", "Sleepwalk", 1.0f);
				Pose(animator, "Sleeping", "Sleep", "Idle");
				break;
			case Enemy.EENEMYID.CALEB:
				OneShot(animator, "Burrow", "caleb_burrow_down_event", 1.5f);
				OneShot(animator, "Surface", "caleb_burrow_up_event", 1.5f);
				OneShot(animator, "Track", "caleb_track_event", 3.0f);
				break;
			}
		}

		static void Pose(Animator animator, string flag, string state, string from)
		{
			animator.AddState(state, 1.0f);
			animator.AddTransition(from, state, a => a.GetBool(flag));
			animator.AddTransition(state, "Idle", a => !a.GetBool(flag));
		}
	}
}
