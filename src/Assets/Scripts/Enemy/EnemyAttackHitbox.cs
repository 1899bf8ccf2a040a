using UnityEngine;

/// <summary>
/// OnTriggerEnter fires only when one collider is a trigger and one side has a Rigidbody.
/// </summary>
public class EnemyAttackHitbox : MonoBehaviour 
{
	private Enemy mOwner;

	// Use this for initialization
	void Start () 
	{
	
	}
	
	void OnTriggerEnter( Collider col )
	{

	}

}
