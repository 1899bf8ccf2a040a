using System;
using UnityEngine;

using System.Collections.Generic;

/// <summary>
/// Owns the node list. Its order sets the node names, the sorted-line drawing and the index mapping
/// used by Integrate.
/// </summary>
public class PathManager : MonoBehaviour
{
 // ******************** Members ********************
    public bool DrawOrientation = false;
    public bool DrawSortedLine = false;
    public bool DrawEdges = true;

    [HideInInspector]
    [SerializeField]
    private List<MoveNode> mNodeList = new List<MoveNode>();



 // ******************** Public Methods  ****************

    public List<MoveNode> NodeList
    {
        get { return mNodeList; }
    }

    /// <summary>
    /// Returns a fresh array, so changing it leaves NodeList untouched.
    /// </summary>
    public MoveNode[] waypoints
    {
        get { return mNodeList.ToArray(); }
    }

  
 // ******************** Mono methods  ****************

    /// <summary>
    /// Awake this instance.
    /// </summary>
    public void Awake()
    {
    }

    /// <summary>
    /// Raises the destroy event.
    /// </summary>
    void OnDestroy()
    {
    }

    /// <summary>
    /// Renames the nodes.
    /// </summary>
    public void RenameNodes()
    {
        // Null entries are skipped but keep their index, so names always match list position: a
        // null at 1 leaves "Node 0" and "Node 2".
        for (int i = 0; i < NodeList.Count; i++)
        {
            if (NodeList[i] != null)
            {
                string newNodeName = "Node " + i;
                if (string.Compare(NodeList[i].NodeName, newNodeName) != 0)
                {
                    // Is changing
                    NodeList[i].gameObject.name  = newNodeName;
                    NodeList[i].NodeName = NodeList[i].gameObject.name;
                }
            }
        }
    }

    /// <summary>
    /// Creates the node.
    /// </summary>
    /// <returns>The node.</returns>
    public MoveNode CreateNode()
    {
        // Create a new hidden object with our node script
        GameObject nodeObject = new GameObject("Node");
        // Parenting to this object lets MoveNode find its PathManager through transform.parent.
        nodeObject.transform.parent = this.transform;

        MoveNode node = nodeObject.AddComponent<MoveNode>();

        NodeList.Add(node);

        return node;
    }


    /// <summary>
    /// Integrates the path with an other path. Useful for making a duplicate of basic modules
    /// </summary>
    /// <returns>The node list of the integrated path</returns>
    /// <param name="otherPath">Other path.</param>
    public List<MoveNode> Integrate(PathManager otherPath)
    {
        // Copies keep their world positions and rotations, so the copy overlaps the source until
        // moved.
        List<MoveNode> newNodeList = new List<MoveNode>();
        
        // First duplicate nodes (necessary if we want to delete the copy later!)
        foreach (MoveNode node in otherPath.NodeList)
        {
            MoveNode newNode = this.CreateNode();
            newNode.ModuleAccessor = node.ModuleAccessor;
            newNode.Type = node.Type;
            newNode.transform.position = node.transform.position;
            newNode.transform.rotation = node.transform.rotation;
            newNodeList.Add(newNode);
        }

        // Then duplicate edges
        foreach (MoveNode node in otherPath.NodeList)
        {
            // Nodes are all created first, so any edge can find both of its copied ends.
            foreach (MoveEdge edge in node.EdgeList)
            {
                MoveEdge newEdge = new MoveEdge();

                // Get the indexes of the edge's parent and destination
                newEdge.ParentNode      = newNodeList[otherPath.NodeList.IndexOf(node)];
                // Every edge destination must be in otherPath.NodeList. Otherwise IndexOf gives -1
                // and the indexer throws.
                newEdge.DestinationNode = newNodeList[otherPath.NodeList.IndexOf(edge.DestinationNode)];

                newEdge.ParentNode.EdgeList.Add(newEdge);

            }
        }

        foreach (MoveNode node in newNodeList)
        {
            node.RenameEdges();
        }

        // Renumbers the whole list, including nodes that were already there.
        RenameNodes();

        return newNodeList;
    }

    /// <summary>
    /// Raises the draw gizmos event.
    /// </summary>
    void OnDrawGizmos()
    {
        // Draws one curve through the nodes in list order.
        if (DrawSortedLine)
        {
            if (NodeList.Count <= 0)
            {
                return;
            }
            List<Vector3> pathSet = new List<Vector3>();

            foreach (MoveNode node in NodeList)
            {
                pathSet.Add(node.transform.position);
            }
            Vector3[] posns = pathSet.ToArray();
            MoveManager.DrawCurved(posns);
        }
    }

}
