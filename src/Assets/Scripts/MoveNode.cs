/*
 * Provides a node component for a movement graph: each node keeps its outgoing edges in a
 * serialized list, and static helpers add or remove a pair of edges, one in each direction. A node
 * reaches its parent's PathManager through transform.parent, both to read the gizmo switches and
 * to take itself out of that manager's NodeList when destroyed. Gizmo drawing colours nodes by
 * type and highlights nodes and edges that appear in PathFinder's static s_SearchPath list. At
 * runtime an assigned spot object follows the node each frame and gets a material chosen by damage
 * and type, with its alpha taken from the Alpha value that Flash animates. Awake loads the shared
 * spot materials once into statics.
 */
using System;
using UnityEngine;

using System.Collections.Generic;
using Priority_Queue;
using Holoville.HOTween;
using Holoville.HOTween.Core;

[Serializable]
[ExecuteInEditMode]
[SelectionBase]

public class MoveNode : MonoBehaviour, IPriorityQueueNode
{
    /// <summary>
    /// The spot materials are shared by every node, and Awake loads each one only while it is still
    /// null, so the first node to wake fills them.
    /// </summary>
    static private Material StandbyMat;
    static private Material PowerMat;
    static private Material DamagedMat;
    public bool m_ClampAngle;
    public float m_MaxAngleClamped = 90;

    /// <summary>
    /// In UpdateSpot, POWER and STANDBY get their own spot materials and the other types hide the
    /// spot unless the node is damaged; in gizmos, each type gets its own sphere colour.
    /// </summary>
    public enum EType
    {
        TRAVEL,
        POWER,
        STANDBY,
        BUNK,
        MODULE
    }

    [SerializeField]
    public bool ModuleAccessor;

    public string NodeName;

    [SerializeField]
    [HideInInspector]
    private List<MoveEdge> mEdgeList = new List<MoveEdge>();

    private   float radius          = 0.15f;
    private   float mAlpha          = 1.0f;
    private   bool  mbDamaged;
    /// <summary>
    /// Non-null exactly while Flash is on, so Flash reads its state from this field.
    /// </summary>
    private   Tweener mTweenAlpha;

    private   GameObject mSpotObject;

    [SerializeField]
    private EType mType;


    /** IPriorityQueue interface  */
    public double Priority { get; set; }
    /** IPriorityQueue interface  */
    public long InsertionIndex { get; set; }
    /** IPriorityQueue interface  */
    public int QueueIndex { get; set; }

    

/*======== Public methods ========*/
    static public int AddTwoWayEdges(MoveNode sourceNode, MoveNode destinationNode)
    {
        // Each direction is checked on its own with ConnectsTo, so an existing one-way edge is
        // never duplicated. For example, if A already points to B and B has no edge back, only the
        // second block runs and the method returns 1 with the partial-connection warning.
        MoveEdge firstEdge  = null;
        MoveEdge secondEdge = null;
        int edgesAdded = 0;        

        if (!sourceNode.ConnectsTo(destinationNode))
        {
            /** Create a new edge */
            firstEdge = new MoveEdge();
            firstEdge.ParentNode = sourceNode;
            firstEdge.DestinationNode = destinationNode;

            firstEdge.name = "Edge";

            firstEdge.ParentNode.EdgeList.Add(firstEdge);
            // Renumbers the whole list so that edge names keep matching their list index after the
            // add.
            firstEdge.ParentNode.RenameEdges();

            edgesAdded++;
        }

        if (!destinationNode.ConnectsTo(sourceNode))
        {
            /** Create a new edge */
            secondEdge = new MoveEdge();
            secondEdge.DestinationNode = sourceNode;
            secondEdge.ParentNode = destinationNode;

            secondEdge.name = "Edge";

            secondEdge.ParentNode.EdgeList.Add(secondEdge);
            secondEdge.ParentNode.RenameEdges();

            edgesAdded++;
        }

        if (edgesAdded == 1)
        {
            Debug.LogWarning("Pre-existing partial connection. Now fully connected.");
        }
        else if (edgesAdded == 0)
        {
            Debug.LogWarning("Edges already exist. No action performed.");
        }

        return edgesAdded;
    }

    /// <summary>
    /// Removes at most the first matching edge in each direction and returns 0 to 2. The edge is
    /// removed after the loop ends, because removing from a List while a foreach enumerates it
    /// throws InvalidOperationException.
    /// </summary>
    static public int RemoveTwoWayEdges(MoveNode sourceNode, MoveNode destinationNode)
    {
        int edgesRemoved = 0;

        MoveEdge firstEdge = null;
        foreach (MoveEdge edge in sourceNode.EdgeList)
        {
            if (edge.DestinationNode == destinationNode)
            {
                edgesRemoved++;
                firstEdge = edge;
                break;
            }
        }
        if (firstEdge != null)
        {
            sourceNode.EdgeList.Remove(firstEdge);
        }

        MoveEdge secondEdge = null;
        foreach (MoveEdge edge in destinationNode.EdgeList)
        {
            if (edge.DestinationNode == sourceNode)
            {
                edgesRemoved++;
                secondEdge = edge;
                break;                
            }
        }
        if (secondEdge != null)
        {
            destinationNode.EdgeList.Remove(secondEdge);
        }

        return edgesRemoved;
    }
   
