/*
 * Holds the scene's enemies and decides, per level, which of them are present and when they spawn.
 * InitializeEnemies clears every enemy, marks the level's zero-time entries present, turns on
 * their objective names and then runs CheckEnemySpawnTime at time 0. Later calls of
 * CheckEnemySpawnTime with a larger time bring in the rest. Spawn data comes from mEnemyLevelData
 * indexed by GameManager.Instance.Level, while GetEnemy, IsEnemyActive and the despawn methods
 * walk mEnemyGOs. Other scripts reach it through the static Instance set in Awake.
 */
using UnityEngine;
using System;

public class EnemyManager : MonoBehaviour 
{
	/// <summary>
	/// One scheduled arrival: the enemy to bring in and the time it becomes due. A time of 0 means
	/// the enemy is present from the start of the level.
	/// </summary>
	[Serializable]
	public struct EnemySpawnData
	{
		public float mSpawnTime;
		public Enemy mEnemyGO;
	}
	/// <summary>
	/// Per-level list of arrivals; mEnemyLevelData holds one of these per level number.
	/// </summary>
	[Serializable]
	public struct LevelSpawnData
	{	
		public EnemySpawnData[] mEnemySpawnData;
	}

	/// <summary>
	/// Loops over mEnemyGOs run to this fixed count, so the array must hold at least five entries.
	/// </summary>
	const int NUM_ENEMIES = 5;
	const float ENEMY_SPAWN_TIME_MIN = 30.0f;
	const float ENEMY_SPAWN_TIME_MAX = 60.0f;

	public LevelSpawnData[] mEnemyLevelData;

	float mSpawnTime;

	public Enemy[] mEnemyGOs;
	public GameObject[] mEnemyNames;
	public GameObject mPlayerName;

	static EnemyManager sInstance;

	/// <summary>
	/// Set by Awake, so reads before that return null. If several managers wake, the last one wins.
	/// </summary>
	public static EnemyManager Instance
	{
		get
		{
			return sInstance;
		}
	}

	public Enemy[] GetEnemies()
	{
		return mEnemyGOs;
	}

	public void DespawnAndRemoveAllEnemies()
	{
		// Unlike RemoveEnemies, this has no null check, clears remaining respawns and forces the
		// DESPAWN state through SetCharacterState's second argument.
		for(int i = 0; i < NUM_ENEMIES; i++)
		{
			Enemy enemy = mEnemyGOs[i];
			enemy.IsPresent = false;
			enemy.mRespawnsLeft = 0;
			enemy.SetCharacterState(CharacterStates.DESPAWN, true);
		}
	}

	public void DespawnBennyCaleb()
	{
		for(int i = 0; i < NUM_ENEMIES; i++)
		{
			Enemy enemy = mEnemyGOs[i];
			// Only BENNY or CALEB enemies that are present are sent back to IDLE; others are left
			// as they are.
			if (enemy.EnemyID == Enemy.EENEMYID.BENNY || enemy.EnemyID == Enemy.EENEMYID.CALEB) 
			{
				if (enemy.IsPresent) 
				{
					enemy.SetCharacterState (CharacterStates.IDLE);
				}
			}
		}
	}

	public Enemy GetEnemy(Enemy.EENEMYID enemyID)
	{
		for (int i = 0; i < NUM_ENEMIES; i++) 
		{
			if (mEnemyGOs [i].EnemyID == enemyID)
				return mEnemyGOs [i];
		}

		// No match among the first five entries gives null.
		return null;
	}

	public bool IsEnemyActive(Enemy.EENEMYID enemyCharacter)
	{		
		for (int i = 0; i < NUM_ENEMIES; i++) 
		{
			if (mEnemyGOs [i] != null && (mEnemyGOs[i].EnemyID == enemyCharacter) )
			{
				// Any state other than NONE or INVALID counts as active.
				if (mEnemyGOs [i].CurrentState != CharacterStates.NONE && mEnemyGOs [i].CurrentState != CharacterStates.INVALID) 
				{
					return true;
				}
			}
		}

		return false;
	}

	public void RemoveEnemies()
	{
		for(int i = 0; i < NUM_ENEMIES; i++)
		{
			if(mEnemyGOs[i] != null)
			{
				mEnemyGOs[i].IsPresent = false;
				mEnemyGOs[i].Despawn();
			}
		}
	}

