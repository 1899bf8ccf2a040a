using UnityEngine;

/// <summary>
/// Start and Update do nothing yet.
/// </summary>
public class Event_LillianFloatAround : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

}
