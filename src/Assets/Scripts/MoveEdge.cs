/*
 * Links two move nodes in one direction, with the distance between them as its cost.
 */
using UnityEngine;

[System.Serializable]
public class MoveEdge
{
	public string name;
	public MoveNode ParentNode;
	public MoveNode DestinationNode;

	/// <summary>
	/// Computed on each read, so it follows the nodes wherever they are now.
	/// </summary>
	public float Cost
	{
		get { return Vector3.Distance(ParentNode.transform.position, DestinationNode.transform.position); }
	}
}