    public List<MoveEdge> EdgeList
    {
        get { return this.mEdgeList; }
    }

    public bool Damaged
    {
        get { return mbDamaged; }
        set { mbDamaged = value; }
    }

    public float Alpha
    {	
        get { return mAlpha; }
        set { mAlpha = value; }
    }

    /// <summary>
    /// Turning Flash on starts a looping yoyo tween of the Alpha property toward 0.5 over 0.4 s; a
    /// loop count of -1 means it repeats endlessly, 1 to 0.5 and back. Setting true again while the
    /// tween runs does nothing. HOTween finds the property by the string "Alpha", so renaming that
    /// property breaks the tween.
    /// </summary>
    public bool Flash
    {
        get { return mTweenAlpha != null; }
        set
        {
            if (value)
            {
                if (mTweenAlpha == null)
                {
                    TweenParms parms = new TweenParms();
                    parms.Prop("Alpha", 0.5f);
                    parms.Loops(-1, LoopType.Yoyo);
                    mTweenAlpha = HOTween.To(this, 0.4f, parms);
                    mTweenAlpha.Play();
                }
            }
            else if (mTweenAlpha != null)
            {
                mTweenAlpha.Kill();
                // Restores full opacity, because the killed tween may have stopped partway down.
                Alpha = 1.0f;
                mTweenAlpha = null;
            }
        }
    }

    public GameObject SpotObject
    {
        get { return mSpotObject; }
        set { mSpotObject = value; }
    }

    public EType Type
    {
        get
        {
            return mType;
        }

        set
        {
            mType = value;
        }
    }

