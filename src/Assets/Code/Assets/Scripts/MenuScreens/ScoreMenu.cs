using UnityEngine;

#pragma warning disable 0414


/// <summary>
/// Holds no state and does nothing; Start and Update are empty.
/// </summary>
public class ScoreMenu : MonoBehaviour 
{
	// Start is called before the first frame update
	void Start() 
	{
		
	}

	// Update is called once per frame
	void Update() 
	{
		
	}
}