	public void SetEnemyPresent(Enemy enemy)
	{
		// Sets the same start states as CheckEnemySpawnTime but without calling Spawn.
		enemy.IsPresent = true;

		if (enemy.EnemyID == Enemy.EENEMYID.BENNY)
			enemy.SetCharacterState (CharacterStates.SLEEPING);
		else if (enemy.EnemyID == Enemy.EENEMYID.CALEB)
			enemy.SetCharacterState (CharacterStates.TUNNEL);
	}

	public void CheckEnemySpawnTime(float time)
	{
		int leveldata = GameManager.Instance.Level;
		LevelSpawnData currentSpawnData = mEnemyLevelData [leveldata];

		foreach(EnemySpawnData enemyData in currentSpawnData.mEnemySpawnData)
		{	
			Enemy enemy = enemyData.mEnemyGO;

			// Entries that are already present are skipped, so an entry acts only once until its
			// IsPresent is cleared again.
			if (enemy.IsPresent == false)
			{
				if (time >= enemyData.mSpawnTime)
				{	
					enemy.IsPresent = true;

					switch (enemy.EnemyID)
					{
					case Enemy.EENEMYID.BENNY:
						enemy.Spawn ();
						enemy.SetCharacterState (CharacterStates.SLEEPING);
						break;

					case Enemy.EENEMYID.CALEB:
						enemy.Spawn ();
						enemy.SetCharacterState (CharacterStates.TUNNEL);
						break;

					// These three are marked present here but not spawned. Only their intro event
					// is queued, and only if its save flag is still false.
					case Enemy.EENEMYID.TIMOTHY:
						if (SaveGameController.Instance.GetBool ("TimothyIntroEvent") == false)
							EventManager.Instance.QueueTimothyIntro();
						break;

					case Enemy.EENEMYID.LILLIAN:
						if (SaveGameController.Instance.GetBool ("LillianIntroEvent") == false)
							EventManager.Instance.QueueLillianIntro();
						break;

					case Enemy.EENEMYID.THOMAS:
						if (SaveGameController.Instance.GetBool ("ThomasIntroEvent") == false)
							EventManager.Instance.QueueThomasIntro ();
						break;
					}

					// Each arrival resets the suspense total.
					EventManager.Instance.SuspenseTotal = 0;
				}
			}
		}
	}

	//Initialize Enemies In Scene Based On Data
	public void InitializeEnemies()
	{
		RemoveEnemies();

		int level = GameManager.Instance.Level;

		LevelSpawnData currentSpawnData = mEnemyLevelData [level];

		// Names are indexed by EnemyID minus one, so an enemy whose ID value is 1 turns on
		// mEnemyNames[0].
		foreach(EnemySpawnData enemyData in currentSpawnData.mEnemySpawnData)
		{
			// Zero-time entries are marked present before CheckEnemySpawnTime(0) runs, so that
			// call skips them: they get FirstSpawn instead of Spawn, and no intro is queued.
			if(enemyData.mSpawnTime == 0.0f) 
			{
				Enemy enemy = enemyData.mEnemyGO;
				enemy.IsPresent = true;
				enemy.FirstSpawn = true;
			}

			//Turn on Enemy Name For Objectives
			mEnemyNames [(int)(enemyData.mEnemyGO.EnemyID) - 1].SetActive (true);
		}

		CheckEnemySpawnTime(0);

		// On the last level the player's name is shown as well.
		if (GameManager.Instance.IsLastLevel)
			mPlayerName.SetActive (true);
	}

	void Awake()
	{
		sInstance = this;
	}

	void Start () 
	{
		RemoveEnemies();
		ResetSpawnTime();
	}

	void ResetSpawnTime()
	{
		// Example: on level 2 the result lies between 24 and 54 seconds.
		mSpawnTime = UnityEngine.Random.Range (ENEMY_SPAWN_TIME_MIN, ENEMY_SPAWN_TIME_MAX);

		//Decrease Spawn Time By 3 seconds on later stages
		mSpawnTime -= (3 * GameManager.Instance.Level);
	}

	void Update () 
	{
	}
}