    /// <summary>
    /// Checks outgoing edges only; an edge from the other node back to this one is not considered.
    /// </summary>
    public bool ConnectsTo(MoveNode node)
    {
        foreach (MoveEdge edge in EdgeList)
        {
            if (edge.DestinationNode == node)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Only this node's edge is removed; the other node's edge back, if any, stays.
    /// </summary>
    public bool Disconnect(MoveNode node)
    {
        MoveEdge removedEdge = null;

        foreach (MoveEdge edge in EdgeList)
        {
            if (edge.DestinationNode == node)
            {
                removedEdge = edge;
                break;
            }
        }

        if (removedEdge != null)
        {
            EdgeList.Remove(removedEdge);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Removes the edge back to this node from each node this one points to, then clears its own
    /// list. A node that points here without an edge from here keeps its edge.
    /// </summary>
    public void DisconnectAll()
    {
        foreach (MoveEdge edge in EdgeList)
        {
            edge.DestinationNode.Disconnect(this);
        }
        EdgeList.Clear();

    }

/*======== Private methods =========*/

    void OnDrawGizmos()
    {
        // Reads the DrawOrientation and DrawEdges switches from the parent's PathManager.
        PathManager manager = transform.parent.GetComponent<PathManager>();
        Color searchedColor = Color.yellow;

        bool found = false;
        bool searched = false;
        List<MoveEdge> searchEdges = new List<MoveEdge>();

        // Searching...draw only the "best" path if it exists
        if (PathFinder.s_SearchPath != null)
        {
            searched = true;
            // For each node on the search path, marks this node as found if it appears there, and
            // otherwise collects every edge of this node that leads to that path node.
            foreach (MoveNode node in PathFinder.s_SearchPath)
            {
                if (node == this)
                {
                    found = true;
                }
                else
                {
                    foreach (MoveEdge edge in EdgeList)
                    {
                        if (edge.DestinationNode == node)
                        {
                            searchEdges.Add(edge);
                        }
                    }
                }
            }
        }

        if (found)
        {
            Gizmos.color = searchedColor;
        }
        else
        {
            switch (this.Type)
            {
                // cyan
                case MoveNode.EType.TRAVEL:
                default:
                    Gizmos.color = new Color32(0, 255, 255, 255);
                    break;
                case MoveNode.EType.POWER:
                    Gizmos.color = new Color32(0, 255, 0, 255);
                    break;
                case MoveNode.EType.STANDBY:
                    Gizmos.color = new Color32(0, 118, 255, 255);
                    break;
                case MoveNode.EType.BUNK:
                    Gizmos.color = new Color32(100, 100, 100, 255);
                    break;
                case MoveNode.EType.MODULE:
                    Gizmos.color = new Color32(255, 255, 255, 255);
                    break;
            }
        }

        // GetHandleSize always returns 1, so the sphere radius is 0.15 world units.
        Gizmos.DrawSphere(transform.position, radius * GetHandleSize(transform.position));

        // Draw the forward node orientation
        if ((manager.DrawOrientation))
        {
            Gizmos.color = Color.red;
            // Draws the local axes 0.6 units long: x red, y green, z blue.
            Vector3 x = transform.TransformDirection(new Vector3(0.6f, 0f, 0f)) * GetHandleSize(transform.position);
            Gizmos.DrawLine(transform.position, transform.position + x);

            Gizmos.color = new Color32(0, 204, 128, 255);
            Vector3 y = transform.TransformDirection(new Vector3(0f, 0.6f, 0f)) * GetHandleSize(transform.position);
            Gizmos.DrawLine(transform.position, transform.position + y);

            Gizmos.color = Color.blue;
            Vector3 z = transform.TransformDirection(new Vector3(0f, 0f, 0.6f)) * GetHandleSize(transform.position);
            Gizmos.DrawLine(transform.position, transform.position + z);
            
        }

        // Draw the edges to all connected nodes
        if (manager.DrawEdges)
        {
            Vector3[] pointSet = new Vector3[2];
            pointSet[0] = transform.position;

            foreach (MoveEdge edge in EdgeList)
            {
                pointSet[1] = edge.DestinationNode.transform.position;

                // An edge is yellow if it leads to a path node, green if the destination links
                // back, and red if it is one-way.
                if (searchEdges.Contains(edge))
                {  
                    Gizmos.color = searchedColor;
                }
                else if (edge.DestinationNode.ConnectsTo(this))
                {
                    Gizmos.color = Color.green;
                }
                else
                {
                    Gizmos.color = Color.red;
                }

                // While a search path exists, a node on the path draws all of its edges, but a
                // node off the path skips its edges that lead into the path.
                if (searched)
                {
                    if ((found) || (!searchEdges.Contains(edge)))
                    {
                        MoveManager.DrawStraight(pointSet);
                    }
                }
                else
                {
                    MoveManager.DrawStraight(pointSet);
                }                
            }
        }
    }

    /// <summary>
    /// Returns the constant 1 whatever the position.
    /// </summary>
    private float GetHandleSize(Vector3 pos) 
    {
        float handleSize = 1.0f;
        return handleSize;
    }

    void OnDestroy()
    {
        // Kills any looping tween so that it stops animating the destroyed node.
        Flash = false;
        if (transform.parent != null)
        {
            PathManager manager = transform.parent.GetComponent<PathManager>();
            // Keeps the manager's list from holding the destroyed node.
            manager.NodeList.Remove(this);
        }
    }

    void UpdateSpot()
    {
        mSpotObject.transform.position = transform.position;

        // Reading material gives the renderer its own instance, and the alpha step below makes a
        // fresh one every frame; destroying the current instance here stops those copies from
        // piling up.
        DestroyImmediate(mSpotObject.GetComponent<Renderer>().material);

        if (Damaged)
        {
            mSpotObject.GetComponent<Renderer>().material = DamagedMat;
        }
        else if (Type == EType.POWER)
        {
            mSpotObject.GetComponent<Renderer>().material = PowerMat;
        }
        else if (Type == EType.STANDBY)
        {
            mSpotObject.GetComponent<Renderer>().material = StandbyMat;
        }
        else
        {
            // Types with no spot material hide the spot and return before the alpha step.
            mSpotObject.SetActive(false);
            return;
        }

        // Sets alpha on the renderer's own material instance, so other spots that share the loaded
        // material are unaffected.
        Color col = mSpotObject.GetComponent<Renderer>().material.color;
        col.a = mAlpha;
        mSpotObject.GetComponent<Renderer>().material.color = col;
    }

    public void Awake()
    {
        if (StandbyMat == null)
        {
            StandbyMat = Resources.Load("Materials/NodeSpot_Standby") as Material;
        }

        if (PowerMat == null)
        {
            PowerMat = Resources.Load("Materials/NodeSpot_Power") as Material;
        }

        if (DamagedMat == null)
        {
            DamagedMat = Resources.Load("Materials/NodeSpot_Damaged") as Material;
        }
    }

    public void Update()
    {
        if (mSpotObject != null)
        {
            UpdateSpot();
        }
    }

    /// <summary>
    /// Names the edges "Edge 0", "Edge 1", and so on, in list order.
    /// </summary>
    public void RenameEdges()
    {
        for (int i = 0; i < EdgeList.Count; i++)
        {
            EdgeList[i].name = ("Edge " + i); 
        }
    }
}
