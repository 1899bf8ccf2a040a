/*
 * A MonoBehaviour, not an EventBase, whose Start and Update bodies are empty.
 */
using UnityEngine;

public class Event_LillianUnderBridge : MonoBehaviour
{
	void Start()
	{
	
	}
	
	void Update()
	{
	
	}
}
