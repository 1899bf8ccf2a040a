// The five enemies under EnemyManager, shared by Main and MainPrequel: each with its agent, speech, model and animator, and the night's schedule.
using System;
using System.Collections.Generic;
using UnityEngine;
using static Wick.Host.Build;

namespace Wick.Host
{
	public static class Enemies
	{
		// The five enemies, away at the despawn point until the night's schedule brings them (Benny and Caleb come after the start, each night they
		// are in; the others' first night brings them in by their intro), and the names on the graves that each night's enemies light up
		public static EnemyManager Make(Vector3 away)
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

			// Seconds into each night each enemy comes: Timothy from night 1, Lillian 2, Thomas 3, Benny 4, Caleb 5
			float[][] schedule =
			{
				new float[] { 60.0f, -1.0f, -1.0f, -1.0f, -1.0f },
				new float[] { 0.0f, -1.0f, 60.0f, -1.0f, -1.0f },
				new float[] { 0.0f, 60.0f, 0.0f, -1.0f, -1.0f },
				new float[] { 0.0f, 0.0f, 0.0f, 30.0f, -1.0f },
				new float[] { 0.0f, 0.0f, 0.0f, 30.0f, 60.0f },
				new float[] { 0.0f, 0.0f, 0.0f, 10.0f, 20.0f },
			};
			manager.mEnemyLevelData = new EnemyManager.LevelSpawnData[MainScene.NIGHTS];
			for (int night = 0; night < MainScene.NIGHTS; night++)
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

		// An enemy: the agent, speech and tunnel sound on the root, the model (animator, skinned mesh, capsule) with the head and the camera mount
		// the grapple takes the player's camera to, the weapon, the fade effect and the light
		public static Enemy Make(Enemy.EENEMYID id, GameObject parent, Vector3 away)
		{
			string name = id.ToString().Substring(0, 1) + id.ToString().Substring(1).ToLowerInvariant();
			GameObject go = Obj(name, parent, away);
			Add<NavMeshAgent>(go);
			Add<AudioSource>(go).clip = Clip(name + "_Loop", 5.0f);
			Enemy enemy = Add<Enemy>(go);
			enemy.mEnemyID = id;
			enemy.mAttackVariants = 3;
			enemy.mIgnoreRaycastLayers = PlayerRig.Mask("Ignore Raycast");
			Add<EnemySpeech>(go);

			GameObject model = Obj(name + "Model", go);
			enemy.mModelTransform = model.transform;
			Animator animator = Add<Animator>(model);
			animator.AddState("Idle", 1.0f);
			// The clips whose length the states wait on
			if (id == Enemy.EENEMYID.BENNY)
			{
				animator.AddClip("benny_roar_event", 2.5f);
			}
			else if (id == Enemy.EENEMYID.CALEB)
			{
				animator.AddClip("caleb_burrow_down_event", 1.5f);
				animator.AddClip("caleb_burrow_up_event", 1.5f);
				animator.AddClip("caleb_threaten_event", 2.0f);
				animator.AddClip("caleb_track_event", 3.0f);
			}
			SkinnedMeshRenderer body = Add<SkinnedMeshRenderer>(model);
			enemy.mOpaqueMaterials = new Material[] { new Material(name + "_Opaque") };
			enemy.mFadeMaterials = new Material[] { new Material(name + "_Fade") };
			body.sharedMaterials = enemy.mOpaqueMaterials;
			CapsuleCollider capsule = Add<CapsuleCollider>(model);
			capsule.height = 1.6f;
			capsule.radius = 0.35f;
			capsule.center = new Vector3(0.0f, 0.8f, 0.0f);
			if (id == Enemy.EENEMYID.THOMAS)
			{
				Add<AnimationTwitch>(model);
			}
			enemy.mHeadTransform = Obj("Head", model, away + Vector3.up * 1.5f).transform;
			enemy.mCameraTransform = Obj("CameraMount", model, away + Vector3.up * 1.4f).transform;
			enemy.mWeapon = Obj("Weapon", model);
			enemy.mFadeEffect = Obj("FadeEffect", go, false);
			Add<ParticleSystem>(enemy.mFadeEffect);
			enemy.mLight = Add<Light>("EnemyLight", go);
			enemy.mLight.enabled = false;
			return enemy;
		}
	}
}
