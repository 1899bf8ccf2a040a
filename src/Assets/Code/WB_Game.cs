using UnityEngine;
using System.Collections;

// The WickButt mini-game: Wickbutt comes for the player a little after the start and grows bolder the longer the
// player lasts; once he catches the player (or the player's sanity is gone) it is game over, and back to the menu.
public class WB_Game : MonoBehaviour
{
	public enum GameState
	{
		Playing,
		Dead,
	}

	public enum GameOverType
	{
		DeathByWickbutt,
	}

	static WB_Game sInstance = null;
	public static WB_Game Instance { get { return sInstance; } }

	public GameState State = GameState.Playing;

	public WB_AI mAI;
	public float mSpawnDelay = 5.0f;			// seconds before Wickbutt first appears
	public float mTimeToMaxDifficulty = 300.0f;	// seconds of play until Wickbutt is at his most dangerous
	public float mGameOverDelay = 5.0f;			// seconds from being caught to going back to the menu

	private float mPlayTime = 0.0f;

	void Awake()
	{
		sInstance = this;
	}

	void Start()
	{
		State = GameState.Playing;
		mPlayTime = 0.0f;
		StartCoroutine(SpawnAI());
	}

	IEnumerator SpawnAI()
	{
		yield return new WaitForSeconds(mSpawnDelay);

		if (State == GameState.Playing)
		{
			mAI.Spawn();
		}
	}

	void Update()
	{
		if (State != GameState.Playing)
			return;

		mPlayTime += Time.deltaTime;
		mAI.SetDifficultyLevel(mPlayTime / mTimeToMaxDifficulty);
	}

	/// <summary>
	/// Ends the game: the player is dead, Wickbutt attacks, and after a while the game goes back to the menu.
	/// </summary>
	public void GameOver(GameOverType type)
	{
		if (State == GameState.Dead)
			return;

		Debug.Log("WickButt game over: " + type + " after " + mPlayTime + " seconds.");

		State = GameState.Dead;
		WB_Audio.Instance.PlayVocals(WB_Audio.VocalType.Attack, mAI.transform.position, 1.0f);

		StartCoroutine(ReturnToMenu());
	}

	IEnumerator ReturnToMenu()
	{
		yield return new WaitForSeconds(mGameOverDelay);

		SceneManager.Instance.LoadScene(SceneManager.LoadingScene.MENU);
	}
}
