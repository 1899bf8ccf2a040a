/*
 * Holds an array of GameObjects set in the Unity inspector.
 */
using UnityEngine;

public class ParentArray : MonoBehaviour
{
	public GameObject[] m_ChildObjects;
}
