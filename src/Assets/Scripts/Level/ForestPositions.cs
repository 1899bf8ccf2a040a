/*
 * Moves the player controller to the start transform for the current level, using the prequel
 * controller on the prequel level. Outside the prequel it also spawns the level's first candle at
 * that level's candle transform and adds it to ForestManager.Instance.mCandles. mStartPositions is
 * indexed by GameManager.Level.
 */
using UnityEngine;

public class ForestPositions : MonoBehaviour
{
	public StartPositions[] mStartPositions;
	
	public void SetPlayerPosition(GameObject fpsController = null)
	{
		int level = GameManager.Instance.Level;

		if (fpsController == null)
			fpsController = GameObject.Find("FPSController");

		// On the prequel level, any controller passed in is replaced by the prequel one.
		if (GameManager.Instance.IsPrequellevel)
			fpsController = GameObject.Find("FPSController_Prequel");

		fpsController.transform.position = mStartPositions[level].mStartPosition.transform.position;
		fpsController.transform.rotation = mStartPositions[level].mStartPosition.transform.rotation;
	}

	public void SetPositions()
	{
        int tempLevel = GameManager.Instance.Level;
		GameObject fpsController = GameObject.Find("FPSController");

		if (GameManager.Instance.IsPrequellevel)
			fpsController = GameObject.Find("FPSController_Prequel");

		SetPlayerPosition(fpsController);

		// Don't need a candle on intro level
		if (GameManager.Instance.IsPrequellevel)
			return;
		
		// Init Candle, no more glow :(
		string path = "Prefabs/";
		// The last level uses DarkCandle; other non-prequel levels use Candle.
		if (GameManager.Instance.IsLastLevel)
			path += "DarkCandle";
		else if (GameManager.Instance.IsPrequellevel)
			path += "Candle_Prequel";  
		else
			path += "Candle";

		GameObject tParentCandle = Instantiate(Resources.Load(path), mStartPositions[tempLevel].mFirstCandlePosition.transform.position, mStartPositions[tempLevel].mFirstCandlePosition.transform.rotation) as GameObject;
		Candle candleScript = tParentCandle.GetComponent<Candle>();

		if (!GameManager.Instance.IsPrequellevel)
			candleScript.SetCandleState(Candle.CandleState.FLAME_GROW);
			
		// On the last level the first candle lasts only 20.
		if (GameManager.Instance.IsLastLevel)
			candleScript.LifeTime = 20;

		ForestManager.Instance.mCandles.Add(candleScript);
	}

	// Update is called once per frame
	void Update () {
	
	}
}
