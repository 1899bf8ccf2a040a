using UnityEngine;

using System.Collections;
using System.Collections.Generic;
using Priority_Queue;

/// <summary>
/// Holds the last search result statically, so MoveNode gizmos can highlight it.
/// </summary>
public class PathFinder : MonoBehaviour
{
    static public MoveNode s_StartNode = null;
    static public MoveNode s_EndNode;
    private PathManager mPathManager;

    /** Holds the shortest path search result nodes */
    static public List<MoveNode> s_SearchPath;


    /* +++++ Public methods +++++ */

    public List<MoveNode> NodeList
    {
        get
        {
            mPathManager = this.gameObject.GetComponent<PathManager>();
            return mPathManager.NodeList;
        }
    }
   
    /* +++++ Mono methods +++++ */

    /// <summary>
    /// Start this instance.
    /// </summary>
    void Start()
    {
        mPathManager = this.gameObject.GetComponent<PathManager>();
    }

    /// <summary>
    /// Update this instance.
    /// </summary>
    void Update()
    {
    }

    /// <summary>
    /// Path through (NodeList) the nodes).  Use Dijkstra's algorithm to find a path
    /// from start to end.  Assume queue is sorted ascending by total cost.  We use an advanced, orderd queue to
    /// speed up the insertion to queue process. Returns a list in order of travel.
    /// </summary>
    /// <param name="sourceNode">Start node.</param>
    /// <param name="destNode">End node.</param>
    public List<MoveNode> FindPath(MoveNode sourceNode, MoveNode destNode)
    {
        // Dijkstra search. It returns the route without sourceNode, ending at destNode, or just
        // [sourceNode] when both ends are the same node. It returns null when no path exists or
        // the loop runs away.
        List<MoveNode> shortestPath = new List<MoveNode>();

        // Handle simple case first
        if (sourceNode == destNode)
        {
            shortestPath.Add(sourceNode);
            return shortestPath;
        }

        Dictionary<MoveNode, MoveNode> preferredPaths = new Dictionary<MoveNode, MoveNode>();
        Dictionary<MoveNode, float> totalCosts = new Dictionary<MoveNode, float>();

        // Create our nodes priority queue
        int maxNodes = NodeList.Count;
        // Each node is enqueued at most once, since it is only enqueued when first costed. Every
        // reachable node must be in NodeList, or the fixed-size heap can overflow.
        HeapPriorityQueue<MoveNode> queue = new HeapPriorityQueue<MoveNode>(maxNodes);
        queue.Enqueue(sourceNode, 0f);
        totalCosts.Add(sourceNode, 0f);

        MoveNode current = null;
        int processed = 0;

        while (queue.Count > 0)
        {
            // Pull node with smallest route cost
            current = queue.Dequeue();

            // Once the destination is dequeued its cost is final, provided no edge cost is
            // negative.
            if (current == destNode)
            {
                // Reached our destination!
                break;
            }

            // Update nodes connected to current node
            foreach (MoveEdge edge in current.EdgeList)
            {
                float newRouteCost = totalCosts[current] + edge.Cost;

                // Target node in edge must not be visited, or new rout cost must be lower
                if ( !totalCosts.ContainsKey(edge.DestinationNode) || (newRouteCost < totalCosts[edge.DestinationNode]) )
                {
                    if (totalCosts.ContainsKey(edge.DestinationNode))
                    {
                        totalCosts[edge.DestinationNode] = newRouteCost;
                        // A cheaper route found for a node still waiting moves it forward in the
                        // queue.
                        queue.UpdatePriority(edge.DestinationNode, newRouteCost);
                    }
                    else
                    {
                        totalCosts.Add(edge.DestinationNode, newRouteCost);
                        queue.Enqueue(edge.DestinationNode, newRouteCost);
                    }

                    if (preferredPaths.ContainsKey(edge.DestinationNode))
                    {
                        preferredPaths[edge.DestinationNode] = current;
                    }
                    else
                    {
                        preferredPaths.Add(edge.DestinationNode, current);
                    }
                }
            }
            processed++;

            // KLUDGE - runaway detection
            if (processed > 30000)
            {
                return null;
            }
        }

        // Walk backwards from destination
        if (!preferredPaths.ContainsKey(destNode))
        {
            Debug.LogWarning("No path to destination node found!");
            return null;
        }
        else
        {
            Stack<MoveNode> pathStack = new Stack<MoveNode>();
            pathStack.Push(destNode);
            MoveNode pathNode = preferredPaths[destNode];
            // Walks predecessors back to the source without pushing the source itself.
            while (pathNode != sourceNode)
            {
                pathStack.Push(pathNode);
                pathNode = preferredPaths[pathNode];
            }

            // Pop through Stack to top of list
            while (pathStack.Count > 0)
            {
                shortestPath.Add(pathStack.Pop());
            }
        }

        return shortestPath;
    }
}
